// Stand-in for NGUI 3.x's UIRect, UIPanel, UIWidget, UILabel and UISprite (no engine here): widget state is kept, nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    // The nearest UIRect on an ancestor object.
    public UIRect parent
    {
        get
        {
            for (Transform t = transform.parent; t is not null; t = t.parent)
            {
                var r = t.GetComponent<UIRect>();
                if (r is not null) return r;
            }
            return null;
        }
    }
}

public class UIPanel : UIRect { }

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color { get; set; } = Color.white;
    public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
    public int depth { get; set; }
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
    public Pivot pivot { get; set; } = Pivot.Center;
    /// <summary>
    /// Does nothing here; in NGUI it rounds the widget's local position to whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    public string text { get; set; } = "";
    public int fontSize { get; set; } = 16;
    public UnityEngine.Object ambigiousFont { get; set; }
    public Effect effectStyle { get; set; }
    public Color effectColor { get; set; } = Color.black;
    public Overflow overflowMethod { get; set; }
    public bool supportEncoding { get; set; } = true;
}

public class UISprite : UIWidget
{
    public UIAtlas atlas { get; set; }
    public string spriteName { get; set; }

    public UISpriteData GetAtlasSprite() { return atlas == null ? null : atlas.spriteList.Find(s => s.name == spriteName); }

    // The sprite's own size with its padding.
    public override void MakePixelPerfect()
    {
        UISpriteData d = GetAtlasSprite();
        if (d == null) return;
        width = d.width + d.paddingLeft + d.paddingRight;
        height = d.height + d.paddingTop + d.paddingBottom;
    }
}
