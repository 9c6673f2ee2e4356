using UnityEngine;
using VGameData;

namespace Host
{
    public static partial class Scenes
    {
        // The intro screen: the object tagged "ui" with UI_Intro, and the fields its scene wires.
        static void BuildIntroScreen(Transform uiRoot)
        {
            GameObject go = new GameObject("UI_Intro");
            go.transform.SetParent(uiRoot, false);
            go.tag = "ui";
            go.SetActive(false);
            UI_Intro intro = go.AddComponent<UI_Intro>();
            Transform t = go.transform;
            intro.bt_language = Button(t, "bt_language", intro, "OnClick_LanguageSetup");
            Placeholder<UISprite>(intro.bt_language, "icon_language", true);
            Placeholder<UISprite>(intro.bt_language, "icon_flag", true);
            intro.txt_progress = Placeholder<UILabel>(t, "txt_progress", true);
            intro.baseUI = Placeholder<Transform>(t, "baseUI", true);
            intro.set_serverSelectBtn = Placeholder<Transform>(t, "set_serverSelectBtn");
            Placeholder<UILabel>(Button(intro.set_serverSelectBtn, "bt_server", intro, "OnClick_ServerSelect"), "txt_server", true);
            intro.logo = Placeholder<UITexture>(t, "logo", true).transform;
            intro.logo_kr = new Texture2D(1, 1) { name = "logo_kr" };
            intro.logo_en = new Texture2D(1, 1) { name = "logo_en" };
            intro.cam_UI = uiRoot.GetChild(0).GetComponent<Camera>();
            go.SetActive(true);
        }

        // The language the intro chose shows on its language button ("icon_language_<code>").
        public static bool LanguageShown()
        {
            UI_Intro intro = Object.FindObjectOfType<UI_Intro>();
            return intro != null && intro.bt_language.GetChild(0).GetComponent<UISprite>().spriteName?.StartsWith("icon_language_") == true;
        }
    }

    public sealed partial class Start
    {
        /// <summary>What the build would carry in Resources beside src/Resources, pointing the game at the stand-in server:
        /// Resources/Script: GameSetup (version, package, service type) and AccountHost_<service type> = the account
        /// server's url, as the build carries them (VGameSetting.Load_SetupScript, VNetAccount.Load_HostIP read them).</summary>
        public static void AddSetupTexts(string accountUrl)
        {
            string serviceType = defVersionType.GetStrName(1);
            Resources.Add("Script/GameSetup", new TextAsset("{ \"Version\": \"" + Application.version + "\", \"PackageName\": \""
                + Application.identifier + "\", \"ServiceTypeName\": \"" + serviceType + "\" }"));
            Resources.Add("Script/AccountHost_" + serviceType, new TextAsset(accountUrl));
        }

        // The terms shown at a start in Korean, signed; on the sign-in choice (the Account set of the intro), the guest button;
        // once the account server answered,
        // "press to start": a tap anywhere (UI_Intro.Update reads Input.anyKeyDown; the engine stand-in has a way
        // to press for this: Input.PressAnyKey).
        void Tap()
        {
            if (Object.FindObjectOfType<UI_Intro>() == null) return;   // nothing to tap before the intro is up
            if (HFramework.Singleton<UI_Control>.Instance.IsOpenUI(eGUISetID.UserTerms))   // the terms, each signed
            {
                foreach (UIButton sign in HFramework.Singleton<UI_Control>.Instance.GetUIObj(eGUISetID.UserTerms).GetComponentsInChildren<UIButton>())
                    if (sign.name.StartsWith("bt_sign")) sign.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                return;
            }
            if (VNetManager.Instance.GetLoginProcess() == defVLoginProcess.Try_GameLogin)
            {
                Input.PressAnyKey();
                return;
            }
            if (!HFramework.Singleton<UI_Control>.Instance.IsOpenUI(eGUISetID.Account)) return;
            if (HFramework.Singleton<VAccountManager>.Instance.GetAccountType() != 0) return;
            foreach (ButtonHelper button in HFramework.Singleton<UI_Control>.Instance.GetUIObj(eGUISetID.Account).GetComponentsInChildren<ButtonHelper>())
                if (button.index == (int)SocialTool.NetworkType.GUEST)
                {
                    button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                    return;
                }
        }

        // Read once the intro is up (the game's managers come with it), and on through the scenes after it.
        void ReadLoginState(ref StartState state)
        {
            string scene = Application.loadedLevelName;
            if (state < StartState.Intro && (scene == "Intro" || scene == "")) return;
            if (state == StartState.Intro && Scenes.LanguageShown()) state = StartState.LanguageSet;
            if (HFramework.Singleton<VAccountManager>.Instance.GetAccountType() == 0) return;
            if (state < StartState.SignedIn) state = StartState.SignedIn;
            int process = VNetManager.Instance.GetLoginProcess();
            if (process >= defVLoginProcess.Try_GameLogin) state = StartState.AccountServer;
            if (process >= defVLoginProcess.Wait_GameLogin) state = StartState.GameServer;
            if (!VNetManager.Instance.m_bLoginCompleted) return;
            state = StartState.LoggedIn;
            if (GameManager.Instance.IsCamp() && GameManager.Instance.CheckDataLoad() && Scenes.LobbyFrameUp()) state = StartState.Lobby;
        }
    }
}
