/// <summary>
/// Writes bitmaps into a TIFF stream through the GDI+ TIFF encoder, using a chosen compression and
/// optionally several pages. Save converts the first bitmap if the compression needs it, builds the
/// encoder parameters and writes the page, keeping the image, compression and parameters in fields.
/// AppendPage and Flush then reuse those fields with a new value in the first parameter, so the
/// expected order is Save, any AppendPage calls, then Flush. Dispose frees the prepared image only
/// when it is a converted copy rather than the caller's bitmap.
/// </summary>
internal class TiffPageWriter : System.IDisposable
{
    public void Dispose()
    {
        // The caller's bitmap is left to the caller; only a copy made by PrepareBitmap is disposed
        // here.
        if (ownsImage && image != null)
        {
            image.Dispose();
            image = null;
        }

        System.GC.SuppressFinalize(this);
    }

    public void Save(
        System.Drawing.Bitmap bitmap,
        System.IO.Stream stream,
        LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore compressionType,
        bool multiPage)
    {
        compression = compressionType;
        image = PrepareBitmap(bitmap, compressionType);
        var encoder = ImageCodecs.FindEncoder(System.Drawing.Imaging.ImageFormat.Tiff);
        encoderParameters = CreateEncoderParameters(compressionType, multiPage);

        image.Save(stream, encoder, encoderParameters);

        // Set after the write. A reference comparison tells whether PrepareBitmap returned a new
        // bitmap.
        ownsImage = !(image == bitmap);
    }

    /// <summary>
    /// Depends on Save having run, because it uses the stored image, compression and parameters.
    /// Param[0] is the SaveFlag parameter only when Save was given multiPage true.
    /// </summary>
    public void AppendPage(sprḿ page)
    {
        var bitmap = PrepareBitmap(page.GetBitmap(), compression);
        encoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(encoderParameters.Param[0].Encoder, 23L);
        image.SaveAdd(bitmap, encoderParameters);
    }

    public void Flush()
    {
        // Writes the closing flag value through SaveAdd without an image.
        encoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(encoderParameters.Param[0].Encoder, 20L);
        image.SaveAdd(encoderParameters);
    }

    private static System.Drawing.Bitmap PrepareBitmap(
        System.Drawing.Bitmap bitmap,
        LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore compressionType)
    {
        // For the two CCITT types, the bitmap passes through on Windows Vista or later or when it
        // is already 1 bit per pixel; otherwise a bilevel copy is made. Every other compression
        // passes the bitmap through unchanged.
        switch (compressionType)
        {
            case LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore.Ccitt4:
            case LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore.Ccitt3:
                if (SystemHelper.IsWindowsVistaOrLater())
                {
                    break;
                }

                if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format1bppIndexed)
                {
                    break;
                }

                return new BilevelConverter().ToBilevelBitmap(bitmap);
        }

        return bitmap;
    }

    private static System.Drawing.Imaging.EncoderParameters CreateEncoderParameters(
        LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore compressionType,
        bool multiPage)
    {
        System.Drawing.Imaging.EncoderParameter compressionParameter;

        compressionParameter = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (int)GetEncoderValue(compressionType));

        // Multi-page output puts SaveFlag in slot 0 and compression in slot 1, which is the order
        // AppendPage and Flush rely on when they replace Param[0].
        if (multiPage)
        {
            var multiFrameParameters = new System.Drawing.Imaging.EncoderParameters(2);
            multiFrameParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, 18L);
            multiFrameParameters.Param[1] = compressionParameter;

            return multiFrameParameters;
        }

        System.Drawing.Imaging.EncoderParameters singleFrameParameters;

        // The parameterless EncoderParameters holds a single slot, which takes the compression
        // parameter.
        singleFrameParameters = new System.Drawing.Imaging.EncoderParameters();

        singleFrameParameters.Param[0] = compressionParameter;
        return singleFrameParameters;
    }

    private static System.Drawing.Imaging.EncoderValue GetEncoderValue(
        LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore compressionType)
    {
        // A compression type missing from the map yields null from the Hashtable, and the unboxing
        // cast then throws.
        return (System.Drawing.Imaging.EncoderValue)CompressionMap[compressionType];
    }

    public TiffPageWriter()
    {
    }

    private static readonly System.Collections.Hashtable CompressionMap;

    private LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore compression;
    private System.Drawing.Imaging.EncoderParameters encoderParameters;
    private System.Drawing.Image image;
    private bool ownsImage;

    /// <summary>
    /// Maps each of the five listed compression types to its GDI+ EncoderValue once, when the type
    /// is first used.
    /// </summary>
    static TiffPageWriter()
    {
        CompressionMap = new System.Collections.Hashtable();

        CompressionMap.Add(
            LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore.None,
            System.Drawing.Imaging.EncoderValue.CompressionNone);

        CompressionMap.Add(
            LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore.Rle,
            System.Drawing.Imaging.EncoderValue.CompressionRle);

        CompressionMap.Add(
            LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore.Lzw,
            System.Drawing.Imaging.EncoderValue.CompressionLZW);

        CompressionMap.Add(
            LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore.Ccitt3,
            System.Drawing.Imaging.EncoderValue.CompressionCCITT3);

        CompressionMap.Add(
            LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore.Ccitt4,
            System.Drawing.Imaging.EncoderValue.CompressionCCITT4);
    }
}
