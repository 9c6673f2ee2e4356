// Stand-in for NGUI (Tasharen's Unity UI plug-in): EventDelegate and the controls that run them. NGUI's UICamera
// sends OnClick / OnPress messages to the touched object; here a caller (or a test) sends them with SendMessage.
// UIButton runs its onClick delegates, UIToggle flips its value, UIProgressBar/UISlider and UIInput hold theirs (an
// input's label shows its value);
// UIFollowTarget (NGUI's HUD Text add-on) keeps its object at its target.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public partial class EventDelegate
{
    public delegate void Callback();
    readonly Callback mCallback;
    // As a prefab saves it: a behaviour and the name of its method (no parameters).
    MonoBehaviour mTarget;
    string mMethodName;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    /// <summary>Runs the callback; false where there is none.</summary>
    public bool Execute()
    {
        if (mCallback != null) mCallback();
        else if (mTarget != null)
            mTarget.GetType().GetMethod(mMethodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic, null, System.Type.EmptyTypes, null).Invoke(mTarget, null);
        else return false;
        return true;
    }

    /// <summary>Runs each callback; one that throws is logged and the others run on (NGUI's own catches them so: the button's
    /// current is cleared after, and the next tap is taken).</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            try { del?.Execute(); }
            catch (System.Exception e) { Debug.LogException(e is System.Reflection.TargetInvocationException ? e.InnerException : e); }
        }
    }

    /// <summary>Adds the callback unless the list holds it already.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (EventDelegate del in list) if (del != null && del.mCallback == callback) return del;
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    /// <summary>Makes the callback the list's only one.</summary>
    public static void Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return;
        list.Clear();
        list.Add(new EventDelegate(callback));
    }
}

public partial class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    protected virtual void OnClick()
    {
        if (current != null || !enabled) return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

public partial class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mValue;

    public bool value
    {
        get => mValue;
        set
        {
            if (mValue == value) return;
            mValue = value;
            UIToggle prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }

    void OnClick() { if (enabled) value = !value; }
}

public partial class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue = 1;

    public float value
    {
        get => mValue;
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            UIProgressBar prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }
}

public partial class UISlider : UIProgressBar { }

public partial class UIInput : MonoBehaviour
{
    /// <summary>The label that shows what is typed.</summary>
    public UILabel label;
    string mValue = "";
    public string value { get => mValue; set { mValue = value ?? ""; if (label != null) label.text = mValue; } }
}

public partial class UIFollowTarget : MonoBehaviour
{
    /// <summary>The object to follow. Without NGUI's cameras the UI and the world share one space.</summary>
    public Transform target;

    void Update()
    {
        if (target != null) transform.position = target.position;
    }
}
