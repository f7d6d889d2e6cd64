/*
 * Wraps a PaperImage as a layout block whose bounds start at the image's location and size. Most
 * geometry and text queries return fixed defaults, one bounds setter ignores its argument, and
 * every enumeration member throws InvalidOperationException. Taking a snapshot adds a new image
 * built from the wrapped image rather than from the current bounds.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal partial class LayoutElement : Block2, System.Collections.IEnumerable, System.Collections.IEnumerator
{
    internal LayoutElement(PaperImage image)
    {
        // -1 marks an element with no index, and GetIndex returns it when this constructor is
        // used.
        this.zhy = -1;
        this.zhw = image;
        SizeF size = image.Size;
        // Dividing by 1 leaves the size unchanged, so a 200 by 100 image gives 200 by 100 bounds.
        size.Width /= 1f;
        size.Height /= 1f;
        this.zhx = new RectangleF(image.Location, size);
    }

    internal LayoutElement(PaperImage image, int index)
    {
        this.zhy = -1;
        this.zhw = image;
        SizeF size = image.Size;
        size.Width /= 1f;
        size.Height /= 1f;
        this.zhy = index;

        this.zhx = new RectangleF(image.Location, size);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF GetLocation()
    {
        return this.zhx.Location;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void __n5feceb66ffc86f38d952786c(PointF location)
    {
        // Moves only the bounds; the wrapped image keeps its location, so a later snapshot still
        // uses the original position.
        this.zhx.Location = location;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF GetBounds()
    {
        return this.zhx;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetTitle()
    {
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF __n4e07408562bedb8b60ce05c1()
    {
        return Rectangle.Empty;
    }

    /// <summary>
    /// The value is discarded, so this call leaves every stored rectangle as it was.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override void __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float GetAngle()
    {
        return 0.0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF GetCenter()
    {
        RectangleF bounds = this.GetBounds();
        // The center is the bounds' origin plus half its size: bounds at (10, 20) of size 100 by
        // 40 give (60, 40).
        return new PointF(bounds.Width / 2.0f + this.GetBounds().X, this.GetBounds().Height / 2.0f + this.GetBounds().Y);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float GetLineSpacing()
    {
        return 0.0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetFontName()
    {
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float GetScale()
    {
        return 1.0f;
    }

    /// <summary>
    /// No enumeration is supported, so callers must not iterate this element.
    /// </summary>
    public override System.Collections.IEnumerator GetEnumerator()
    {
        throw new System.InvalidOperationException(PdfNamedAction.b("", 11));
    }

    public override bool __n5feceb66ffc86f38d952786c()
    {
        throw new System.InvalidOperationException(PdfNamedAction.b("", 5));
    }

    public override void Reset()
    {
        throw new System.InvalidOperationException(PdfNamedAction.b("", 0));
    }

    internal override void __n5feceb66ffc86f38d952786c(PageSnapshot snapshot)
    {
        // Uses the wrapped image's own location and size, not the bounds, and passes its Data
        // along to the new image.
        SizeF size = this.zhw.Size;
        size.Width /= 1f;
        size.Height /= 1f;

        snapshot.iho(new PaperImage(this.zhw.Location, size, this.zhw.Data));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsDisposed()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object Current()
    {
        throw new System.InvalidOperationException(PdfNamedAction.b("", 3));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] GetData()
    {
        return this.zhw.Data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float GetGap()
    {
        return 0.0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsHidden()
    {
        return false;
    }

    /// <summary>
    /// The flag is only stored and returned here; nothing in this class reads it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetFlagged()
    {
        return zhv;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFlagged(bool flagged)
    {
        zhv = flagged;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetIndex()
    {
        return this.zhy;
    }
}
