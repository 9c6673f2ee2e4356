// Stand-in for NGUI (Tasharen's Unity UI plug-in): the widgets UIRect, UIWidget, UIBasicSprite, UISprite, UITexture,
// UILabel, UIPanel and NGUIText. A widget holds its colour, size, pivot, sprite name, texture or text; when it has
// changed it fills its geometry (a quad, or a quad per letter) in LateUpdate and hands it to onPostFill, as NGUI does.
// UISprite.GrayScale/Bright are the game's own additions to its copy of NGUI.
using System.Collections.Generic;
using UnityEngine;

public abstract partial class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public partial class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, List<Vector3> verts, List<Vector2> uvs, List<Color> cols);

    public OnPostFillCallback onPostFill;
    protected bool mChanged = true;
    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100, mHeight = 100;
    Vector4 mBorder;

    public Color color { get => mColor; set { if (mColor != value) { mColor = value; mChanged = true; } } }
    public override float alpha { get => mColor.a; set { Color c = mColor; c.a = value; color = c; } }
    public Pivot pivot { get => mPivot; set { if (mPivot != value) { mPivot = value; mChanged = true; } } }
    public int width { get => mWidth; set => SetDimensions(value, mHeight); }
    public int height { get => mHeight; set => SetDimensions(mWidth, value); }
    public virtual Vector4 border { get => mBorder; set { mBorder = value; mChanged = true; } }

    public void SetDimensions(int w, int h)
    {
        if (mWidth == w && mHeight == h) return;
        mWidth = Mathf.Max(w, 2); mHeight = Mathf.Max(h, 2);
        mChanged = true;
    }
    public void MarkAsChanged() => mChanged = true;

    // The offset of the bottom-left corner from the transform, by pivot.
    protected Vector2 PivotOffset => new Vector2(-((int)mPivot % 3) * 0.5f * mWidth, -(2 - (int)mPivot / 3) * 0.5f * mHeight);
    protected virtual Color drawingColor => mColor;

    protected virtual void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols) =>
        AddQuad(verts, uvs, cols, PivotOffset, new Vector2(mWidth, mHeight), drawingColor);

    protected static void AddQuad(List<Vector3> verts, List<Vector2> uvs, List<Color> cols, Vector2 min, Vector2 size, Color c)
    {
        verts.Add(min); verts.Add(new Vector3(min.x, min.y + size.y)); verts.Add(min + size); verts.Add(new Vector3(min.x + size.x, min.y));
        uvs.Add(Vector2.zero); uvs.Add(Vector2.up); uvs.Add(Vector2.one); uvs.Add(Vector2.right);
        for (int i = 0; i < 4; i++) cols.Add(c);
    }

    void LateUpdate()
    {
        if (!mChanged) return;
        mChanged = false;
        var verts = new List<Vector3>(); var uvs = new List<Vector2>(); var cols = new List<Color>();
        OnFill(verts, uvs, cols);
        onPostFill?.Invoke(this, 0, verts, uvs, cols);
    }
}

public partial class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }
    Flip mFlip;
    float mFillAmount = 1;
    public Flip flip { get => mFlip; set { if (mFlip != value) { mFlip = value; mChanged = true; } } }
    public float fillAmount { get => mFillAmount; set { float v = Mathf.Clamp01(value); if (mFillAmount != v) { mFillAmount = v; mChanged = true; } } }

    protected override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
    {
        if (mFillAmount < 0.001f) return;
        AddQuad(verts, uvs, cols, PivotOffset, new Vector2(mWidth * mFillAmount, mHeight), drawingColor);
        for (int i = uvs.Count - 4; i < uvs.Count; i++)
        {
            Vector2 uv = uvs[i];
            if (mFlip == Flip.Horizontally || mFlip == Flip.Both) uv.x = 1 - uv.x;
            if (mFlip == Flip.Vertically || mFlip == Flip.Both) uv.y = 1 - uv.y;
            uvs[i] = uv;
        }
    }
}

public partial class UISprite : UIBasicSprite
{
    string mSpriteName;
    bool mGray, mBright;
    public string spriteName { get => mSpriteName; set { if (mSpriteName != value) { mSpriteName = value; mChanged = true; } } }

    /// <summary>The game's addition: draws the sprite in grey (its luminance) or in its own colours.</summary>
    public void GrayScale(bool gray) { if (mGray != gray) { mGray = gray; mChanged = true; } }
    /// <summary>The game's addition: draws the sprite brightened (a unique item's icon) or plain.</summary>
    public void Bright(bool bright) { if (mBright != bright) { mBright = bright; mChanged = true; } }

    protected override Color drawingColor
    {
        get
        {
            Color c = mColor;
            if (mGray) { float l = c.r * 0.299f + c.g * 0.587f + c.b * 0.114f; c = new Color(l, l, l, c.a); }
            if (mBright) c = new Color(Mathf.Min(c.r * 1.5f, 1), Mathf.Min(c.g * 1.5f, 1), Mathf.Min(c.b * 1.5f, 1), c.a);
            return c;
        }
    }
}

public partial class UITexture : UIBasicSprite
{
    Texture mTexture;
    public Texture mainTexture { get => mTexture; set { if (mTexture != value) { mTexture = value; mChanged = true; } } }
}

public partial class UILabel : UIWidget
{
    string mText = "";
    int mFontSize = 16;
    bool mApplyGradient;
    public string text { get => mText; set { string v = value ?? ""; if (mText != v) { mText = v; mChanged = true; } } }
    public int fontSize { get => mFontSize; set { if (mFontSize != value) { mFontSize = value; mChanged = true; } } }
    public bool applyGradient { get => mApplyGradient; set { if (mApplyGradient != value) { mApplyGradient = value; mChanged = true; } } }

    // A quad per printed letter, each half the font size wide, tinted by NGUIText.tint.
    protected override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
    {
        Vector2 origin = PivotOffset, size = new Vector2(mFontSize * 0.5f, mFontSize);
        Color c = mColor * NGUIText.tint;
        for (int i = 0; i < mText.Length; i++)
            if (!char.IsWhiteSpace(mText[i])) AddQuad(verts, uvs, cols, origin + new Vector2(i * size.x, 0), size, c);
    }
}

public partial class UIPanel : UIRect
{
    float mAlpha = 1;
    public int depth;
    public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }
    /// <summary>The size of the screen the panel draws in, in pixels.</summary>
    public Vector2 GetWindowSize() => new Vector2(Screen.width, Screen.height);
}

public static partial class NGUIText
{
    public static Color tint = Color.white;
}
