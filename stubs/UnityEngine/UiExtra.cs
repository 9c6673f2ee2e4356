// Stand-in for the Unity engine's Application.LoadLevel (the scene loads at the end of the frame, as in Unity; the scene's
// objects come from PlayerLoop.sceneBuilder, since the scenes are not here).
namespace UnityEngine
{
    public static partial class Application
    {
        public static void LoadLevel(string name) => PlayerLoop.Schedule(Time.time, () => PlayerLoop.LoadScene(name));
    }
}
