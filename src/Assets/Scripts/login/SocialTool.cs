// The sign-in networks of an account: the index of the intro's sign-in buttons, the account type kept by
// VAccountManager and the module whose sign-in failed (GameManager.GetFailLoginModule); the same numbers as LoginMng.eType.
public static class SocialTool
{
	public enum NetworkType
	{
		NONE = 0,
		GUEST = 1,
		GOOGLE = 2,
		FACEBOOK = 3,
		GAMECENTER = 4,
	}
}
