/*
 * Wraps image content as an ImageData record kept in uko, which GetImageData returns unchanged. An
 * existing ImageData is stored as given, a stream is decoded into a GDI+ Bitmap and re-encoded as
 * BMP bytes, and a Bitmap is passed to the base class and encoded as PNG or JPEG. Each record
 * built here starts at origin (0, 0).
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class BitmapImage : ImageBase, IImage
{
    public BitmapImage(ImageData subImg)
    {
        if (subImg == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        uko = subImg;
    }
    public BitmapImage(Stream stream)
    {
        if (stream == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        // The stream must hold a format GDI+ can decode; the decoded pixel width and height become
        // the ImageData size.
        Bitmap bitmap = CreateBitmap(stream);
        byte[] data = null;
        MemoryStream bmpImgStream = new MemoryStream();
        using (bmpImgStream)
        {
            bitmap.Save(bmpImgStream, ImageFormat.Bmp);
            data = bmpImgStream.ToArray();
        }
        ImageData subImg = new ImageData(new PointF(0, 0),
            new SizeF(bitmap.Width, bitmap.Height),
            data);

        uko = subImg;
    }
    public BitmapImage(Bitmap bitmap)
        : this(bitmap, null, false) { }
    public BitmapImage(Bitmap bitmap,
        LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace,
        bool resizeWholeImage)
        : base(bitmap, colorSpace, resizeWholeImage)
    {
        byte[] image;
        // PNG is used when resizeWholeImage is set or GDI+ reports an alpha channel, since JPEG
        // cannot keep alpha; an opaque bitmap with resizeWholeImage false is stored as JPEG.
        if (resizeWholeImage || (bitmap.Flags & (int)ImageFlags.HasAlpha) > 0)
        {
            MemoryStream pngImgStream = new MemoryStream();
            using (pngImgStream)
            {
                bitmap.Save(pngImgStream, System.Drawing.Imaging.ImageFormat.Png);
                image = pngImgStream.ToArray();
            }
        }
        else
        {
            MemoryStream jpegImgStream = new MemoryStream();
            using (jpegImgStream)
            {
                bitmap.Save(jpegImgStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                image = jpegImgStream.ToArray();
            }
        }

        // The size comes from the two base-class methods rather than directly from bitmap.Width
        // and bitmap.Height.
        ImageData subImg = new ImageData(new PointF(0, 0),
            new SizeF(this.__n76a50887d8f1c2e930175542(), this.__n9f14025af0065b30e47e23eb()),
            image);

        uko = subImg;
    }

    public static Bitmap CreateBitmap(Stream stream)
    {
        return new Bitmap(stream);
    }
    public override object GetImageData()
    {
        return uko;
    }
}
