/*
 * Wraps one LayoutBox as a page element that cannot be enumerated. Text, font, colour and position
 * come straight from the box, while the bounding rectangle and a font style derived from the box's
 * System.Drawing style are cached in fields when the element is built. ExtendWith and ClearLayout
 * are the only members that change the cached bounds after that. The enumeration members throw
 * InvalidOperationException. Leading and scale are static, so every instance reports the same
 * values.
 */
using System.Drawing;
using System.Collections;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Word.FlowDocument;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class Spel : PageContainer, IEnumerable, IEnumerator
{
    #region Constructors
    // Normal constructor
    internal Spel(LayoutBox layoutBox)
    {
        this.layoutBox = layoutBox;
        // The bounds are copied once here. Later changes come only through ExtendWith and
        // ClearLayout.
        rectangleFClientRegion = this.layoutBox.Rectangle;
        RecalculateFontStyle();
    }

    static Spel()
    {
        leading = 0.3f;
        scale = 1;
    }
    #endregion

    #region Methods
    internal override void Render(ElementVisitor visitor)
    {
    }

    /// <summary>
    /// Runs only from the constructor, so later changes to the box's font are not reflected in
    /// Style. Regular is assigned only when the style is exactly Regular, and Bold and Italic are
    /// ORed onto the field's starting value. For example, a Bold|Italic font sets both flags.
    /// </summary>
    private void RecalculateFontStyle()
    {
        if (layoutBox.FontInfo.Style == System.Drawing.FontStyle.Regular)
        {
            fontStyle = FontStyle.Regular;
        }
        if ((layoutBox.FontInfo.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            fontStyle |= FontStyle.Bold;
        }
        if ((layoutBox.FontInfo.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            fontStyle |= FontStyle.Italic;
        }
    }

    /// <summary>
    /// The other element's text and width go into this box, and the cached bounds grow to cover
    /// both. For example, (0,0,10,5) united with (10,0,8,5) gives (0,0,18,5).
    /// </summary>
    internal void ExtendWith(Spel other)
    {
        layoutBox.SetTextAndWidth(other.Content, other.Bounds.Width);
        // RectangleF.Union takes the min and max of the edges even for an empty rectangle. After
        // ClearLayout, this union therefore stretches from the origin.
        rectangleFClientRegion = RectangleF.Union(Bounds, other.Bounds);
    }

    internal void ClearLayout()
    {
        layoutBox.Empty();
        // Resets the bounds to the zero rectangle at the origin.
        rectangleFClientRegion = default(RectangleF);
    }
    #endregion

    #region Read only properties
    internal override PointF Position
    {
        get
        {
            return layoutBox.Point;
        }
        set
        {
            layoutBox.Point = value;
        }
    }

    internal override string Content
    {
        get
        {
            return layoutBox.Text;
        }
    }

    internal override float FontSize
    {
        get
        {
            return layoutBox.FontInfo.Size;
        }
    }

    /// <summary>
    /// Returns the same object as FontInfo.
    /// </summary>
    internal FontInfo Font
    {
        get
        {
            return layoutBox.FontInfo;
        }
    }

    internal FontInfo FontInfo
    {
        get
        {
            return layoutBox.FontInfo;
        }
    }

    internal override FontStyle Style
    {
        get
        {
            return fontStyle;
        }
    }

    internal Color Owner
    {
        get
        {
            return layoutBox.Color;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return rectangleFClientRegion;
        }
    }

    internal override PointF Center
    {
        get
        {
            RectangleF bounds = Bounds;
            // The centre is the midpoint of the cached bounds. For example, (10,20,40,10) gives
            // (30,25).
            return new PointF(bounds.Width / 2 + Bounds.X
                , Bounds.Height / 2 + Bounds.Y);
        }
    }

    internal override float Scale
    {
        get
        {
            return scale;
        }
    }

    internal override float Leading
    {
        get
        {
            return leading;
        }
    }

    /// <summary>
    /// Always false and always true for IsVisible, whatever the box holds.
    /// </summary>
    internal override bool IsEmpty
    {
        get
        {
            return false;
        }
    }

    internal override float Width
    {
        get
        {
            return Bounds.Width;
        }
    }

    internal override string FontName
    {
        get
        {
            return layoutBox.FontInfo.Name;
        }
    }

    internal override bool IsVisible
    {
        get
        {
            return true;
        }
    }
    #endregion

    #region Implemented interfaces:IEnumerable
    public override IEnumerator GetEnumerator()
    {
        throw new System.InvalidOperationException("Item is not enumerable:" + ToString());
    }
    #endregion

    #region Implemented interfaces:IEnumerator
    public override bool MoveNext()
    {
        throw new System.InvalidOperationException("Item is not enumerable:" + ToString());
    }

    /// <summary>
    /// The explicit interface members forward to the overrides, so calls through IEnumerator throw
    /// as well.
    /// </summary>
    bool System.Collections.IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    public override void Reset()
    {
        throw new System.InvalidOperationException("Item is not enumerable:" + ToString());
    }

    void System.Collections.IEnumerator.Reset()
    {
        Reset();
    }

    /// <summary>
    /// Simulate not being enumerable.
    /// </summary>
    public override object Copy
    {
        get
        {
            throw new System.InvalidOperationException("Item is not enumerable:" + ToString());
        }
    }
    #endregion

    #region Fields
    /// <summary>
    /// The element reads from and writes to this box directly. Position, Content and the font data
    /// are not copied.
    /// </summary>
    private LayoutBox layoutBox;
    private RectangleF rectangleFClientRegion;
    private FontStyle fontStyle;

    private static float leading;

    private static float scale;
    #endregion
}
