/*
 * Grows this object from startScale to one at a constant rate whenever it is enabled or StartShow
 * is called, after an optional delay.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// UI 전용 Tween Scale.
/// Realtime / Game Time 을 선택할 수 있는 기능.
/// </summary>

public class ScaleTween_UI : MonoBehaviour
{
    Transform myTransform;
    public bool realTime;
    public float delay;

    public float speed = 20f;
    public Vector3 startScale = Vector3.zero;

    void Awake()
    {
        myTransform = transform;
    }

    void OnEnable()
    {
        StartShow();
    }

    /// <summary>
    /// 수동으로 호출
    /// </summary>
    public void StartShow()
    {
        StartCoroutine(Show());
    }

    IEnumerator Show()
    {
        myTransform.localScale = startScale;

        if (0f < delay)
        {
            // WaitForSeconds counts scaled game time, so the delay follows Time.timeScale even
            // when realTime is set.
            yield return new WaitForSeconds(delay);
        }

        yield return null;

        while (myTransform.localScale != Vector3.one)
        {
            // realTime picks RealTime.deltaTime over Time.deltaTime for the step.
            if (realTime == true)
            {
                myTransform.localScale = Vector3.MoveTowards(myTransform.localScale, Vector3.one, RealTime.deltaTime * speed);
            }
            else
            {
                myTransform.localScale = Vector3.MoveTowards(myTransform.localScale, Vector3.one, Time.deltaTime * speed);
            }

            yield return null;
        }

        // Snaps to exactly one, since the loop test ends on near equality.
        myTransform.localScale = Vector3.one;
    }
}
