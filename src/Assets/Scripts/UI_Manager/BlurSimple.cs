using UnityEngine;

// The main camera's blur behind an open UI set: UI_Control enables it while a set with blur is open. The image effect
// itself (the blurred render) is the renderer's; nothing is rendered here.
public class BlurSimple : MonoBehaviour
{
}
