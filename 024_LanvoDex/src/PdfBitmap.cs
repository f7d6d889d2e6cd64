/*
 * Holds encoded image bytes as PdfImageData in Content, which GetImage returns. One constructor
 * takes ready-made data, another decodes a stream and re-encodes it as BMP, and a third encodes a
 * Bitmap as PNG when it has alpha, otherwise JPEG.
 */
using System;
using System.Web;
using LanvoDex.General.Paper.Css.Values;

internal class PdfBitmap : ImageElementBase, IImageElement
{
    public PdfBitmap(PdfImageData imageData)
    {
        if (imageData == null)
            throw new ArgumentNullException("imageData");

        this.Content = imageData;
    }

    public PdfBitmap(System.IO.Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        // The stream is decoded through System.Drawing, and the size recorded below comes from the
        // decoded image.
        var img = LoadBitmap(stream);
        byte[] data;
        using (var ms = new System.IO.MemoryStream())
        {
            img.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
            data = ms.ToArray();
        }

        var imageContent = new PdfImageData(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(img.Width, img.Height), data);
        this.Content = imageContent;
    }

    public PdfBitmap(System.Drawing.Bitmap image)
        : this(image, null, false)
    {
    }

    public PdfBitmap(System.Drawing.Bitmap image, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace indexedColorSpace, bool isMask)
        : base(image, indexedColorSpace, isMask)
    {
        System.Drawing.Imaging.ImageFormat format;
        // JPEG has no alpha channel, so images flagged with alpha are stored as PNG to keep their
        // transparency.
        if ((image.Flags & (int)System.Drawing.Imaging.ImageFlags.HasAlpha) > 0)
        {
            format = System.Drawing.Imaging.ImageFormat.Png;
        }
        else
        {
            format = System.Drawing.Imaging.ImageFormat.Jpeg;
        }
        byte[] buf;
        using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
        {
            image.Save(ms, format);
            // MemoryStream.ToArray still returns the written bytes after Close, so the buffer is
            // not lost here.
            ms.Close();
            buf = ms.ToArray();
        }

        // The size here comes from the base class's GetWidth and GetHeight rather than directly
        // from the Bitmap.
        PdfImageData imageContent = new PdfImageData(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(GetWidth(), GetHeight()), buf);
        this.Content = imageContent;
    }

    public static System.Drawing.Bitmap LoadBitmap(System.IO.Stream stream)
    {
        return new System.Drawing.Bitmap(stream);
    }

    public override object GetImage()
    {
        return this.Content;
    }
}
