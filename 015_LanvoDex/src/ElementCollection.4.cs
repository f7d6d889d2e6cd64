/*
 * Describes a layout element that draws nothing and mainly carries a table of integer values keyed
 * by AttributeKey, plus a ShapeBuilder style and a position. Its text, indent, margin, weight and
 * scale members return fixed neutral values, and IsVisible is false. Callers add entries through
 * AddEntry and read them back through Attributes or by enumerating the element, which walks the
 * underlying Hashtable.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;

internal class ElementCollection : LayoutElement, IEnumerable, IEnumerator
{
    /// <summary>
    /// Hashtable.Add throws on a repeated or null key, so AddEntry accepts each AttributeKey only
    /// once.
    /// </summary>
    private Hashtable attributes;
    private ShapeBuilder elementStyle;
    /// <summary>
    /// Starts as RectangleF.Empty, and only its location is changed here, so the size stays zero
    /// and Bounds is a point at Origin.
    /// </summary>
    private RectangleF bounds;

    internal ElementCollection()
    {
        this.attributes = new Hashtable();
        this.elementStyle = new ShapeBuilder();
        this.bounds = RectangleF.Empty;
    }

    internal override PointF Origin
    {
        get
        {
            return this.bounds.Location;
        }
        set
        {
            this.bounds.Location = value;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    internal override string Caption
    {
        get
        {
            return "";
        }
    }

    internal override float LeftIndent
    {
        get
        {
            return 0f;
        }
    }

    internal override PointF Center
    {
        get
        {
            // With zero-size bounds this reduces to the origin: a location of (10, 20) gives a
            // center of (10, 20).
            RectangleF ef = this.Bounds;
            return new PointF((ef.Width / 2f) + this.Bounds.X, (this.Bounds.Height / 2f) + this.Bounds.Y);
        }
    }

    internal override float Margin
    {
        get
        {
            return 0f;
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle TextStyle
    {
        get
        {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }

    internal override string Text
    {
        get
        {
            return "";
        }
    }

    internal override float Scale
    {
        get
        {
            return 1f;
        }
    }

    public override IEnumerator GetEnumerator()
    {
        // Enumeration yields DictionaryEntry pairs in Hashtable order, not insertion order, and
        // does not use this class's MoveNext, Reset or Current.
        return this.Attributes.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    /// <summary>
    /// Using the element as its own enumerator always throws InvalidOperationException, so
    /// iteration has to go through GetEnumerator.
    /// </summary>
    public override bool MoveNext()
    {
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 0));
    }

    bool IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15));
    }

    void IEnumerator.Reset()
    {
        this.Reset();
    }

    internal override void Render(DrawingContext context)
    {
    }

    internal void AddEntry(AttributeKey key, int value)
    {
        this.Attributes.Add(key, value);
    }

    internal ShapeBuilder ElementStyle
    {
        get
        {
            return this.elementStyle;
        }
        set
        {
            this.elementStyle = value;
        }
    }

    internal override bool IsVisible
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
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 18));
        }
    }

    internal override float Weight
    {
        get
        {
            return 0f;
        }
    }

    internal override bool IsItalic
    {
        get
        {
            return false;
        }
    }

    internal Hashtable Attributes
    {
        get
        {
            return this.attributes;
        }
    }
}
