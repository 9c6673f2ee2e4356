// Stand-in for the Unity engine's Application.LoadLevel (the scene loads at the end of the frame, as in Unity; the scene's
// objects come from PlayerLoop.sceneBuilder, since the scenes are not here), Screen.SetResolution (the size kept) and
// Camera.cullingMask (the layers a camera draws; nothing is drawn here).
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
}
