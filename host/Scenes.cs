using System;
using UnityEngine;

namespace Host
{
    /// <summary>What the scenes would hold (the scenes are not here): the objects and the fields a scene wires, the
    /// latter as blank placeholder objects. Only the objects the game's code looks up are built.</summary>
    public static partial class Scenes
    {
        public static void Build(string scene)
        {
            Console.WriteLine("[host] scene " + scene);
            switch (scene)
            {
                case "Intro": BuildIntro(); break;
                case "Loading": new GameObject("UI_Loading").AddComponent<UI_Loading>(); break;
                case "Camp": BuildCamp(BuildCommon()); break;
                case "Stage": BuildStage(BuildCommon()); break;
            }
        }

        static void BuildIntro()
        {
            if (UnityEngine.Object.FindObjectOfType<GameManager>() == null)
            {
                GameObject go = new GameObject("GameManager");
                go.SetActive(false);
                GameManager gm = go.AddComponent<GameManager>();
                gm.gauge_loading = Placeholder<UIProgressBar>(go.transform, "gauge_loading");
                gm.txt_loading = Placeholder<UILabel>(go.transform, "txt_loading");
                gm.obj_networking = Placeholder<Transform>(go.transform, "obj_networking").gameObject;
                gm.obj_blackCurtain = Placeholder<Transform>(go.transform, "obj_blackCurtain").gameObject;
                go.SetActive(true);
            }
            BuildIntroScreen(BuildCommon());
        }

        // What every scene's UI looks up: the NGUI root (tag "uiRoot", its camera first), the main camera with the
        // blur behind open UI sets and its bloom (the glow option), and the sounds (tag "sound"). Returns the UI Root.
        static Transform BuildCommon()
        {
            GameObject root = new GameObject("UI Root");
            root.tag = "uiRoot";
            root.AddComponent<UIPanel>();
            Placeholder<Camera>(root.transform, "Camera", true);
            GameObject mainCamera = new GameObject("Main Camera");
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();
            mainCamera.AddComponent<BlurSimple>().enabled = false;
            mainCamera.AddComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = false;
            GameObject sound = new GameObject("Sound");
            sound.tag = "sound";
            sound.SetActive(false);
            Sound_manager sounds = sound.AddComponent<Sound_manager>();
            sounds.source_bgm = Placeholder<AudioSource>(sound.transform, "bgm", true);
            sounds.source_fx = Placeholder<AudioSource>(sound.transform, "fx", true);
            sounds.source_temp = Placeholder<AudioSource>(sound.transform, "temp", true);
            sounds.source_voice = Placeholder<AudioSource>(sound.transform, "voice", true);
            sound.SetActive(true);
            return root.transform;
        }

        public static bool IntroReady()
        {
            GameManager gm = UnityEngine.Object.FindObjectOfType<GameManager>();
            return gm != null && gm.IsIntro() && UnityEngine.Object.FindObjectOfType<UI_Intro>() != null;
        }

        /// <summary>A blank child object holding a component of the type a scene field wants (inactive ones stay hidden).</summary>
        public static T Placeholder<T>(Transform parent, string name, bool active = false) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
        }
    }
}
