using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

/// <summary>
///     Represents the image that can be drawn onto the page.
/// </summary>
internal class PaperImage : TreeNode
{
    /// <summary>
    ///     Initializes a new instance of the PaperImage class.
    /// </summary>
    /// <param name="location">The location.</param>
    /// <param name="size">The size.</param>
    /// <param name="imageBytes">The image bytes.</param>
    public PaperImage(PointF location, SizeF size, byte[] imageBytes)
        : this(location, size, imageBytes, null)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the PaperImage class.
    /// </summary>
    /// <param name="location">The location.</param>
    /// <param name="size">The size.</param>
    /// <param name="imageBytes">The image bytes.</param>
    /// <param name="attributes">The image attributes.</param>
    /// <param name="formatInfo">The format information.</param>
    public PaperImage(PointF location, SizeF size, byte[] imageBytes, 
        ImageAttributes2 attributes, ColorKeyMask formatInfo)
        : this(location, size, imageBytes, attributes)
    {
        this.fileFormatInfo = formatInfo;
    }

    /// <summary>
    ///     Initializes a new instance of the PaperImage class.
    /// </summary>
    /// <param name="location">The location.</param>
    /// <param name="size">The size.</param>
    /// <param name="imageBytes">The image bytes.</param>
    /// <param name="attributes">The image attributes.</param>
    public PaperImage(PointF location, SizeF size, byte[] imageBytes, ImageAttributes2 attributes)
    {
        this.position = PointF.Empty;
        this.size = SizeF.Empty;
        this.Position = location;
        this.Size = size;
        this.Parent = attributes;
        this.imageData = BitmapImage.NormalizeOrientation(imageBytes);

        Crc32 crc = new Crc32();
        crc.Write(imageBytes, 0, imageBytes.Length);
        this.dataLength = crc.Checksum;
        crc = null;
    }
    #region Properties
    /// <summary>
    ///     Gets or sets the location.
    /// </summary>
    /// <value>The location.</value>
    public PointF Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
        }
    }

    public bool IsVisible
    {
        get
        {
            return this.flag;
        }
        set
        {
            this.flag = value;
        }
    }

    public ImageAttributes2 Parent2
    {
        get
        {
            return this.parent;
        }
    }

    public new ImageAttributes2 Parent
    {
        set
        {
            this.parent = value;
        } 
    }
    /// <summary>
    ///     Gets or sets the size.
    /// </summary>
    /// <value>The size.</value>
    public SizeF Size
    {
        get
        {
            return this.size;
        }
        set
        {
            this.size = value;
        }
    }

    /// <summary>
    ///     Gets or sets the Image data.
    /// </summary>
    /// <value>The Image data.</value>
    public byte[] ImageData
    {
        get
        {
            return this.imageData;
        }
        set
        {
            this.imageData = value;
        }
    }

    public long DataLength
    {
        get
        {
            return this.dataLength;
        }
    }

    internal ImageFrame Decoder
    {
        get
        {
            return ImageFormatHelper.LoadImageBytesDetected(this.imageData);
        }
    }
    /// <summary>
    /// Gets the bounds.
    /// </summary>
    /// <value></value>
    public RectangleF Bounds
    {
        get
        {
            return new RectangleF(this.position, this.size);
        }
    }
    /// <summary>
    /// Gets the format.
    /// </summary>
    /// <value></value>
    public FileFormat Format
    {
        get
        {
            return ImageFormatHelper.DetectFormat(this.imageData);
        }
    }

    public PsHyperlink Style
    {
        get
        {
            return this.style;
        }
        set
        {
            this.style = value;
        }
    }

    public ColorKeyMask FormatInfo
    {
        get
        {
            return this.fileFormatInfo;
        }
        set
        {
            this.fileFormatInfo = value;
        }
    }

    public ICollection Children
    {
        get
        {
            return this.children;
        }
        set
        {
            this.children = value;
        }
    }
    #endregion

    #region Method
    public static PaperImage Clone(PaperImage image)
    {
        PaperImage newImage = image.Clone();
        newImage.ImageData = GeneralUtils.ReadEmbeddedResourceBytes();
        newImage.Parent = null;
        return newImage;
    }
    /// <summary>
    ///     Clones the image.
    /// </summary>
    /// <returns>Cloned PaperImage.</returns>
    private PaperImage Clone()
    {
        return ((PaperImage)this.MemberwiseClone());
    }
    /// <summary>
    ///     Loads the image from the specified location.
    /// </summary>
    /// <param name="location">The location.</param>
    /// <param name="size">The size.</param>
    /// <param name="imagepath">The imagepath.</param>
    /// <returns>PaperImage object.</returns>
    public static PaperImage FromFile(PointF location, SizeF size, string imagepath)
    {
        using (FileStream source = new FileStream(imagepath, FileMode.Open, FileAccess.Read))
        {
            byte[] imageBytes = GeneralUtils.ReadStreamToBytes(source);
            return new PaperImage(location, size, imageBytes);
        }
    }

    /// <summary>
    ///     Loads the image from a specified stream.
    /// </summary>
    /// <param name="location">The location.</param>
    /// <param name="size">The size.</param>
    /// <param name="stream">The stream.</param>
    /// <returns>PaperImage object.</returns>
    public static PaperImage FromStream(PointF location, SizeF size, Stream stream)
    {
        byte[] imageBytes = GeneralUtils.ReadStreamToBytes(stream);
        return new PaperImage(location, size, imageBytes);
    }

    public override void Accept(ExportState visitor)
    {
        visitor.Visit(this);
    }

#if LANVODEX_024_UNNAMED_INTERFACES // Render/Rasterize: called by no compiled file; the metafile converter they take (RenderPage(image, host) -> LayoutElement2, a page-tree player; the built PageRenderer4 is 062's render layer) and NodeVisitorHelper are held nowhere, as for the 015 twin EmbeddedImage.AcceptWithContext/RenderMetafile
    internal PaperImage Render(ExportState state, PageRenderer4 renderer)
    {
        switch (this.Format)
        {
            case FileFormat.Emf:
            case FileFormat.Wmf:
                Rasterize(renderer, state);
                return null;
            case FileFormat.Unknown:
            case FileFormat.Jpeg:
            case FileFormat.Png:
            case FileFormat.Bmp:
            case FileFormat.Tiff:
            case FileFormat.Gif:
                return this;
            case FileFormat.Xml:
            case FileFormat.MacPICT:
            default:
                return Clone(this);
        }
    }

    private void Rasterize(PageRenderer4 renderer, ExportState state)
    {
        PageTextState context = new PageTextState(state as IVisitable);
        LayoutElement2 element = renderer.RenderPage(this, context);
        if (null == element)
        {
            return;
        }
        NodeVisitorHelper.Apply(element, this.children);
        if (null != this.fileFormatInfo)
        {
            NodeVisitorHelper.Apply(element, new ElementVisitor[] { new ReferenceRewriter(this.fileFormatInfo) });
        }
        element.Accept(state);
    }
#endif
    #endregion

    #region Fields
    private ColorKeyMask fileFormatInfo;
    private ICollection children;

    /// <summary>
    ///     Holds the image bytes.
    /// </summary>
    private byte[] imageData;

    private bool flag = false;

    /// <summary>
    ///     Holds the Image location internally.
    /// </summary>
    private PointF position;
    private ImageAttributes2 parent;
    private PsHyperlink style;

    /// <summary>
    ///     Holds the Image size internally.
    /// </summary>
    private SizeF size;

    private long dataLength;
    #endregion
}
