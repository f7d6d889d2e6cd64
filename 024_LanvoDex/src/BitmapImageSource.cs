/*
 * Wraps a raster picture as an ImageShape at the origin, sized in pixels, with the encoded bytes
 * stored inside the shape. One constructor adopts a ready shape, one decodes a stream and
 * re-encodes it as BMP, and one hands a Bitmap to the base class and encodes it as PNG or JPEG.
 * GetImageSource returns whichever shape the constructor stored.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class BitmapImageSource : PdfImageBase, IImageSource
{
    public BitmapImageSource(ImageShape shape)
    {
        int messageId = 3;
        if (shape == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
        this.vfh = shape;
    }

    public BitmapImageSource(Stream stream)
    {
        int messageId = 7;
        if (stream == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
        // The decoded bitmap is used here only for its width, height and BMP bytes; this path does
        // not pass it to the base class.
        Bitmap bitmap = BitmapImageSource.LoadBitmap(stream);
        byte[] imageData;
        MemoryStream buffer = new MemoryStream();
        try
        {
            bitmap.Save(buffer, ImageFormat.Bmp);
            imageData = buffer.ToArray();
        }
        finally
        {
            buffer.Dispose();
        }
        ImageShape value = new ImageShape(new PointF(0f, 0f), new SizeF((float)bitmap.Width, (float)bitmap.Height), imageData);
        this.vfh = value;
    }

    /// <summary>
    /// Defaults to no colour space and lossy output, so an opaque bitmap ends up as JPEG bytes.
    /// </summary>
    public BitmapImageSource(Bitmap bitmap)
        : this(bitmap, null, false)
    {
    }

    public BitmapImageSource(Bitmap bitmap, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, bool lossless)
        : base(bitmap, colorSpace, lossless)
    {
        byte[] imageData;
        // PNG is chosen when lossless output is requested or the bitmap has an alpha channel,
        // since JPEG cannot keep alpha; any other bitmap is stored as JPEG.
        if (lossless || (bitmap.Flags & (int)ImageFlags.HasAlpha) > 0)
        {
            MemoryStream stream = new MemoryStream();
            try
            {
                bitmap.Save(stream, ImageFormat.Png);
                imageData = stream.ToArray();
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        else
        {
            MemoryStream stream = new MemoryStream();
            try
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                imageData = stream.ToArray();
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        // The shape's size here comes from two values of the base class, which received the
        // bitmap, rather than from bitmap.Width and Height as in the stream constructor.
        ImageShape value = new ImageShape(new PointF(0f, 0f), new SizeF((float)this.__nb7a56873cd771f2c446d369b(), (float)this.__nc2356069e9d1e79ca9243781()), imageData);
        this.vfh = value;
    }

    public static Bitmap LoadBitmap(Stream stream)
    {
        return new Bitmap(stream);
    }

    public override object GetImageSource()
    {
        return this.vfh;
    }
}
