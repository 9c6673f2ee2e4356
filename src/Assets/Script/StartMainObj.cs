/*
 * Waits, checking once per frame, until GameManager reports its data loaded, then shows every
 * child of this object.
 */
using UnityEngine;
using System.Collections;
using HFramework;

public class StartMainObj : MonoBehaviour
{

    void Start()
    {
        StartCoroutine(CheckStart());
    }

    IEnumerator CheckStart()
    {
        while (!GameManager.Instance.CheckDataLoad())
        {
            yield return null;
        }

        GameManager.Instance.ShowAllChildTrans(this.transform, true);
    }

}
