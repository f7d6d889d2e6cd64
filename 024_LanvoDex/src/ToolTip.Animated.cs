/// <summary>
/// ImageFragment is a LayoutElement that stands for one image, with bounds taken from the image's
/// location and size. It also carries an index, which is -1 unless the caller passes one;
/// ContentRenderer passes its counter. As a layout element it reports no text or label, no
/// rotation, zero opacity and a scale of 1, and it is neither breakable nor hidden. Each of its
/// enumeration members and GetData throws InvalidOperationException. Render hands the visitor a new
/// ImageData built from the wrapped image's location, size and bytes.
/// </summary>
internal class ImageFragment : LayoutElement, System.Collections.IEnumerable, System.Collections.IEnumerator
{
    /// <summary>
    /// Starts false and changes only through SetFlagged.
    /// </summary>
    private bool flagged;
    private ImageData image;
    private System.Drawing.RectangleF bounds;
    private int index;

    internal ImageFragment(ImageData image)
    {
        this.index = -1;
        this.image = image;
        System.Drawing.SizeF size = image.GetSize();
        size.Width /= 1f;
        size.Height /= 1f;
        // A negative size is kept as it is here. Only ContentBuilder.NormalizeImage makes it
        // positive.
        this.bounds = new System.Drawing.RectangleF(image.GetLocation(), size);
    }
    internal ImageFragment(ImageData image, int index)
    {
        this.index = -1;
        this.image = image;
        System.Drawing.SizeF size = image.GetSize();
        size.Width /= 1f;
        size.Height /= 1f;
        this.index = index;
        this.bounds = new System.Drawing.RectangleF(image.GetLocation(), size);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF GetLocation()
    {
        return this.bounds.Location;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLocation(System.Drawing.PointF location)
    {
        // Moving the fragment changes only its bounds. Render still uses the wrapped image's own
        // location.
        this.bounds.Location = location;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.RectangleF GetBounds()
    {
        return this.bounds;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetText()
    {
        return "";
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override float GetOpacity()
    {
        return 0f;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF GetCenter()
    {
        System.Drawing.RectangleF rectangleF = this.GetBounds();
        // Bounds of (10, 20, 100, 40) give a center of (60, 40).
        return new System.Drawing.PointF((rectangleF.Width / 2f) + this.GetBounds().X, (this.GetBounds().Height / 2f) + this.GetBounds().Y);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override float GetRotation()
    {
        return 0f;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle()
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
        return 1f;
    }
    public override System.Collections.IEnumerator GetEnumerator()
    {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        // The non-generic interface calls go to the overrides, so they throw as well.
        return ((LayoutElement)this).GetEnumerator();
    }
    public override bool MoveNext()
    {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
    }
    bool System.Collections.IEnumerator.MoveNext()
    {
        return ((LayoutElement)this).MoveNext();
    }
    public override void Reset()
    {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
    }
    void System.Collections.IEnumerator.Reset()
    {
        ((LayoutElement)this).Reset();
    }
    internal override void Render(ElementVisitor visitor)
    {
        System.Drawing.SizeF sizeF = this.image.GetSize();
        sizeF.Width /= 1f;
        sizeF.Height /= 1f;
        // A new ImageData is passed on each call, with the wrapped image's bytes.
        visitor.Add(new ImageData(this.image.GetLocation(), sizeF, this.image.GetBytes()));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsHidden()
    {
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override object GetData()
    {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public byte[] GetImageBytes()
    {
        // Returns the wrapped image's bytes, which NormalizeImage may already have re-encoded.
        return this.image.GetBytes();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override float GetMargin()
    {
        return 0f;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsBreakable()
    {
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsFlagged()
    {
        return this.flagged;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFlagged(bool value)
    {
        this.flagged = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetIndex()
    {
        return this.index;
    }
}
