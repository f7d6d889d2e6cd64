/*
 * Wraps a raster image as a PaperImage placed at the origin and sized to the image, which
 * GetSource hands out. A stream is decoded into a Bitmap and re-encoded as BMP bytes, while a
 * Bitmap is passed to the base class and stored as PNG or JPEG bytes.
 */
using System;
using LanvoDex.Graphics;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General;
using System.IO;


internal partial class BitmapImage : PdfImageBase, IBitmapSource
{
    public BitmapImage(PaperImage A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException();
        }
        this.imageData = A_0;
    }

    public BitmapImage(Stream A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException();
        }
        // The stream must hold a format that Bitmap can decode, and the re-encoded BMP bytes are
        // kept, not the bytes the stream held.
        Bitmap bitmap = LoadBitmap(A_0);
        byte[] array;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            bitmap.Save(memoryStream, ImageFormat.Bmp);
            array = memoryStream.ToArray();
        }
        PaperImage pSobject = new PaperImage(new PointF(0f, 0f), new SizeF(bitmap.Width, bitmap.Height), array);
        this.imageData = pSobject;
    }

    public BitmapImage(Bitmap A_0) : this(A_0, (IColorSpace)null, false)
    {
    }

    public BitmapImage(Bitmap A_0, IColorSpace A_1, bool A_2) : base(A_0, A_1, A_2)
    {
        byte[] data;
        // PNG is chosen when A_2 is set or Flags has bit 2, which System.Drawing defines as
        // ImageFlags.HasAlpha; every other bitmap is stored as JPEG.
        if (A_2 || (A_0.Flags & 2) > 0)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                A_0.Save(memoryStream, ImageFormat.Png);
                data = memoryStream.ToArray();
            }
        }
        else
        {
            using (MemoryStream memoryStream3 = new MemoryStream())
            {
                A_0.Save(memoryStream3, ImageFormat.Jpeg);
                data = memoryStream3.ToArray();
            }
        }
        PaperImage pSobject = new PaperImage(new PointF(0f, 0f), new SizeF(base.Width, base.Height), data);
        this.imageData = pSobject;
    }

    public static Bitmap LoadBitmap(Stream A_0)
    {
        return new Bitmap(A_0);
    }

    public override object GetSource()
    {
        return this.imageData;
    }
}
