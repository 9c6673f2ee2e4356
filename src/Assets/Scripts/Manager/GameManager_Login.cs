using UnityEngine;

// GameManager's part in the sign-in: the module (SocialTool.NetworkType) whose sign-in failed last, for the intro's message.
public partial class GameManager
{
	private int failLoginModule = (int)SocialTool.NetworkType.NONE;

	public void SetFailLoginModule(LoginMng.eType _type)
	{
		switch (_type)
		{
			case LoginMng.eType.Google:				failLoginModule = (int)SocialTool.NetworkType.GOOGLE;		break;
			case LoginMng.eType.FaceBook:			failLoginModule = (int)SocialTool.NetworkType.FACEBOOK;		break;
			case LoginMng.eType.AppleGameCenter:	failLoginModule = (int)SocialTool.NetworkType.GAMECENTER;	break;
			case LoginMng.eType.Guest:				failLoginModule = (int)SocialTool.NetworkType.GUEST;		break;
			default:								failLoginModule = (int)SocialTool.NetworkType.NONE;			break;
		}
		Debug.Log("SetFailLoginModule : " + _type);
	}

	public int GetFailLoginModule()
	{
		return failLoginModule;
	}
}
