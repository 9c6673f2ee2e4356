// Stand-in for NGUI (Tasharen's Unity UI plug-in): the layout of lists. UIGrid places its children in cells,
// UIWrapContent (with the game's own additions to it: InitScroll, SetMaxIndex, StartScroll, UpdateItem,
// HideDivideItem) places a few item objects for a longer list and has the caller fill each with its row,
// UIScrollView moves its content, UICenterOnChild centres a child, UITextList keeps the last paragraphs in a label.
using System.Collections.Generic;
using UnityEngine;

public partial class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical }
    public delegate void OnDragNotification();

    public Movement movement = Movement.Vertical;
    public OnDragNotification onDragStarted;
    /// <summary>The game's addition: called when a drag runs past the end of the content.</summary>
    public OnDragNotification OnRestrictWithPannel;

    bool mHasStart;
    Vector3 mStartPosition;

    // The content's resting place, taken when first asked.
    internal Vector3 StartPosition
    {
        get
        {
            if (!mHasStart) { mHasStart = true; mStartPosition = transform.localPosition; }
            return mStartPosition;
        }
    }

    bool mPressed, mDragStarted;

    // NGUI's drag messages: a drag moves the content along its movement; pulled back past its start, the
    // content stops there and OnRestrictWithPannel runs.
    void OnPress(bool pressed) { mPressed = pressed; mDragStarted = false; }
    void OnDrag(Vector2 delta)
    {
        if (!mPressed) return;
        if (!mDragStarted) { mDragStarted = true; onDragStarted?.Invoke(); }
        Vector3 start = StartPosition, pos = transform.localPosition;
        if (movement == Movement.Horizontal) pos.x += delta.x; else pos.y += delta.y;
        bool past = movement == Movement.Horizontal ? pos.x > start.x : pos.y < start.y;
        transform.localPosition = past ? start : pos;
        if (past) OnRestrictWithPannel?.Invoke();
    }

    /// <summary>Moves the content back to its start.</summary>
    public void ResetPosition() => transform.localPosition = StartPosition;
}

public partial class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public OnInitializeItem onInitializeItem;

    readonly List<Transform> mChildren = new List<Transform>();
    int mMaxIndex, mFirstIndex;

    bool horizontal
    {
        get { UIScrollView sv = GetComponentInParent<UIScrollView>(); return sv != null && sv.movement == UIScrollView.Movement.Horizontal; }
    }

    /// <summary>Takes the current children as the items the list is drawn with.</summary>
    public void InitScroll()
    {
        mChildren.Clear();
        foreach (Transform child in transform) mChildren.Add(child);
    }

    /// <summary>The number of rows in the list.</summary>
    public void SetMaxIndex(int count) => mMaxIndex = Mathf.Max(count, 0);

    /// <summary>Lays the items out from row startIndex (or from where the list stands, to continue) and fills
    /// each through onInitializeItem; items past the last row are hidden.</summary>
    public void StartScroll(bool isContinue = false, int startIndex = 0)
    {
        if (mChildren.Count == 0) InitScroll();
        if (!isContinue) mFirstIndex = Mathf.Max(startIndex, 0);
        bool h = horizontal;
        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform t = mChildren[i];
            int realIndex = mFirstIndex + i;
            t.localPosition = h ? new Vector3(realIndex * itemSize, 0, 0) : new Vector3(0, -realIndex * itemSize, 0);
            t.gameObject.SetActive(realIndex < mMaxIndex);
            UpdateItem(t, realIndex);
        }
    }

    /// <summary>Fills one item with row realIndex.</summary>
    public void UpdateItem(Transform item, int realIndex)
    {
        if (onInitializeItem != null) onInitializeItem(item.gameObject, mChildren.IndexOf(item), realIndex);
    }

    /// <summary>Hides every item (the list has nothing to show).</summary>
    public void HideDivideItem()
    {
        foreach (Transform t in mChildren) t.gameObject.SetActive(false);
    }
}

public partial class UIGrid : MonoBehaviour
{
    const float CellWidth = 200;   // NGUI's default cell

    void Start() => Reposition();

    /// <summary>Places the children in cells, in one line.</summary>
    public void Reposition()
    {
        int x = 0;
        foreach (Transform t in transform)
            t.localPosition = new Vector3(CellWidth * x++, 0, t.localPosition.z);
    }
}

public partial class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);
    public OnCenterCallback onCenter;

    /// <summary>Moves the scroll view's content so that the target stands at its centre.</summary>
    public void CenterOn(Transform target)
    {
        if (target == null) return;
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        Transform content = sv != null ? sv.transform : transform;
        Vector3 start = sv != null ? sv.StartPosition : Vector3.zero, local = content.InverseTransformPoint(target.position);
        Vector3 pos = content.localPosition;
        if (sv == null || sv.movement == UIScrollView.Movement.Horizontal) pos.x = start.x - local.x;
        if (sv == null || sv.movement == UIScrollView.Movement.Vertical) pos.y = start.y - local.y;
        content.localPosition = pos;
        onCenter?.Invoke(target.gameObject);
    }
}

public partial class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int paragraphHistory = 100;
    readonly List<string> mParagraphs = new List<string>();

    /// <summary>Adds a paragraph; the label shows the last paragraphHistory of them.</summary>
    public void Add(string text)
    {
        mParagraphs.Add(text);
        if (mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
        if (textLabel == null) textLabel = GetComponent<UILabel>();
        if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
    }
}
