/*
 * Saves System.Drawing images through the GDI+ encoders, either as JPEG with a quality setting or
 * as TIFF with one of the Compression2 modes. A multi-page TIFF takes three steps in order.
 * SaveTiff, called with addFrame true, writes the first page and returns a TiffSaveContext holding
 * that image, the compression and the encoder parameters. AppendTiffFrame then adds each further
 * page, and FlushTiffFile ends the file. Before a TIFF save, images are converted to 1bpp when the
 * compression needs it.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

internal class ImageEncoding
{
    #region Static Members

    /// <summary>
    /// Maps each Compression2 value to its GDI+ EncoderValue; it is filled once by the static
    /// constructor and read only by GetEncoderValue.
    /// </summary>
    private static readonly Hashtable compressionValues;

    static ImageEncoding()
    {
        compressionValues = new Hashtable();
        compressionValues.Add(Compression2.Uncompressed, EncoderValue.CompressionNone);
        compressionValues.Add(Compression2.RLE, EncoderValue.CompressionRle);
        compressionValues.Add(Compression2.LZW, EncoderValue.CompressionLZW);
        compressionValues.Add(Compression2.CCITT3, EncoderValue.CompressionCCITT3);
        compressionValues.Add(Compression2.CCITT4, EncoderValue.CompressionCCITT4);
    }
    #endregion

    #region Private Constructor

    private ImageEncoding()
    {
    }
    #endregion

    #region Public Static Methods

    public static void SaveJpeg(Image image, Stream stream, int quality)
    {
        ImageCodecInfo encoder = GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);
        EncoderParameters encoderParameters = new EncoderParameters(1);
        encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
        image.Save(stream, encoder, encoderParameters);
    }
    public static TiffSaveContext SaveTiff(Image image, Stream stream, Compression2 compression, bool addFrame)
    {
        // Conversion happens only when the compression needs a 1bpp image and the image is not one
        // already, so a 1bpp image is saved as it is.
        if (image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format1bppIndexed && RequiresBilevel(compression))
            image = ToBilevelBitmap((Bitmap)image);
        EncoderParameters encoderParameters = GetEncoderParameters(compression, addFrame);
        ImageCodecInfo encoder = GetEncoder(System.Drawing.Imaging.ImageFormat.Tiff);
        image.Save(stream, encoder, encoderParameters);
        TiffSaveContext result = new TiffSaveContext();
        result.idu(image);
        result.idu(compression);
        result.idu(encoderParameters);
        return result;
    }
    public static void AppendTiffFrame(Image image, TiffSaveContext context)
    {
        if (image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format1bppIndexed && RequiresBilevel(context.idu()))
            image = ToBilevelBitmap((Bitmap)image);
        // Keeps the encoder of the first parameter, which is Encoder.SaveFlag only when SaveTiff
        // got addFrame true. It swaps in a new save flag value, then adds the page to the first
        // image.
        context.idv().Param[0] = new EncoderParameter(context.idv().Param[0].Encoder, 23L);
        context.idt().SaveAdd(image, context.idv());
    }
    public static void FlushTiffFile(TiffSaveContext context)
    {
        // Same swap as in AppendTiffFrame but with a different flag value, and SaveAdd is called
        // with the parameters alone, without a new image.
        context.idv().Param[0] = new EncoderParameter(context.idv().Param[0].Encoder, 20L);
        context.idt().SaveAdd(context.idv());
    }
    #endregion

    #region Private Static Methods

    private static Bitmap ToArgbBitmap(Bitmap source)
    {
        Bitmap bitmap = new Bitmap(source.Width, source.Height);
        // Copying the resolution makes DrawImage at a point draw the source at its pixel size
        // instead of rescaling for differing DPI. The new Bitmap is 32bpp ARGB by default.
        bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);

        // drawing onto a new bitmap brings the image to 32bpp ARGB
        Graphics g = Graphics.FromImage(bitmap);
        g.DrawImage(source, new Point(0, 0));

        return bitmap;
    }
    private static Bitmap ToBilevelBitmap(Bitmap source)
    {
        if (source.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            source = ToArgbBitmap(source);

        BitmapData sourceData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height),
            ImageLockMode.ReadOnly, source.PixelFormat);
        Bitmap result = new Bitmap(sourceData.Width, source.Height,
            System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
        result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        BitmapData resultData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height),
            ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);

        int bitIndex = 0;
        // Padding at the end of each output row, because the 1bpp stride is rounded up: for width
        // 10 the pixels fill (10+7)/8 = 2 bytes, and a stride of 4 leaves 2 padding bytes.
        int dummyBytes = resultData.Stride - (resultData.Width + 7) / 8;

        int length = sourceData.Stride * sourceData.Height;
        byte[] inData = new byte[length];
        Marshal.Copy(sourceData.Scan0, inData, 0, length);

        source.UnlockBits(sourceData);

        length = resultData.Stride * resultData.Height;
        byte[] outData = new byte[length];
        // The output buffer is first read from the locked bitmap, so padding bytes keep their
        // existing contents when the buffer is copied back.
        Marshal.Copy(resultData.Scan0, outData, 0, length);

        int inPos = 0, outPos = 0;

        for (int y = 0; y < source.Height; ++y)
        {
            byte outByte = 0;

            for (int x = 0; x < source.Width; ++x)
            {
                // Pixels are read as four bytes in blue, green, red, alpha order, with no row
                // padding skipped; this holds because a 32bpp row is always a multiple of four
                // bytes.
                byte blue = inData[inPos++];
                byte green = inData[inPos++];
                byte red = inData[inPos++];
                byte alpha = inData[inPos++];

                Color color = Color.FromArgb(alpha, red, green, blue);

                // A pixel brighter than one half sets its bit. Bits fill from the most significant
                // end, so the first pixel of each byte lands in 0x80.
                if (color.GetBrightness() > 0.5)
                    outByte |= (byte)(0x80 >> bitIndex);

                if (++bitIndex == 8)
                {
                    outData[outPos++] = outByte;
                    bitIndex = 0;
                    outByte = 0;
                }
            }

            // write the unfinished byte at the end of the row
            if (bitIndex != 0)
            {
                outData[outPos++] = outByte;
                bitIndex = 0;
            }

            // now skip the padding, if required
            if (y < source.Height - 1)
                outPos += dummyBytes;
        }

        Marshal.Copy(outData, 0, resultData.Scan0, length);

        result.UnlockBits(resultData);

        return result;
    }
    private static EncoderParameters GetEncoderParameters(Compression2 compression, bool addFrame)
    {
        EncoderParameter compressionParameter = new EncoderParameter(Encoder.Compression,
            (long)(int)GetEncoderValue(compression));

        if (addFrame)
        {
            EncoderParameters frameParameters = new EncoderParameters(2);
            frameParameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, 18L);
            frameParameters.Param[1] = compressionParameter;
            return frameParameters;
        }
        // The parameterless EncoderParameters holds one slot, which here carries the compression
        // alone.
        EncoderParameters parameters = new EncoderParameters();
        parameters.Param[0] = compressionParameter;
        return parameters;
    }
    private static EncoderValue GetEncoderValue(Compression2 compression)
    {
        // An unmapped value gives null from the Hashtable, and unboxing null to EncoderValue
        // throws NullReferenceException.
        return (EncoderValue)compressionValues[compression];
    }
    private static ImageCodecInfo GetEncoder(System.Drawing.Imaging.ImageFormat format)
    {
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        for (int index = 0; index < encoders.Length; ++index)
        {
            // Linear search of the installed encoders by format GUID; if none matches, an
            // ArgumentException is thrown.
            if (encoders[index].FormatID == format.Guid)
                return encoders[index];
        }

        throw new ArgumentException("The given image format '" + format +
                                    "' is not supported");
    }
    private static bool RequiresBilevel(Compression2 compression)
    {
        switch (compression)
        {
            case Compression2.RLE:
            case Compression2.CCITT3:
            case Compression2.CCITT4:
                return true;
            default:
                return false;
        }
    }
    #endregion
}
