using System;
using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

// The options, the language, the guide, the account link, the terms, the server list and the GM screen, with the
// player's taps.
public class OptionTests : IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    /// <summary>The option menu of the lobby's top menu, its option button: the options open.</summary>
    static void OpenOptions()
    {
        GameRun.Tap(GameRun.Find("set_topMenu(Clone)").GetChild(0));
        GameRun.Tap("bt_option");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Option), "the options open");
        GameRun.RunFrames(1);   // its Start
    }

    /// <summary>The guide of the open screen: its title.</summary>
    static string GuideTitle()
    {
        GameRun.Tap("bt_guide");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Guide), "the guide open");
        string title = GameRun.Find("txt_title").GetComponent<UILabel>().text;
        GameRun.Tap("bt_close");
        GameRun.RunUntil(() => !GameRun.IsOpen(eGUISetID.Guide), "the guide closed");
        return title;
    }

    // The settings are kept in the game's prefs and take effect: the music's volume (a slider dragged; at first the options'
    // half), the glow (a toggle tapped: the main camera's bloom once the options close), the notifications (a toggle), the
    // frame rate (a switch tapped); the next start's sounds, frame rate and options have them.
    [Fact]
    public void TheSettingsAreKeptAtTheNextStart()
    {
        run.ToLobbyWithUser().StartAgain();
        Assert.Equal(0.5f, UI_Control.Instance.GetSoundObj().source_bgm.volume);
        OpenOptions();
        Assert.Equal(0.5f, UI_Control.Instance.GetSoundObj().source_bgm.volume);
        GameRun.Find("bgm").GetChild(0).GetComponent<UISlider>().value = 0.2f;   // the player drags
        GameRun.Tap(GameRun.Find("glow").GetChild(0));
        GameRun.Tap(GameRun.Find("alarm").GetChild(0));
        GameRun.Tap(GameRun.Find("frame").GetChild(0));
        Assert.Equal(0.2f, UI_Control.Instance.GetSoundObj().source_bgm.volume);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.False(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled);
        GameRun.Tap("bt_close");
        Assert.True(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled);

        run.StartAgain();
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(0.2f, UI_Control.Instance.GetSoundObj().source_bgm.volume);
        OpenOptions();
        Assert.Equal(0.2f, GameRun.Find("bgm").GetChild(0).GetComponent<UISlider>().value);
        Assert.True(GameRun.Find("alarm").GetChild(0).GetComponent<UIToggle>().value);
        Assert.Equal(Vector3.zero, GameRun.Find("frame").GetChild(0).GetChild(0).localPosition);   // 30 a second
    }

    // The account tab offers a guest the sign-ins to link the account to; the sign-in stand-ins answer "not signed in",
    // so no link is asked (1104) and the account stays the guest's. Logging out starts the game anew at the sign-in choice,
    // where the guest's tap logs in to the same user.
    [Fact]
    public void AGuestsLinkToASignInThatFailsLeavesTheAccountAndLogOutStartsAnew()
    {
        run.ToLobbyWithUser().StartAgain();
        string guest = VAccountManager.Instance.GetAccountID();
        long user = VUserManager.Instance.GetUniqID();
        OpenOptions();
        GameRun.Tap("tab_account");
        Assert.Equal(VUserManager.Instance.GetUniqID().ToString(), GameRun.Find("num_id").GetComponent<UILabel>().text);
        Assert.Null(GameRun.Find("bt_gameCenter"));
        GameRun.Tap("bt_google");
        GameRun.Tap("bt_facebook");
        GameRun.RunFrames(5);
        Assert.Equal(VAccountManager.AccountType.GUEST, VAccountManager.Instance.GetAccountType());
        Assert.Equal(guest, VAccountManager.Instance.GetAccountID());

        GameRun.Tap("bt_logout");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Account), "the sign-in choice");
        Assert.Equal(VAccountManager.AccountType.NONE, VAccountManager.Instance.GetAccountType());
        GameRun.Tap("bt_guest");
        GameRun.PressToStart();
        GameRun.BackToLobby();   // the shop the lobby shows at a first visit closed: log out forgot the visit
        Assert.Equal(guest, VAccountManager.Instance.GetAccountID());
        Assert.Equal(user, VUserManager.Instance.GetUniqID());
    }

    // A first start in Korean asks for the terms (UI_Terms): one signed is not enough, both signed close them and the
    // sign is kept; the start goes on to the lobby.
    [Fact]
    public void BothTermsSignedCloseThemAndTheSignIsKept()
    {
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.UserTerms), "the terms");
        GameRun.Tap("bt_signTerms");
        Assert.True(GameRun.IsOpen(eGUISetID.UserTerms));
        GameRun.Tap("bt_signPolicy");
        Assert.False(GameRun.IsOpen(eGUISetID.UserTerms));
        Assert.Equal(2, PlayerPrefs.GetInt("Signed"));
        run.ToLobby();
        Assert.Equal(2, VUserManager.Instance.IsSigned());
    }

    // The intro's language button at the sign-in choice opens the languages: the one chosen is the texts'.
    [Fact]
    public void TheIntrosLanguageButtonSwitchesTheLanguage()
    {
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.UserTerms), "the terms");
        GameRun.Tap("bt_signTerms");
        GameRun.Tap("bt_signPolicy");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Account), "the sign-in choice");
        GameRun.Tap("bt_language");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.LanguageSetup), "the languages open");
        GameRun.Tap("US");
        GameRun.Tap("bt_confirm");
        Assert.Equal("English", Localization.language);
    }

    // A development build's option menu offers the GM screen (UI_Cheat): its rewards are asked (1400 ReqType 9999) and
    // given (gold; an item picked from the list of items; a box opened); a stage's command in the camp is refused by the game; a
    // notice goes to every user (5001) and shows; the gold dungeon starts from the camp, its first wave's monsters at full HP.
    [Fact]
    public void TheGmScreensCommandsRun()
    {
        run.ToLobbyWithUser().StartAgain();
        GameRun.Tap(GameRun.Find("set_topMenu(Clone)").GetChild(0));
        GameRun.Tap("bt_cheat");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Cheat), "the GM screen open");

        GameRun.Tap("CheatGoCamp");
        Assert.Equal("Stage Only Cheat!", CommonPopupManager.Instance.CurrentPopup.message);

        int gold = VUserManager.Instance.GetGold();
        GameRun.Tap("CheatGold");
        GameRun.RunUntil(() => VUserManager.Instance.GetGold() == gold + 2000000, "the gold given");

        GameRun.Tap("ShowItem");
        const int potion = 203001;   // the list's first potion (of the data's items)
        GameRun.Tap(Array.Find(GameRun.Find("scroll").GetComponentsInChildren<ButtonHelper>(), b => b.index == potion).transform);
        GameRun.RunUntil(() => VItemManager.Instance.FindID(1, potion) != null, "the item given (in the bag)");

        GameRun.Tap("CheatMaterial");   // a box (MATERIAL_BOX ELEMENT_COMMON) of 10: one of its element stones, 10 of it
        GameRun.RunUntil(() => VMaterialManager.Instance.GetItemCount(1, "ELEMENT_EXP", true) == 10, "the box's material given");

        GameRun.Find("input").GetComponent<UIInput>().value = "Maintenance at six";   // the GM types
        GameRun.Tap("bt_notice");
        GameRun.RunUntil(() => GameRun.Find("popup_FLASHNOTICE(Clone)") != null, "the notice shown");
        Assert.Equal("Maintenance at six", GameRun.Find("popup_FLASHNOTICE(Clone)").GetChild(0).GetComponent<UILabel>().text);

        GameRun.Tap("CheatStageGold");
        StageRun.Loaded();
        CharacterContainer.Instance.LoopEnemy(c => Assert.Equal(c._maxHp, c.GetHP()));
    }

    // The server list from the intro once the account server has answered (102's list: the stand-in's one server, the
    // account's user there with its main's level): the server chosen shows on the intro's button, and the start goes on to
    // the lobby.
    [Fact]
    public void AServerIsChosenFromTheList()
    {
        run.ToLobbyWithUser("Hero").Restart(s => s.Set("Main", "Level", 7));
        GameRun.RunUntil(() => GameRun.Find("bt_server") != null, "the server button");
        GameRun.Tap("bt_server");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.ServerList), "the server list");
        Transform server = GameRun.Find("bt_serverItem(Clone)");
        Assert.Equal("Local 서버", server.GetChild(0).GetComponent<UILabel>().text);
        Assert.Equal("LV.7 Hero", server.GetChild(1).GetComponent<UILabel>().text);
        GameRun.Tap(server);
        Assert.False(GameRun.IsOpen(eGUISetID.ServerList));
        Assert.Equal("Local 서버", GameRun.Find("txt_server").GetComponent<UILabel>().text);
        run.ToLobby();
    }

    // The back key in the lobby closes the open screen first; with none open the game's quit screen (UI_Quit) opens, and
    // its quit quits.
    [Fact]
    public void TheBackKeyClosesAScreenThenAsksToQuit()
    {
        run.ToLobbyWithUser().StartAgain();
        OpenOptions();
        Input.PressKey(KeyCode.Escape);
        GameRun.RunUntil(() => !GameRun.IsOpen(eGUISetID.Option), "the options closed");
        Assert.False(GameRun.IsOpen(eGUISetID.Quit));
        GameRun.RunFrames(2);
        Input.PressKey(KeyCode.Escape);
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Quit), "asked to quit");
        Assert.False(Application.isQuitting);
        GameRun.Tap("bt_quit");
        Assert.True(Application.isQuitting);
    }

    // The stage's pause opens only in a battle (UI_Stage's check): the retreat's remark shown, going back without a
    // return feather refused (the shop offered: no), resume back to the battle; retry starts the game anew, into the field.
    [Fact]
    public void TheStagesPauseOpensInABattle()
    {
        run.ToLobbyWithUser();
        StageRun.OpenWorld();
        StageRun.EnterFirstField();
        GameRun.Tap("bt_pause");
        Assert.False(GameRun.IsOpen(eGUISetID.Pause));
        StageRun.MeetNearestMonster();
        StageRun.AllyTurn();
        GameRun.Tap("bt_pause");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Pause), "the pause");
        Assert.NotNull(GameRun.Find("txt_desc"));
        GameRun.Tap("bt_comeback");
        Assert.Equal("error_notEnoughFeather", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.Answer(false);
        GameRun.Tap("bt_resume");
        Assert.False(GameRun.IsOpen(eGUISetID.Pause));
        Assert.True(StageRun.Stage.battleMode);
        GameRun.Tap("bt_pause");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Pause), "the pause");
        GameRun.Tap("bt_retry");
        GameRun.PressToStart();   // the game started anew: the login, the field in progress
        StageRun.Loaded();
    }

    // The language chosen in the options (the device's is Korean) switches the texts the game shows and is kept at the
    // next start.
    [Fact]
    public void TheLanguageChosenSwitchesTheTextsAndIsKeptAtTheNextStart()
    {
        run.ToLobbyWithUser().StartAgain();
        OpenOptions();
        Assert.Equal("옵션", GuideTitle());

        GameRun.Tap("bt_language");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.LanguageSetup), "the languages open");
        GameRun.Tap("US");
        GameRun.Tap("bt_confirm");
        GameRun.RunUntil(() => !GameRun.IsOpen(eGUISetID.LanguageSetup) && GameRun.IsOpen(eGUISetID.Option), "back in the options");
        Assert.Equal("Options", GuideTitle());
        Assert.Equal("icon_language_US", GameRun.Find("bt_language").GetChild(0).GetComponent<UISprite>().spriteName);

        run.StartAgain();
        Assert.Equal("English", Localization.language);
        OpenOptions();
        Assert.Equal("Options", GuideTitle());
    }
}
