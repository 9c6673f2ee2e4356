using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Stubs.Server;
using UnityEngine;

namespace Host
{
    /// <summary>How far the start got, in order.</summary>
    public enum StartState
    {
        None,
        Intro,          // the first scene is up: GameManager and the intro screen
        LanguageSet,    // the intro chose the language
        SignedIn,       // a sign-in (guest) is chosen
        AccountServer,  // the account server accepted the account
        GameServer,     // logging in to the game server
        LoggedIn,       // the login finished
        Lobby,          // logged in, the lobby scene (Camp) is loaded
    }

    /// <summary>The Unity player's part: a clean data folder, the stand-in game server (at the settings' address), the first scene's
    /// objects (scenes are not here: Scenes builds what a scene would hold), and frames, with a real short sleep each.</summary>
    public sealed partial class Start : IDisposable
    {
        readonly HostSettings settings;
        string dataFolder, oldPersistentDataPath;

        public GameServer Server { get; private set; }

        public Start(HostSettings settings) { this.settings = settings; }

        /// <summary>Starts the game on a clean device; booted again, the game starts anew (a new process: the game's managers
        /// empty) on the same device, or on the device named (each its own data folder, its prefs: another player's phone),
        /// against the server of the first boot, still running.</summary>
        public void Boot(string device = null)
        {
            PlayerLoop.Reset();
            if (Server == null)
            {
                Server = new GameServer(settings.ServerAddress, settings.ServerPort, settings.DataFolder ?? Path.Combine(AppContext.BaseDirectory, "Data"));
                Server.Start();
                Console.WriteLine("[host] stand-in game server on " + Server.Address);

                dataFolder = Path.Combine(Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N"));
                oldPersistentDataPath = Application.persistentDataPath;
                device ??= "1";
            }
            else
                PlayerPrefs.Save();   // the prefs kept as the player's quit keeps them
            if (device != null)
            {
                Application.persistentDataPath = Path.Combine(dataFolder, "device" + device);
                Directory.CreateDirectory(Application.persistentDataPath);
            }
            HFramework.Singletons.ForgetAll();   // as a fresh process: the game's managers made anew, each reading the device's prefs
            AddSetupTexts(Server.HttpUrl);

            PlayerLoop.sceneBuilder = Scenes.Build;
            Application.LoadLevel("Intro");
        }

        /// <summary>The furthest state the game is in now.</summary>
        public StartState State
        {
            get
            {
                StartState state = StartState.None;
                if (Application.loadedLevelName == "Intro" && Scenes.IntroReady()) state = StartState.Intro;
                ReadLoginState(ref state);
                return state;
            }
        }

        /// <summary>Runs frames until the lobby is reached or the run time is up; returns the furthest state seen.</summary>
        public StartState Run()
        {
            StartState furthest = StartState.None;
            Stopwatch watch = Stopwatch.StartNew();
            float frame = settings.FrameMilliseconds / 1000f;
            while (watch.Elapsed.TotalSeconds < settings.RunSeconds && !Application.isQuitting)
            {
                Tap();
                PlayerLoop.Frame(frame);
                StartState now = State;
                if (now > furthest)
                {
                    furthest = now;
                    Console.WriteLine("[host] " + furthest + " (frame " + Time.frameCount + ")");
                }
                if (furthest == StartState.Lobby) break;
                Thread.Sleep(settings.FrameMilliseconds);
            }
            return furthest;
        }

        public void Dispose()
        {
            PlayerLoop.sceneBuilder = null;
            PlayerLoop.Reset();
            HFramework.Singleton<UI_Control>.Instance.ClearData();   // the run's UI sets go with its objects
            Server?.Dispose();
            if (dataFolder == null) return;
            Application.persistentDataPath = oldPersistentDataPath;
            PlayerPrefs.DeleteAll();
            if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
        }
    }
}
