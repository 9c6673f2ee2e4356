// The modes of UI_GetCharacter (its SetPlayer switch: 0 a new companion, 1 a level up of the max level, 2 an
// awakening), as the callers of UI_Control.UIOn_GetCharacter name them.
public partial class UI_GetCharacter
{
    public static class eGetType
    {
        public const int AWAKEN = 2;
    }
}

public enum eGetCharacterType
{
    SOUL_UP = 1,
}
