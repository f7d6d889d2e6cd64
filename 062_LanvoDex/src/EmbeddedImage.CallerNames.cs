// The 062 member names (ImageElement, an alias of EmbeddedImage) that compiled callers use on the image element, each onto the 015 accessor pair of the same field.
using System.Drawing;

internal partial class EmbeddedImage
{
    // PageRenderer4/5, RecordScaler, HtmlWriter.2, BitmapLayer: the image's place and size on the page.
    public PointF Location
    {
        get { return GetLocation(); }
        set { SetLocation(value); }
    }

    public SizeF Size
    {
        get { return GetSize(); }
        set { SetSize(value); }
    }

    public RectangleF Bounds
    {
        get { return GetBounds(); }
    }

    public byte[] Data
    {
        get { return GetData(); }
        set { SetData(value); }
    }

    public LanvoDex.General.Paper.Base.FileFormat Format
    {
        get { return GetFormat(); }
    }

    public long Checksum
    {
        get { return GetChecksum(); }
    }

    // HtmlWriter.2/RecordScaler: the crop margins (062 ImageElement.Parent): the 015 owner.
    public CropMargins Parent
    {
        get { return GetOwner(); }
        set { SetOwner(value); }
    }

    // The image's settings (062 ImageElement.Context) and colour range (062 Tag): the 015 link and action.
    public PsHyperlink Context
    {
        get { return GetLink(); }
        set { SetLink(value); }
    }

    public ColorRange Tag
    {
        get { return GetAction(); }
        set { SetAction(value); }
    }
}
