/*
 * Wraps an embedded image as a layout element whose bounds start at the image's location and size
 * and can be moved afterward. Most text, style and measure queries return fixed empty, zero or
 * default values. The enumerator members throw, so the item cannot be iterated. Rendering copies
 * the image into a target shape. A selection flag and an item index are kept alongside.
 */
using System;
using System.Drawing;
using System.Collections;

internal class LayoutItem2 : LayoutElement, IEnumerable, IEnumerator
{
    private bool selected;
    private EmbeddedImage image;
    private RectangleF bounds;
    private int index;

    internal LayoutItem2(EmbeddedImage source)
    {
        index = -1;
        image = source;
        SizeF size = source.GetSize();
        size.Width /= 1F;
        size.Height /= 1F;
        bounds = new RectangleF(source.GetLocation(), size);
    }

    /// <summary>
    /// Same as the other constructor but records the given index; Index() otherwise returns -1.
    /// </summary>
    internal LayoutItem2(EmbeddedImage source, int itemIndex)
    {
        index = -1;
        image = source;
        SizeF size = source.GetSize();
        size.Width /= 1F;
        size.Height /= 1F;
        index = itemIndex;
        bounds = new RectangleF(source.GetLocation(), size);
    }

    internal override PointF IsEnabled()
    {
        return bounds.Location;
    }

    internal override void SetPosition(PointF location)
    {
        bounds.Location = location;
    }

    internal override RectangleF Bounds()
    {
        return bounds;
    }

    internal override string Caption()
    {
        return "";
    }

    internal override RectangleF GetArea()
    {
        return (RectangleF)Rectangle.Empty;
    }

    internal override void SetArea(RectangleF clip)
    {
    }

    internal override float Width()
    {
        return 0f;
    }

    /// <summary>
    /// Returns the centre of the current bounds; for example, bounds at (10, 20) with size 40 by 30
    /// give (30, 35).
    /// </summary>
    internal override PointF Anchor()
    {
        RectangleF rect = Bounds();
        return new PointF((rect.Width / 2) + Bounds().X,
            (Bounds().Height / 2) + Bounds().Y);
    }

    internal override float Scale()
    {
        return 0f;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal override string Label()
    {
        return "";
    }

    internal override float Opacity()
    {
        return 1f;
    }

    /// <summary>
    /// GetEnumerator, MoveNext, Reset and Current all throw InvalidOperationException instead of
    /// yielding anything.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 13));
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }

    public override void Reset()
    {
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
    }

    /// <summary>
    /// Builds the copy from the wrapped image's own location and size, so a position set through
    /// SetPosition does not change where the added image is placed.
    /// </summary>
    internal override void Render(SizedShape shape)
    {
        SizeF size = image.GetSize();
        size.Width /= 1F;
        size.Height /= 1F;
        shape.AddElement(new EmbeddedImage(image.GetLocation(), size, image.GetData()));
    }

    /// <summary>
    /// Always false, independent of the flag that SetSelected stores and Selected returns.
    /// </summary>
    internal override bool IsSelected()
    {
        return false;
    }

    public override object Current { get {
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 13));
    } }

    public byte[] GetData()
    {
        return image.GetData();
    }

    internal override float Weight()
    {
        return 0f;
    }

    internal override bool IsVisible()
    {
        return false;
    }

    internal bool Selected()
    {
        return selected;
    }

    internal void SetSelected(bool value)
    {
        selected = value;
    }

    public int Index()
    {
        return index;
    }
}
