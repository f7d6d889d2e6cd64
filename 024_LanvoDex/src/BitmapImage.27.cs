/*
 * Wraps an image as PdfImageData placed at the origin, which Source hands back unchanged. The data
 * can be supplied ready-made, or produced from a stream or a Bitmap by re-encoding the picture
 * into a byte array. Streams always become BMP, while bitmaps become PNG when they carry an alpha
 * flag and JPEG otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class BitmapImage : ImageBase, IImageSource
{
    public BitmapImage(PdfImageData A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("img");
        }
        this.tdp = A_0;
    }

    public BitmapImage(System.IO.Stream A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("source");
        }
        Bitmap bitmap = BitmapImage.LoadBitmap(A_0);
        byte[] array;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            // Re-encoding as BMP stores the decoded pixels whatever format the stream originally
            // held.
            bitmap.Save(memoryStream, ImageFormat.Bmp);
            array = memoryStream.ToArray();
        }
        PdfImageData imageData = new PdfImageData(new PointF(0f, 0f), new SizeF((float)bitmap.Width, (float)bitmap.Height), array);
        this.tdp = imageData;
    }

    public BitmapImage(Bitmap A_0) : this(A_0, null, false)
    {
    }

    public BitmapImage(Bitmap A_0, IColorSpace A_1, bool A_2) : base(A_0, A_1, A_2)
    {
        byte[] array;
        // Testing the HasAlpha bit picks PNG, which keeps transparency, over JPEG, which cannot
        // store it.
        if ((A_0.Flags & (int)ImageFlags.HasAlpha) > 0)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                A_0.Save(memoryStream, ImageFormat.Png);
                // Closing first is harmless because MemoryStream.ToArray still returns the written
                // bytes after Close.
                memoryStream.Close();
                array = memoryStream.ToArray();
            }
        }
        else
        {
            using (MemoryStream memoryStream2 = new MemoryStream())
            {
                A_0.Save(memoryStream2, ImageFormat.Jpeg);
                memoryStream2.Close();
                array = memoryStream2.ToArray();
            }
        }
        PdfImageData imageData = new PdfImageData(new PointF(0f, 0f), new SizeF((float)base.__n76a50887d8f1c2e930175542(), (float)base.__n9f14025af0065b30e47e23eb()), array);
        this.tdp = imageData;
    }

    public static Bitmap LoadBitmap(System.IO.Stream A_0)
    {
        return new Bitmap(A_0);
    }

    public override object Source()
    {
        return this.tdp;
    }
}
