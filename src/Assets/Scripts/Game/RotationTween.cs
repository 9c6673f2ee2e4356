/*
 * On every enable, snaps to startEular, waits delay seconds, then eases toward targetEular for one
 * second.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 회전을 처리해줌.
/// </summary>
public class RotationTween : MonoBehaviour
{
    Transform myTransform;

    public float delay;                                         // 딜레이.
    public Vector3 targetEular = new Vector3(0f, 90f, 0f);      // 목표 지점.
    public Vector3 startEular = new Vector3(0f, 0f, 0f);        // 시작 지점.
    public float speed = 3f;                                    // 속도.

    void Awake()
    {
        myTransform = transform;
    }

    void OnEnable()
    {
        myTransform.rotation = Quaternion.Euler(startEular);
        StartCoroutine(Tween());
    }

    IEnumerator Tween()
    {
        float dt = 1f;

        if (0f < delay)
        {
            yield return new WaitForSeconds(delay);
        }

        while(0 < dt)
        {
            dt -= Time.deltaTime;
            // Lerping from the current rotation by deltaTime*speed eases out: at speed 3 and 60
            // fps each frame closes 5% of the gap, leaving about 5% when the second ends.
            myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.Euler(targetEular), Time.deltaTime * speed);
            yield return null;
        }
    }
}
