/*
 * Wraps image data as a PaperImage placed at the origin, sized in pixels and holding encoded image
 * bytes, which GetImage returns as the provided value. A caller can pass in an existing
 * PaperImage. A stream is decoded to a Bitmap and re-encoded as BMP. A Bitmap is handed to the
 * base layer and encoded as PNG when alpha is requested or present, and as JPEG otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class BitmapImageAdapter : BitmapLayerBase, IValueProvider
{
    private PaperImage image;

    public BitmapImageAdapter(PaperImage A_0)
    {
        int key = 17;
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        image = A_0;
    }

    public BitmapImageAdapter(Stream stream)
    {
        int key = 0;
        if (stream == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        Bitmap bitmap = LoadBitmap(stream);
        byte[] data;
        using (MemoryStream memory = new MemoryStream())
        {
            bitmap.Save(memory, ImageFormat.Bmp);
            data = memory.ToArray();
        }
        // The size comes from the decoded bitmap's pixel dimensions, and the stored bytes are the
        // BMP encoding rather than the stream's original bytes.
        image = new PaperImage(new PointF(0f, 0f), new SizeF(bitmap.Width, bitmap.Height), data);
    }

    public BitmapImageAdapter(Bitmap bitmap) : this(bitmap, null, false)
    {
    }

    public BitmapImageAdapter(Bitmap bitmap, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, bool keepAlpha) : base(bitmap, colorSpace, keepAlpha)
    {
        byte[] data;
        // Flags is a bitmask, so ANDing it with HasAlpha is nonzero only when the bitmap reports
        // an alpha channel; PNG keeps that transparency where JPEG would lose it.
        if (keepAlpha || (bitmap.Flags & (int)ImageFlags.HasAlpha) > 0)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                data = memory.ToArray();
            }
        }
        else
        {
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Jpeg);
                data = memory.ToArray();
            }
        }
        // The size uses the inherited Width and Height members, not the bitmap's own properties.
        image = new PaperImage(new PointF(0f, 0f), new SizeF(Width, Height), data);
    }

    public static Bitmap LoadBitmap(Stream stream)
    {
        return new Bitmap(stream);
    }

    public override object GetImage()
    {
        return image;
    }
}
