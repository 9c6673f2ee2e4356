/*
 * Drives a Light that follows a target transform at a fixed offset and animates its intensity and
 * color. Every animation shares lightCoroutine, and starting one stops the one running, so only
 * one animation drives the light at a time. The torch on/off state and the light type set the
 * resting intensity through GetOriginIntensity, and the off state tints the light cyan.
 */
using UnityEngine;

public class TorchLight : MonoBehaviour
{
    private Transform myTransform;
    private Light _petLight;

    private Color originLightColor;

    private Coroutine lightCoroutine;

    public Transform target;
    /// <summary>
    /// Lift above the target; SetLightType sets 13 for point lights and 1 for spot lights.
    /// </summary>
    Vector3 offset = new Vector3(0, 13, 0);

    /// <summary>
    /// Fetched from this GameObject on first use and then cached.
    /// </summary>
    private Light petLight
    {
        get
        {
            if (_petLight == null)
            {
                _petLight = GetComponent<Light>();
            }
            return _petLight;
        }
        set { _petLight = value; }
    }

    /// <summary>
    /// Resting intensity that the fades aim for; GetOriginIntensity overwrites it.
    /// </summary>
    float originIntensity = 16;

    private bool torchLightOn;

    private void Awake()
    {
        myTransform = transform;

        originLightColor = petLight.color;
    }

    public void SetOriginLightColor(Color _color)
    {
        originLightColor = _color;

        if (petLight != null)
        {
            petLight.color = originLightColor;
        }
    }

    #region Pet Light
    public void ShowPetOn(Transform _target)
    {
    }

    public void ShowPetOn()
    {

    }

    public void ShowPetOff()
    {

    }
    #endregion

    #region Light On Off
    public void LightOn()
    {
        if (lightCoroutine != null)
        {
            StopCoroutine(lightCoroutine);
        }

        lightCoroutine = StartCoroutine(LightOn_Coroutine());
    }

    /// <summary>
    /// Fades up from zero, not from the current value, at 30 units per second. Reaching 16 takes
    /// about 0.53 s, and then the exact value is set.
    /// </summary>
    private System.Collections.IEnumerator LightOn_Coroutine()
    {
        float intensity = 0;
        while (intensity < originIntensity)
        {
            intensity += Time.deltaTime * 30;
            petLight.intensity = intensity;
            yield return null;
        }
        petLight.intensity = originIntensity;
    }

    public void LightOff()
    {
        if (lightCoroutine != null)
        {
            StopCoroutine(lightCoroutine);
        }

        lightCoroutine = StartCoroutine(LightOff_Coroutine());
    }

    /// <summary>
    /// Always starts from originIntensity, drops 30 units per second and ends at exactly 0.
    /// </summary>
    private System.Collections.IEnumerator LightOff_Coroutine()
    {
        float intensity = originIntensity;
        while (intensity > 0)
        {
            intensity -= Time.deltaTime * 30;
            petLight.intensity = intensity;
            yield return null;
        }
        petLight.intensity = 0;
    }
    #endregion

    #region Light Settings
    public void TorchLightOn()
    {
        torchLightOn = true;
        GetOriginIntensity();

        // force update intensity
        petLight.intensity = originIntensity;
        petLight.color = originLightColor;
    }

    public void TorchLightOff()
    {
        torchLightOn = false;
        GetOriginIntensity();

        // force update intensity
        petLight.intensity = originIntensity;
        petLight.color = Color.cyan;
    }

    /// <summary>
    /// Point lights rest at 16 with the torch on and 8 with it off; other types rest at 5 and 1.
    /// </summary>
    private void GetOriginIntensity()
    {
        if (!torchLightOn)
        {
            if (petLight.type == LightType.Point)
            {
                originIntensity = 8;
            }
            else
            {
                originIntensity = 1;
            }
        }
        else
        {
            if (petLight.type == LightType.Point)
            {
                originIntensity = 16;
            }
            else
            {
                originIntensity = 5;
            }
        }
    }

    /// <summary>
    /// Dungeon mode uses a short-range spot light close above the target; otherwise it uses a wider
    /// point light higher up.
    /// </summary>
    public void SetLightType(bool _isDungeon)
    {
        if (!_isDungeon)
        {
            petLight.type = LightType.Point;
            petLight.range = 18;
            offset = new Vector3(0, 13, 0);
        }
        else
        {
            petLight.type = LightType.Spot;
            petLight.range = 10;
            offset = new Vector3(0, 1, 0);
        }

        GetOriginIntensity();

        // force update intensity
        petLight.intensity = originIntensity;
    }
    #endregion

    #region Color
    public void LightChangeOnColor(Color _color)
    {
        if (lightCoroutine != null)
        {
            StopCoroutine(lightCoroutine);
        }

        lightCoroutine = StartCoroutine(LightChangeOn_Coroutine(_color));
    }

    public void LightChangeOn()
    {
        if (lightCoroutine != null)
        {
            StopCoroutine(lightCoroutine);
        }

        lightCoroutine = StartCoroutine(LightChangeOn_Coroutine(Color.magenta));
    }

    /// <summary>
    /// Each frame closes 5×deltaTime of the gap for half a second, then snaps to the target. At 60
    /// fps that is about 8% per frame, roughly 93% of the way after 30 frames, so the final snap is
    /// small.
    /// </summary>
    private System.Collections.IEnumerator LightChangeOn_Coroutine(Color _color)
    {
        float delay = 0;
        var targetColor = _color;
        while (delay < .5f)
        {
            delay += Time.deltaTime;
            petLight.color = Color.Lerp(petLight.color, targetColor, Time.deltaTime * 5);

            yield return null;
        }
        petLight.color = targetColor;
    }

    public void LightChangeOff()
    {
        if (lightCoroutine != null)
        {
            StopCoroutine(lightCoroutine);
        }

        lightCoroutine = StartCoroutine(LightChangeOff_Coroutine());
    }

    /// <summary>
    /// Returns to originLightColor when the torch is on, or to cyan when it is off, matching
    /// TorchLightOff.
    /// </summary>
    private System.Collections.IEnumerator LightChangeOff_Coroutine()
    {
        float delay = 0;
        var targetColor = originLightColor;
        if (!torchLightOn)
        {
            targetColor = Color.cyan;
        }

        while (delay < .5f)
        {
            delay += Time.deltaTime;
            petLight.color = Color.Lerp(petLight.color, targetColor, Time.deltaTime * 5);

            yield return null;
        }
        petLight.color = targetColor;
    }
    #endregion

    /// <summary>
    /// Follows the target every frame; with no target the light stays where it is.
    /// </summary>
    private void Update()
    {
        if (target != null)
        {
            myTransform.position = target.position + offset;
        }
    }
}
