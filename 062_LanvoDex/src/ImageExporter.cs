/*
 * Wraps a raster image so that adjustments can be collected, colour fills applied and the result
 * exported as PNG bytes. Adjustments build up in a lazily created style object, and CommitImage
 * applies them to the image and then clears them. Draw commits first and then replaces the image
 * with a freshly filled canvas. Release, which Dispose calls, frees the image only when the
 * exporter owns it.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

internal class ImageExporter : IDisposable
{
    private RasterImage image;

    private ShapeStyle2 adjustments;

    private bool ownsImage;

    /// <summary>
    /// The chained constructor runs first, and ownership is then claimed because this exporter
    /// created the image.
    /// </summary>
    public ImageExporter(PsTextureBrush picture)
        : this(new RasterImage(picture))
    {
        this.ownsImage = true;
    }

    public ImageExporter(byte[] data)
        : this(new RasterImage(data))
    {
        this.ownsImage = true;
    }

    /// <summary>
    /// When this constructor is called directly, ownsImage stays false and the caller keeps
    /// responsibility for disposing the image.
    /// </summary>
    public ImageExporter(RasterImage source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("");
        }
        this.image = source;
    }

    /// <summary>
    /// The getter creates an empty style on first access, so callers can set adjustments without
    /// checking for null.
    /// </summary>
    public ShapeStyle2 Image
    {
        get
        {
            if (this.adjustments == null)
            {
                this.adjustments = new ShapeStyle2();
            }
            return this.adjustments;
        }
        set
        {
            this.adjustments = value;
        }
    }

    public void Dispose()
    {
        this.Release();
        GC.SuppressFinalize(this);
    }

    public void CommitImage()
    {
        // After Release, the image is null and any later commit fails here.
        if (this.image == null)
        {
            throw new ObjectDisposedException("");
        }
        if (this.adjustments == null)
        {
            return;
        }
        this.image.ApplyEffect(this.adjustments);
        this.adjustments = null;
    }

    public void Draw(ArgbColor color)
    {
        if (ArgbColor.Equality(color, null))
        {
            throw new ArgumentNullException("");
        }
        // Pending adjustments are applied before the fill so that they are not lost when the image
        // is replaced.
        this.CommitImage();
        Rectangle rectangle = new Rectangle(0, 0, this.image.Width, this.image.Height);
        RasterImage canvas = new RasterImage(rectangle.Width, rectangle.Height);
        using (GraphicsContext context = new GraphicsContext(canvas))
        {
            context.FillRectangle(color, 0f, 0f, (float)rectangle.Width, (float)rectangle.Height);
        }
        this.image.DrawScaled(rectangle, canvas, rectangle);
        this.image.Dispose();
        // From here on the exporter owns the new canvas and disposes it on Release.
        this.image = canvas;
        this.ownsImage = true;
    }

    public byte[] ToPng()
    {
        MemoryStream memoryStream = new MemoryStream();
        byte[] result;
        try
        {
            this.image.Save(memoryStream, FileFormat.Png);
            result = CommonUtils.ReadAllStreamBytes(memoryStream);
        }
        finally
        {
            memoryStream.Dispose();
        }
        return result;
    }

    public void Release()
    {
        if (this.image != null && this.ownsImage)
        {
            this.image.Dispose();
            this.image = null;
        }
    }
}
