/// <summary>
/// Holds a raster image as an ImageData record with its origin at 0,0, a size and encoded bytes,
/// and hands that record out through GetContent. Each constructor fills the tdx field in one of
/// three ways: directly from an ImageData, by decoding a stream, or by re-encoding a
/// System.Drawing.Bitmap as PNG or JPEG.
/// </summary>
internal class BitmapImage : ImageBase2, IImageSource
{
    public BitmapImage(ImageData A_0) {
        int dash = 18;
        // A null ImageData is rejected here, so this constructor never leaves tdx null.
        if (A_0 == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", dash));
        }
        tdx = A_0;
    }
    public BitmapImage(System.IO.Stream A_0) {
        int dash = 12;
        if (A_0 == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", dash));
        }
        System.Drawing.Bitmap bitmap = BitmapImage.DecodeBitmap(A_0);
        bitmap.Save(A_0, System.Drawing.Imaging.ImageFormat.Bmp);
        byte[] array = new byte[A_0.Length];
        A_0.Read(array, 0, array.Length);
        ImageData imageData = new ImageData(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)bitmap.Width, (float)bitmap.Height), array);
        tdx = imageData;
    }
    public BitmapImage(System.Drawing.Bitmap A_0) : this(A_0, null, false) {}
    public BitmapImage(System.Drawing.Bitmap A_0, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace A_1, bool A_2)
        : base(A_0, A_1, A_2)
    {
        byte[] array;
        // Bitmaps with the HasAlpha flag are encoded as PNG, which keeps transparency; all others
        // go to JPEG, which has no alpha channel.
        if ((A_0.Flags & (int)System.Drawing.Imaging.ImageFlags.HasAlpha) > 0)
        {
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                A_0.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                // MemoryStream.ToArray still returns the contents after Close, so closing the
                // stream before copying its bytes loses nothing.
                memoryStream.Close();
                array = memoryStream.ToArray();
            }
        }
        else
        {
            using (System.IO.MemoryStream memoryStream2 = new System.IO.MemoryStream())
            {
                A_0.Save(memoryStream2, System.Drawing.Imaging.ImageFormat.Jpeg);
                memoryStream2.Close();
                array = memoryStream2.ToArray();
            }
        }
        // The size comes from two base-class accessors rather than from the bitmap passed in.
        ImageData imageData = new ImageData(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)__n76a50887d8f1c2e930175542(), (float)__n9f14025af0065b30e47e23eb()), array);
        tdx = imageData;
    }
    public static System.Drawing.Bitmap DecodeBitmap(System.IO.Stream A_0) {
        return new System.Drawing.Bitmap(A_0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override object GetContent()
    {
        return tdx;
    }
}
