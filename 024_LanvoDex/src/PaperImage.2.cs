/*
 * Represents a positioned image built from raw bytes. Construction stores the bytes after
 * ImageWrapper.ApplyEmbeddedData and records a length from StreamDecoder, while Format and
 * Document are recomputed from the stored bytes on every read. At render time ResolveForRendering,
 * depending on the format, returns the image itself, draws a metafile through a page that carries
 * Items and Options, or returns a copy with its data replaced and no Container.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Base;

internal class PaperImage : IElement
{
    private PointF location;
    private SizeF size;
    private bool isVisible;
    private long byteLength;
    private byte[] data;
    private CropInfo container;
    private HyperlinkAnnotation resources;
    private AlphaEffect options;
    private ICollection items;

    public PaperImage(PointF location, SizeF size, byte[] data)
        : this(location, size, data, null)
    {
    }

    public PaperImage(PointF location, SizeF size, byte[] data, CropInfo container, AlphaEffect options)
        : this(location, size, data, container)
    {
        this.options = options;
    }

    /// <summary>
    /// byteLength is computed from the bytes passed in, not from the array returned by
    /// ApplyEmbeddedData, so the two can differ if that call changes the data.
    /// </summary>
    public PaperImage(PointF location, SizeF size, byte[] data, CropInfo container)
    {
        this.location = PointF.Empty;
        this.size = SizeF.Empty;
        this.location = location;
        this.size = size;
        this.Container = container;
        this.data = ImageWrapper.ApplyEmbeddedData(data);
        StreamDecoder decoder = new StreamDecoder();
        decoder.yqt(data, 0, data.Length);
        this.byteLength = decoder.yqu();
    }

    public PointF Location
    {
        get { return this.location; }
        set { this.location = value; }
    }

    public bool IsVisible
    {
        get { return this.isVisible; }
        set { this.isVisible = value; }
    }

    public long ByteLength
    {
        get { return this.byteLength; }
    }

    public SizeF Size
    {
        get { return this.size; }
        set { this.size = value; }
    }

    internal ImageBounds Document
    {
        get { return ImageReader.irw(this.data); }
    }

    public RectangleF Bounds
    {
        get { return new RectangleF(this.location, this.size); }
    }

    /// <summary>
    /// Assigning new bytes leaves ByteLength at its constructor value, while Format and Document
    /// follow the new bytes.
    /// </summary>
    public byte[] Data
    {
        get { return this.data; }
        set { this.data = value; }
    }

    public FileFormat Format
    {
        get { return ImageReader.irq(this.data); }
    }

    public CropInfo Container
    {
        get { return this.container; }
        set { this.container = value; }
    }

    public HyperlinkAnnotation Resources
    {
        get { return this.resources; }
        set { this.resources = value; }
    }

    public AlphaEffect Options
    {
        get { return this.options; }
        set { this.options = value; }
    }

    public ICollection Items
    {
        get { return this.items; }
        set { this.items = value; }
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the copy shares Resources, Options and Items with
    /// the source and keeps its ByteLength. Only Data and Container are replaced.
    /// </summary>
    public static PaperImage Duplicate(PaperImage source)
    {
        PaperImage copy = source.CloneShallow();
        copy.Data = StringUtil.aaxp();
        copy.Container = null;
        return copy;
    }

    private PaperImage CloneShallow()
    {
        return (PaperImage)this.MemberwiseClone();
    }

    /// <summary>
    /// The file stream is closed as soon as its bytes are read, before the image is returned.
    /// </summary>
    public static PaperImage LoadFromFile(PointF location, SizeF size, string path)
    {
        PaperImage image;
        using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            byte[] bytes = StringUtil.aaxl(fileStream);
            image = new PaperImage(location, size, bytes);
        }
        return image;
    }

    /// <summary>
    /// The caller keeps ownership of the stream; it is read here but not disposed.
    /// </summary>
    public static PaperImage LoadFromStream(PointF location, SizeF size, Stream stream)
    {
        byte[] bytes = StringUtil.aaxl(stream);
        return new PaperImage(location, size, bytes);
    }

    public override void Accept(ElementVisitor visitor)
    {
        visitor.__n9400f1b21cb527d7fa3d3eab(this);
    }

    /// <summary>
    /// Raster and unknown formats return this unchanged. EMF and WMF are drawn at once through the
    /// visitor and yield null. XML, MacPICT and any other value yield a Duplicate.
    /// </summary>
    internal PaperImage ResolveForRendering(ElementVisitor visitor, RenderContext2 context)
    {
        FileFormat format = this.Format;
        switch (format)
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
                this.RenderMetafile(context, visitor);
                return null;

            case FileFormat.Xml:
            case FileFormat.MacPICT:
            default:
                return Duplicate(this);
        }
    }

    private void RenderMetafile(RenderContext2 context, ElementVisitor visitor)
    {
        // The visitor is passed as a ParentElement when it is one, and as null otherwise.
        RenderOptions renderOptions = new RenderOptions(visitor as ParentElement);
        PageObject page = context.vyf(this, renderOptions);
        if (page == null)
        {
            return;
        }
        // Items and the wrapped Options are attached before page.Accept so that the visitor sees
        // them. A null page from vyf means nothing is drawn.
        ElementHelper2.iky(page, this.items);
        if (this.options != null)
        {
            ElementHelper2.iky(page, new ItemDescriptor[] { new OptionsDescriptor(this.options) });
        }
        page.Accept(visitor);
    }
}
