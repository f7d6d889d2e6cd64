/*
 * Holds an image as encoded bytes inside a RasterImageData that NativeImage returns. Raster data
 * is kept as given, a stream is decoded to a Bitmap and stored as BMP bytes, and a Bitmap is
 * stored as PNG or JPEG bytes. The stream and Bitmap paths both place the image at (0,0) with a
 * pixel size.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class BitmapImage : BitmapImageBase, IBitmapImage
{
    public BitmapImage(RasterImageData A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("C]@KKKGq\\hd^SPSPAJas}@N", 17));
        }

        this.rasterData = A_0;
    }

    public BitmapImage(Stream A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("C]@KKKGq\\\x1fOD\r\x10\t", 12));
        }

        // Re-saving as BMP gives the stored bytes one format, whatever format the stream held.
        var a = LoadBitmap(A_0);
        byte[] b;
        using (var buffer = new MemoryStream())
        {
            a.Save(buffer, ImageFormat.Bmp);
            b = buffer.ToArray();
        }
        var c = new RasterImageData(new PointF(0, 0), new SizeF(a.Width, a.Height), b);
        this.rasterData = c;
    }

    public BitmapImage(Bitmap A_0)
        : this(A_0, null, false)
    {

    }

    public BitmapImage(Bitmap A_0, IColorSpace A_1, bool A_2)
        : base(A_0, A_1, A_2)
    {
        var c = new byte[] { };
        // PNG keeps transparency that JPEG drops, so PNG is chosen when A_2 is true or the
        // HasAlpha bit of Bitmap.Flags is set.
        if (A_2 || (A_0.Flags & (int)ImageFlags.HasAlpha) > 0)
        {
            using (var d = new MemoryStream())
            {
                A_0.Save(d, ImageFormat.Png);
                c = d.ToArray();
            }
        }
        else
        {
            using (var b = new MemoryStream())
            {
                A_0.Save(b, ImageFormat.Jpeg);
                c = b.ToArray();
            }
        }

        var e = new RasterImageData(new PointF(0, 0), new SizeF(this.GetPixelWidth(), this.GetPixelHeight()), c);
        this.rasterData = e;
    }

    public static Bitmap LoadBitmap(Stream A_0)
    {
        return new Bitmap(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object NativeImage()
    {
        return this.rasterData;
    }
}
