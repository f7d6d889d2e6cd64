/*
 * Adapts a BitmapElement to the LayoutElement contract. The constructors snapshot the source's
 * location and size into a frame, which SetPosition moves and which Bounds and Anchor report.
 * Accept instead rebuilds a BitmapElement from the source's own location, size and data, so moving
 * the frame does not reach it. Most other overrides return fixed values, and every enumeration
 * member throws InvalidOperationException, with the explicit interface members forwarding to the
 * public overrides.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LayoutElementGroup : LayoutElement, IEnumerable, IEnumerator
{
    /// <summary>
    /// False until SetVisible is called; IsVisible returns it.
    /// </summary>
    private bool visible;
    private BitmapElement source;
    private RectangleF frame;
    /// <summary>
    /// Stays -1 when the single-argument constructor is used; Index reports it unchanged.
    /// </summary>
    private int elementIndex = -1;

    internal LayoutElementGroup(BitmapElement source)
    {
        this.source = source;
        SizeF size = source.GetSize();
        size.Width /= 1f;
        size.Height /= 1f;
        frame = new RectangleF(source.GetLocation(), size);
    }

    internal LayoutElementGroup(BitmapElement source, int index)
    {
        this.source = source;
        SizeF size = source.GetSize();
        size.Width /= 1f;
        size.Height /= 1f;
        elementIndex = index;
        frame = new RectangleF(source.GetLocation(), size);
    }

    internal override PointF IsEnabled()
    {
        return frame.Location;
    }

    internal override void SetPosition(PointF value)
    {
        frame.Location = value;
    }

    internal override RectangleF Bounds()
    {
        return frame;
    }

    internal override string Label()
    {
        return "";
    }

    internal override RectangleF GetArea()
    {
        // Rectangle.Empty converts implicitly to an empty RectangleF, and SetArea below ignores
        // its argument, so this result never changes.
        return Rectangle.Empty;
    }

    internal override void SetArea(RectangleF value)
    {
    }

    internal override float Width()
    {
        return 0f;
    }

    internal override PointF Anchor()
    {
        // Centre of the frame: with X 10, Y 20, width 100 and height 50, the anchor is (60, 45).
        RectangleF bounds = Bounds();
        return new PointF(bounds.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
    }

    internal override float Scale()
    {
        return 0f;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal override string Caption()
    {
        return "";
    }

    internal override float Opacity()
    {
        return 1f;
    }

    public override IEnumerator GetEnumerator()
    {
        throw new InvalidOperationException("");
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException("");
    }

    bool IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException("");
    }

    void IEnumerator.Reset()
    {
        this.Reset();
    }

    internal override void Accept(LayoutVisitor visitor)
    {
        // Each visit creates a new BitmapElement, so the visitor never receives the source
        // instance itself.
        SizeF size = source.GetSize();
        size.Width /= 1f;
        size.Height /= 1f;
        visitor.AddElement(new BitmapElement(source.GetLocation(), size, source.GetData()));
    }

    internal override bool IsSelected()
    {
        return false;
    }

    public override object Current { get {
        throw new InvalidOperationException("");
    } }

    public byte[] Data()
    {
        return source.GetData();
    }

    internal override float Weight()
    {
        return 0f;
    }

    internal bool IsHidden()
    {
        return false;
    }

    internal override bool IsVisible()
    {
        return visible;
    }

    internal void SetVisible(bool value)
    {
        visible = value;
    }

    public int Index()
    {
        return elementIndex;
    }
}
