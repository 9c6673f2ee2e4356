/// <summary>
/// Shared constants: the app name and the allowed nickname length, 2 to 12 characters.
/// </summary>
public class DEFINE
{
    public const string APPNAME = "ManOrVampire";
    public const int MIN_NICKNAME_LEN = 2;
    public const int MAX_NICKNAME_LEN = 12;
}
