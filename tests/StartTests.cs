/*
 * Each fact gets a fresh Start host, booted in the constructor and disposed afterwards, so every
 * test begins from a clean run. The tests move time forward in two ways: they wait on a condition
 * with GameRun.RunUntil, or they step a set number of frames with PlayerLoop.Frame or
 * PlayerLoop.Run. They then check the scene name, the GameManager singleton and the
 * CommonPopupManager against what the frame loop should have produced.
 */
using System;
using Host;
using UnityEngine;
using Xunit;

// The start (host/): the intro from a clean run, and the game shell's own rules run by the frame loop.
public class StartTests : IDisposable
{
    /// <summary>
    /// Only the server address comes from the stored settings; RunSeconds and FrameMilliseconds are
    /// fixed here so every fact gets the same time bound and frame length.
    /// </summary>
    readonly Start start = new Start(new HostSettings { ServerAddress = HostSettings.Load().ServerAddress, RunSeconds = 20, FrameMilliseconds = 20 });

    /// <summary>
    /// xUnit builds a new instance for each fact, so Boot and Dispose bracket every single test and
    /// no run state carries into the next.
    /// </summary>
    public StartTests() { start.Boot(); }
    public void Dispose() { start.Dispose(); }

    // No account kept and no tap: after the logo the intro opens the sign-in choice and waits there (the platform
    // sign-ins answer "not signed in"; nothing is chosen for the player).
    [Fact]
    public void WithNoAccountKeptTheIntroWaitsAtTheSignInChoice()
    {
        UI_Control ui = HFramework.Singleton<UI_Control>.Instance;
        GameRun.RunUntil(() => ui.IsOpenUI(eGUISetID.Account));
        // Thirty more frames of 0.1 after the choice opens show that it stays open and does not
        // move on by itself.
        for (int i = 0; i < 30; i++) PlayerLoop.Frame(0.1f);

        Assert.True(ui.IsOpenUI(eGUISetID.Account));
        Assert.Equal(StartState.LanguageSet, start.State);
    }

    [Fact]
    public void MoveSceneGoesThroughTheLoadingSceneAndKeepsTheGameManager()
    {
        GameRun.RunUntil(Scenes.IntroReady);
        GameManager gm = GameManager.Instance;

        // Before any frame runs, the manager already reports neither intro nor loaded data. The
        // Loading scene must come first, and data load completes only once Camp is current.
        gm.MoveScene("Camp");
        Assert.False(gm.IsIntro());
        Assert.False(gm.CheckDataLoad());
        GameRun.RunUntil(() => Application.loadedLevelName == "Loading");
        GameRun.RunUntil(() => gm.CheckDataLoad());

        Assert.Equal("Camp", Application.loadedLevelName);
        Assert.True(gm.IsCamp());
        Assert.Same(gm, GameManager.Instance);
        // The loading gauge ends full and no UI_Loading object remains after arriving in Camp.
        Assert.Equal(1f, gm.gauge_loading.value);
        Assert.Null(UnityEngine.Object.FindObjectOfType<UI_Loading>());
    }

    [Fact]
    public void MoveSceneWithoutLoadingCallsTheLoadedActionOnceThere()
    {
        GameRun.RunUntil(Scenes.IntroReady);
        bool loaded = false;
        // With false the loading scene is skipped. The callback stores whether Depot is the
        // current scene when it fires, so loaded becomes true only if the action ran after the
        // switch.
        GameManager.Instance.MoveScene("Depot", false, () => loaded = Application.loadedLevelName == "Depot");
        GameRun.RunUntil(() => loaded);
        Assert.True(GameManager.Instance.CheckDataLoad());
    }

    [Fact]
    public void PopupsAnswerLastFirstAndTheBackKeyClosesAsNo()
    {
        string answers = "";
        CommonPopupManager popups = CommonPopupManager.Instance;
        popups.StartPopup(CommonPopupManager.ePopupType.YESNO, "first", () => answers += "1y", () => answers += "1n");
        popups.StartPopup(CommonPopupManager.ePopupType.YESNO, "second", () => answers += "2y", () => answers += "2n");

        Assert.Equal("second", popups.txt_message.text);
        // Clicking yes answers the later popup and brings back the earlier one. The first IsClose
        // closes that remaining popup as a no and returns true. The second finds nothing open and
        // returns false, which gives the answer string 2y1n.
        popups.bt_yes.SendMessage("OnClick");
        Assert.Equal("first", popups.txt_message.text);
        Assert.True(popups.IsClose());
        Assert.False(popups.set_popup.activeSelf);
        Assert.False(popups.IsClose());
        Assert.Equal("2y1n", answers);
    }

    [Fact]
    public void AnErrorToastGoesByItselfAfterItsTime()
    {
        CommonPopupManager.Instance.SimpleError("error_invenFull");
        Assert.True(CommonPopupManager.Instance.IsPopup());
        Assert.Equal("error_invenFull", CommonPopupManager.Instance.CurrentPopup.message);
        // The split of 10 and then 11 frames brackets the toast's lifetime: it still shows after
        // the first batch and is gone after the second.
        PlayerLoop.Run(10, 0.1f);
        Assert.True(CommonPopupManager.Instance.IsPopup());
        PlayerLoop.Run(11, 0.1f);
        Assert.False(CommonPopupManager.Instance.IsPopup());
    }

    [Fact]
    public void AGaugeWithLevelUpsFillsToTheEndOnceEachThenStopsAtItsTarget()
    {
        GameRun.RunUntil(Scenes.IntroReady);
        UIProgressBar bar = new GameObject("bar").AddComponent<UIProgressBar>();
        var levels = new System.Collections.Generic.List<int>();
        // The callback checks that the id passed last, 7, comes back with each level. The bar
        // fills to the end twice, reporting levels 1 and 2, then settles at 0.25.
        GameManager.Instance.GaugeAnimation(bar, 0f, 1f, 0.5f, 0.25f, 2, (id, level) => { Assert.Equal(7L, id); levels.Add(level); }, 7);

        PlayerLoop.Run(30, 0.1f);

        Assert.Equal(new[] { 1, 2 }, levels);
        Assert.Equal(0.25f, bar.value);
    }

    [Fact]
    public void IconsInRowsAreCentredRowByRow()
    {
        GameManager gm = GameManager.Instance;
        // 5 icons, 3 a row: the first row's middle icon and the second row's two, around the centre.
        Assert.Equal(new Vector3(0f, 50f, 0f), gm.SetIconArrayPosXY(5, 3, 1, 100f, 100f));
        // Index is zero-based and cells are 100 by 100. Rows sit at y +50 and -50 around the
        // centre. Index 1 is the middle of the three-icon first row at x 0. The two-icon second
        // row is centred on its own, so indexes 3 and 4 sit at x -50 and +50.
        Assert.Equal(new Vector3(-50f, -50f, 0f), gm.SetIconArrayPosXY(5, 3, 3, 100f, 100f));
        Assert.Equal(new Vector3(50f, -50f, 0f), gm.SetIconArrayPosXY(5, 3, 4, 100f, 100f));
    }
}
