/*
 * Runs the title screen. On start it restores or picks the language, shows the logo for two
 * seconds, then logs in with the saved account type or opens the account picker. VNetManager
 * reports login stages through ShowProgress, which shows the matching localized text. After the
 * logo, a key press or tap that misses GUI colliders starts the game server login. This needs no
 * other UI open and an account type set, and it fires at most once per second.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UI_Intro : MonoBehaviour
{
    #region INTERFACE DELEGATE
    #endregion INTERFACE DELEGATE

    #region INSPECTOR PUBLIC

	public Transform bt_language;
	public UILabel txt_progress;

    /// <summary>
    /// Last stage index from VNetManager, kept so UnuseUIOff can redraw the progress text after a
    /// language change.
    /// </summary>
    private int curIndex = 0;

    public Transform baseUI;
    public Transform set_serverSelectBtn;

    public Transform logo;
    public Texture logo_kr;
    public Texture logo_en;

    #endregion

    #region PRIVATE MEMBER

	private Transform			set_account					= null;

    /// <summary>
    /// Starts at 1 so the first valid press passes the one-second debounce in Update.
    /// </summary>
    private float				keyDelay					= 1f;

    /// <summary>
    /// Stays false until ShowLogo has waited two seconds; until then Update ignores all input.
    /// </summary>
    private bool				startFinish					= false;

    private Ray					ray;
	private RaycastHit			castHit;
	public LayerMask			guiLayer;
	public Camera				cam_UI;
	
	#endregion			// End of PRIVATE MEMBER

    #region PROPERTIES

    #endregion			// End of PROPERTIES
	
	#region MONOBEHAVIOUR METHOD

    void Awake()
    {
		HFramework.Singleton<VGameData.VAccountManager>.Instance.LoadData();
        NotificationMng.Instance.Init();
        LoginMng.getInst.google_init();
    }

	private IEnumerator InitLanguage()
	{
        yield return null;

		Debug.Log("InitLanguage");
		// With no saved language, the country code decides: "KR" gives Korean and any other code
		// gives English. The country code itself is then stored as the language code.
		if(!PlayerPrefs.HasKey("Language"))
		{
			Localization.language = "Korean"; // default
			Debug.Log("InitLanguage : init");
			string countryCode = HFramework.Singleton<VGameData.VGameSetting>.Instance.CountryCode;
			if(countryCode.ToUpper() == "KR")
			{
				Localization.language = "Korean";
			}
			else
			{
				Localization.language = "English";
			}
			HFramework.Singleton<VGameData.VGameSetting>.Instance.SetLanguageCode(countryCode);
		}
		else
		{
			Localization.language = PlayerPrefs.GetString("Language", "Korean"); // default
			Debug.Log("InitLanguage : load : " + Localization.language);

            // A saved language maps to a code for the button sprites: "Korean" gives "KR" and any
            // other language gives "US". For example, a saved "English" leads to sprite
            // "icon_flag_US".
            string localeString = string.Empty;
            if (Localization.language == "Korean")
            {
                localeString = "KR";
            }
            else
            {
                localeString = "US";
            }
			HFramework.Singleton<VGameData.VGameSetting>.Instance.SetLanguageCode(localeString);
		}

		RefreshLanguageButton();
	}
	void Start()
	{
        GameManager.Instance.SetLoadingGauge(1f, string.Empty);

        
		// ShowProgress is registered before the coroutines start, so stage updates from the net
		// manager reach the label from here on.
		VGameData.VNetManager.Instance.SetProcessUICallback(ShowProgress);
		StartCoroutine(InitLanguage());
        StartCoroutine(ShowLogo());

        PlayerPrefs.SetInt("LastGameMode", (int)eGameModeType.DEFAULT);
	}
	private void RefreshLanguageButton()
	{
		string languageStr = HFramework.Singleton<VGameData.VGameSetting>.Instance.LanguageCode;
		bt_language.GetChild(0).GetComponent<UISprite>().spriteName = "icon_language_"+languageStr;
		bt_language.GetChild(1).GetComponent<UISprite>().spriteName = "icon_flag_"+languageStr;
	}

	private void ShowProgress(int _index)
	{
        curIndex = _index;

        string progressStr = string.Empty;

        // The case comments name the stages. Stage 0 and any unlisted index leave progressStr
        // empty, so the label keeps its old text.
        switch (_index)
        {
            case 0: // 약관 체크 및 업데이트

                break;

            case 1: // 계정계 로그인
                // With an account type already set, this stage only shows the connecting text.
                // With none, it shows which social login failed, if any matches, and opens the
                // account picker.
                if (HFramework.Singleton<VGameData.VAccountManager>.Instance.GetAccountType() != VGameData.VAccountManager.AccountType.NONE)
                {
                    progressStr = Localization.Get("ConnectAccountServer");
                    break;
                }

                switch (GameManager.Instance.GetFailLoginModule())
                {
                    case  (int)SocialTool.NetworkType.GOOGLE:
                        progressStr = Localization.Get("CannotAccountModule_google");
                        break;
                    case (int)SocialTool.NetworkType.FACEBOOK:
                        progressStr = Localization.Get("CannotAccountModule_facebook");
                        break;
                    case (int)SocialTool.NetworkType.GAMECENTER:
                        progressStr = Localization.Get("CannotAccountModule_gamecenter");
                        break;
                }

                AccountTypeChange();
                break;

            case 2: // 계정계 응답 대기
                progressStr = Localization.Get("WaitAccountServer");
                break;

            case 3: // 계정계 로그인 완료, 시작 대기
                progressStr = Localization.Get("pressStart");
                break;

            case 4: // 게임계 로그인 시도
                progressStr = Localization.Get("ConnectGameServer");
                break;

            case 5: // 게임계 로그인 완료, 시작 가능
                progressStr = Localization.Get("ReadyToGame");
                break;
        }

        if (!string.IsNullOrEmpty(progressStr))
        {
            txt_progress.text = progressStr;
        }
	}

    public void ShowServerSeletButton()
    {
        string serverName = VGameData.VNetManager.Instance.GetAccount().m_gameServerInfo.ServerName;
        string serverNameText = string.Format(Localization.Get("serverName"), serverName);
        set_serverSelectBtn.GetChild(0).GetChild(0).GetComponent<UILabel>().text = serverNameText;
        set_serverSelectBtn.gameObject.SetActive(true);
    }

    public void HideServerSelectButton()
    {
        set_serverSelectBtn.gameObject.SetActive(false);
    }

	/// <summary>
	/// When _on is true the base UI is hidden. Progress text, language button and logo are rebuilt
	/// either way, since the language may have changed meanwhile.
	/// </summary>
	public void UnuseUIOff(bool _on)
	{
        baseUI.gameObject.SetActive(!_on);
		ShowProgress(curIndex);
		RefreshLanguageButton();
        SetLogo();
	}

    public void SetLogo()
    {
        if (Localization.language == "Korean")
        {
            logo.GetComponent<UITexture>().mainTexture = logo_kr;
            GameManager.Instance.ActiveAllChild(logo);

            // The terms UI opens only on the Korean path, when IsSigned returns zero or less.
            if (HFramework.Singleton<VGameData.VUserManager>.Instance.IsSigned() <= 0)
            {
                HFramework.Singleton<UI_Control>.Instance.UIOn_Terms();
            }
        }
        else
        {
            logo.GetComponent<UITexture>().mainTexture = logo_en;
            GameManager.Instance.HideAllChild(logo);
        }
    }

    private IEnumerator ShowLogo()
    {
        SetLogo();
        yield return new WaitForSeconds(2f);
        startFinish = true;

        GetAccountType();
    }

	private void GetAccountType()
	{
		// A type of 0 opens the account picker; any other value is passed to SetAccountType as a
		// network type.
		int type = (int)HFramework.Singleton<VGameData.VAccountManager>.Instance.GetAccountType();
		if(type == 0)
		{
			AccountTypeChange();
		}
		else
		{
			SetAccountType(type);
		}
	}

	public void SetAccountType_Button()
	{
		// The ButtonHelper index on each picker button holds the network type for that login.
		int type = UIButton.current.GetComponent<ButtonHelper>().index;
		SetAccountType(type);
		HFramework.Singleton<UI_Control>.Instance.CloseAllUI();
	}

	private void SetAccountType(int _type)
	{
        switch (_type)
        {
            case (int)SocialTool.NetworkType.FACEBOOK:
			    LoginMng.getInst.facebookLogin(); 
                break;

            case (int)SocialTool.NetworkType.GOOGLE:
			    LoginMng.getInst.googleLogin();
                break;

            case (int)SocialTool.NetworkType.GAMECENTER:
                LoginMng.getInst.appleLogin();
                break;

            // Guest needs no social login: it records the account type and calls OnStartApp
            // directly. Values outside these four cases are only logged.
            case (int)SocialTool.NetworkType.GUEST:
                HFramework.Singleton<VGameData.VAccountManager>.Instance.SetAccountType(VGameData.VAccountManager.AccountType.GUEST);
                HFramework.Singleton<VGameData.VGameSetting>.Instance.OnStartApp();
                break;
        }

		Debug.Log("UI Intro : Click Login Type : " + _type);
	}

    public void logoFinish()
    {
    }

	public void AccountChange()
	{
	}

    public void AccountTypeChange()
    {
		HFramework.Singleton<UI_Control>.Instance.UIOn_Account();
		// set_account is cached after the first call, so the picker buttons get their click
		// handler once even though the UI is opened on every call.
		if(set_account == null)
		{
			set_account = HFramework.Singleton<UI_Control>.Instance.GetUIObj(eGUISetID.Account);
			Transform set_type = set_account.GetChild(0);
			set_type.GetChild(0).gameObject.SetActive(true);
			set_type.GetChild(1).gameObject.SetActive(false);
			GameManager.Instance.SetIconArrayActive(set_type, false);
			for(int i = 0; i < set_type.childCount; i++)
			{
				EventDelegate.Add(set_type.GetChild(i).GetComponent<UIButton>().onClick, SetAccountType_Button);
			}
		}
    }
	
	void Update()
	{
        if (!startFinish)
        {
            return;
        }

        if (HFramework.Singleton<UI_Control>.Instance.GetOpenUICount() > 0)
        {
            return;
        }

        // The delay only grows while the title is idle with no UI open, so time spent in other UI
        // does not count toward the debounce.
        keyDelay += Time.deltaTime;

        if (true == Input.anyKeyDown)
		{
			ray = cam_UI.ScreenPointToRay(Input.mousePosition);
			// A hit on the GUI layer means the press landed on a button, so it is not also treated
			// as a start press.
			if(Physics.Raycast(ray, out castHit, 30, guiLayer)) // 30 = cameraFar - cameraNear
			{
				return;
			}

            if (HFramework.Singleton<VGameData.VAccountManager>.Instance.GetAccountType() == VGameData.VAccountManager.AccountType.NONE)
            {
                return;
            }

            // Presses less than one second apart are dropped. Resetting to zero only after all
            // checks pass means rejected presses do not restart the wait.
            if (keyDelay < 1f)
            {
                return;
            }
            keyDelay = 0f;

			// Stage 3 means the account login finished and the screen is waiting for start, so the
			// game login begins without retry. From any other stage the retry flag is set.
			if(VGameData.VNetManager.Instance.GetLoginProcess() == 3)
			{
				VGameData.VNetManager.Instance.SetRetryLogin(false);
				VGameData.VNetManager.Instance.SetGameServerLoginStart(true);
			} 
			else
			{
				VGameData.VNetManager.Instance.SetRetryLogin(true);
				VGameData.VNetManager.Instance.SetGameServerLoginStart(true);
			}
        }        
	}

    public void UIOn_Cheat()
    {
        HFramework.Singleton<UI_Control>.Instance.UIOn_Cheat();
    }

	public void OnClick_LanguageSetup()
	{
		HFramework.Singleton<UI_Control>.Instance.UIOn_LanguageSetup();
	}

    public void OnClick_ServerSelect()
    {
        HFramework.Singleton<UI_Control>.Instance.UIOn_ServerList();
    }

    #endregion
}
