// Stand-in for the Unity engine's graphics components: Animation (legacy clips that play, queue and end over
// time), Renderer, Material, Shader, Texture, ParticleSystem and Light. Nothing is drawn: they keep their state.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public partial class AnimationClip : Object
    {
        /// <summary>The clips' art is absent: a clip without data lasts one second.</summary>
        public float length { get; set; } = 1;
        public WrapMode wrapMode { get; set; }
    }

    public partial class AnimationState
    {
        internal bool m_playing;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public float speed { get; set; } = 1;
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;
    }

    public partial class Animation : Behaviour, IEnumerable, IFrameTick
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        readonly List<AnimationState> m_queue = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] => State(name);
        AnimationState State(string name)
        {
            if (name == null) return null;
            if (!m_states.TryGetValue(name, out AnimationState s))
            {
                AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
                m_states[name] = s = new AnimationState { name = name, clip = c, wrapMode = c.wrapMode };
            }
            return s;
        }
        public IEnumerator GetEnumerator() => m_states.Values.ToList().GetEnumerator();
        public AnimationClip GetClip(string name) => m_states.TryGetValue(name, out AnimationState s) ? s.clip : null;

        public bool isPlaying => m_states.Values.Any(s => s.m_playing);
        public bool IsPlaying(string name) => m_states.TryGetValue(name, out AnimationState s) && s.m_playing;
        public bool Play() => Play(clip?.name);
        public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState s = State(name);
            if (s == null) return false;
            foreach (AnimationState o in m_states.Values) o.m_playing = false;
            m_queue.Clear();
            s.time = 0; s.m_playing = true;
            return true;
        }
        /// <summary>
        /// CrossFade ignores fadeLength and switches at once through Play, unlike Unity, which
        /// blends the two states over fadeLength seconds.
        /// </summary>
        public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(name, mode);
        public AnimationState PlayQueued(string name, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState s = State(name);
            // This stub returns and queues the named state itself, so queuing one clip twice adds
            // the same state twice; Unity instead makes a separate queued copy of the state.
            if (queue == QueueMode.PlayNow || !isPlaying) Play(name, mode);
            else m_queue.Add(s);
            return s;
        }
        public void Stop() { foreach (AnimationState s in m_states.Values) { s.m_playing = false; s.time = 0; } m_queue.Clear(); }

        void IFrameTick.FrameTick(float deltaTime)
        {
            foreach (AnimationState s in m_states.Values.ToArray())
            {
                if (!s.m_playing) continue;
                s.time += deltaTime * s.speed;
                WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || s.time < s.length) continue;
                s.m_playing = false;
                s.time = 0;
                if (!isPlaying && m_queue.Count > 0)
                {
                    AnimationState next = m_queue[0];
                    m_queue.RemoveAt(0);
                    next.time = 0; next.m_playing = true;
                }
            }
        }
    }

    public partial class Shader : Object
    {
        /// <summary>
        /// The ID is the string's hash code, so two different names can share an ID here, unlike
        /// Unity, which gives each property name its own ID.
        /// </summary>
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public partial class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }
    public partial class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public partial class Material : Object
    {
        readonly Dictionary<int, object> m_properties = new Dictionary<int, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; m_properties = new Dictionary<int, object>(source.m_properties); }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetColor(string name, Color value) => m_properties[Shader.PropertyToID(name)] = value;
        public Color GetColor(string name) => m_properties.TryGetValue(Shader.PropertyToID(name), out object v) ? (Color)v : Color.white;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => m_properties[nameID] = value;
        public void SetTexture(string name, Texture value) => m_properties[Shader.PropertyToID(name)] = value;
        public Texture GetTexture(string name) => m_properties.TryGetValue(Shader.PropertyToID(name), out object v) ? (Texture)v : null;
    }

    public partial class Renderer : Component
    {
        Material[] m_materials = { new Material((Shader)null) };
        public Material material { get => m_materials.Length > 0 ? m_materials[0] : null; set => m_materials = new[] { value }; }
        /// <summary>
        /// This stub's sharedMaterial is the same object as material, unlike Unity, where reading
        /// material gives the renderer its own copy and leaves sharedMaterial unchanged.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
        internal override object CloneComponent()
        {
            var r = (Renderer)base.CloneComponent();
            r.m_materials = m_materials.Select(m => m == null ? null : new Material(m)).ToArray();
            return r;
        }
    }
    public partial class MeshRenderer : Renderer { }
    public partial class SkinnedMeshRenderer : Renderer { }

    public partial class RuntimeAnimatorController : Object { }
    public partial class Animator : Behaviour
    {
        public static int StringToHash(string name) => name.GetHashCode();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1;
    }

    public partial class ParticleSystem : Component, IFrameTick
    {
        float m_time;
        public bool isPlaying { get; private set; }
        public bool loop { get; set; }
        public float duration { get; set; } = 5;
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            isPlaying = true;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            isPlaying = false; m_time = 0;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
        }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { m_time = 0; if (withChildren) foreach (ParticleSystem p in Children()) p.Clear(false); }
        IEnumerable<ParticleSystem> Children() => GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);

        void IFrameTick.FrameTick(float deltaTime)
        {
            if (!isPlaying) return;
            m_time += deltaTime;
            if (m_time >= duration && !loop) { isPlaying = false; m_time = 0; }
        }
    }

    public enum LightType { Spot = 0, Point = 2 }
    public partial class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1;
        public float range { get; set; } = 10;
    }
}
