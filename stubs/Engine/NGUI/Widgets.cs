// Stand-in for the NGUI 2.x widgets (UIWidget, UILabel, UISprite, UITexture): plain property holders, no rendering.
using System;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    [SerializeField] Color mColor = Color.white;
    [SerializeField] Texture mTex;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public virtual Texture mainTexture
    {
        get { return mTex; }
        set { mTex = value; }
    }

    // NGUI 2 sizes widgets through transform.localScale: the size is relativeSize scaled by localScale.
    public virtual Vector2 relativeSize
    {
        get { return new Vector2(1f, 1f); }
    }

    // Nothing is drawn, so there is no pixel size to snap to.
    public virtual void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mLineWidth;
    [SerializeField] bool mMultiline = true;
    [SerializeField] bool mShrinkToFit;
    // Not an NGUI member: the game's modified UILabel has it. A plain flag here; nothing reads it.
    public bool ifUserAbLine = true;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int lineWidth
    {
        get { return mLineWidth; }
        set { mLineWidth = value; }
    }

    public bool multiLine
    {
        get { return mMultiline; }
        set { mMultiline = value; }
    }

    public bool shrinkToFit
    {
        get { return mShrinkToFit; }
        set { mShrinkToFit = value; }
    }

    // The printed size in font-size units (the label's localScale is its font size, as in NGUI 2): each glyph is
    // half the font size wide, and lines wrap at lineWidth pixels when multiLine is on.
    public override Vector2 relativeSize
    {
        get
        {
            float glyph = 0.5f * Math.Abs(transform.localScale.x);
            int perLine = (mMultiline && mLineWidth > 0 && glyph > 0f) ? Math.Max(1, (int)(mLineWidth / glyph)) : int.MaxValue;
            int lines = 0, widest = 0;
            foreach (string line in mText.Replace("\r\n", "\n").Split('\n'))
            {
                lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
                widest = Math.Max(widest, Math.Min(line.Length, perLine));
            }
            return new Vector2(widest * 0.5f, lines);
        }
    }
}

public class UISprite : UIWidget
{
    static UIAtlas sBlankAtlas;
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";
    [SerializeField] float mFillAmount = 1f;

    // A sprite from a real prefab always has an atlas; a blank sprite reads a shared blank atlas (name "") instead
    // of null, so `sprite.atlas.name` checks work on it.
    public UIAtlas atlas
    {
        get
        {
            if (mAtlas != null)
            {
                return mAtlas;
            }
            if (sBlankAtlas == null)
            {
                sBlankAtlas = new GameObject("", false).AddComponent<UIAtlas>();
            }
            return sBlankAtlas;
        }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? ""; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UITexture : UIWidget
{
    [SerializeField] Shader mShader;

    public Shader shader
    {
        get { return mShader; }
        set { mShader = value; }
    }
}
