/*
 * Holds image bytes, a position and a size in a PdfImageData stored in trr, which Content returns.
 * Each constructor ends with trr assigned: the data can be given directly, decoded from a stream
 * and re-encoded as BMP, or taken from a Bitmap and encoded as PNG or JPEG.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

class BitmapImage : BitmapImageBase, IImageSource
{
    /// <summary>
    /// Stores the given object itself; null throws ArgumentNullException.
    /// </summary>
    public BitmapImage(PdfImageData imageData)
    {
        if (imageData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        trr = imageData;
    }

    public BitmapImage(Stream stream)
    {
        int stringKey = 14;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", stringKey));
        }
        // The stream's image is re-saved as BMP, so the stored bytes have one format whatever the
        // stream held; the size is the pixel width and height, placed at 0,0.
        Bitmap bitmap = BitmapImage.LoadBitmap(stream);
        byte[] bytes;
        using (MemoryStream buffer = new MemoryStream())
        {
            bitmap.Save(buffer, ImageFormat.Bmp);
            bytes = buffer.ToArray();
        }
        PdfImageData imageData = new PdfImageData(new PointF(0, 0), new SizeF(bitmap.Width, bitmap.Height), bytes);
        trr = imageData;
    }

    /// <summary>
    /// Passes no color space and asPng false, so the bitmap's flags alone choose the format.
    /// </summary>
    public BitmapImage(Bitmap bitmap) : this(bitmap, null, false)
    {
    }

    public BitmapImage(Bitmap bitmap, IColorSpace colorSpace, bool asPng) : base(bitmap, colorSpace, asPng)
    {
        int hasAlphaFlag = 2;
        byte[] bytes;
        // PNG is used when asPng is set or Flags has bit 2, ImageFlags.HasAlpha in System.Drawing;
        // JPEG, used otherwise, keeps no alpha channel.
        if (asPng || (bitmap.Flags & hasAlphaFlag) > 0)
        {
            MemoryStream pngStream = new MemoryStream();
            try
            {
                bitmap.Save(pngStream, ImageFormat.Png);
                bytes = pngStream.ToArray();
            }
            finally
            {
                if (pngStream != null)
                {
                    pngStream.Dispose();
                }
            }
        }
        else
        {
            MemoryStream jpegStream = new MemoryStream();
            try
            {
                bitmap.Save(jpegStream, ImageFormat.Jpeg);
                bytes = jpegStream.ToArray();
            }
            finally
            {
                if (jpegStream != null)
                {
                    jpegStream.Dispose();
                }
            }
        }
        // The size comes from two base-class methods here, not from bitmap.Width and
        // bitmap.Height.
        PdfImageData imageData = new PdfImageData(new PointF(0, 0), new SizeF((float)__n76a50887d8f1c2e930175542(), (float)__n9f14025af0065b30e47e23eb()), bytes);
        trr = imageData;
    }

    public static Bitmap LoadBitmap(Stream stream)
    {
        return new Bitmap(stream);
    }

    public override object Content()
    {
        return trr;
    }
}
