/*
 * Shows an indicator popup that temporarily moves a target UI transform under a popup prefab and
 * places a tweened arrow above or below it. StartPopup records the target's parent and sibling
 * index, reparents it, and calls ScreenCalc to set the arrow tween. ScreenCalc sums local
 * positions up to the popup root. OnClose puts the target back using the saved parent and index,
 * so StartPopup must run before the popup is closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IndicatePopupManager : SingletonePopupManager
{
    private static IndicatePopupManager s_instance = null;

    /// <summary>
    /// Lazily resolves the instance: it reuses a component already in the scene, otherwise it adds
    /// one to the object returned by Init.
    /// </summary>
    public static IndicatePopupManager Instance
    {
        get
        {
            if (null == s_instance)
            {
                s_instance = FindObjectOfType(typeof(IndicatePopupManager)) as IndicatePopupManager;
                if (null == s_instance)
                {
                    GameObject popupManagerObj = Init("IndicatePopupManager");
                    s_instance = popupManagerObj.AddComponent(typeof(IndicatePopupManager)) as IndicatePopupManager;
                }
            }

            return s_instance;
        }
    }

    /// <summary>
    /// Stored from the caller's done action.
    /// </summary>
    private System.Action Done;

    /// <summary>
    /// Together with siblingIdx, holds where the indicated transform sat before being reparented,
    /// so OnClose can restore it.
    /// </summary>
    private Transform beforeParent;
    private int siblingIdx;

    
    private Transform indicateTrans;
    private Transform set_popup;
    private Transform arrow;

    /// <summary>
    /// Starts hidden; StartPopup activates it.
    /// </summary>
    private void Awake()
    {
        this.gameObject.SetActive(false);
    }

    protected override void OnClose()
    {
        StopAllCoroutines();

        this.gameObject.SetActive(false);
        this.set_popup.gameObject.SetActive(false);

        // Restores the parent before the sibling index, because a sibling index is relative to the
        // current parent.
        indicateTrans.SetParent(beforeParent);
        indicateTrans.SetSiblingIndex(siblingIdx);
    }

    public void StartPopup(Transform _indicateTrans, System.Action _doneAction = null)
    {
        // The prefab is loaded once and reused; children 0 and 1 are hidden and child 3 is kept as
        // the arrow.
        if (null == set_popup)
        {
            set_popup = UIRefreshManager.Instance.ResourcesLoadGUI(this.gameObject, "UI/popup_INDICATE");
            set_popup.GetChild(0).gameObject.SetActive(false);
            set_popup.GetChild(1).gameObject.SetActive(false);
            arrow = set_popup.GetChild(3);
        }

        indicateTrans = _indicateTrans;
        beforeParent = _indicateTrans.parent;
        siblingIdx = _indicateTrans.GetSiblingIndex();
        // Reparenting happens before ScreenCalc, whose parent walk stops at set_popup.
        _indicateTrans.SetParent(set_popup);

        Done = _doneAction;

        TweenPosition tween = arrow.GetComponent<TweenPosition>();

        BoxCollider collider = _indicateTrans.GetComponent<BoxCollider>();

        ScreenCalc(_indicateTrans, tween, collider);        

        if (! set_popup.gameObject.activeInHierarchy)
        {
            set_popup.gameObject.SetActive(true);
        }

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same as the first overload, except the arrow is positioned from _arrowPointTrans while the
    /// collider height still comes from _indicateTrans.
    /// </summary>
    public void StartPopup(Transform _indicateTrans, Transform _arrowPointTrans, System.Action _doneAction)
    {
        if (null == set_popup)
        {
            set_popup = UIRefreshManager.Instance.ResourcesLoadGUI(this.gameObject, "UI/popup_INDICATE");
            set_popup.GetChild(0).gameObject.SetActive(false);
            set_popup.GetChild(1).gameObject.SetActive(false);
            arrow = set_popup.GetChild(3);
        }

        indicateTrans = _indicateTrans;
        beforeParent = _indicateTrans.parent;
        siblingIdx = _indicateTrans.GetSiblingIndex();
        _indicateTrans.SetParent(set_popup);

        Done = _doneAction;

        TweenPosition tween = arrow.GetComponent<TweenPosition>();

        BoxCollider collider = _indicateTrans.GetComponent<BoxCollider>();

        ScreenCalc(_arrowPointTrans, tween, collider);

        if (!set_popup.gameObject.activeInHierarchy)
        {            
            set_popup.gameObject.SetActive(true);
        }

        this.gameObject.SetActive(true);
    }
    #region 코루틴 도전
    IEnumerator CoScreenCalc(Vector3 updateTarget, TweenPosition tween)
    {
        while (true)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(updateTarget);
            float z = 0;

            float x = screen.x;
            float y = screen.y;
            z = screen.z;

            tween.from = new Vector3(x, y - 30, z);
            tween.to = new Vector3(x, y, z);

            gameObject.SetActive(true);

            yield return null;
        }        
    }
    #endregion

    /// <summary>
    /// Sets the arrow tween to point at the target, offset upward by the collider height or by 75
    /// when there is no BoxCollider.
    /// </summary>
    void ScreenCalc(Transform updateTarget, TweenPosition tween, BoxCollider colliderY)
    {
        float x, y;
        float z = 0;

        x = updateTarget.localPosition.x;
        y = updateTarget.localPosition.y;
        z = updateTarget.localPosition.z;

        if (null != colliderY)
        {
            y += colliderY.size.y;
        }
        else
        {
            y += 75;
        }

        #region 부모관계 더해서 좌표 계산해주기        
        List<Transform> relation = new List<Transform>();
        Transform before = updateTarget;
        Transform after = updateTarget;
        // The walk ends only once set_popup is reached, so set_popup's own offset is included. For
        // a direct child, relation holds just set_popup.
        while (before != set_popup)
        {
            if (updateTarget.parent != null)
            {
                before = after.parent;
                relation.Add(before);
                after = before;
            }
        }

        for (int idx = 0; idx < relation.Count; idx++)
        {
            x += relation[idx].localPosition.x;
            y += relation[idx].localPosition.y;
        }
        #endregion

        int xx = -30;
        int yy = -5;

        // Example: collider height 100, summed y 200 gives y 300, so the check is true. The arrow
        // stays upright and tweens from y 270 to 295.
        bool topCheck = (y <= 350f);

        if (topCheck)
        {
            xx = -30;
            yy = -5;

            arrow.localRotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            // Example: collider height 100, summed y 400. Here xx is -175 and yy is -150, so the
            // arrow, rotated 180 degrees, tweens from y 225 to 250.
            float colliderHeight = (null != colliderY) ? colliderY.size.y : 75.0f;
            xx = -(int)(colliderHeight + 75.0f);
            yy = -(int)(colliderHeight + 50.0f);

            arrow.localRotation = Quaternion.Euler(0, 0, 180);
        }

        tween.from = new Vector3(x, y + xx, z);
        tween.to = new Vector3(x, y + yy, z);

        this.gameObject.SetActive(true);
    }
}
