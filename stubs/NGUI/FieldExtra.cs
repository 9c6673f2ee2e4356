// Stand-in for NGUI's UICamera (the camera that turns touches into UI events): currentCamera is the camera of the
// last event; here the UI camera that came last into the scene.
using UnityEngine;

public partial class UICamera : MonoBehaviour
{
    public static Camera currentCamera;

    void Awake()
    {
        currentCamera = GetComponent<Camera>();
    }
}
