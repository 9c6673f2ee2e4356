// Stand-in for the Unity engine's UnityEngine.MonoBehaviour: the script life cycle (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy, called by name as Unity does), coroutines and InvokeRepeating.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_onEnableCalled;
        internal List<Coroutine> m_coroutines = new List<Coroutine>();

        internal override object CloneComponent()
        {
            var c = (MonoBehaviour)base.CloneComponent();
            c.m_awoken = c.m_started = c.m_onEnableCalled = false;
            c.m_coroutines = new List<Coroutine>();
            // A script's fields are copied as Unity serializes them: public or [SerializeField] fields of a serializable
            // type (lists, arrays and [Serializable] objects as copies); the others as a new instance has them.
            // The stand-ins' own components (this assembly) keep all their state, as the real ones serialize it.
            MonoBehaviour fresh = null;
            for (Type t = GetType(); t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f)) { f.SetValue(c, CopySerialized(f.GetValue(this))); continue; }
                    fresh ??= (MonoBehaviour)Activator.CreateInstance(GetType(), true);
                    f.SetValue(c, f.GetValue(fresh));
                }
            return c;
        }

        static bool IsSerialized(FieldInfo f) => !f.IsInitOnly && !f.IsNotSerialized
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, true);

        static bool IsSerializable(Type t, bool collection)
        {
            if (collection && t.IsArray) return IsSerializable(t.GetElementType(), false);
            if (collection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], false);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || (!t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false));
        }

        static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object CopySerialized(object v)
        {
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopySerialized(copy.GetValue(i)), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CopySerialized(item));
                return copy;
            }
            if (v == null || v is Object || v is string || v.GetType().IsValueType) return v;
            // MemberwiseClone is shallow, so lists, arrays and objects held inside a
            // [Serializable] object are shared between the original and the clone, unlike Unity's
            // instantiation, which copies them too.
            return s_memberwiseClone.Invoke(v, null);      // a [Serializable] object
        }

        // ---- life cycle, driven by GameObject activation, enabled and PlayerLoop ----
        internal void OnBecameActive()
        {
            if (m_destroyed) return;
            if (PlayerLoop.s_loadingScene != null) { if (!PlayerLoop.s_loadingScene.Contains(this)) PlayerLoop.s_loadingScene.Add(this); return; }
            if (!m_awoken)
            {
                m_awoken = true;
                PlayerLoop.AddBehaviour(this);
                CallByName("Awake", null);
                if (m_destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabled && !m_onEnableCalled)
            {
                m_onEnableCalled = true;
                CallByName("OnEnable", null);
            }
        }
        internal void OnBecameInactive()
        {
            if (m_onEnableCalled)
            {
                m_onEnableCalled = false;
                CallByName("OnDisable", null);
            }
            StopAllCoroutines();
        }
        internal override void OnEnabledChanged()
        {
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            if (enabled) OnBecameActive();
            else if (m_onEnableCalled) { m_onEnableCalled = false; CallByName("OnDisable", null); }
        }
        internal override void OnDestroyObject()
        {
            if (m_onEnableCalled) { m_onEnableCalled = false; CallByName("OnDisable", null); }
            StopAllCoroutines();
            CancelInvoke();
            if (m_awoken) CallByName("OnDestroy", null);
            base.OnDestroyObject();
            PlayerLoop.RemoveBehaviour(this);
        }

        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; break; }
            return s_methods[(type, name)] = m;
        }
        // Calls a message method by name (Unity's messages, SendMessage, Invoke); returns whether the method exists.
        internal bool CallByName(string name, object arg)
        {
            MethodInfo m = FindMethod(GetType(), name);
            if (m == null) return false;
            object result;
            try { result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
            if (result is IEnumerator routine) StartCoroutine(routine);
            return true;
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            m_coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_coroutines.ToArray()) if (c.m_root == routine) c.Stop();
        }
        public void StopAllCoroutines() { foreach (Coroutine c in m_coroutines.ToArray()) c.Stop(); }

        // ---- Invoke ----
        public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => PlayerLoop.CancelInvoke(this, null);
    }

    public abstract partial class YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public partial class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// An AsyncOperation counts as finished unless isDone is set to false, so a coroutine
        /// waiting on one resumes on the next step; Unity reports the real state of the operation.
        /// </summary>
        public bool isDone { get; internal set; } = true;
        public float progress => isDone ? 1 : 0.9f;
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        float m_waitUntil;
        int m_resumeFrame;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_root = routine; m_stack.Push(routine); }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        // Whether the coroutine may go on now; endOfFrame tells the phase of the frame.
        internal bool Ready(bool endOfFrame)
        {
            if (m_done) return false;
            switch (m_wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= m_waitUntil;
                case Coroutine c: return !endOfFrame && c.m_done;
                case CustomYieldInstruction y: return !endOfFrame && !y.keepWaiting;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Time.frameCount >= m_resumeFrame;
            }
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested, at once.
        internal void Step()
        {
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_done) return;
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { m_stack.Push(nested); continue; }
                m_wait = y;
                m_resumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) m_waitUntil = Time.time + w.m_seconds;
                return;
            }
        }
    }
}
