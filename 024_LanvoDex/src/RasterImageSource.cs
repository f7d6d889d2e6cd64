/*
 * Wraps an image as an spr249 held in ola and returned by Source. The record holds a zero origin,
 * a size and encoded bytes. The spr249 constructor stores the given data as it is, and the Stream
 * constructor re-encodes the image as BMP. The Bitmap constructors also pass the bitmap to the
 * base.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal partial class RasterImageSource : spr519, spr1067
{
    public RasterImageSource(spr249 data)
    {
        int key = 19;
        // A null argument throws before ola is assigned.
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\0", key));
        }
        ola = data;
    }

    public RasterImageSource(Stream stream)
    {
        int key = 6;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\0", key));
        }
        Bitmap bitmap = LoadBitmap(stream);
        byte[] bytes;
        using (MemoryStream buffer = new MemoryStream())
        {
            bitmap.Save(buffer, ImageFormat.Bmp);
            bytes = buffer.ToArray();
        }
        ola = new spr249(new PointF(0f, 0f), new SizeF(bitmap.Width, bitmap.Height), bytes);
    }

    public RasterImageSource(Bitmap bitmap)
        : this(bitmap, (IColorSpace)null, false)
    {
    }

    public RasterImageSource(Bitmap bitmap, IColorSpace colorSpace, bool flag)
        : base(bitmap, colorSpace, flag)
    {
        byte[] bytes;
        using (MemoryStream buffer = new MemoryStream())
        {
            // PNG keeps the alpha channel; bitmaps without alpha are stored as JPEG.
            if ((bitmap.Flags & (int)ImageFlags.HasAlpha) != 0)
            {
                bitmap.Save(buffer, ImageFormat.Png);
            }
            else
            {
                bitmap.Save(buffer, ImageFormat.Jpeg);
            }
            // MemoryStream.ToArray still returns the contents after Close.
            buffer.Close();
            bytes = buffer.ToArray();
        }
        ola = new spr249(new PointF(0f, 0f), new SizeF(__n19581e27de7ced00ff1ce50b(), __n2c624232cdd221771294dfbb()), bytes);
    }

    public static Bitmap LoadBitmap(Stream stream)
    {
        return new Bitmap(stream);
    }

    public override object Source
    {
        get
        {
            return ola;
        }
    }
}
