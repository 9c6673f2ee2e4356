// Stand-in for the Unity player's frame loop (the part of the engine that runs the scripts): not a Unity API.
// Tests and host/ drive it with PlayerLoop.Frame / Run; it keeps the scene's objects, calls Start, Update and
// LateUpdate, steps coroutines, fires Invoke timers and delayed Destroy, and advances Time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Engine components that advance by themselves each frame (animations, particles...).
    internal interface IFrameTick { void FrameTick(float deltaTime); }

    public static partial class PlayerLoop
    {
        static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<(float time, Action action)> s_scheduled = new List<(float, Action)>();
        class InvokeEntry { public MonoBehaviour owner; public string method; public float time, repeat; }
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();

        /// <summary>The length of a frame when the caller gives none (30 frames a second).</summary>
        public const float DefaultDeltaTime = 1f / 30f;

        internal static void Register(GameObject go) => s_gameObjects.Add(go);
        internal static void Unregister(GameObject go) => s_gameObjects.Remove(go);
        internal static IEnumerable<GameObject> AllGameObjects() => s_gameObjects.ToArray();
        internal static IEnumerable<GameObject> RootGameObjects() => s_gameObjects.Where(g => g.transform.parent == null).ToArray();
        internal static void AddBehaviour(MonoBehaviour mb) => s_behaviours.Add(mb);
        internal static void RemoveBehaviour(MonoBehaviour mb) => s_behaviours.Remove(mb);
        internal static void DestroyAtEndOfFrame(Object obj) { if (!s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj); }
        internal static void Schedule(float time, Action action) => s_scheduled.Add((time, action));

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            s_invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            s_invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));

        /// <summary>Runs one frame of the given length (seconds of game time before Time.timeScale).</summary>
        public static void Frame(float deltaTime = DefaultDeltaTime)
        {
            Time.Advance(deltaTime);

            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_started && Alive(mb)) { mb.m_started = true; mb.CallByName("Start", null); }

            foreach (MonoBehaviour mb in s_behaviours.ToArray()) if (Alive(mb) && mb.m_started) mb.CallByName("Update", null);

            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.time > Time.time || !s_invokes.Contains(e)) continue;
                if (e.owner.m_destroyed) { s_invokes.Remove(e); continue; }
                if (e.repeat > 0) e.time += e.repeat; else s_invokes.Remove(e);
                if (e.owner.gameObject.activeInHierarchy) e.owner.CallByName(e.method, null);
            }

            StepCoroutines(false);

            foreach (GameObject go in s_gameObjects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_components.ToArray())
                        if (c is IFrameTick t && (!(c is Behaviour b) || b.enabled)) t.FrameTick(Time.deltaTime);

            foreach (MonoBehaviour mb in s_behaviours.ToArray()) if (Alive(mb) && mb.m_started) mb.CallByName("LateUpdate", null);

            StepCoroutines(true);

            foreach (var s in s_scheduled.ToArray())
                if (s.time <= Time.time) { s_scheduled.Remove(s); s.action(); }
            foreach (Object o in s_destroyQueue.ToArray()) Object.DestroyImmediate(o);
            s_destroyQueue.Clear();
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void Run(int frames, float deltaTime = DefaultDeltaTime)
        {
            for (int i = 0; i < frames; i++) Frame(deltaTime);
        }

        /// <summary>Destroys every object, as a new player start would find the world, and sets the clock, the frame rate and
        /// the screen's size back.</summary>
        public static void Reset()
        {
            foreach (GameObject go in RootGameObjects()) Object.DestroyImmediate(go);
            s_gameObjects.Clear(); s_behaviours.Clear(); s_destroyQueue.Clear(); s_scheduled.Clear(); s_invokes.Clear();
            Application.SetLoadedLevel("");
            Application.isQuitting = false;
            Application.targetFrameRate = -1;
            Screen.SetResolution(1280, 720, true);   // the defaults of Screen
            Time.ResetClock();
        }

        static bool Alive(MonoBehaviour mb) => !mb.m_destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                foreach (Coroutine c in mb.m_coroutines.ToArray())
                    if (c.Ready(endOfFrame)) c.Step();
        }
    }

    public static partial class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }
}
