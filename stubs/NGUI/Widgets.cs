// Stand-in for NGUI (Tasharen Entertainment's UI kit): the widgets (labels, sprites, textures, panels), fonts and atlases.
// Plain state holders: nothing is drawn; what the code sets can be read back.
using UnityEngine;

/// <summary>A UI rectangle with an alpha: a widget or a panel (what TweenAlpha fades).</summary>
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

/// <summary>A drawn UI element: colour (alpha is its a), depth and size.</summary>
public abstract class UIWidget : UIRect
{
    [SerializeField] Color mColor = Color.white;
    public int depth;
    public int width = 100;

    public Color color { get => mColor; set => mColor = value; }
    public override float alpha { get => mColor.a; set => mColor.a = value; }
}

public static class NGUIText
{
    public enum Alignment { Automatic, Center, Right }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    public UIFont bitmapFont;
    public NGUIText.Alignment alignment;

    public string text { get => mText; set => mText = value ?? ""; }
}

/// <summary>What the sprite-like widgets share: how much of the image is filled.</summary>
public abstract class UIBasicSprite : UIWidget
{
    [SerializeField] float mFillAmount = 1f;
    public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName = "";
    /// <summary>Sizes the widget to its sprite; sprites have no pixels here, so the size stays.</summary>
    public void MakePixelPerfect() { }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D;
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    public Vector2 clipOffset;
    public int sortingOrder;

    public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }
}

public class UIAtlas : MonoBehaviour { }

/// <summary>A bitmap font whose glyphs may be backed by a dynamic font (the language switch sets both).</summary>
public class UIFont : MonoBehaviour
{
    public struct Glyph { public int advance; }
    public struct Alphabet { public bool kern; }

    public Font dynamicFont;
    public Alphabet alphabet;
    public float adjustedScale = 1f;
    public float adjustedYOffset;
    public Glyph[] glyphs = new Glyph[256];
}
