/*
 * Wraps raw image bytes with a placement rectangle, so that image content can be laid out and
 * drawn by an element visitor. The constructor corrects the bytes for EXIF orientation and fixes a
 * checksum. Format and Image are worked out from the current bytes each time they are read.
 * ResolveFormat uses the detected format to pick what the caller receives: raster images come back
 * unchanged, and EMF/WMF metafiles are drawn at once through a RecordScaler. Any other format gets
 * a copy made by Clone.
 */
using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

internal class ImageElement : ContentElement
{
    private ColorRange tag;

    private ChildElement[] elements;

    private byte[] data;

    internal PathElement Handler;

    private readonly long checksum;

    private CropMargins parent;

    private ElementSettings context;

    private PointF location = PointF.Empty;

    private SizeF size = SizeF.Empty;

    public ImageElement(PointF location, SizeF size, byte[] data)
      : this(location, size, data, (CropMargins)null) {
    }

    public ImageElement(PointF location, SizeF size, byte[] data, CropMargins margins, ColorRange colorRange)
      : this(location, size, data, margins) {
        tag = colorRange;
    }

    public ImageElement(PointF location, SizeF size, byte[] data, CropMargins margins) {
        this.location = location;
        this.size = size;
        Parent = margins;
        // The stored array is the orientation-corrected one, but the checksum below is computed
        // from the caller's original array.
        this.data = RasterImage.ApplyExifOrientation(data);
        ChecksumCalculator calculator = new ChecksumCalculator();
        calculator.Update(data, 0, data.Length);
        // The checksum is fixed here and is not updated when Data is replaced later.
        checksum = calculator.GetValue();
    }

    public PointF Location {
        get { return location; }
        set { location = value; }
    }

    public long Checksum {
        get { return checksum; }
    }

    public SizeF Size {
        get { return size; }
        set { size = value; }
    }

    internal ImageBounds Image {
        // Calls the loader with whatever bytes Data currently holds, on every read.
        get { return ImageFormatHelper.LoadFromBytes(data); }
    }

    public RectangleF Bounds {
        get { return new RectangleF(location, size); }
    }

    public byte[] Data {
        get { return data; }
        set { data = value; }
    }

    public FileFormat Format {
        // Detection runs on the current bytes each time, so replacing Data can change the branch
        // that ResolveFormat takes.
        get { return ImageFormatHelper.DetectFormat(data); }
    }

    public CropMargins Parent {
        get { return parent; }
        set { parent = value; }
    }

    public ElementSettings Context {
        get { return context; }
        set { context = value; }
    }

    public ColorRange Tag {
        get { return tag; }
        set { tag = value; }
    }

    public ChildElement[] Elements {
        get { return elements; }
        set { elements = value; }
    }

    public static ImageElement Clone(ImageElement source) {
        // The memberwise copy shares location, size, tag, elements, context and Handler with the
        // source, and keeps the source's checksum.
        ImageElement copy = source.ShallowCopy();
        // The copy's bytes are swapped for the ones from Utilities.GetResourceBytes, and its crop
        // margins are cleared.
        copy.Data = Utilities.GetResourceBytes();
        copy.Parent = null;
        return copy;
    }

    private ImageElement ShallowCopy() {
        return (ImageElement)MemberwiseClone();
    }

    public static ImageElement FromFile(PointF location, SizeF size, string path) {
        // The stream is opened read-only, and the finally block closes it even if reading or
        // construction throws.
        FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
        ImageElement result;
        try
        {
            byte[] bytes = Utilities.ReadAllStreamBytes(fileStream);
            result = new ImageElement(location, size, bytes);
        }
        finally
        {
            fileStream.Close();
        }
        return result;
    }

    public static ImageElement FromStream(PointF location, SizeF size, Stream stream) {
        // The stream is not closed here, so the caller still owns it.
        return new ImageElement(location, size, Utilities.ReadAllStreamBytes(stream));
    }

    public override void Accept(ElementVisitor visitor) {
        visitor.Enter(this);
    }

    /// <summary>
    /// Returns this for Unknown and the raster formats, and a clone for any other format. For EMF
    /// and WMF it returns null, because that content has already been sent to the visitor.
    /// </summary>
    internal ImageElement ResolveFormat(ElementVisitor visitor, RecordScaler scaler) {
        FileFormat fileFormat = Format;
        switch (fileFormat)
        {
            case FileFormat.Unknown:
            case FileFormat.Jpeg:
            case FileFormat.Png:
            case FileFormat.Bmp:
            case FileFormat.Tiff:
            case FileFormat.Gif:
                return this;
            case FileFormat.Emf:
            case FileFormat.Wmf:
                RenderMetafile(scaler, visitor);
                return null;
            default:
                return Clone(this);
        }
    }

    private void RenderMetafile(RecordScaler scaler, ElementVisitor visitor) {
        // If the visitor is not a LayoutVisitor, the cast gives null and that null is passed on to
        // the context.
        ScalingContext scalingContext = new ScalingContext(visitor as LayoutVisitor);
        DocumentNode node = scaler.BuildCachedRecord(this, scalingContext);
        // A null node means the scaler produced nothing, so the visitor is never entered.
        if (node == null)
        {
            return;
        }
        // The child elements are wrapped first, and the tag transformer is then wrapped around
        // that result.
        ElementWrapper.Wrap(node, elements);
        if (tag != null)
        {
            ElementWrapper.Wrap(node, new ChildElement[1]
            {
                new ObjectTransformer(tag)
            });
        }
        node.Accept(visitor);
    }
}
