internal partial class BitmapImage : spr6034, spr2901
{
    #region Constructors
    
    /// <summary>
    /// Wraps an existing spr2948 unchanged; a null argument throws ArgumentNullException before
    /// imageData is set.
    /// </summary>
    public BitmapImage(spr2948 data)
    {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        imageData = data;
    }
    
    public BitmapImage(System.IO.Stream stream)
    {
        if (stream == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        // The stream is decoded into a Bitmap, re-encoded as BMP bytes, and wrapped with origin
        // (0,0) and the bitmap's pixel width and height as its size.
        System.Drawing.Bitmap a = LoadBitmap(stream);
        byte[] b;
        using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
        {
            a.Save(buffer, System.Drawing.Imaging.ImageFormat.Bmp);
            b = buffer.ToArray();
        }
        spr2948 c = new spr2948(new System.Drawing.PointF(0, 0), new System.Drawing.SizeF(a.Width, a.Height), b);
        imageData = c;
    }
    
    /// <summary>
    /// Passes a null color space and lossless false, so the encoding chosen below depends only on
    /// the bitmap's flags.
    /// </summary>
    public BitmapImage(System.Drawing.Bitmap bitmap): this(bitmap, (LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)null, false)
    {
        
    }
    
    public BitmapImage(System.Drawing.Bitmap bitmap, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, bool lossless): base(bitmap, colorSpace, lossless)
    {
        byte[] a;
        // PNG is used when lossless is requested or the bit with value 2 is set in the bitmap's
        // Flags; every other case is encoded as JPEG.
        if (lossless || (bitmap.Flags & 2) > 0) {
            using (System.IO.MemoryStream b = new System.IO.MemoryStream())
            {
                bitmap.Save(b, System.Drawing.Imaging.ImageFormat.Png);
                a = b.ToArray();
            }
        }
        else {
            using (System.IO.MemoryStream c = new System.IO.MemoryStream())
            {
                bitmap.Save(c, System.Drawing.Imaging.ImageFormat.Jpeg);
                a = c.ToArray();
            }
        }
        
        // The encoded bytes are wrapped at origin (0,0), with the size taken from the two calls on
        // this line rather than from bitmap.
        spr2948 d = new spr2948(new System.Drawing.PointF(0, 0), new System.Drawing.SizeF(__nb7a56873cd771f2c446d369b(), __nc2356069e9d1e79ca9243781()), a);
        imageData = d;
    }
    #endregion
    #region Public Methods
    
    public static System.Drawing.Bitmap LoadBitmap(System.IO.Stream stream)
    {
        return new System.Drawing.Bitmap(stream);
    }
    
    /// <summary>
    /// Returns the spr2948 wrapper built by the constructor, not a System.Drawing image.
    /// </summary>
    public override object GetNativeImage()
    {
        return imageData;
    }
    #endregion
}
