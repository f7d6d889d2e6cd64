using System;
using System.Text;
using System.IO;

internal abstract class ImageEncoderBase
{
    #region Private fields

    private readonly ConversionContext _decoder;
    private readonly LanvoDex.General.Paper.Base.WarningSourceCore _warningSource;
    private readonly int _jpegQuality = 95;

    #endregion

    #region Constructors

    protected ImageEncoderBase(int jpegQuality, ConversionContext decoder, LanvoDex.General.Paper.Base.WarningSourceCore warningSource)
    {
        _jpegQuality = jpegQuality;
        _decoder = decoder;
        _warningSource = warningSource;
    }

    #endregion

    /// <summary>
    /// Converts image data to a form that can be embedded in the PDF structure.
    /// </summary>
    /// <param name="imageBytes">Array of raw bytes in the image</param>
    /// <returns>PDF embeddable raw bytes</returns>
    internal byte[] ConvertImage(byte[] imageBytes)
    {
        // Accepted data is returned as the same array, without decoding it.
        if (IsSupportedFormat(imageBytes))
        {
            return imageBytes;
        }

        // The format is not accepted as it is, so the image is re-encoded.
        try
        {
            //First load image from bytearray
            using (ImageStream img = new ImageStream(imageBytes))
            {
                return EncodeStream(img);
            }
        }
        catch
        {
            // Any failure while loading or encoding yields the default image instead of an
            // exception.
            return ImageFallback.GetDefault();
        }
    }

    /// <summary>
    /// Encodes an image to a form that can be embedded in the PDF structure.
    /// </summary>
    /// <param name="imag"></param>
    /// <returns></returns>
    internal byte[] EncodeStream(ImageStream imag)
    {
        MemoryStream ms = new MemoryStream();
        // Checks run in this order: keep an accepted format, turn GIF into PNG only when PNG is
        // accepted, otherwise use JPEG.
        if (IsSupportedFormat(imag.GetRawFormat()))
        {
            imag.Save(ms, imag.GetRawFormat());
        }
        else if (imag.GetRawFormat() == LanvoDex.General.Paper.Base.FileFormat.Gif
            && IsSupportedFormat(LanvoDex.General.Paper.Base.FileFormat.Png))
        {
            imag.Save(ms, LanvoDex.General.Paper.Base.FileFormat.Png);
        }
        else
        {
            imag.Save(ms, _jpegQuality);
            // Unknown formats are still encoded but are not reported to the registry.
            if (imag.GetRawFormat() != LanvoDex.General.Paper.Base.FileFormat.Unknown)
            {
                FormatRegistry.NotifyConversion(imag.GetRawFormat());
            }
        }
        return ImageFallback.GetBytes(ms);
    }

    /// <summary>
    /// Re-encodes image bytes through the given transform when it is monochrome.
    /// </summary>
    /// <param name="imageBytes"></param>
    /// <param name="transform"></param>
    /// <returns></returns>
    internal byte[] ApplyTransform(byte[] imageBytes, ImageTransform transform)
    {
        try
        {
            // A null or non-monochrome transform leaves the bytes untouched, and any failure also
            // returns the input bytes.
            if (transform != null && transform.IsMonochrome())
            {
                using (ImageStream image = transform.CreateImage(imageBytes))
                {
                    imageBytes = EncodeStream(image);
                }
            }
        }
        catch (Exception)
        {
        }
        return imageBytes;
    }

    internal virtual bool IsSupportedFormat(byte[] imageBytes)
    {
        LanvoDex.General.Paper.Base.FileFormat format = BitmapFactory.DetectFormat(imageBytes); // determine the image format
        return IsSupportedFormat(format);
    }

    /// <summary>
    /// The base accepts no format, so without an override every image is re-encoded, and always as
    /// JPEG, because the PNG path also needs PNG to be accepted.
    /// </summary>
    internal virtual bool IsSupportedFormat(LanvoDex.General.Paper.Base.FileFormat format) { return false; }

}
