using System;
using System.Diagnostics;
using System.Threading;
using HFramework;
using Host;
using UnityEngine;
using Xunit;

// The team's way to run the game in a test as a player does: a clean start (the host's own, on the settings'
// address), the guest sign-in to the lobby, the player's taps (NGUI's OnClick on the button object) and frames until
// the game shows what is awaited. Nothing is called past the screens' own handlers.
public sealed class GameRun : IDisposable
{
    public readonly Start Start = new Start(new HostSettings { ServerAddress = HostSettings.Load().ServerAddress, RunSeconds = 20, FrameMilliseconds = 1 });

    public GameRun() { Start.Boot(); }
    public void Dispose() { Start.Dispose(); }

    /// <summary>A new guest's start: the intro, the guest sign-in, the login, the lobby with its frame up.</summary>
    public GameRun ToLobby()
    {
        Assert.Equal(StartState.Lobby, Start.Run());
        RunFrames(5);   // the lobby's scripts start
        return this;
    }

    /// <summary>A new guest's start to the lobby with its game user made (the nickname screen) and loaded: where every
    /// job's test begins.</summary>
    public GameRun ToLobbyWithUser(string nickname = "Hero", int sex = 0)
    {
        ToLobby();
        UserRun.OpenNicknameScreen();
        UserRun.NewUser(nickname, sex);
        RunFrames(5);
        return this;
    }

    /// <summary>Frames (a tenth of a second each, the server's answers come in between) until done; given up once both
    /// the game's time and the real time are past the seconds (a busy machine runs fewer frames a second).</summary>
    public static void RunUntil(Func<bool> done, string what = "", float seconds = 10f)
    {
        Stopwatch watch = Stopwatch.StartNew();
        for (int frames = 0; !done(); frames++)
        {
            Assert.True(watch.Elapsed.TotalSeconds < seconds || frames < seconds * 10, "not reached within " + seconds + " s: " + what);
            PlayerLoop.Frame(0.1f);
            Thread.Sleep(1);
        }
    }

    public static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++) { PlayerLoop.Frame(0.1f); Thread.Sleep(1); }
    }

    /// <summary>The shown object of that name under the UI Root (a screen's button, label...).</summary>
    public static Transform Find(string name)
    {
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

    public static void Tap(Transform button) => button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

    public static bool IsOpen(eGUISetID id) => Singleton<UI_Control>.Instance.IsOpenUI(id);

    /// <summary>On the open nickname screen (UI_Create): the main character's sex (0 man, 1 woman), the name, create;
    /// frames until the server's answer closes it.</summary>
    public static void NewUser(string nickname, int sex = 0)
    {
        Tap(sex == 0 ? "bt_man" : "bt_woman");
        Find("input_nick").GetComponent<UIInput>().value = nickname;   // the player types the name
        Tap("bt_create");
        RunUntil(() => !IsOpen(eGUISetID.CreatNick), "the user created");
    }
}
