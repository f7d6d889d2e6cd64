/*
 * Wraps a BitmapWrapper for editing. Overlay attributes collect in a lazily created Layer2 until
 * FlushOverlay applies them. Draw composites the image over a solid color, and ToPngBytes encodes
 * the current bitmap. The ownsImage flag decides whether ReleaseImage disposes the bitmap.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

internal class PngImage : IDisposable
{
    private BitmapWrapper image;
    private Layer2 overlay;
    private bool ownsImage;

    public PngImage(PsTextureBrush brush) : this(new BitmapWrapper(brush))
    {
        this.ownsImage = true;
    }

    public PngImage(byte[] data) : this(new BitmapWrapper(data))
    {
        this.ownsImage = true;
    }

    /// <summary>
    /// A bitmap passed in directly is not owned, so ReleaseImage leaves it for the caller. The
    /// other constructors set ownsImage after chaining here.
    /// </summary>
    public PngImage(BitmapWrapper bitmap)
    {
        if (bitmap == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0x10));
        }

        this.image = bitmap;
    }

    public Layer2 Overlay
    {
        get
        {
            if (this.overlay == null)
            {
                this.overlay = new Layer2();
            }

            return this.overlay;
        }
        set
        {
            this.overlay = value;
        }
    }

    public void Dispose()
    {
        this.ReleaseImage();

        System.GC.SuppressFinalize(this);
    }

    public void FlushOverlay()
    {
        if (this.image == null)
        {
            throw new ObjectDisposedException(PdfNamedAction.b("", 5));
        }

        // The overlay is cleared once applied, so a later flush does not apply it twice; reading
        // Overlay afterwards starts a fresh one.
        if (this.overlay != null)
        {
            this.image.ApplyImageAttributes(this.overlay);
            this.overlay = null;
        }
    }

    public void Draw(ArgbColor color)
    {
        if (color == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0x12));
        }

        // The pending overlay is applied first, so it is part of the image being composited.
        this.FlushOverlay();
        Rectangle rectangle = new Rectangle(0, 0, this.image.Width(), this.image.Height());

        BitmapWrapper target = new BitmapWrapper(rectangle.Width, rectangle.Height);

        using (GraphicsContext c = new GraphicsContext(target.GetBitmap()))
        {
            c.FillRectangle(color, 0f, 0f, rectangle.Width, rectangle.Height);
        }

        this.image.DrawInto(rectangle, target, rectangle);
        // The previous bitmap is disposed whatever ownsImage was, and the new one counts as owned
        // from here on.
        this.image.Dispose();
        this.image = target;
        this.ownsImage = true;
    }

    public byte[] ToPngBytes()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            this.image.SaveToStream(stream, FileFormat.Png);
            return DataUtilities.ReadAllBytes(stream);
        }
    }

    public void ReleaseImage()
    {
        if (this.image == null)
        {
            return;
        }

        if (this.ownsImage)
        {
            this.image.Dispose();
            this.image = null;
        }
    }
}
