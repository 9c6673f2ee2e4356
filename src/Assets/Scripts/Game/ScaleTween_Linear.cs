/*
 * Each enable resets to the Awake scale, waits delay, then moves toward targetScale at a constant
 * rate until it arrives.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 스케일 처리.
/// </summary>
public class ScaleTween_Linear : MonoBehaviour
{
    Transform myTransform;
    Vector3 originScale;
    public float delay;
    WaitForSeconds wait_delay;

    public Vector3 targetScale = Vector3.one;
    public float speed = 20f;

    void Awake()
    {
        myTransform = transform;
        originScale = myTransform.localScale;
        wait_delay = new WaitForSeconds(delay);
    }

    void OnEnable()
    {
        myTransform.localScale = originScale;
        StartCoroutine(Tween());
    }

    IEnumerator Tween()
    {

        yield return wait_delay;

        while (myTransform.localScale != targetScale)
        {
            // MoveTowards returns the target once within reach, ending the loop; at speed 20, zero
            // to one on every axis (length about 1.73) takes under 0.1 seconds.
            myTransform.localScale = Vector3.MoveTowards(myTransform.localScale, targetScale, Time.deltaTime * speed);
            yield return null;
        }
    }
}
