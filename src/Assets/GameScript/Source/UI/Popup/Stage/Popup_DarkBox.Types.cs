// The material inventory of the dark chest's keys (VMaterialManager.FindEffectType's first argument; UI_Darkness: 3).
public static class eItemEffectType
{
    public const int CAMP_BOX_OPENKEY = 3;
}

// VRewardManager.SendRequest's showUI: the items got are shown at once (the request blocks the screen meanwhile).
public enum eNetLoading
{
    Show_Block = 1,
}
