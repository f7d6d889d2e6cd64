/*
 * Wraps a raster image as a BitmapLayer whose payload, returned by Data, is an EmbeddedImage
 * holding encoded image bytes at origin (0, 0). Each constructor sets the thc field exactly once.
 * It either takes a given EmbeddedImage, re-encodes a stream's decoded bitmap as BMP, or encodes a
 * Bitmap as PNG or JPEG after the base layer has been built from it.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class BitmapImage2 : BitmapLayer, IValueHolder
{
    public BitmapImage2(EmbeddedImage image)
    {
        if (image == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }

        thc = image;
    }

    public BitmapImage2(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }

        Bitmap bitmap = LoadBitmap(stream);
        byte[] array;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            bitmap.Save(memoryStream, ImageFormat.Bmp);
            array = memoryStream.ToArray();
        }
        EmbeddedImage image = new EmbeddedImage(new PointF(0f, 0f), new SizeF(bitmap.Width, bitmap.Height), array);
        thc = image;
    }

    public BitmapImage2(Bitmap bitmap)
        : this(bitmap, (IColorSpace)null, false)
    {
    }

    public BitmapImage2(Bitmap bitmap, IColorSpace colorSpace, bool lossless)
        : base(bitmap, colorSpace, lossless)
    {
        byte[] array;
        // Flag value 2 is ImageFlags.HasAlpha, so images with an alpha channel are stored as PNG
        // even when lossless is false, since JPEG cannot keep transparency.
        if (lossless || (bitmap.Flags & 2) > 0)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, ImageFormat.Png);
                array = memoryStream.ToArray();
            }
        }
        else
        {
            using (MemoryStream memoryStream2 = new MemoryStream())
            {
                bitmap.Save(memoryStream2, ImageFormat.Jpeg);
                array = memoryStream2.ToArray();
            }
        }

        EmbeddedImage item = new EmbeddedImage(new PointF(0f, 0f), new SizeF(Height(), Width()), array);
        thc = item;
    }

    public static Bitmap LoadBitmap(Stream stream)
    {
        return new Bitmap(stream);
    }

    public override object Data()
    {
        return thc;
    }
}
