// Stand-in for the Unity engine's Application.LoadLevel (the scene loads at the end of the frame, as in Unity; the scene's
// objects come from PlayerLoop.sceneBuilder, since the scenes are not here), Screen.SetResolution (the size kept) and
// Camera.cullingMask (the layers a camera draws; nothing is drawn here), Camera.ScreenToWorldPoint (the inverse of
// WorldToViewportPoint, at the given depth) and AudioSource (no sound device: a clip "plays"
// for its length on the game clock, or until stopped when it loops); Material.GetColor/SetTexture by property ID.
namespace UnityEngine
{
    public static partial class Application
    {
        public static void LoadLevel(string name) => PlayerLoop.Schedule(Time.time, () => PlayerLoop.LoadScene(name));
    }

    public static partial class Screen
    {
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public partial class Camera
    {
        public int cullingMask { get; set; } = -1;
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * screen.z;
            return transform.TransformPoint(new Vector3((screen.x / Screen.width * 2 - 1) * h * aspect, (screen.y / Screen.height * 2 - 1) * h, screen.z));
        }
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
        public void PlayOneShot(AudioClip one, float volumeScale = 1) { }
    }

    public partial class Material
    {
        public Color GetColor(int nameID) => m_properties.TryGetValue(nameID, out object v) ? (Color)v : Color.white;
        public void SetTexture(int nameID, Texture value) => m_properties[nameID] = value;
    }
}
