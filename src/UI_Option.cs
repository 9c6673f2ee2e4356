/*
 * Drives an options panel with a settings tab and an account tab. Awake caches both tab roots and
 * the language icon by fixed child order. Start syncs the toggles, switches and sliders with the
 * values stored in PlayerPrefs and fills the user ID and app version labels. SetTab and OnStartUI
 * switch tabs through SetTabIndex, which rebuilds the account layout whenever that tab opens.
 * Setting handlers write to PlayerPrefs, and the resolution, frame and volume handlers also pass
 * the change on at once. Link handlers log in to a provider and, on success, ask the server to
 * link the account.
 */
using HFramework;
using UnityEngine;
using VGameData;

public class UI_Option : MonoBehaviour
{
    Transform set_option;
    Transform set_account;
    Transform set_userInfo;
    UISprite currentLocale;

    private void Awake()
    {
        Transform t = transform;
        // Both tabs live under the first child: child 0 is settings and child 1 is account.
        set_option = t.GetChild(0).GetChild(0);
        set_account = t.GetChild(0).GetChild(1);
        set_userInfo = set_account.Find("set_userInfo");
        // The language button's first child is the flag sprite, updated whenever the settings tab
        // opens.
        currentLocale = t.GetChild(0).GetChild(0).Find("bt_language").GetChild(0).GetComponent<UISprite>();
    }

    void Start()
    {
        RefreshAlarm();
        RefreshBloom(); // glow
        RefreshGameFrame(); // frame
        RefreshResolution(); // resolution
        RefreshVolume_bgm();
        RefreshVolume_sfx();
        RefreshVolume_voice();

        set_userInfo.GetChild(0).GetChild(0).GetComponent<UILabel>().text = VUserManager.Instance.GetUniqID().ToString();
        set_userInfo.Find("num_version").GetComponent<UILabel>().text = VGameSetting.Instance.AppVersion;
    }

    void OnStartUI()
    {
        // Reopens the last chosen tab; on the first opening tabIndex is 0, so settings show.
        SetTabIndex(tabIndex);
    }

    int tabIndex;
    public void SetTab()
    {
        // UIButton.current is the button whose click is being handled, so this works only as an
        // NGUI click callback; its ButtonHelper index picks the tab.
        int idx = UIButton.current.GetComponent<ButtonHelper>().index;
        SetTabIndex(idx);
    }

    void SetTabIndex(int _index)
    {
        tabIndex = _index;
        // Any index other than 0 or 1 is stored but changes nothing on screen.
        switch (tabIndex)
        {
            case 0:
                set_option.gameObject.SetActive(true);
                set_account.gameObject.SetActive(false);
                currentLocale.spriteName = "icon_language_" + VGameSetting.Instance.LanguageCode; // update
                break;
            case 1:
                set_option.gameObject.SetActive(false);
                set_account.gameObject.SetActive(true);
                ShowAccountUI();
                break;
        }
    }

    void ShowAccountUI()
    {
        int accountType = VAccountManager.Instance.GetAccountType();
        Transform set_btns = set_account.GetChild(0);
        // Linked accounts show only their provider's button, centered, plus a state label naming
        // the provider. Guest shows the link buttons. Any other type hides both the buttons and
        // the state.
        switch (accountType)
        {
            case (int)VAccountManager.eAccountType.Facebook:
                set_btns.localPosition = Vector3.up * -50;
                set_btns.GetChild(0).localPosition = Vector3.zero;
                set_btns.GetChild(0).gameObject.SetActive(true);
                set_btns.GetChild(1).gameObject.SetActive(false);
                set_btns.GetChild(2).gameObject.SetActive(false);

                Transform set_state = set_account.GetChild(1);
                set_state.gameObject.SetActive(true);
                string accountID = VAccountManager.Instance.GetAccountID();
                set_state.GetChild(0).GetComponent<UILabel>().text = string.Format(Localization.Get("accountState"), "Facebook");
                break;
            case (int)VAccountManager.eAccountType.Google:
                set_btns.localPosition = Vector3.up * -50;
                // Google and GameCenter both show the button at child 1.
                set_btns.GetChild(1).localPosition = Vector3.zero;
                set_btns.GetChild(0).gameObject.SetActive(false);
                set_btns.GetChild(1).gameObject.SetActive(true);
                set_btns.GetChild(2).gameObject.SetActive(false);

                set_state = set_account.GetChild(1);
                set_state.gameObject.SetActive(true);
                accountID = VAccountManager.Instance.GetAccountID();
                set_state.GetChild(0).GetComponent<UILabel>().text = string.Format(Localization.Get("accountState"), "Google");
                break;
            case (int)VAccountManager.eAccountType.GameCenter:
                set_btns.localPosition = Vector3.up * -50;
                set_btns.GetChild(1).localPosition = Vector3.zero;
                set_btns.GetChild(0).gameObject.SetActive(false);
                set_btns.GetChild(1).gameObject.SetActive(true);
                set_btns.GetChild(2).gameObject.SetActive(false);

                set_state = set_account.GetChild(1);
                set_state.gameObject.SetActive(true);
                accountID = VAccountManager.Instance.GetAccountID();
                set_state.GetChild(0).GetComponent<UILabel>().text = string.Format(Localization.Get("accountState"), "GameCenter"); ;
                break;
            case (int)VAccountManager.eAccountType.Guest:
                // In the Guest layout, buttons 0 and 2 sit at +50 and button 1 at -30. Button 1
                // keeps whatever active state an earlier layout left, button 2 is hidden, and the
                // state label is removed.
                set_btns.localPosition = Vector3.zero;
                set_btns.GetChild(0).localPosition = Vector3.up * 50;
                set_btns.GetChild(1).localPosition = Vector3.up * -30;
                set_btns.GetChild(2).localPosition = Vector3.up * 50;

                set_btns.GetChild(0).gameObject.SetActive(true);
                set_btns.GetChild(2).gameObject.SetActive(false);
                set_account.GetChild(1).gameObject.SetActive(false);
                break;
            default:
                set_account.GetChild(0).gameObject.SetActive(false);
                set_account.GetChild(1).gameObject.SetActive(false);
                break;
        }
    }

    public void AccountLink_Google()
    {
        Debug.Log("google link   !!!!!!!!!!!");

        // The callback runs when login finishes. On failure nothing happens; on success, the ID
        // sent is read from LoginMng again rather than taken from _id.
        LoginMng.getInst.login(LoginMng.eType.Google, delegate (bool _success, string _id, LoginMng.eType _type)
        {
            if (_success == true)
            {
                VNetManager.Instance.ReqGameAuthLink(VAccountManager.eAccountType.Google, LoginMng.getInst.userId(LoginMng.eType.Google));
            }
        });
    }
    public void AccountLink_FaceBook()
    {
        Debug.Log("facebook link  !!!!!!!!!!!");

        LoginMng.getInst.login(LoginMng.eType.FaceBook, delegate (bool _success, string _id, LoginMng.eType _type)
        {
            if (_success == true)
            {
                VNetManager.Instance.ReqGameAuthLink(VAccountManager.eAccountType.Facebook, LoginMng.getInst.userId(LoginMng.eType.FaceBook));
            }
        });
    }
    public void AccountLink_GameCenter()
    {
        Debug.Log("GameCenter link  !!!!!!!!!!!");

        LoginMng.getInst.login(LoginMng.eType.AppleGameCenter, delegate (bool _success, string _id, LoginMng.eType _type)
        {
            if (_success == true)
            {
                VNetManager.Instance.ReqGameAuthLink(VAccountManager.eAccountType.GameCenter, LoginMng.getInst.userId(LoginMng.eType.AppleGameCenter));
            }
        });
    }

    public void LogOut()
    {
        Debug.Log("UI Option - LogOut");
        VAccountManager.Instance.ClearData();
        GameManager.Instance.ApplicationRestart(true);
    }

    // Option Setting
    public void SetBloom() // bloom Effect on/off
    {
        // UIToggle.current is the toggle firing the change. Only 1 or 0 is stored, and nothing
        // here applies bloom right away.
        bool show = UIToggle.current.value;

        int option = show ? 1 : 0;
        PlayerPrefs.SetInt("Option_Bloom", option);
    }

    public void SetResolution()
    {
        int option = PlayerPrefs.GetInt("Resolution", 0);
        // Flips between 0 and 1, so 0 becomes 1 and 1 becomes 0; any other stored value is folded,
        // e.g. 3 becomes 0.
        option = (option + 1) % 2;
        PlayerPrefs.SetInt("Resolution", option);
        // The new value is saved before the knob refresh, so RefreshResolution reads it.
        RefreshResolution();
        GameManager.Instance.SetResolution();
    }
    public void SetGameFrame()
    {
        int option = PlayerPrefs.GetInt("GameFrame", 0);
        option = (option + 1) % 2;
        PlayerPrefs.SetInt("GameFrame", option);
        RefreshGameFrame();
        GameManager.Instance.SetGameFrame();
    }
    public void SetAlarm()
    {
        bool show = UIToggle.current.value;

        int option = show ? 1 : 0;
        PlayerPrefs.SetInt("Option_Alarm", option);
    }
    public void SetVolume_sfx()
    {
        // UIProgressBar.current is the slider being moved. NGUI keeps its value between 0 and 1,
        // and that value is both stored and sent to the sound object.
        float volume = UIProgressBar.current.value;
        PlayerPrefs.SetFloat("Option_Volume_sfx", volume);
        UI_Control.Instance.GetSoundObj().SetVolume_Fx(volume);
    }
    public void SetVolume_bgm()
    {
        float volume = UIProgressBar.current.value;
        PlayerPrefs.SetFloat("Option_Volume_bgm", volume);
        UI_Control.Instance.GetSoundObj().SetVolume_BGM(volume);
    }
    public void SetVolume_voice()
    {
        float volume = UIProgressBar.current.value;
        PlayerPrefs.SetFloat("Option_Volume_voice", volume);
        UI_Control.Instance.GetSoundObj().SetVolume_Voice(volume);
    }

    void RefreshBloom()
    {
        // A missing key reads as 0, so bloom starts off until the player turns it on.
        int show = PlayerPrefs.GetInt("Option_Bloom", 0);
        set_option.Find("glow/Toggle").GetComponent<UIToggle>().value = (show == 1);
    }
    void RefreshAlarm()
    {
        int show = PlayerPrefs.GetInt("Option_Alarm", 0);
        set_option.Find("alarm/Toggle").GetComponent<UIToggle>().value = (show == 1);
    }
    void RefreshVolume_sfx()
    {
        // Every volume defaults to 0.5 when nothing has been saved yet.
        float vol = PlayerPrefs.GetFloat("Option_Volume_sfx", 0.5f); // defualt 0.5f
        set_option.Find("sfx/Slider").GetComponent<UISlider>().value = vol;
    }
    void RefreshVolume_bgm()
    {
        float vol = PlayerPrefs.GetFloat("Option_Volume_bgm", 0.5f); // defualt 0.5f
        set_option.Find("bgm/Slider").GetComponent<UISlider>().value = vol;
    }
    void RefreshVolume_voice()
    {
        float vol = PlayerPrefs.GetFloat("Option_Volume_voice", 0.5f); // defualt 0.5f
        set_option.Find("voice/Slider").GetComponent<UISlider>().value = vol;
    }
    void RefreshGameFrame()
    {
        int option = PlayerPrefs.GetInt("GameFrame", 0);
        // The switch knob sits 26 units to the right for option 0 and at the origin for option 1;
        // RefreshResolution uses the same layout.
        if (option == 0)
        {
            set_option.Find("frame/Toggle").GetChild(0).localPosition = Vector3.right * 26;
        }
        else
        {
            set_option.Find("frame/Toggle").GetChild(0).localPosition = Vector3.zero;
        }
    }
    void RefreshResolution()
    {
        int option = PlayerPrefs.GetInt("Resolution", 0);
        if (option == 0)
        {
            set_option.Find("resolution/Toggle").GetChild(0).localPosition = Vector3.right * 26;
        }
        else
        {
            set_option.Find("resolution/Toggle").GetChild(0).localPosition = Vector3.zero;
        }
    }

    public void OnClick_LanguageSetup()
    {
        // Language choice is handed to UI_Control, and the flag icon is refreshed the next time
        // the settings tab is shown.
        UI_Control.Instance.UIOn_LanguageSetup();
    }
}
