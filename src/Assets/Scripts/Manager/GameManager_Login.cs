using UnityEngine;

// GameManager's part in the sign-in: the module (SocialTool.NetworkType) whose sign-in failed last, for the intro's
// message, and the Google Play achievement of a zone's first clear.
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

    // The achievement "zone_<zone>" of Google Play is done (reported only when signed in with Google).
    public void GoogleReport(int _zone)
    {
        if (!LoginMng.getInst.logined(LoginMng.eType.Google))
            return;
        LoginMng.getInst.googleReportProgress("zone_" + _zone, 100f, (bool _success) => Debug.Log("GoogleReport zone_" + _zone + " : " + _success));
    }
}
