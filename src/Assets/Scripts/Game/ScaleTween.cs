/*
 * Each enable resets to the scale captured in Awake, waits dealy, then eases toward targetScale
 * for two seconds.
 */
using System.Collections;
using UnityEngine;

public class ScaleTween : MonoBehaviour
{
    Transform myTransform;
    Vector3 originScale;
    public Vector3 targetScale = Vector3.one;
    public float dealy;
    WaitForSeconds wait_delay;
    public float speed = 3f;

    void Awake()
    {
        myTransform = transform;
        originScale = myTransform.localScale;
        // Built once, so changing dealy after Awake does not change the wait.
        wait_delay = new WaitForSeconds(dealy);
    }

    void OnEnable()
    {
        myTransform.localScale = originScale;
        StartCoroutine(Tween());
    }

    IEnumerator Tween()
    {

        float dt = 2f;
        yield return wait_delay;

        while(0 < dt)
        {
            dt -= Time.deltaTime;
            // At speed 3 and 60 fps about 0.2% of the gap remains after two seconds.
            myTransform.localScale = Vector3.Lerp(myTransform.localScale, targetScale, Time.deltaTime * speed);
            yield return null;
        }
    }
}
