// Stand-in for the Unity engine's Application.LoadLevel (the scene loads at the end of the frame, as in Unity; the scene's
// objects come from PlayerLoop.sceneBuilder, since the scenes are not here), Screen.SetResolution (the size kept) and
// Camera.cullingMask (the layers a camera draws; nothing is drawn here) and AudioSource (no sound device: a clip "plays"
// for its length on the game clock, or until stopped when it loops).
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
}
