using VGameData;

// The reward types of the markets' goods and prices (VRewardManager.IsValid's reward type).
public enum eITEMFIELD
{
    GOLD = defRewardType.GOLD,
    ITEM = defRewardType.ITEM,
    ITEM_MATERIAL = defRewardType.MATERIAL,
}
