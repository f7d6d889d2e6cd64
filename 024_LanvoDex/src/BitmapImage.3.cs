/*
 * Wraps an image as an ImageElement2 that holds encoded bytes, an origin of (0, 0) and a size, and
 * GetImageData returns that element. It can be built from an existing element, from a stream that
 * is decoded and re-encoded as BMP, or from a Bitmap that is encoded as PNG or JPEG.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

/// <summary>
/// Represents a bitmap image element.
/// </summary>
internal class BitmapImage : BitmapLayerBase, IImageSource
{
    private ImageElement2 m_imageElement;

    public BitmapImage(ImageElement2 element)
    {
        if (element == null)
        {
            throw new ArgumentNullException("");
        }
        m_imageElement = element;
    }

    public BitmapImage(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        Bitmap bitmap = LoadBitmap(stream);
        byte[] data;
        using (MemoryStream buffer = new MemoryStream())
        {
            // The stream is always re-encoded as BMP, whatever its original format was.
            bitmap.Save(buffer, ImageFormat.Bmp);
            data = buffer.ToArray();
        }
        m_imageElement = new ImageElement2(new PointF(0f, 0f), new SizeF(bitmap.Width, bitmap.Height), data);
    }

    /// <summary>
    /// With no color space and lossless set to false, the bitmap's alpha flag alone decides between
    /// PNG and JPEG.
    /// </summary>
    public BitmapImage(Bitmap bitmap)
    : this(bitmap, null, false)
    {
    }

    public BitmapImage(Bitmap bitmap, IColorSpace colorSpace, bool lossless)
    : base(bitmap, colorSpace, lossless)
    {
        byte[] data;
        // PNG keeps alpha and exact pixel values. JPEG is used only for opaque images when
        // lossless output is not requested.
        if (lossless || (bitmap.Flags & (int)ImageFlags.HasAlpha) > 0)
        {
            using (MemoryStream pngStream = new MemoryStream())
            {
                bitmap.Save(pngStream, ImageFormat.Png);
                data = pngStream.ToArray();
            }
        }
        else
        {
            using (MemoryStream jpegStream = new MemoryStream())
            {
                bitmap.Save(jpegStream, ImageFormat.Jpeg);
                data = jpegStream.ToArray();
            }
        }
        m_imageElement = new ImageElement2(new PointF(0f, 0f), new SizeF(Width, PageCount), data);
    }

    public static Bitmap LoadBitmap(Stream stream)
    {
        return new Bitmap(stream);
    }

    public override object GetImageData()
    {
        return m_imageElement;
    }
}
