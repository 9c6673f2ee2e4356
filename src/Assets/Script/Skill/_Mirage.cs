/*
 * On enable, spawns ten copies of the first child at 0.1 s intervals and shakes the camera with
 * each. Each copy sweeps straight through the local origin across a 2.6-radius circle. A final
 * copy then drops from above onto the parent's origin. Copies are reused from inactive children
 * and hidden 0.5 s after arriving.
 */
using UnityEngine;
using System.Collections;

public class Mirage : MonoBehaviour
{
    private Transform myTransform;
    private Transform mirage;
    private Transform finish;
    private Vector3 center;

    private float deg;
    private Vector3 oldPos;
    private int maxMirage = 10;

    WaitForSeconds wait_destroy = new WaitForSeconds(0.5f);

    private void Awake()
    {
        myTransform = transform;
        mirage = myTransform.GetChild(0);

        center = myTransform.position;        
    }

    void OnEnable()
    {
        StartCoroutine(RegenMirage());
    }

    private IEnumerator RegenMirage()
    {
        deg = 0;

        mirage.gameObject.SetActive(false);

        WaitForSeconds w = new WaitForSeconds(0.1f);
        for (int i = 0; i < maxMirage; i++)
        {
            SetPos();

            Camera.main.SendMessage("HitCam", SendMessageOptions.DontRequireReceiver);
            yield return w;
        }

        yield return new WaitForSeconds(0.1f);

        SetFinish();
    }

    private void SetPos()
    {
        Transform child = GameManager.Instance.FindChild_InactiveTrans(myTransform);
        if(child == null)
        {
            child = Instantiate(mirage, myTransform) as Transform;
        }
        else
        {
            child.gameObject.SetActive(true);
        }

        // Clearing the trail stops a reused copy drawing a streak from its previous position.
        child.GetChild(1).GetComponent<TrailRenderer>().Clear();

        // Angles are in radians and advance by 4 per copy. The first copy starts at (2.6,0,0) and
        // ends at (-2.6,0,0). pos, at angle deg-2.5, holds only for the frame before Move sets the
        // start.
        float rad2 = deg - 2.5f;
        Vector3 pos = new Vector3(Mathf.Cos(rad2), 0, Mathf.Sin(rad2)) * 2.6f;

        Vector3 center = (new Vector3(Mathf.Cos(deg), 0, Mathf.Sin(deg)) * 2.6f);
        Vector3 target = center * -1f;        

        deg += 4;
        child.localPosition = pos;
        StartCoroutine(Move(child, center, target));
    }

    private void SetFinish()
    {
        if(finish == null)
        {
            // Created once under the parent with its first child disabled and the others centred,
            // then reused.
            finish = Instantiate(mirage, myTransform.parent) as Transform;
            finish.GetChild(0).gameObject.SetActive(false);

            for (int i = 1; i < finish.childCount; i++)
            {
                finish.GetChild(i).localPosition = Vector3.zero;
            }
        }

        finish.gameObject.SetActive(true);
        finish.GetChild(1).GetComponent<TrailRenderer>().Clear();

        Vector3 center = (Vector3.up * 10f);
        Vector3 target = Vector3.zero;

        StartCoroutine(Move(finish, center, target));
    }

    IEnumerator Move(Transform _trans, Vector3 _startPos, Vector3 _targetPos)
    {
        yield return null;

        _trans.localPosition = _startPos;
        _trans.forward = _startPos;

        // At 50 units per second, a 5.2-unit sweep takes about 0.1 s. MoveTowards lands exactly on
        // the target, so the loop ends.
        while (_trans.localPosition != _targetPos)
        {
            yield return null;
            _trans.localPosition = Vector3.MoveTowards(_trans.localPosition, _targetPos, Time.deltaTime * 50);
        }

        yield return wait_destroy;

        _trans.gameObject.SetActive(false);
    }
}
