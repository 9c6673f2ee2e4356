// The modes of the character list (UI_CharSelectList.SetUIMode): the same numbers as its defChaSelectMode,
// defCoffinMode, defBreedMode and defExtractorMode.
public enum eUI_CharSelectType
{
    CHARACTER = 0,
    COFFIN = 1,
    SOULEXTRACTOR = 3,
}
