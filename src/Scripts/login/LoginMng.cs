/*
 * Keeps one lazily created LoginMng that holds a dictionary of platform login objects keyed by
 * eType, creating each with createPlatform on first use and reusing it afterwards. Requests go
 * through login, which either reports an already logged-in platform at once or stores the callback
 * and starts that platform's own login. The per-platform Callback methods then set the account
 * type, save the platform type and id to PlayerPrefs and start the app settings. facebookLogin
 * reads the saved values first, and logoutAll wipes both the saved values and the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginMng
{
    static LoginMng inst = null;
    public static LoginMng getInst
    {
        get
        {
            if (inst == null) inst = new LoginMng();
            return inst;
        }
    }

    /// <summary>
    /// Values are saved as int in PlayerPrefs, so None = 0 is also what an empty store reads back,
    /// and reordering members would change what saved numbers mean.
    /// </summary>
    public enum eType : int
    {
        None = 0,
        Guest,/// 노로그인
        Google,
        FaceBook,
        AppleGameCenter,
    }

    /// <summary>
    /// Base for each platform: holds id, name, login flag and result callback, while subclasses
    /// supply Type, init, login and logout. The callback receives success, a description and the
    /// platform type.
    /// </summary>
    public abstract class IPlatforms
    {
        protected string _Name;
        protected string _Id;

        protected bool _login;

        protected System.Action<bool, string, eType> _callback;
        public abstract eType Type { get; }
        public abstract void init(System.Action<bool, string, eType> callback);
        public abstract void login();
        public abstract void logout();

        protected IPlatforms()
        {
        }

        public string Id
        {
            get
            {
                return _Id;
            }
        }
        public string Name
        {
            get
            {
                return _Name;
            }
        }
        public bool IsLogin
        {
            get
            {
                return _login;
            }
        }

        public void setCallback(System.Action<bool, string, eType> inCallback)
        {
            _callback = inCallback;
        }
        /// <summary>
        /// The id stored here is what Id returns, and so what userId and loginInfoSave read.
        /// </summary>
        public virtual void setUserId(string inGetServerUserId)
        {
            _Id = inGetServerUserId;
        }
    }

    //infosave 관련
    const string _keyLoginType = "keyLoginType";
    const string _keyLoginID = "keyLoginID";

    //infoload 관련
    eType _load_loginType;

    /// <summary>
    /// Filled by loginInfoLoad and cleared by loginInfoReset; facebookLogin reads it together with
    /// _load_loginType.
    /// </summary>
    string _load_Id = string.Empty;

    private const string TAG = "-TEST-LoginMng-";
    /// <summary>
    /// Set after the first google_init and never reset, so google_init does nothing afterwards,
    /// even once logoutAll has emptied the dictionary.
    /// </summary>
    bool _google_init_once = false;
    private Dictionary<eType, IPlatforms> _platforms = new Dictionary<eType, IPlatforms>();

    /// <summary>
    /// Success sets the account to Google Play with the platform's current id, and failure marks
    /// the Google module as failed. Either way the login info is saved and the app start runs.
    /// </summary>
    public void CallbackGoogleLogin(bool inSuccess, string inDescript, LoginMng.eType inType)
    {
        Debug.Log("zzzzzzzzzzzzzzzzzzzzzzzzz CallbackGoogleLogin : Google - " + inSuccess);

        if (inSuccess)
        {
            HFramework.Singleton<VGameData.VAccountManager>.Instance.SetAccountType(VGameData.VAccountManager.enumAccountType.enumGOOGLEPLAY, LoginMng.getInst.userId(inType), true);
        }
        else
        {
            GameManager.Instance.SetFailLoginModule(LoginMng.eType.Google);
        }

        // This save also runs on failure, and it writes only when the platform is registered in
        // the dictionary.
        LoginMng.getInst.loginInfoSave(inType, LoginMng.getInst.userId(inType));
        Debug.Log(TAG + "CallbackGoogleLogin() 2");
        HFramework.Singleton<VGameData.VGameSetting>.Instance.OnStartApp();
    }

    public void CallbackFacebookLogin(bool inSuccess, string inDescript, LoginMng.eType inType)
    {
        Debug.Log("zzzzzzzzzzzzzzzzzzzzzzzzz CallbackFacebookLogin : Facebook - " + inSuccess);

        if (inSuccess)
        {
            HFramework.Singleton<VGameData.VAccountManager>.Instance.SetAccountType(VGameData.VAccountManager.enumAccountType.enumFACEBOOK, LoginMng.getInst.userId(inType), true);
        }
        else
        {
            GameManager.Instance.SetFailLoginModule(LoginMng.eType.FaceBook);
        }

        LoginMng.getInst.loginInfoSave(inType, LoginMng.getInst.userId(inType));
        HFramework.Singleton<VGameData.VGameSetting>.Instance.OnStartApp();
        // After the Facebook result is handled, a Google login starts with no callback. If Google
        // is already logged in, login returns at once without calling anything.
        LoginMng.getInst.login(LoginMng.eType.Google, null);
    }

    public void CallbackAppleLogin(bool inSuccess, string inDescript, LoginMng.eType inType)
    {
        Debug.Log("zzzzzzzzzzzzzzzzzzzzzzzzz CallbackAppleLogin : Apple - " + inSuccess);

        if (inSuccess)
        {
            HFramework.Singleton<VGameData.VAccountManager>.Instance.SetAccountType(VGameData.VAccountManager.enumAccountType.enumAPPLEGAMECENTER, LoginMng.getInst.userId(inType), true);
        }
        else
        {
            GameManager.Instance.SetFailLoginModule(LoginMng.eType.AppleGameCenter);
        }

        LoginMng.getInst.loginInfoSave(inType, LoginMng.getInst.userId(inType));
        HFramework.Singleton<VGameData.VGameSetting>.Instance.OnStartApp();
    }

    public void google_init()
    {
        if (_google_init_once) return;

        IPlatforms platform = createPlatform(eType.Google);
        if (platform != null)
        {
            // Initialised without a callback. A later googleLogin supplies CallbackGoogleLogin
            // through setCallback in the existing-key branch of login.
            platform.init(null);

            _platforms.Add(eType.Google, platform);
        }

        _google_init_once = true;
    }

    public void login(eType inType, System.Action<bool, string, eType> inCallback)
    {
        /// dictionary _platforms 에 key 가 있다면~skip
        Debug.Log(TAG + "init() start");

        // A registered platform is reused rather than created again.
        if (_platforms.ContainsKey(inType))
        {
            Debug.Log(TAG + "init() ContainKey :" + inType + ",IsLogin :" + _platforms[inType].IsLogin);

            if (_platforms[inType].IsLogin)
            {
                // The callback runs synchronously with true and an empty description, and no new
                // platform login starts.
                if (inCallback != null) inCallback((true), string.Empty, inType);
                return;
            }

            // The stored callback is replaced before login so the result goes to this caller;
            // passing null clears it.
            _platforms[inType].setCallback(inCallback);
            _platforms[inType].login();
            return;
        }

        IPlatforms platform = createPlatform(inType);

        if (platform != null)
        {
            // Google is not initialised here; its init is done by google_init.
            if (inType != eType.Google)
            {
                platform.init(inCallback);
            }

            _platforms.Add(inType, platform);
        }

        Debug.Log(TAG + "init() end");
        // When createPlatform returns null, nothing is registered, no login starts and the
        // callback is never called.
        if (platform != null) platform.login();
    }

    public void googleLogin()
    {
        Debug.Log("googleLogin");

        login(eType.Google, CallbackGoogleLogin);
    }

    public void facebookLogin()
    {
        Debug.Log("facebookLogin");

        loginInfoLoad();

        // A full platform login runs unless the saved type is FaceBook with a non-empty id. For
        // example, saved type 3 with id "abc" takes the else branch and skips the platform login.
        if (string.IsNullOrEmpty(_load_Id) || _load_loginType != eType.FaceBook)
        {
            login(eType.FaceBook, CallbackFacebookLogin);
        }
        else
        {
            // A new object is created even when one is already registered, and it is only added if
            // the key is absent.
            IPlatforms facebook = createPlatform(eType.FaceBook);
            if (facebook != null && !_platforms.ContainsKey(eType.FaceBook))
                _platforms.Add(eType.FaceBook, facebook);

            // Puts the saved id into the registered platform, so userId returns it when the
            // callback saves the id and sets the account.
            setUserId(eType.FaceBook, _load_Id);
            CallbackFacebookLogin(true, string.Empty, eType.FaceBook);
        }
    }

    public void appleLogin()
    {
        Debug.Log("AppleLogin");

        login(eType.AppleGameCenter, CallbackAppleLogin);
    }

    public void logout(eType inType)
    {
        if (!_platforms.ContainsKey(inType))
        {
            return;
        }

        _platforms[inType].logout();
    }

    public void logoutAll()
    {
        // Saved info is cleared before each platform logs out.
        loginInfoReset();

        foreach (KeyValuePair<eType, IPlatforms> li in _platforms)
        {
            li.Value.logout();
        }

        // Emptying the dictionary makes the next login create fresh platform objects.
        _platforms.Clear();
    }

    public void loginInfoSave(eType inType, string inGetServerId)
    {
        if (!_platforms.ContainsKey(inType))
        {
            return;
        }

        // Written as int and cast back to eType by loginInfoLoad.
        PlayerPrefs.SetInt(_keyLoginType, (int)_platforms[inType].Type);
        PlayerPrefs.SetString(_keyLoginID, _platforms[inType].Id);

        PlayerPrefs.Save();
        Debug.Log(TAG + "loginInfoSave() loginType:" + _platforms[inType].Type + ",login_id:" + _platforms[inType].Id);
    }

    public void loginInfoLoad()
    {
        // With nothing saved, GetInt returns 0 (None) and GetString returns an empty string, so
        // facebookLogin takes the full login path.
        _load_loginType = (eType)PlayerPrefs.GetInt(_keyLoginType);

        _load_Id = PlayerPrefs.GetString(_keyLoginID);
        Debug.Log(TAG + "loginInfoLoad() _load_loginType:" + _load_loginType + ",_load_Id:" + _load_Id);
    }

    void loginInfoReset()
    {
        // Writing 0 makes the next load read back None.
        PlayerPrefs.SetInt(_keyLoginType, 0);
        PlayerPrefs.SetString(_keyLoginID, string.Empty);
        PlayerPrefs.Save();

        _load_loginType = eType.None;
        _load_Id = string.Empty;
    }

    /// <summary>
    /// Unregistered types report false rather than throwing.
    /// </summary>
    public bool logined(eType inType)
    {
        if (!_platforms.ContainsKey(inType))
        {
            return false;
        }
        return _platforms[inType].IsLogin;
    }

    /// <summary>
    /// Returns an empty string for an unregistered type, and callers pass that on to
    /// SetAccountType.
    /// </summary>
    public string userId(eType inType)
    {
        if (!_platforms.ContainsKey(inType))
        {
            return string.Empty;
        }
        return _platforms[inType].Id;
    }
    public string name(eType inType)
    {
        if (!_platforms.ContainsKey(inType))
        {
            return string.Empty;
        }
        return _platforms[inType].Name;
    }

    public void setUserId(eType inType, string inId)
    {
        if (!_platforms.ContainsKey(inType))
        {
            return;
        }
        _platforms[inType].setUserId(inId);
    }

    public void showGoogleAchievement()
    {
        Debug.Log("showGoogleAchievement");

        if (!_platforms.ContainsKey(eType.Google))
        {
            return;
        }

        // The as-cast to GoogleP reaches methods that only the Google platform has.
        GoogleP google = _platforms[eType.Google] as GoogleP;
        google.showAchievement();
    }

    public void googleReportProgress(string inName, float inPercent, System.Action<bool> inCallbackResult)
    {
        if (!_platforms.ContainsKey(eType.Google))
        {
            return;
        }

        GoogleP google = _platforms[eType.Google] as GoogleP;
        google.ReportProgress(inName, inPercent, inCallbackResult);
    }

    /// <summary>
    /// Overloads are chosen by argument type: an int such as 5 increments the achievement by steps,
    /// while a float such as 5f goes to the percent overload and ReportProgress.
    /// </summary>
    public void googleReportProgress(string inName, int inSteps, System.Action<bool> inCallbackResult)
    {
        if (!_platforms.ContainsKey(eType.Google))
        {
            return;
        }

        GoogleP google = _platforms[eType.Google] as GoogleP;
        google.IncrementAchievement(inName, inSteps, inCallbackResult);
    }

    private IPlatforms createPlatform(eType inType)
    {
        // Only None, Google, FaceBook and Guest have cases; every other type falls to default and
        // returns null.
        switch (inType)
        {
            case eType.None:
                return null;
            case eType.Google:
                return new GoogleP();
            case eType.FaceBook:
                return new FacebookP();
            case eType.Guest:
                return new GuestP();
            default:
                return null;
        }
    }
}
