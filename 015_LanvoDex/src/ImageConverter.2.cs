/*
 * Normalises image bytes to a format the subclass accepts. IsFormat decides acceptance, and
 * EncodeImage re-saves a decoded RasterImage in its own format, as PNG for GIF input, or as JPEG
 * at the configured quality. EnsureFormat handles raw bytes and ConvertBytes handles provider
 * thumbnails, both through EncodeImage. The base IsFormat accepts nothing, so without an override
 * every image is encoded as JPEG.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Base;

internal abstract class ImageConverter
{
    private readonly IWarningSink decoder;
    private readonly WarningSourceCore warnings;

    private readonly int jpegQuality = 95;



    protected ImageConverter(int Default_Thumbnail_Quality, IWarningSink decoder, WarningSourceCore warnings)
    {
        // The constructor argument always replaces the field initializer value.
        this.jpegQuality = Default_Thumbnail_Quality;
        this.decoder = decoder;
        this.warnings = warnings;
    }

    #region Public Methods 
    

    /// <summary>
    /// Returns the same array when its bytes already pass IsFormat; otherwise it decodes and
    /// re-encodes them. Any failure while decoding or encoding yields NameComparer.Default()
    /// instead of an exception.
    /// </summary>
    internal byte[] EnsureFormat(byte[] image)
    {
        if (IsFormat(image))
        {
            return image;
        }

        try
        {
            using (RasterImage img = new RasterImage(image))
            {
                return EncodeImage(img);
            }
        }
        catch
        {
            return NameComparer.Default();
        }
    }

    internal byte[] EncodeImage(RasterImage image)
    {
        MemoryStream output = new MemoryStream();            

        if (IsFormat(image.FileFormat))
        {
            image.Save(output, image.FileFormat);
            return NameComparer.ConvertToByte(output);
        }

        // GIF input becomes PNG only when the subclass accepts PNG. Every other unaccepted format,
        // and GIF when PNG is refused, is written as JPEG.
        if (image.FileFormat == FileFormat.Gif && IsFormat(FileFormat.Png))
        {
            image.Save(output, FileFormat.Png);
        }
        else
        {
            image.SaveJpeg(output, jpegQuality);
            if (image.FileFormat != FileFormat.Undefined)
            {
                FileFormatExtensions.Validate(image.FileFormat);
            }
        }

        return NameComparer.ConvertToByte(output);
    }

    /// <summary>
    /// Replaces the bytes with the provider's thumbnail, re-encoded through EncodeImage, when a
    /// provider exists and CanProvide is true. With no provider, or on any exception, the original
    /// array is returned.
    /// </summary>
    internal byte[] ConvertBytes(byte[] image, IThumbnailProvider thumbnailProvider)
    {
        try
        {
            if (thumbnailProvider != null && thumbnailProvider.CanProvide())
            {
                using (RasterImage img = thumbnailProvider.GetThumbnail(image))
                {
                    image = EncodeImage(img);
                }
            }
        }
        catch (Exception)
        {
        }

        return image;
    }

    internal virtual bool IsFormat(byte[] image)
    {
        FileFormat format = ImageFormatDetector.DetectFormat(image);
        return IsFormat(format);
    }

    internal virtual bool IsFormat(FileFormat imageFormat)
    {
        return false;
    }

    #endregion
}
