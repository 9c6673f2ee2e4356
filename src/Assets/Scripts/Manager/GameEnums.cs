// The scenes of the game (eSceneType, kept as an int in the user's data) and the game modes (eGameModeType, kept as
// an int in the user's data and in PlayerPrefs "LastGameMode"; Respawn loads 1 and 4 as a field, 2 as a dungeon, 3 as PvP).

public enum eSceneType
{
    None = 0,
    Intro,
    Loading,
    Camp,
    Stage,
    Depot,
    Empty,
}

public enum eGameModeType
{
    DEFAULT = 0,
    field = 1,
    DARKNESS = 1,
    dungeon = 2,
    PVP = 3,
    returntoathome = 4,
    ADVENTURE = 1,
    setting = 5,
}
