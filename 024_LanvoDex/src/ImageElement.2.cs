/*
 * Wraps an ImageBox as a layout element so that images can sit in a page layout beside text
 * elements. Bounds are taken from the box's location and size when the element is built, and
 * SetLocation can move them later. Text, font, ascent and rotation queries return fixed neutral
 * values. Enumeration and GetValue throw, because an image has no child elements and no value.
 * CopyInto writes a fresh ImageBox with the source's location, size and data into a ContentSink.
 */
using System;
using System.Collections;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class ImageElement : ElementBase, IEnumerable, IEnumerator
{
    internal ImageElement(ImageBox A_0)
    {
        // Index stays at -1 here, and GetIndex reports -1 for any image that no visitor numbered.
        index = -1;
        source = A_0;
        SizeF size = A_0.GetSize();
        size.Width /= 1;
        size.Height /= 1;
        bounds = new RectangleF(A_0.GetLocation(), size);
    }
    internal ImageElement(ImageBox A_0, int A_1)
    {
        index = -1;
        source = A_0;
        SizeF size = A_0.GetSize();
        size.Width /= 1;
        size.Height /= 1;
        // ContentVisitor.AddImage passes its running item count here, so the first item it sees
        // gets index 1.
        index = A_1;
        bounds = new RectangleF(A_0.GetLocation(), size);
    }
    internal override PointF GetLocation()
    {
        return bounds.Location;
    }
    internal override void SetLocation(PointF A_0)
    {
        bounds.Location = A_0;
    }
    internal override RectangleF GetBounds()
    {
        return bounds;
    }
    internal override string GetText()
    {
        return "";
    }
    internal override float GetSpacing()
    {
        return 0;
    }
    internal override PointF GetCenter()
    {
        // Returns the midpoint of the bounds: X 10, Y 20, width 40 and height 30 give (30, 35).
        RectangleF size = GetBounds();
        return new PointF(size.Width / 2 + GetBounds().X, GetBounds().Height / 2 + GetBounds().Y);
    }
    internal override float GetAscent()
    {
        return 0;
    }
    internal override FontStyle GetFontStyle()
    {
        return FontStyle.Undefined;
    }
    internal override string GetFontName()
    {
        return "";
    }
    internal override float GetScale()
    {
        return 1;
    }
    public override IEnumerator GetEnumerator()
    {
        throw new InvalidOperationException("");
    }
    IEnumerator System.Collections.IEnumerable.GetEnumerator()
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
    internal override void CopyInto(ContentSink A_0)
    {
        // This reads from the source box and not from bounds, so a location changed with
        // SetLocation is not carried into the copy.
        SizeF size = source.GetSize();
        size.Width /= 1;
        size.Height /= 1;
        A_0.Add(new ImageBox(source.GetLocation(), size, source.GetData()));
    }
    internal override bool IsBreak()
    {
        return false;
    }
    public override object GetValue()
    {
        throw new InvalidOperationException("");
    }
    public byte[] GetImageData()
    {
        return source.GetData();
    }
    internal override float GetRotation()
    {
        return 0;
    }
    internal override bool IsFlipped()
    {
        return false;
    }
    internal bool GetSelected()
    {
        return selected;
    }
    internal void SetSelected(bool A_0)
    {
        selected = A_0;
    }
    public int GetIndex()
    {
        return index;
    }
}
