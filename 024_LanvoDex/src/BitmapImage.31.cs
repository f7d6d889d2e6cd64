/*
 * Wraps an image as ImageData holding a (0,0) origin, a size and encoded bytes, and exposes that
 * object through Data. The stream constructor decodes the stream and re-encodes the bitmap as BMP.
 * The bitmap constructors pass the bitmap to the base class and encode it as PNG.
 */
using System;

partial class BitmapImage : PdfImageBase, IPdfImage
{
    public BitmapImage(ImageData data)
    {
        if (data == null)
            throw new ArgumentNullException("");
        this.imageData = data;
    }

    public BitmapImage(System.IO.Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("");
        System.Drawing.Bitmap bitmap = LoadBitmap(stream);
        byte[] bytes;
        using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
        {
            bitmap.Save(buffer, System.Drawing.Imaging.ImageFormat.Bmp);
            bytes = buffer.ToArray();
        }
        ImageData data = new ImageData(new System.Drawing.PointF(0.0f, 0.0f), new System.Drawing.SizeF(bitmap.Width, bitmap.Height), bytes);
        this.imageData = data;
    }

    /// <summary>
    /// Delegates with a null color space and a false flag.
    /// </summary>
    public BitmapImage(System.Drawing.Bitmap bitmap) : this(bitmap, null, false)
    {
    }

    public BitmapImage(System.Drawing.Bitmap bitmap, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, bool flag) : base(bitmap, colorSpace, flag)
    {
        byte[] bytes;
        using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
        {
            bitmap.Save(buffer, System.Drawing.Imaging.ImageFormat.Png);
            // MemoryStream.ToArray still returns the contents after Close, so the bytes read on
            // the next line are intact.
            buffer.Close();
            bytes = buffer.ToArray();
        }
        // The size comes from the base class here, while the stream path takes it straight from
        // the bitmap.
        ImageData data = new ImageData(new System.Drawing.PointF(0.0f, 0.0f), new System.Drawing.SizeF(this.GetWidth(), this.GetHeight()), bytes);
        this.imageData = data;
    }

    public static System.Drawing.Bitmap LoadBitmap(System.IO.Stream stream)
    {
        return new System.Drawing.Bitmap(stream);
    }

    public override object Data
    {
        get { return imageData; }
    }
}
