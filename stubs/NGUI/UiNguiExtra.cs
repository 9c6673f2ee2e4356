// Stand-in for NGUI's UICamera (the camera that hands the taps to the widgets): currentCamera is the camera of the
// tap being handled, the UI Root's (tag "uiRoot"), through which NGUI hands every tap.
using UnityEngine;

public partial class UICamera : MonoBehaviour
{
    public static Camera currentCamera
    {
        get
        {
            GameObject root = GameObject.FindWithTag("uiRoot");
            return root != null ? root.GetComponentInChildren<Camera>() : null;
        }
    }
}
