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
        currentBounds = page.ᜄ();
        InitFontStyle();
    }

    internal override void Accept(sprṖ visitor)
    {
    }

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

    internal override PointF Location
    {
        get
        {
            return page.ᜀ();
        }
        set
        {
            page.ᜀ(value);
        }
    }

    internal override string Label
    {
        get
        {
            return page.__n9ba8e90e2376b82eff7294a5();
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return page.__n01485efd6a05ab365aec7ee8();
        }
        set
        {
            page.ᜀ(value);
        }
    }

    internal void MergeWith(FlowTextElement other)
    {
        page.ᜀ(other.Label, other.Rectangle.Width);
        currentBounds = RectangleF.Union(Rectangle, other.Rectangle);
    }

    internal void ClearBounds()
    {
        page.ᜏ();
        currentBounds = default(RectangleF);
    }

    internal override float LineHeight
    {
        get
        {
            return page.ᜑ().ᜐ();
        }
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

    internal override TextFontStyle Style
    {
        get
        {
            return fontStyle;
        }
    }

    internal Color2 State
    {
        get
        {
            return page.gkd();
        }
    }

    internal override RectangleF Rectangle
    {
        get
        {
            return currentBounds;
        }
    }

    internal override PointF Center
    {
        get
        {
            RectangleF rect = Rectangle;
            return new PointF(rect.Width / 2f + Rectangle.X, Rectangle.Height / 2f + Rectangle.Y);
        }
    }

    internal override float Scale
    {
        get
        {
            return DefaultScale;
        }
    }

    internal override float Margin
    {
        get
        {
            return DefaultMargin;
        }
    }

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

    internal override bool IsCollapsed
    {
        get
        {
            return false;
        }
    }

    public override object Current
    {
        get
        {
            throw new InvalidOperationException("PathPoints" + ToString());
        }
    }

    internal override float Width
    {
        get
        {
            return Rectangle.Width;
        }
    }

    internal override string FontName
    {
        get
        {
            return page.ᜑ().ᜀ();
        }
    }

    internal override bool IsValid
    {
        get
        {
            return true;
        }
    }
}
