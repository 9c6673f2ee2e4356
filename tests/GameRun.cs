using System;
using System.Diagnostics;
using System.Threading;
using HFramework;
using HFramework.Net;
using Host;
using Stubs.Server;
using UnityEngine;
using VGameData;
using Xunit;

// The team's way to run the game in a test as a player does: a clean start (the host's own, on the settings'
// address), the guest sign-in to the lobby, the new user made through the tutorial, the player's taps (NGUI's OnClick
// on the button object) and frames until the game shows what is awaited. What a player reaches by playing elsewhere
// (the user's past) is arranged on the stand-in server (GameServer.Fixtures.cs), and the game started again on the
// device loads it. Nothing is called past the screens' own handlers.
public sealed class GameRun : IDisposable
{
    public readonly Start Start = new Start(new HostSettings { ServerAddress = HostSettings.Load().ServerAddress, RunSeconds = 20, FrameMilliseconds = 33 });

    /// <summary>
    /// xUnit builds the test class again for each test, so every test gets its own GameRun: a fresh
    /// boot here, closed by Dispose.
    /// </summary>
    public GameRun() { Start.Boot(); }
    public void Dispose() { Start.Dispose(); }

    /// <summary>A new guest's start: the intro, the guest sign-in, the login, the lobby with its frame up.</summary>
    public GameRun ToLobby()
    {
        // Run must end in the lobby. Any other StartState fails the test here, before frames are
        // spent waiting on a screen that will not come.
        Assert.Equal(StartState.Lobby, Start.Run());
        RunFrames(5);   // the lobby's scripts start
        return this;
    }

    /// <summary>Where every job's test begins: a new guest's user made (NewUser) and loaded, in the lobby.</summary>
    public GameRun ToLobbyWithUser(string nickname = "Hero", int sex = 0) => NewUser(nickname, sex);

    /// <summary>A returning player: the user made has a past, arranged on the stand-in server (always the chapters after the
    /// tutorial's, as UI_Create's skip leaves them; then what `past` gives), and the game starts again on this device (or
    /// on the one named): the login loads the user, the screens the lobby opens by itself are closed by taps.</summary>
    public GameRun StartAgain(Action<GameServer> past = null, string device = null)
    {
        Restart(past, device);
        Assert.Equal(StartState.Lobby, Start.Run());
        // Both loads are awaited first. CloseScreens stops after a few quiet checks, so it has to
        // begin once the lobby can have opened its own screens.
        RunUntil(() => VUserManager.Instance.m_netLoadingComplete && VMailManager.Instance.IsLoaded(), "the user loaded");
        CloseScreens();
        return this;
    }

    /// <summary>StartAgain's start, up to its intro: the game quit once its saves are answered, the past arranged, started again.</summary>
    public GameRun Restart(Action<GameServer> past = null, string device = null)
    {
        // No request may still be open when the server's state is changed and the game booted
        // again. The new boot then loads the arranged past, and no late save changes it.
        RunUntil(() => Net.Instance.GetSendPackageCount() == 0, "the game's requests answered");
        Start.Server.PastTheTutorial();
        // past runs after PastTheTutorial, so what it sets comes last.
        past?.Invoke(Start.Server);
        Start.Boot(device);
        RunUntil(Scenes.IntroReady, "the intro");
        return this;
    }

    /// <summary>The game started on another device (its own data folder and prefs: another player's phone), to be played from
    /// its intro (ToLobbyWithUser: a new guest).</summary>
    public GameRun OnDevice(string device)
    {
        Start.Boot(device);
        return this;
    }

    /// <summary>Frames (a tenth of a second each, run without a sleep: the server's answers come in between) until done;
    /// given up once both the game's time and the real time are past the seconds (a busy machine runs fewer frames a second).</summary>
    public static void RunUntil(Func<bool> done, string what = "", float seconds = 10f)
    {
        Stopwatch watch = Stopwatch.StartNew();
        for (int frames = 0; !done(); frames++)
        {
            // This fails only when both limits are past. At 10 s that means 100 frames (10 s of
            // game time at 0.1 s a frame) and 10 s on the clock. frames counts this loop's own
            // frames only; any frames done runs itself are extra.
            Assert.True(watch.Elapsed.TotalSeconds < seconds || frames < seconds * 10, "not reached within " + seconds + " s: " + what);
            PlayerLoop.Frame(0.1f);
            Thread.Yield();
        }
    }

    public static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++) { PlayerLoop.Frame(0.1f); Thread.Yield(); }
    }

    /// <summary>The shown object of that name under the UI Root (a screen's button, label...).</summary>
    public static Transform Find(string name)
    {
        // GetComponentsInChildren without includeInactive sees only active objects, so a hidden
        // object of that name is not found. Of several with the name, the first in the hierarchy's
        // order wins.
        foreach (Transform t in GameObject.FindWithTag("uiRoot").GetComponentsInChildren<Transform>())
            if (t.name == name) return t;
        return null;
    }

    /// <summary>A tap on the button of that name under the UI Root: NGUI's OnClick on its object.</summary>
    public static void Tap(string name)
    {
        Transform button = Find(name);
        Assert.True(button != null, "no button " + name + " shown");
        Tap(button);
    }

    /// <summary>
    /// With DontRequireReceiver, an object without an OnClick handler takes the tap silently. A tap
    /// on the wrong object shows up only at the next check.
    /// </summary>
    public static void Tap(Transform button) => button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

    /// <summary>The common popup's question answered, once it shows: a tap on its yes (or no) button.</summary>
    public static void Answer(bool yes = true)
    {
        GameObject button = yes ? CommonPopupManager.Instance.bt_yes : CommonPopupManager.Instance.bt_no;
        RunUntil(() => button.activeInHierarchy, "the popup's question");
        Tap(button.transform);
    }

    /// <summary>The intro's "press to start" once the account server has answered: a tap anywhere.</summary>
    public static void PressToStart()
    {
        RunUntil(() => VNetManager.Instance.GetLoginProcess() == defVLoginProcess.Try_GameLogin, "press to start");
        Input.PressAnyKey();
    }

    /// <summary>A tap on the object of that name in the world (its collider: a camp's building ...), as the main camera shows it.</summary>
    public static void TapObject(string name)
    {
        // FindObjectsOfType sees active objects only. Of several colliders with that name, the
        // first found is tapped.
        Collider target = Array.Find(UnityEngine.Object.FindObjectsOfType<Collider>(), c => c.name == name);
        Assert.True(target != null, "no " + name + " in the world");
        Input.Touch(Camera.main.WorldToScreenPoint(target.bounds.center));
        RunFrames(3);
    }

    /// <summary>The game's guide messages (GameHelper) tapped on, as a player reads them through.</summary>
    public static void PassGuide()
    {
        // At most 20 presses, 8 frames each (160 frames). A guide still open after that is left as
        // it is, with no failure.
        for (int i = 0; i < 20 && GameHelper.Instance.IsOpenHelper(); i++)
        {
            Input.PressAnyKey();
            RunFrames(8);
        }
    }

    /// <summary>The open screens closed as a player closes them (the guide read through, each screen's close button, the
    /// last first), until none opens again for a while.</summary>
    public static void CloseScreens()
    {
        int quiet = 0;
        RunUntil(() =>
        {
            PassGuide();
            // An open screen resets the quiet count. Tap fails the test when no bt_close shows.
            if (Singleton<UI_Control>.Instance.GetOpenUICount() > 0) { Tap("bt_close"); quiet = 0; }
            RunFrames(2);
            // Done on the sixth check in a row with nothing open. Each check runs at least three
            // frames: two here, one in RunUntil.
            return ++quiet > 5;
        }, "the screens closed");
    }

    public static bool IsOpen(eGUISetID id) => Singleton<UI_Control>.Instance.IsOpenUI(id);

    /// <summary>A new user as a new guest makes one: the lobby, the tutorial played by taps as its story shows the way,
    /// the nickname screen it ends on (the main character's sex, the name, create), back in the lobby with the user
    /// loaded from the server.</summary>
    public GameRun NewUser(string nickname = "Tester", int sex = 0)
    {
        ToLobby();
        PlayTutorial();
        CreateOnNicknameScreen(nickname, sex);
        BackToLobby();
        return this;
    }

    /// <summary>After the user is made: frames until the lobby is back with the user loaded, the story's last words
    /// read (its next button) and the screens the lobby opens by itself closed (the close button).</summary>
    public static void BackToLobby()
    {
        int wait = 0;
        RunUntil(() =>
        {
            // The countdown runs only once the camp and the character are loaded, because the ||
            // stops before --wait until then.
            if (!GameManager.Instance.IsCamp() || !VAccountManager.Instance.IsLoadCharacter() || --wait > 0)
                return false;
            // Three frames between taps, so a tapped screen can close before the next look.
            wait = 3;
            if (IsOpen(eGUISetID.Speech))
                Tap("bt_next");
            else if (Singleton<UI_Control>.Instance.GetOpenUICount() > 0)
                Tap("bt_close");
            else
                return Find("set_topMenu(Clone)") != null && !CutSceneReader.Instance.IsPlayingChapter1();   // the frame shown
            return false;
        }, "the lobby with the new user", 30f);
        RunFrames(5);   // the lobby's scripts start
    }

    /// <summary>The tutorial from the lobby as a player follows it, until the nickname screen opens: the speeches' next
    /// button, the button the story's arrow stands on, in a stage the ground under the arrow, then the opened exit.</summary>
    public static void PlayTutorial()
    {
        Transform arrowed = null;
        int wait = 0;
        RunUntil(() =>
        {
            // Checked before the countdown, so the nickname screen ends the wait on the frame it
            // opens.
            if (IsOpen(eGUISetID.CreatNick))
                return true;
            if (--wait > 0)
                return false;
            // One action every tenth call. Each call is one frame of 0.1 s.
            wait = 10;   // a second between the player's taps
            if (IsOpen(eGUISetID.Speech))
            {
                Transform next = Find("bt_next");
                if (next != null && next.gameObject.activeInHierarchy) { Tap(next); wait = 3; }   // the story takes a frame to close a done speech
                return false;
            }
            Transform indicated = ArrowedButton();
            // A remembered button is tapped again only while it is active and the World is open.
            // That gives the second tap after the arrow's popup is gone.
            if (indicated != null || (arrowed != null && arrowed.gameObject.activeInHierarchy && IsOpen(eGUISetID.World)))
            {
                arrowed = indicated ?? arrowed;   // the World's area: a first tap centres it, a second enters
                Tap(arrowed);
                return false;
            }
            GameObject player = GameObject.FindWithTag("Player");
            Character leader = CharacterContainer.Instance.GetAlly(0);
            // Ground is tapped only in the Stage level, with the player and the first ally there,
            // and never while the leader moves: one tap per stop.
            if (Application.loadedLevelName != "Stage" || player == null || leader == null || leader._moveOn)
                return false;
            GameObject arrow = GameObject.Find("ef_moveTarget(Clone)");
            GameObject exit = GameObject.Find("txt_nextStage");
            if (arrow != null)
                TapGround(arrow.transform.position);
            else if (exit != null)
                TapGround(GameManager.Instance.GetExitTileTrans().position);
            return false;
        }, "the tutorial to the nickname screen", 60f);
    }

    // The button the story's arrow stands on (IndicatePopupManager holds it in its popup while it shows).
    static Transform ArrowedButton()
    {
        GameObject popup = GameObject.Find("popup_INDICATE(Clone)");
        if (popup == null)
            return null;
        // foreach over a Transform walks its direct children only. The first child with a UIButton
        // is taken.
        foreach (Transform child in popup.transform)
            if (child.GetComponent<UIButton>() != null)
                return child;
        return null;
    }

    /// <summary>A touch on the ground of the stage at that point: the top of the tile there, through the main camera
    /// (held two frames and let go: the stage's Player picks the tile, then the party moves).</summary>
    public static void TapGround(Vector3 point)
    {
        Transform tile = GameManager.Instance.GetTileTransByVector3(point, GameObject.FindWithTag("Player").GetComponent<Player>().tileLayer.value);
        Assert.True(tile != null, "no ground at " + point);
        Bounds top = tile.GetComponent<BoxCollider>().bounds;
        // This is the top face of the tile's box: the bounds' centre raised by half its height.
        // For example, centre y 0 with extents y 0.5 gives y 0.5.
        Input.Touch(Camera.main.WorldToScreenPoint(top.center + Vector3.up * top.extents.y), 2);
        RunFrames(3);
    }

    /// <summary>On the open nickname screen (UI_Create): the main character's sex (0 man, 1 woman), the name, create;
    /// frames until the server's answer closes it.</summary>
    public static void CreateOnNicknameScreen(string nickname, int sex = 0)
    {
        Tap(sex == 0 ? "bt_man" : "bt_woman");
        Find("input_nick").GetComponent<UIInput>().value = nickname;   // the player types the name
        Tap("bt_create");
        RunUntil(() => !IsOpen(eGUISetID.CreatNick), "the user created");
    }
}
