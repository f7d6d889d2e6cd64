/*
 * Holds a hashtable that maps brush paints to integer indices and exposes it as a flow item whose
 * flow properties mostly return constants: empty label and text, zero opacity, padding and
 * rotation, unit scale, an empty Frame, and not hidden or wrapped. Enumeration is handed to the
 * hashtable's own enumerator, while this object's MoveNext, Reset and Current throw
 * InvalidOperationException. Location and Bounds are the only properties that read stored
 * geometry, and both come from a single frame rectangle that starts empty.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class ElementCollection2 : IFlowItem, IEnumerable, IEnumerator
{
    private Hashtable elementMap;
    private LayoutOptions options;
    /// <summary>
    /// Only the Location setter writes this after construction, so its width and height stay zero.
    /// </summary>
    private RectangleF frame;

    #region IEnumerable Members

    /// <summary>
    /// Yields the hashtable's DictionaryEntry pairs of paint and index, not flow items, so callers
    /// must use the returned enumerator rather than this object's own cursor members.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        return GetElementMap().GetEnumerator();
    }

    /// <summary>
    /// The explicit interface members forward to the IFlowItem overrides, so both views behave the
    /// same.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IFlowItem)this).GetEnumerator();
    }

    #endregion

    #region IEnumerator Members

    /// <summary>
    /// The collection is not its own cursor, so moving it, resetting it or reading Current always
    /// throws.
    /// </summary>
    public override bool MoveNext()
    {
        throw new InvalidOperationException(PdfNamedAction.b("譭䭯眱㽳⵵ㅷ㹹탻쭽", 12));
    }

    bool IEnumerator.MoveNext()
    {
        return ((IFlowItem)this).MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException(PdfNamedAction.b("譭䭯眱㽳⵵ㅷ㹹탻쭽", 8));
    }

    void IEnumerator.Reset()
    {
        ((IFlowItem)this).Reset();
    }

    public override object Current
    {
        get
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 8));
        }
    }

    #endregion

    internal ElementCollection2()
    {
        elementMap = new Hashtable();
        options = new LayoutOptions();
        frame = RectangleF.Empty;
    }

    #region IFlowItem Members

    internal override PointF Location
    {
        get
        {
            return frame.Location;
        }
        set
        {
            frame.Location = value;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return frame;
        }
    }

    internal override String Label
    {
        get
        {
            return "";
        }
    }

    /// <summary>
    /// Independent of the frame field: it always reads as empty, and its setter ignores the value.
    /// </summary>
    internal override RectangleF Frame
    {
        get
        {
            return Rectangle.Empty;
        }
        set
        {
        }
    }

    internal override float Opacity
    {
        get
        {
            return 0f;
        }
    }

    /// <summary>
    /// Midpoint of Bounds; since the size stays zero, this equals Location.
    /// </summary>
    internal override PointF Center
    {
        get
        {
            RectangleF bounds = Bounds;
            return new PointF(bounds.Width / 2.0f + Bounds.X,
                   Bounds.Height / 2.0f + Bounds.Y);
        }
    }

    internal override float Padding
    {
        get
        {
            return 0f;
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }

    internal override String Text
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

    internal override void Render(RenderContext2 context)
    {
    }

    /// <summary>
    /// Hashtable.Add throws if the same paint is registered twice or the paint is null.
    /// </summary>
    internal void Register(BrushPaint paint, int index)
    {
        GetElementMap().Add(paint, index);
    }

    internal LayoutOptions Options
    {
        get
        {
            return options;
        }
        set
        {
            options = value;
        }
    }

    internal override bool IsHidden
    {
        get
        {
            return false;
        }
    }

    internal override float Rotation
    {
        get
        {
            return 0f;
        }
    }

    internal override bool IsWrapped
    {
        get
        {
            return false;
        }
    }

    #endregion

    /// <summary>
    /// Returns the table itself, so any change a caller makes to it shows up in later enumeration
    /// and registration.
    /// </summary>
    internal Hashtable GetElementMap()
    {
        return elementMap;
    }
}
