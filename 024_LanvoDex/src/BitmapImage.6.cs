/*
 * Wraps image data in an EmbeddedImage stored in uzy, which GetImageObject returns. The
 * EmbeddedImage constructor stores its argument as given. The Stream constructor decodes the
 * stream with System.Drawing and re-encodes it as BMP bytes, sized from the decoded bitmap. The
 * Bitmap constructors hand the bitmap to the base class first, then encode it as PNG or JPEG,
 * sized from two base-class methods.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class BitmapImage : ImageBase, IImageSource
{
    public BitmapImage(EmbeddedImage image)
    {
        if (image == null)
        {
            throw new ArgumentNullException("image");
        }
        this.uzy = image;
    }

    public BitmapImage(Stream image)
    {
        if (image == null)
        {
            throw new ArgumentNullException("image");
        }
        Bitmap bitmap = LoadBitmap(image);
        byte[] rgbWrite;
        using (MemoryStream stream = new MemoryStream())
        {
            // Whatever the source format was, the bytes kept are BMP, so the data and the size on
            // the next line come from the same decoded bitmap.
            bitmap.Save(stream, ImageFormat.Bmp);
            rgbWrite = stream.ToArray();
        }
        EmbeddedImage rgbData = new EmbeddedImage(new PointF(0f, 0f), new SizeF((float)bitmap.Width, (float)bitmap.Height), rgbWrite);
        this.uzy = rgbData;
    }

    public BitmapImage(Bitmap image)
        : this(image, null, false)
    {
    }

    public BitmapImage(Bitmap image, IColorSpace alternateColorSpace, bool usePng)
        : base(image, alternateColorSpace, usePng)
    {
        // ImageFlags value 2 is HasAlpha, so a bitmap with alpha goes to PNG even when JPEG was
        // asked for, since JPEG keeps no alpha channel.
        if (!usePng && ((image.Flags & 2) > 0))
        {
            usePng = true;
        }
        byte[] src;
        if (usePng)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                src = stream.ToArray();
            }
        }
        else
        {
            using (MemoryStream stream2 = new MemoryStream())
            {
                image.Save(stream2, ImageFormat.Jpeg);
                src = stream2.ToArray();
            }
        }
        EmbeddedImage rgbData = new EmbeddedImage(new PointF(0f, 0f), new SizeF((float)base.__nb7a56873cd771f2c446d369b(), (float)base.__nc2356069e9d1e79ca9243781()), src);
        this.uzy = rgbData;
    }

    public static Bitmap LoadBitmap(Stream stream)
    {
        // new Bitmap(stream) throws ArgumentException when the stream holds no image format GDI+
        // can read.
        Bitmap img = new Bitmap(stream);

        return img;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object GetImageObject()
    {
        return this.uzy;
    }
}
