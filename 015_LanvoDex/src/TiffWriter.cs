/*
 * Writes one or more bitmaps to a TIFF stream through GDI+ encoders. Save must come first: it
 * stores the compression, the encoder parameters and the output image that AddFrame and Flush
 * reuse, and when multiFrame is true AddFrame appends pages and Flush closes the file. For CCITT
 * compression where EnvironmentHelper.IsModernWindows is false, bitmaps are first converted to
 * 1bpp, and only such converted images are disposed here.
 */
using System;
using System.Collections;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Drawing.Images;

internal class TiffWriter : IDisposable
{
    /// <summary>
    /// Maps each TiffCompressionCore value to its GDI+ encoder value; a value missing here makes
    /// GetEncoderValue unbox null and throw NullReferenceException.
    /// </summary>
    static readonly Hashtable compressionValues;
    static TiffWriter()
    {
        compressionValues = new Hashtable();
        compressionValues.Add(TiffCompressionCore.None, EncoderValue.CompressionNone);
        compressionValues.Add(TiffCompressionCore.Rle, EncoderValue.CompressionRle);
        compressionValues.Add(TiffCompressionCore.Lzw, EncoderValue.CompressionLZW);
        compressionValues.Add(TiffCompressionCore.Ccitt3, EncoderValue.CompressionCCITT3);
        compressionValues.Add(TiffCompressionCore.Ccitt4, EncoderValue.CompressionCCITT4);
    }

    TiffCompressionCore frameCompression;
    EncoderParameters saveParameters;
    System.Drawing.Image outputImage;
    bool ownsOutputImage;

    public void Dispose()
    {
        if (ownsOutputImage)
        {
            if (outputImage != null)
            {
                outputImage.Dispose();
                outputImage = null;
            }
        }

        GC.SuppressFinalize(this);
    }

    public void Save(System.Drawing.Bitmap image, System.IO.Stream outStream, TiffCompressionCore compression, bool multiFrame)
    {
        frameCompression = compression;

        outputImage = ApplyBitmapCompression(image, compression);

        // The writer owns the image only when conversion made a new one, so Dispose never disposes
        // the caller's bitmap.
        ownsOutputImage = (outputImage != image);

        ImageCodecInfo info = CodecFinder.FindEncoder(ImageFormat.Tiff);

        saveParameters = GetSaveParamters(compression, multiFrame);
        outputImage.Save(outStream, info, saveParameters);
    }

    public void AddFrame(ImageWrapper image)
    {
        System.Drawing.Bitmap source = image.GetBitmap();
        System.Drawing.Bitmap frame = ApplyBitmapCompression(source, frameCompression);
        try
        {
            // Param[0] holds the SaveFlag when Save ran with multiFrame true; it is switched to
            // FrameDimensionPage for each added page.
            saveParameters.Param[0] = new EncoderParameter(saveParameters.Param[0].Encoder, (long)EncoderValue.FrameDimensionPage);
            outputImage.SaveAdd(frame, saveParameters);
        }
        finally
        {
            if (frame != source)
            {
                frame.Dispose();
            }
        }
    }

    public void Flush()
    {
        // Re-sets the same slot to Flush, so Save and any pages must already be written.
        saveParameters.Param[0] = new EncoderParameter(saveParameters.Param[0].Encoder, (long)EncoderValue.Flush);
        outputImage.SaveAdd(saveParameters);
    }

    static System.Drawing.Bitmap ApplyBitmapCompression(System.Drawing.Bitmap bitmap, TiffCompressionCore compression)
    {
        switch (compression)
        {
        case TiffCompressionCore.Ccitt3:
        case TiffCompressionCore.Ccitt4:
            // Conversion happens only for CCITT and only when EnvironmentHelper.IsModernWindows
            // reports false; other cases return the same bitmap.
            if (!EnvironmentHelper.IsModernWindows())
            {
                if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format1bppIndexed)
                {
                    bitmap = new MonochromeConverter().ToMonochrome(bitmap);
                }
            }
            break;
        }

        return bitmap;
    }
    static EncoderParameters GetSaveParamters(TiffCompressionCore compression, bool multiFrame)
    {
        EncoderParameter compressionParameter = new EncoderParameter(Encoder.Compression, (long)(int)GetEncoderValue(compression));

        if (multiFrame)
        {
            var parameters = new EncoderParameters(2);
            parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
            parameters.Param[1] = compressionParameter;

            return parameters;
        }

        // A default EncoderParameters has one slot, which holds only compression.
        var singlePageParameters = new EncoderParameters();
        singlePageParameters.Param[0] = compressionParameter;
        return singlePageParameters;
    }
    static EncoderValue GetEncoderValue(TiffCompressionCore compression)
    {
        return (System.Drawing.Imaging.EncoderValue)compressionValues[compression];
    }
}
