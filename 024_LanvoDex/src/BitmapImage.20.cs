internal partial class BitmapImage : spr5979, spr2874
{
    /// <summary>
    /// Wraps an existing spr2922 as is, and GetImageSource later returns this same object.
    /// </summary>
    public BitmapImage(spr2922 source)
    {
        int num = 12;
        if (source == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
        this.umv = source;
    }

    public BitmapImage(System.IO.Stream stream)
    {
        int num1 = 4;
        if (stream == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num1));
        // Decodes the stream through GDI+ and re-encodes the pixels as BMP, so the stored bytes
        // are BMP whatever format the stream held.
        System.Drawing.Bitmap bitmap = BitmapImage.LoadBitmap(stream);
        byte[] buffer;
        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
        {
            bitmap.Save((System.IO.Stream)memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
            buffer = memoryStream.ToArray();
        }
        // The image data sits at origin (0,0) and takes the bitmap's pixel width and height as its
        // size.
        spr2922 imageData = new spr2922(new System.Drawing.PointF(0.0f, 0.0f), new System.Drawing.SizeF((float)bitmap.Width, (float)bitmap.Height), buffer);
        this.umv = (object)imageData;
    }

    /// <summary>
    /// Chains with no colour space and lossless off, so a bitmap without the alpha flag ends up
    /// JPEG-encoded.
    /// </summary>
    public BitmapImage(System.Drawing.Bitmap bitmap)
      : this(bitmap, (LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)null, false)
    {
    }

    public BitmapImage(System.Drawing.Bitmap bitmap, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, bool lossless)
      : base(bitmap, colorSpace, lossless)
    {
        byte[] data;
        // Flag value 2 is ImageFlags.HasAlpha. JPEG cannot hold transparency, so bitmaps with
        // alpha are saved as PNG even when lossless is false.
        if (lossless || (bitmap.Flags & 2) > 0)
        {
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                bitmap.Save((System.IO.Stream)memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                data = memoryStream.ToArray();
            }
        }
        else
        {
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                bitmap.Save((System.IO.Stream)memoryStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                data = memoryStream.ToArray();
            }
        }
        // The size comes from inherited accessors set up by the base constructor, not from
        // bitmap.Width and bitmap.Height.
        spr2922 imageData = new spr2922(new System.Drawing.PointF(0.0f, 0.0f), new System.Drawing.SizeF((float)this.__n76a50887d8f1c2e930175542(), (float)this.__n9f14025af0065b30e47e23eb()), data);
        this.umv = (object)imageData;
    }

    /// <summary>
    /// GDI+ needs the source stream to stay open while the returned Bitmap is in use; the stream
    /// constructor re-encodes it at once.
    /// </summary>
    public static System.Drawing.Bitmap LoadBitmap(System.IO.Stream stream)
    {
        return new System.Drawing.Bitmap(stream);
    }

    public override object GetImageSource()
    {
        return this.umv;
    }
}
