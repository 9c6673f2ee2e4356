// Stand-in for NGUI (Tasharen's Unity UI plug-in): the tweens. A UITweener moves its factor from 0 to 1 (forward)
// or back over `duration` seconds after `delay`, in Update, by RealTime (as NGUI's ignoreTimeScale), once, and
// applies it: TweenPosition to localPosition, TweenScale to localScale, TweenAlpha to the UIRect's alpha,
// TweenLetters to the letters of a UILabel, one after another. TypewriterEffect prints a label's text letter by letter.
using System.Collections.Generic;
using UnityEngine;

public abstract partial class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime, mFactor, mDirection = 1;

    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);
    public void Play(bool forward)
    {
        mDirection = forward ? 1 : -1;
        enabled = true;
        Update();
    }

    /// <summary>Back to the start of the current direction; the delay counts again.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0 ? 1 : 0;
        Sample(mFactor, false);
    }

    void Start() => Update();

    void Update()
    {
        if (!mStarted) { mStarted = true; mStartTime = RealTime.time + delay; }
        if (RealTime.time < mStartTime) return;
        mFactor += (duration > 0 ? 1 / duration : 1000) * RealTime.deltaTime * mDirection;
        if (mFactor > 1 || mFactor < 0 || duration == 0)
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else Sample(mFactor, false);
    }

    public void Sample(float factor, bool isFinished) => OnUpdate(Mathf.Clamp01(factor), isFinished);
    protected abstract void OnUpdate(float factor, bool isFinished);
}

public partial class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float factor, bool isFinished) => transform.localPosition = from * (1 - factor) + to * factor;
}

public partial class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float factor, bool isFinished) => transform.localScale = from * (1 - factor) + to * factor;
}

public partial class TweenAlpha : UITweener
{
    public float from = 1, to = 1;
    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
    }
}

public partial class TweenLetters : UITweener
{
    UILabel mLabel;
    float mCurrent;

    void OnEnable()
    {
        mLabel = GetComponent<UILabel>();
        if (mLabel == null) return;
        mLabel.onPostFill += OnPostFill;
        mLabel.MarkAsChanged();
    }
    void OnDisable() { if (mLabel != null) mLabel.onPostFill -= OnPostFill; }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        mCurrent = factor;
        if (mLabel != null) mLabel.MarkAsChanged();
    }

    // Letter i of n shows from factor i/n to (i+1)/n: its quad's alpha goes from 0 to its colour's.
    void OnPostFill(UIWidget widget, int bufferOffset, List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
    {
        int letters = (cols.Count - bufferOffset) / 4;
        for (int i = 0; i < letters; i++)
        {
            float shown = Mathf.Clamp01(mCurrent * letters - i);
            for (int v = bufferOffset + i * 4; v < bufferOffset + i * 4 + 4; v++) { Color c = cols[v]; c.a *= shown; cols[v] = c; }
        }
    }
}

public partial class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    UILabel mLabel;
    string mFullText = "";
    int mCurrentOffset;
    float mNextChar;
    bool mReset = true, mActive;

    void OnEnable() { mReset = true; mActive = true; }

    /// <summary>Prints the label's text again from its first letter.</summary>
    public void ResetToBeginning()
    {
        Finish();
        mReset = true;
        mActive = true;
        mNextChar = 0;
        mCurrentOffset = 0;
        Update();
    }

    /// <summary>Shows the whole text at once.</summary>
    public void Finish()
    {
        if (!mActive) return;
        mActive = false;
        if (!mReset) { mCurrentOffset = mFullText.Length; mLabel.text = mFullText; }
        EventDelegate.Execute(onFinished);
    }

    void Update()
    {
        if (!mActive) return;
        if (mReset)
        {
            mReset = false;
            mCurrentOffset = 0;
            mLabel = GetComponent<UILabel>();
            mFullText = mLabel.text;
            mNextChar = RealTime.time;
        }
        while (mCurrentOffset < mFullText.Length && mNextChar <= RealTime.time)
        {
            mCurrentOffset++;
            mNextChar += 1f / Mathf.Max(charsPerSecond, 1);
        }
        mLabel.text = mFullText.Substring(0, mCurrentOffset);
        if (mCurrentOffset >= mFullText.Length) { mActive = false; EventDelegate.Execute(onFinished); }
    }
}
