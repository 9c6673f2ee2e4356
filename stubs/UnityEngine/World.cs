// Stand-in for the Unity engine's world services: Camera, Input (no device here: nothing is pressed), colliders
// and Physics (rays against the scene's box colliders), audio clips, meshes, text meshes and line renderers,
// RenderSettings, SystemInfo, JsonUtility (public fields, on System.Text.Json), WWW (HTTP GET on HttpClient),
// and scene loading (the scenes are not here: PlayerLoop.sceneBuilder builds a loaded scene's objects).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        /// <summary>
        /// Ties the engine's services to the frame loop. Input presses are set for Time.frameCount
        /// + 1, so a press made during a frame is read in the next one. Physics.Raycast tests every
        /// enabled collider whose layer bit is in the mask against its bounds box and keeps the
        /// nearest hit. Scene loads are queued with PlayerLoop.Schedule and run through
        /// AsyncOperation.Activate. LoadScene destroys the roots not kept on load, lets
        /// sceneBuilder make the new objects while s_loadingScene gathers their behaviours, then
        /// wakes those that are active. The Animator advances in its FrameTick by deltaTime times
        /// speed.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        public float depth { get; set; }
        public float fieldOfView { get; set; } = 60;
        public float aspect => (float)Screen.width / Screen.height;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Color backgroundColor { get; set; }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = transform.InverseTransformPoint(p);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            return h == 0 ? new Vector3(0.5f, 0.5f, local.z) : new Vector3(0.5f + local.x / (h * aspect) * 0.5f, 0.5f + local.y / h * 0.5f, local.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Ray ScreenPointToRay(Vector3 screen) => new Ray(transform.position, transform.TransformDirection(ScreenToCameraSpace(screen, 1)));
        public Vector3 ScreenToWorldPoint(Vector3 screen) => transform.TransformPoint(ScreenToCameraSpace(screen, screen.z));
        // The point of the screen at this depth, in the camera's own space (perspective by fieldOfView and aspect).
        Vector3 ScreenToCameraSpace(Vector3 screen, float depth)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
            return new Vector3((screen.x / Screen.width * 2 - 1) * h * aspect, (screen.y / Screen.height * 2 - 1) * h, depth);
        }
        public int cullingMask { get; set; } = -1;
    }

    public enum KeyCode { None = 0, Escape = 27 }
    public static partial class Input
    {
        static int s_pressFrame = -1, s_pressFrames = 1;
        static Vector3 s_pressAt;
        /// <summary>The player's part (not a Unity API): a key goes down in the next frame, as a person's tap would.</summary>
        public static void PressAnyKey() => Touch(Vector3.zero);
        static KeyCode s_key;
        /// <summary>The player's part: that key (the back key: Escape) goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) { Touch(Vector3.zero); s_key = key; }
        /// <summary>The player's part (not a Unity API): a finger on the screen at that point from the next frame, held
        /// there for that many frames (one: a tap), then lifted.</summary>
        public static void Touch(Vector3 screenPoint, int frames = 1)
        {
            s_pressFrame = Time.frameCount + 1;
            s_pressFrames = frames;
            s_pressAt = screenPoint;
            s_key = KeyCode.None;
        }
        public static Vector3 mousePosition => s_pressAt;
        public static bool anyKey => Time.frameCount >= s_pressFrame && Time.frameCount < s_pressFrame + s_pressFrames;
        public static bool anyKeyDown => Time.frameCount == s_pressFrame;
        public static bool GetKeyDown(KeyCode key) => anyKeyDown && key == s_key;
    }

    public partial struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }
    public partial struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }
    public partial struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }
    public partial struct LayerMask
    {
        // Unity's own layers, then the project's that the code names by number too (the tiles' 13-15: the ground, an
        // object, the exit, as Player.CheckEntrance and the PvP defence read them).
        static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "map", "map_obj", "map_exit" };
        public int value { get; set; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        /// <summary>A project's layer name that is not here takes the next free layer.</summary>
        public static int NameToLayer(string name)
        {
            // In Unity a name that is not a defined layer gives -1, and GetMask leaves it out of
            // the mask.
            if (!s_names.Contains(name)) s_names.Add(name);
            return s_names.IndexOf(name);
        }
        public static int GetMask(params string[] names) => names.Aggregate(0, (m, n) => m | 1 << NameToLayer(n));
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            Bounds b = bounds;
            // Because tmin starts at 0, a ray that starts inside the box hits at distance 0.
            // Unity's Physics.Raycast does not report a collider whose inside the ray starts from.
            float tmin = 0, tmax = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ray.direction[i]) < 1e-8f) { if (ray.origin[i] < b.min[i] || ray.origin[i] > b.max[i]) return false; continue; }
                float t1 = (b.min[i] - ray.origin[i]) / ray.direction[i], t2 = (b.max[i] - ray.origin[i]) / ray.direction[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            hit = new RaycastHit { collider = this, distance = tmin, point = ray.GetPoint(tmin) };
            return true;
        }
    }
    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// Unity's bounds is the world box around the rotated collider. This one ignores rotation,
        /// so a box turned by 45 degrees keeps its unturned size.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }
    public static partial class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.Raycast(ray, out RaycastHit h, maxDistance) && (!found || h.distance < hit.distance))
                { hit = h; found = true; }
            return found;
        }
    }

    public partial class AudioClip : Object { public float length { get; set; } }

    public partial struct Matrix4x4
    {
        public Vector3 position; public Quaternion rotation; public Vector3 scale;
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4 { position = pos, rotation = q, scale = s };
    }
    public partial class Transform { public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale); }
    public partial class Mesh : Object { }
    public partial class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
    public partial struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }
    public partial class Font : Object { public Material material { get; set; } = new Material((Shader)null); }
    public partial class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
        public Font font { get; set; } = new Font();
    }
    public partial class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];
        public int positionCount { get => m_positions.Length; set => Array.Resize(ref m_positions, value); }
        public void SetPosition(int index, Vector3 p) => m_positions[index] = p;
    }
    public partial class TrailRenderer : Renderer { public void Clear() { } }
    public partial class AnimatorOverrideController : RuntimeAnimatorController { public RuntimeAnimatorController runtimeAnimatorController { get; set; } }

    public static partial class RenderSettings
    {
        public static Color fogColor { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300;
    }
    public static partial class SystemInfo
    {
        public static string deviceModel => "PC";
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static bool supportsImageEffects => false;
    }
    public static partial class JsonUtility
    {
        public static T FromJson<T>(string json) => System.Text.Json.JsonSerializer.Deserialize<T>(json, new System.Text.Json.JsonSerializerOptions { IncludeFields = true });
    }
    public static partial class Gizmos
    {
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public partial class WWW : IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task m_task;
        public WWW(string url)
        {
            this.url = url;
            m_task = Task.Run(async () =>
            {
                try
                {
                    using HttpResponseMessage r = await s_http.GetAsync(url);
                    bytes = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; }
            });
        }
        public string url { get; }
        public bool isDone => m_task.IsCompleted;
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text => bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes);
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
        public void Dispose() { }
    }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear }

    public partial class Texture2D
    {
        Color[] m_pixels;
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        /// <summary>A point outside the texture is clamped or repeated by its wrap mode, as Unity's SetPixel does.</summary>
        public void SetPixel(int x, int y, Color c) { m_pixels ??= new Color[width * height]; m_pixels[Wrap(y, height) * width + Wrap(x, width)] = c; }
        int Wrap(int i, int size) => wrapMode == TextureWrapMode.Clamp ? Math.Clamp(i, 0, size - 1) : (i % size + size) % size;
        /// <summary>
        /// Does nothing here. In Unity, Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public partial class AsyncOperation
    {
        bool m_allowSceneActivation = true;
        internal Action m_activate;
        public bool allowSceneActivation
        {
            get => m_allowSceneActivation;
            set { m_allowSceneActivation = value; if (value && !isDone) PlayerLoop.Schedule(Time.time, Activate); }
        }
        internal void Activate()
        {
            if (isDone || !m_allowSceneActivation) return;
            isDone = true;
            m_activate?.Invoke();
        }
    }

    public static partial class Application
    {
        public static string loadedLevelName { get; private set; } = "";
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { isDone = false, m_activate = () => PlayerLoop.LoadScene(name) };
            PlayerLoop.Schedule(Time.time, op.Activate);
            return op;
        }
        internal static void SetLoadedLevel(string name) => loadedLevelName = name;
    }

    public static partial class PlayerLoop
    {
        /// <summary>The scenes are not here: the player (host/) builds the objects of a scene by its name. As Unity
        /// loads a scene, every object of it is there before the first Awake: the behaviours wake once it is built.</summary>
        public static Action<string> sceneBuilder;
        internal static List<MonoBehaviour> s_loadingScene;
        internal static void LoadScene(string name)
        {
            foreach (GameObject root in RootGameObjects()) if (!root.m_dontDestroyOnLoad) Object.DestroyImmediate(root);
            Application.SetLoadedLevel(name);
            List<MonoBehaviour> waking = s_loadingScene = new List<MonoBehaviour>();
            try { sceneBuilder?.Invoke(name); }
            finally { s_loadingScene = null; }
            foreach (MonoBehaviour mb in waking) if (mb.gameObject != null && mb.gameObject.activeInHierarchy) mb.OnBecameActive();
        }
    }

    public partial class ParticleSystem
    {
        public partial struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float v) => new MinMaxCurve(v);
        }
        public partial struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
        public partial struct MainModule
        {
            readonly ParticleSystem m_system;
            internal MainModule(ParticleSystem system) { m_system = system; }
            public MinMaxCurve startSize { get => m_system.m_startSize; set => m_system.m_startSize = value; }
            public MinMaxGradient startColor { get => m_system.m_startColor; set => m_system.m_startColor = value; }
        }
        internal MinMaxCurve m_startSize = 1;
        internal MinMaxGradient m_startColor = Color.white;
        public MainModule main => new MainModule(this);
    }

    public partial class Renderer { public Bounds bounds => new Bounds(transform.position, transform.lossyScale); }
    public partial class AnimationState { public int layer { get; set; } }

    public partial struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public float length { get; internal set; }
    }
    public partial class Animator : IFrameTick
    {
        Dictionary<int, object> m_parameters = new Dictionary<int, object>();
        internal override object CloneComponent()
        {
            var a = (Animator)base.CloneComponent();
            a.m_parameters = new Dictionary<int, object>(m_parameters);
            return a;
        }
        int? m_state;
        float m_time;
        bool m_evented;
        /// <summary>The clips' art is absent: a state lasts one second. As the art's controller and clips would have them
        /// (prefab content): the entry state, where the Animator starts and where a clip that plays once ends, and those
        /// clips ("State" or "State:Method"): at half its length such a clip's animation event calls the method on the
        /// scripts of the Animator's object. The other states loop; those of `holds` ("State:bool") only while their bool
        /// parameter is on, then the controller's transition takes the Animator back to the entry.</summary>
        public string entry = string.Empty;
        public string[] clips = new string[0];
        public string[] holds = new string[0];
        int State => m_state ?? StringToHash(entry);
        public void Play(string stateName) => Play(StringToHash(stateName));
        public void Play(int stateNameHash)
        {
            m_state = stateNameHash;
            m_time = 0;
            m_evented = false;
        }
        string Clip(int state) => clips.FirstOrDefault(c => StringToHash(c.Split(':')[0]) == state);
        void IFrameTick.FrameTick(float deltaTime)
        {
            string held = holds.FirstOrDefault(h => StringToHash(h.Split(':')[0]) == State);
            if (held != null && !GetBool(held.Split(':')[1])) { m_state = null; m_time = 0; return; }
            string clip = Clip(State);
            if (clip == null) return;
            m_time += deltaTime * speed;
            string[] parts = clip.Split(':');
            if (!m_evented && m_time >= 0.5f)
            {
                m_evented = true;
                if (parts.Length > 1) gameObject.SendMessage(parts[1], null, SendMessageOptions.DontRequireReceiver);
            }
            if (m_time >= 1 && State == StringToHash(parts[0])) { m_state = null; m_time = 0; }
        }
        /// <summary>
        /// Jumps to the state at once, ignoring transitionDuration, where Unity blends over that
        /// time. That is also why IsInTransition is always false.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { shortNameHash = State, length = 1 };
        public void SetBool(int id, bool value) => m_parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_parameters.TryGetValue(id, out object v) && (bool)v;
        public void SetFloat(string name, float value) => m_parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => m_parameters[id] = value;
        public void SetLookAtPosition(Vector3 p) { }
        public void SetLookAtWeight(float weight) { }
    }

    public partial struct Vector2
    {
        public static Vector2 Max(Vector2 a, Vector2 b) => new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
        public static Vector2 Min(Vector2 a, Vector2 b) => new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y));
    }
    public partial struct Vector3 { public static float SqrMagnitude(Vector3 v) => v.sqrMagnitude; }
    public partial struct Vector4
    {
        public float sqrMagnitude => x * x + y * y + z * z + w * w;
        public static Vector4 operator +(Vector4 a, Vector4 b) => new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
        public static Vector4 operator -(Vector4 a, Vector4 b) => new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
        public static Vector4 operator *(Vector4 a, float d) => new Vector4(a.x * d, a.y * d, a.z * d, a.w * d);
        public static bool operator ==(Vector4 a, Vector4 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector4 a, Vector4 b) => !(a == b);
        public static Vector4 MoveTowards(Vector4 cur, Vector4 target, float maxDelta)
        {
            Vector4 d = target - cur; float m = (float)Math.Sqrt(d.sqrMagnitude);
            return m <= maxDelta || m == 0 ? target : cur + d * (maxDelta / m);
        }
    }
    public partial class Material { public void SetColor(int nameID, Color value) => m_properties[nameID] = value; }

    public static partial class Application
    {
        public static void LoadLevel(string name) => PlayerLoop.Schedule(Time.time, () => PlayerLoop.LoadScene(name));
    }

    public static partial class Screen
    {
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public partial class AudioSource : Behaviour
    {
        float m_endTime = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying => clip != null && (loop ? m_endTime >= 0 : Time.time < m_endTime);
        public void Play() { m_endTime = clip == null ? -1 : Time.time + clip.length; }
        public void Stop() { m_endTime = -1; }
        /// <summary>
        /// Plays nothing and leaves isPlaying unchanged. In Unity the clip is heard.
        /// </summary>
        public void PlayOneShot(AudioClip one, float volumeScale = 1) { }
    }

    public partial class Material
    {
        public Color GetColor(int nameID) => m_properties.TryGetValue(nameID, out object v) ? (Color)v : Color.white;
        public void SetTexture(int nameID, Texture value) => m_properties[nameID] = value;
    }

    public partial class Animator
    {
        public void CrossFade(int stateNameHash, float transitionDuration) => Play(stateNameHash);
    }

    public partial class AnimatorOverrideController
    {
        readonly Dictionary<string, AnimationClip> m_overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

        public AnimationClip this[string name]
        {
            get => m_overrides.TryGetValue(name, out AnimationClip c) ? c : null;
            set => m_overrides[name] = value;
        }

        public AnimationClip this[AnimationClip clip]
        {
            get => clip == null ? null : this[clip.name];
            set { if (clip != null) this[clip.name] = value; }
        }
    }

    // The debug key by name (the units' toon texture by the shader property's id: ui's Material.SetTexture(int)).
    public static partial class Input
    {
        /// <summary>
        /// Always false here, since no keyboard is read. Unity reports the named key being pressed
        /// in this frame.
        /// </summary>
        public static bool GetKeyDown(string name) => false;
    }

    public partial class Mesh
    {
        public List<CombineInstance> combinedParts { get; } = new List<CombineInstance>();
        /// <summary>
        /// Only keeps the instances for later reading. Unity builds one mesh from their vertices
        /// and matrices.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            combinedParts.Clear();
            combinedParts.AddRange(combine);
        }
    }
}
