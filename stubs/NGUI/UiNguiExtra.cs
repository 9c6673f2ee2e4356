// Stand-in for NGUI's UICamera (the camera that hands the taps to the widgets): currentCamera is the camera of the
// tap being handled; the player (host/) or a test sets it when it hands a tap over.
using UnityEngine;

public partial class UICamera : MonoBehaviour
{
    public static Camera currentCamera;
}
