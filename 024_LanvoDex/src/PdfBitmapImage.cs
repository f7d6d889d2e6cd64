/*
 * Holds image content as an ImageData in the tin field, which Data returns. The content can come
 * from an existing ImageData, from a stream that is decoded into a Bitmap and re-encoded as BMP,
 * or from a Bitmap that is re-encoded as PNG or JPEG.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

partial class PdfBitmapImage : ImageBase, IImageSource
{
    public PdfBitmapImage(ImageData data)
    {
        int key = 16;
        // A null argument throws ArgumentNullException; otherwise the given ImageData is stored as
        // is.
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("d6f7bfa8a77e68a6", key));
        }
        this.tin = data;
    }

    public PdfBitmapImage(Stream stream)
    {
        Bitmap bitmap;
        byte[] bytes;
        ImageData data;
        int key = 1;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("d6f7bfa8a77e68a6", key));
        }
        bitmap = LoadBitmap(stream);
        using (MemoryStream bmpStream = new MemoryStream())
        {
            bitmap.Save(bmpStream, ImageFormat.Bmp);
            bytes = bmpStream.ToArray();
        }
        // The size is the bitmap's pixel width and height, with the origin at 0,0.
        data = new ImageData(new PointF(0f, 0f), new SizeF((float)bitmap.Width, (float)bitmap.Height), bytes);
        this.tin = data;
    }

    public PdfBitmapImage(Bitmap bitmap)
        : this(bitmap, null, false)
    {
    }

    /// <summary>
    /// The base constructor runs with bitmap, colorSpace and flag before the bytes are encoded
    /// here.
    /// </summary>
    public PdfBitmapImage(Bitmap bitmap, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, bool flag)
        : base(bitmap, colorSpace, flag)
    {
        byte[] bytes;
        // Bit 2 is ImageFlags.HasAlpha, so images with transparency are stored as PNG and all
        // others as lossy JPEG.
        if ((bitmap.Flags & 2) > 0)
        {
            using (MemoryStream pngStream = new MemoryStream())
            {
                bitmap.Save(pngStream, ImageFormat.Png);
                // MemoryStream.ToArray still returns the buffer after Close, so the order of these
                // two calls is harmless.
                pngStream.Close();
                bytes = pngStream.ToArray();
            }
        }
        else
        {
            using (MemoryStream jpegStream = new MemoryStream())
            {
                bitmap.Save(jpegStream, ImageFormat.Jpeg);
                jpegStream.Close();
                bytes = jpegStream.ToArray();
            }
        }
        // The width and height come from the two __n calls, not from bitmap.Width and
        // bitmap.Height.
        ImageData data = new ImageData(new PointF(0f, 0f), new SizeF((float)__n76a50887d8f1c2e930175542(), (float)__n9f14025af0065b30e47e23eb()), bytes);
        this.tin = data;
    }

    public static Bitmap LoadBitmap(Stream stream)
    {
        return new Bitmap(stream);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object Data()
    {
        return this.tin;
    }
}
