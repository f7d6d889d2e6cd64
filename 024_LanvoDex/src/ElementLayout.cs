/*
 * Wraps an image element as a layout element. Its bounds copy the image's location and size, and a
 * page index can be given. Render adds a new image element with the same location, size and data
 * to a canvas. Most layout queries return fixed values: empty caption and label, zero rotation,
 * margin and width, scale 1, an undefined style, not visible and not empty. SetLocation moves the
 * bounds, but SetBounds ignores its argument. Every enumerator member throws, so the element
 * cannot be iterated. The selection flag is only stored and returned.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;
/// <summary>
/// Class for Image
/// </summary>
internal class ElementLayout : Element3, System.Collections.IEnumerable, System.Collections.IEnumerator
{
    /// <summary>
    /// create layout by image element
    /// </summary>
    /// <param name="element"></param>
    internal ElementLayout(ImageElement2 element)
    {
        // A page index of -1 means none was given.
        pageIndex = -1;
        image = element;
        System.Drawing.SizeF _size = element.GetSize();
        _size.Width /= 1f;
        _size.Height /= 1f;
        bounds = new System.Drawing.RectangleF(element.GetLocation(), _size);
    }
    /// <summary>
    /// Works like the other constructor but keeps the given page index.
    /// </summary>
    internal ElementLayout(ImageElement2 element, int index)
    {
        pageIndex = -1;
        image = element;
        System.Drawing.SizeF _size = element.GetSize();
        _size.Width = _size.Width / 1f;
        _size.Height = _size.Height / 1f;
        this.pageIndex = index;
        this.bounds = new RectangleF(element.GetLocation(), _size);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF GetLocation()
    {
        return bounds.Location;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLocation(System.Drawing.PointF location)
    {
        // This moves only the layout bounds. Render reads the location from the wrapped image.
        bounds.Location = location;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.RectangleF GetBounds()
    {
        return this.bounds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetCaption()
    {

        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.RectangleF GetEmptyBounds()
    {
        // An empty Rectangle converts to a RectangleF whose fields are all zero.
        return (System.Drawing.RectangleF)Rectangle.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetBounds(System.Drawing.RectangleF value)
    {

    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override float GetRotation()
    {
        return 0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF GetCenter()
    {
        System.Drawing.RectangleF _rec = GetBounds();
        // Takes the midpoint of the bounds, so bounds (10, 20, 100, 50) give the center (60, 45).
        return new System.Drawing.PointF((_rec.Width / 2f) + GetBounds().X, (_rec.Height / 2f) + GetBounds().Y);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float GetMargin()
    {
        return 0f;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetStyle()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetLabel()
    {
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float GetScale()
    {
        return 1;
    }

    public override System.Collections.IEnumerator GetEnumerator()
    {
        // Throws InvalidOperationException on every call, so a foreach over this element fails at
        // once.
        throw new System.InvalidOperationException(PdfNamedAction.DecryptString("襔弢算䷥뷧搩箫\ue3af崱\ue4b3襵缷酹㽻캽鄿ょ芃\uea47䧉肋鿍鏏袑螓雕긗쎙뚛웝巟", 15));
    }

    public override bool MoveNext()
    {
        throw new System.InvalidOperationException(PdfNamedAction.DecryptString("襔弢算䷥뷧搩箫\ue3af崱\ue4b3襵缷酹㽻³뼵귷蕹㦻\ue6bd衿㲁䫃\udb45唇偉徍㲏看劓獕グ꧗ꓙ闛뻝蟟魡ꃣ䷥ꩧ풩", 6));
    }

    public override void Reset()
    {
        throw new System.InvalidOperationException(PdfNamedAction.DecryptString("襔弢算䷥뷧搩箫\ue3af崱\ue4b3襵缷酹㽻³뼵귷蕹㦻\ue6bd衿㲁䫃\udb45唇偉徍瓑웕쿗喙嗛☝㔟瓡蔣팥\uf2a7뜩Ɜ", 8));
    }

    /// <summary>
    /// The new element is built from the wrapped image's location, size and data, not from the
    /// layout bounds.
    /// </summary>
    internal override void Render(Canvas4 canvas)
    {
        System.Drawing.SizeF _size = image.GetSize();
        _size.Width /= 1;
        _size.Height /= 1;
        canvas.AddElement(new ImageElement2(image.GetLocation(), _size, image.GetImageData()));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsVisible()
    {

        // Always reports the element as not visible.
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object GetCurrent()
    {
        throw new System.InvalidOperationException(PdfNamedAction.DecryptString("襔弢算䷥뷧搩箫\ue3af崱\ue4b3襵缷酹㾽캿郁ゃ獅⪇⵩葫∭逯菱ჳ⿵ᇷ", 13));
    }

    /// <summary>
    /// 图像数据流
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public byte[] ExportData()
    {
        // Returns the wrapped image's data directly from the image element.
        return image.GetImageData();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float GetWidth()
    {

        return 0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsEmpty()
    {

        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetSelected()
    {
        return this.selected;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSelected(bool value)
    {
        selected = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetPageIndex()
    {
        // Returns -1 when the element was built without a page index.
        return pageIndex;
    }

    private bool selected;

    private ImageElement2 image;

    private System.Drawing.RectangleF bounds;

    private int pageIndex;
}
