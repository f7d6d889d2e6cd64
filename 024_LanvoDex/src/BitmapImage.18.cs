/*
 * Wraps an image as an spr2919 holding an origin of (0,0), a size and encoded image bytes, and
 * returns that object from GetImageData. The caller supplies the spr2919 directly, a stream that
 * is decoded to a Bitmap and re-encoded as BMP, or a Bitmap that is encoded as PNG or JPEG.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class BitmapImage : spr5974, spr2873
{
    public BitmapImage(spr2919 vector)
    {
        if (vector == null)
        {
            throw new ArgumentNullException("vector");
        }
        this.ujc = vector;
    }

    public BitmapImage(Stream dataStream)
    {
        if (dataStream == null)
        {
            throw new ArgumentNullException("dataStream");
        }
        Bitmap image = LoadBitmap(dataStream);
        byte[] buffer;
        using (MemoryStream stream = new MemoryStream())
        {
            // Re-encoding as BMP stores the pixels in one fixed format, whatever format the stream
            // held.
            image.Save(stream, ImageFormat.Bmp);
            buffer = stream.ToArray();
        }
        spr2919 vector = new spr2919(new PointF(0f, 0f), new SizeF((float)image.Width, (float)image.Height), buffer);
        this.ujc = vector;
    }

    public BitmapImage(Bitmap image) : this(image, null, false)
    {
    }

    public BitmapImage(Bitmap image, IColorSpace colorSpace, bool usePng) : base(image, colorSpace, usePng)
    {
        byte[] buffer;
        // Flag value 2 is ImageFlags.HasAlpha. Such images go to PNG because JPEG carries no alpha
        // channel. All other images become JPEG unless usePng is set.
        if (usePng || (image.Flags & 2) > 0)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                buffer = stream.ToArray();
            }
        }
        else
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Jpeg);
                buffer = stream.ToArray();
            }
        }
        spr2919 vector = new spr2919(new PointF(0f, 0f), new SizeF((float)base.__n76a50887d8f1c2e930175542(), (float)base.__n9f14025af0065b30e47e23eb()), buffer);
        this.ujc = vector;
    }

    public static Bitmap LoadBitmap(Stream dataStream)
    {
        return new Bitmap(dataStream);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override object GetImageData()
    {
        return this.ujc;
    }
}
