using UnityEngine;
using System.Collections;

// GameManager's cameras and screen: the blur and the culling mask of the main camera under an open UI set, the bloom
// of the main camera (as the option "Option_Bloom" allows) and of the UI camera, the resolution and the frame rate options.
public partial class GameManager
{
    public const float LowResolutionScale = 0.75f;

    public float uiCamBloom { get; private set; }

    private int savedCamMask = -1;
    private bool camMaskChanged = false;
    private int nativeWidth = 0;
    private int nativeHeight = 0;
    private Coroutine uiCamBloomTween = null;

    public void BlurOn(bool _on)
    {
        Camera cam = Camera.main;
        if (cam == null)
            return;
        BlurSimple blur = cam.GetComponent<BlurSimple>();
        if (blur != null)
            blur.enabled = _on;
    }

    // Under a UI set that covers the screen the main camera draws nothing; ResetCamMask gives it back its layers.
    public void ChangeCamMask()
    {
        Camera cam = Camera.main;
        if (cam == null || camMaskChanged)
            return;
        savedCamMask = cam.cullingMask;
        cam.cullingMask = 0;
        camMaskChanged = true;
    }

    public void ResetCamMask()
    {
        Camera cam = Camera.main;
        if (cam == null || !camMaskChanged)
            return;
        cam.cullingMask = savedCamMask;
        camMaskChanged = false;
    }

    public void SetMainCamBloom(bool _on)
    {
        Camera cam = Camera.main;
        if (cam == null)
            return;
        UnityStandardAssets.ImageEffects.BloomOptimized bloom = cam.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>();
        if (bloom != null)
            bloom.enabled = _on && PlayerPrefs.GetInt("Option_Bloom", 0) == 1;
    }

    // The UI camera's bloom goes to _intensity in _time seconds.
    public void SetUICamBloomTween(float _intensity, float _time)
    {
        if (uiCamBloomTween != null)
            StopCoroutine(uiCamBloomTween);
        uiCamBloomTween = StartCoroutine(UICamBloomTween_Coroutine(_intensity, _time));
    }

    private IEnumerator UICamBloomTween_Coroutine(float _intensity, float _time)
    {
        float from = uiCamBloom;
        for (float t = 0f; t < _time; t += Time.deltaTime)
        {
            uiCamBloom = Mathf.Lerp(from, _intensity, t / _time);
            yield return null;
        }
        uiCamBloom = _intensity;
        uiCamBloomTween = null;
    }

    // Option "Resolution": 0 the device's own, 1 a lower one (less to draw).
    public void SetResolution()
    {
        if (nativeWidth == 0)
        {
            nativeWidth = Screen.width;
            nativeHeight = Screen.height;
        }
        float scale = PlayerPrefs.GetInt("Resolution", 0) == 0 ? 1f : LowResolutionScale;
        Screen.SetResolution(Mathf.RoundToInt(nativeWidth * scale), Mathf.RoundToInt(nativeHeight * scale), true);
    }

    // Option "GameFrame": 0 60 frames a second, 1 30.
    public void SetGameFrame()
    {
        Application.targetFrameRate = PlayerPrefs.GetInt("GameFrame", 0) == 0 ? 60 : 30;
    }
}
