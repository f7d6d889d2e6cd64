/*
 * Wraps a FloatingElement as a LayoutElement, passing position, area, label, scale and format
 * queries on to it. The constructor stores a starting bounds rectangle and a font style converted
 * from the element's drawing style. MergeWith enlarges the stored bounds and ClearBounds resets
 * them, and Anchor and Weight are worked out from these stored bounds. The enumeration members
 * exist only to meet the interfaces and throw InvalidOperationException whenever they are used.
 */
using System;
using System.Collections;
using System.Drawing;
using TextFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class FlowTextElement : LayoutElement, IEnumerable, IEnumerator
{
    private static readonly float DefaultMargin = 0.3f;

    private static readonly float DefaultScale = 1;

    private RectangleF currentBounds;

    private FloatingElement page;

    private TextFontStyle fontStyle;

    internal FlowTextElement(FloatingElement element)
    {
        page = element;
        // Bounds() returns this stored rectangle, which changes only through MergeWith and
        // ClearBounds, so it can differ from the area that GetArea reports.
        currentBounds = page.ᜄ();
        InitFontStyle();
    }

    internal override void Accept(sprṖ visitor)
    {
    }

    /// <summary>
    /// Regular is assigned only when the style is exactly Regular; Bold and Italic are OR-ed in
    /// independently, so Bold|Italic sets both flags, and other style bits are not carried over.
    /// </summary>
    private void InitFontStyle()
    {
        FontStyle style = page.ᜑ().ᜂ();
        if (style == FontStyle.Regular)
            fontStyle = TextFontStyle.Regular;
        if ((style & FontStyle.Bold) == FontStyle.Bold)
            fontStyle |= TextFontStyle.Bold;
        if ((style & FontStyle.Italic) == FontStyle.Italic)
            fontStyle |= TextFontStyle.Italic;
    }

    internal override PointF IsEnabled()
    {
        return page.ᜀ();
    }

    internal override void SetPosition(PointF value)
    {
        page.ᜀ(value);
    }

    internal override string Label()
    {
        return page.__n9ba8e90e2376b82eff7294a5();
    }

    internal override RectangleF GetArea()
    {
        return page.__n01485efd6a05ab365aec7ee8();
    }

    internal override void SetArea(RectangleF value)
    {
        page.ᜀ(value);
    }

    internal void MergeWith(FlowTextElement other)
    {
        // Passes the other element's label and stored width to the wrapped element, then unions
        // the rectangles; for example, (0,0,10,5) merged with (10,0,4,5) gives (0,0,14,5).
        page.ᜀ(other.Label(), other.Bounds().Width);
        currentBounds = RectangleF.Union(Bounds(), other.Bounds());
    }

    internal void ClearBounds()
    {
        page.ᜏ();
        // After this, Bounds is the empty rectangle, so Anchor returns (0,0) and Weight returns 0.
        currentBounds = default(RectangleF);
    }

    internal override float Scale()
    {
        return page.ᜑ().ᜐ();
    }

    internal CodeKey Format
    {
        get
        {
            return page.ᜑ();
        }
    }

    internal CodeKey FormatReference
    {
        get
        {
            return page.ᜑ();
        }
    }

    internal override TextFontStyle Style()
    {
        return fontStyle;
    }

    internal Color2 State
    {
        get
        {
            return page.gkd();
        }
    }

    internal override RectangleF Bounds()
    {
        return currentBounds;
    }

    /// <summary>
    /// Centre of the stored bounds; for example, (2,4,10,6) gives (2+5, 4+3) = (7,7).
    /// </summary>
    internal override PointF Anchor()
    {
        RectangleF rect = Bounds();
        return new PointF(rect.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
    }

    internal override float Opacity()
    {
        return DefaultScale;
    }

    /// <summary>
    /// Returns the fixed 0.3 constant rather than the bounds width, which Weight provides instead.
    /// </summary>
    internal override float Width()
    {
        return DefaultMargin;
    }

    /// <summary>
    /// Each enumeration entry point throws, and the explicit IEnumerator members call these
    /// overrides, so iterating this element always fails.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        throw new InvalidOperationException("PathPoints" + ToString());
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException("PathPoints" + ToString());
    }

    bool IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException("PathPoints" + ToString());
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    internal override bool IsSelected()
    {
        return false;
    }

    public override object Current
    {
        get
        {
            throw new InvalidOperationException("PathPoints" + ToString());
        }
    }

    /// <summary>
    /// Tracks the stored bounds, so it grows after each MergeWith.
    /// </summary>
    internal override float Weight()
    {
        return Bounds().Width;
    }

    internal override string Caption()
    {
        return page.ᜑ().ᜀ();
    }

    internal override bool IsVisible()
    {
        return true;
    }
}
