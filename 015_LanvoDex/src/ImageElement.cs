/*
 * Wraps an ImageData as a layout element with no text. Its bounds come from the image's location
 * and size, and only Location can move them. Render adds a new ImageData built from the stored
 * image's own location and size, not from the moved bounds. The text and font queries return
 * neutral values, and the enumerator members throw. Index holds the draw order when one is given
 * and -1 otherwise, while Marked is a flag the element only stores.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

class ImageElement : LayoutElement, IEnumerable, IEnumerator
{
    private ImageData image;
    private RectangleF bounds;
    private int index;
    private bool marked;

    internal ImageElement(ImageData image)
    {
        // -1 marks an element built without a draw index, as FromContent builds them.
        this.index = -1;
        this.image = image;
        SizeF size = image.Size();
        size.Width /= 1f;
        size.Height /= 1f;
        this.bounds = new RectangleF(image.Location(), size);
    }

    internal ImageElement(ImageData image, int index)
    {
        this.index = -1;
        this.image = image;
        SizeF size = image.Size();
        size.Width /= 1f;
        size.Height /= 1f;
        this.index = index;
        this.bounds = new RectangleF(image.Location(), size);
    }

    [SpecialName]
    internal override PointF Location()
    {
        return this.bounds.Location;
    }

    [SpecialName]
    internal override void Location(PointF location)
    {
        this.bounds.Location = location;
    }

    [SpecialName]
    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    [SpecialName]
    internal override string Text()
    {
        return "";
    }

    [SpecialName]
    internal override float Spacing()
    {
        return 0f;
    }

    [SpecialName]
    internal override PointF Center()
    {
        RectangleF rect = this.Bounds();
        // Example: bounds at (10, 20) sized 100 by 40 give a center of (60, 40).
        return new PointF(rect.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
    }

    [SpecialName]
    internal override float FontSize()
    {
        return 0f;
    }

    [SpecialName]
    internal override FontStyle TextStyle()
    {
        return FontStyle.Undefined;
    }

    [SpecialName]
    internal override string FontName()
    {
        return "";
    }

    [SpecialName]
    internal override float Scale()
    {
        return 1f;
    }

    /// <summary>
    /// An image has no child items. GetEnumerator, MoveNext, Reset and CurrentItem each throw
    /// InvalidOperationException with a message looked up by number.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        int id = 12;
        throw new InvalidOperationException(PdfNamedAction.GetString("", id));
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((LayoutElement)this).GetEnumerator();
    }

    public override bool MoveNext()
    {
        int id = 3;
        throw new InvalidOperationException(PdfNamedAction.GetString("", id));
    }

    bool IEnumerator.MoveNext()
    {
        return ((LayoutElement)this).MoveNext();
    }

    public override void Reset()
    {
        int id = 0;
        throw new InvalidOperationException(PdfNamedAction.GetString("", id));
    }

    void IEnumerator.Reset()
    {
        ((LayoutElement)this).Reset();
    }

    internal override void Render(PageContent content)
    {
        SizeF size = this.image.Size();
        size.Width /= 1f;
        size.Height /= 1f;
        // Each call adds a fresh ImageData to the content, using the original location even if the
        // bounds were moved.
        content.Add(new ImageData(this.image.Location(), size, this.image.Data()));
    }

    [SpecialName]
    internal override bool IsSpace()
    {
        return false;
    }

    [SpecialName]
    public override object CurrentItem()
    {
        int id = 16;
        throw new InvalidOperationException(PdfNamedAction.GetString("", id));
    }

    [SpecialName]
    public byte[] ImageBytes()
    {
        return this.image.Data();
    }

    [SpecialName]
    internal override float TotalHeight()
    {
        return 0f;
    }

    [SpecialName]
    internal override bool IsHidden()
    {
        return false;
    }

    [SpecialName]
    internal bool Marked()
    {
        return this.marked;
    }

    [SpecialName]
    internal void Marked(bool value)
    {
        this.marked = value;
    }

    [SpecialName]
    public int Index()
    {
        return this.index;
    }
}
