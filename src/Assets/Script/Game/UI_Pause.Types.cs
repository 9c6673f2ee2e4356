using VGameData;

// VUserManager.GameMode of the adventure (the field explore).
public enum eMode
{
    ADVENTURE = VUserManager.GAME_MODE.EXPLORE,
}

// The inventory holding an item of an effect (VItemManager.FindEffectType's first argument): the return feather.
public enum eItemEffect
{
    RETURN = eItemCategory.Normal,
}
