/*
 * Holds one image as an ImageData value (an origin fixed at 0,0, a size and encoded bytes) and
 * returns it from GetImageData. The constructors differ only in how those bytes are made: taken as
 * given, decoded from a stream and re-encoded as BMP, or encoded from a Bitmap as PNG or JPEG
 * after the base class is set up with that bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;

using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class BitmapImage : ImageBase, IImageSource
{
    public BitmapImage(ImageData data)
    {
        int stringKey = 18;
        if (null == data)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("䄀儂䡄嵆崈䙊䉌", stringKey));
        }
        this.imageData = data;
    }

    public BitmapImage(Stream stream)
    {
        int stringKey = 7;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("侀唂刄䱆娈こ崊䵌娎䥐", stringKey));
        }
        // Whatever format the stream holds, it is decoded and saved again as BMP, so the stored
        // bytes are always BMP; the size comes from the bitmap's pixel dimensions.
        Bitmap bitmap = BitmapImage.LoadBitmap(stream);
        byte[] array;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            bitmap.Save(memoryStream, ImageFormat.Bmp);
            array = memoryStream.ToArray();
        }

        this.imageData = new ImageData(new PointF(0f, 0f), new SizeF(bitmap.Width, bitmap.Height), array);
    }

    public BitmapImage(Bitmap bitmap) : this(bitmap, null, false)
    {
    }

    public BitmapImage(Bitmap bitmap, IColorSpace colorSpace, bool lossless) : base(bitmap, colorSpace, lossless)
    {
        byte[] array;
        // PNG is chosen when lossless is requested or when bit value 2 is set in the bitmap's
        // Flags; every other bitmap is stored as JPEG.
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

        this.imageData = new ImageData(new PointF(0f, 0f), new SizeF(this.GetPixelWidth(), this.GetPixelHeight()), array);
    }

    public static Bitmap LoadBitmap(Stream stream)
    {
        return new Bitmap(stream);
    }

    [SpecialName]
    public override object GetImageData()
    {
        return this.imageData;
    }

    private ImageData imageData;
}
