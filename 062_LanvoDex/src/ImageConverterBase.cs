/*
 * Converts image bytes into a format the subclass accepts through IsTargetFormat. EnsureFormat
 * passes data through when it is already acceptable and otherwise decodes and re-encodes it.
 * Encode picks the output format, and ConvertBytes crops by margins before re-encoding.
 */
using System;
using System.IO;
using System.Drawing.Imaging;
using LanvoDex.CompressedStreamFactory;
using LanvoDex.General.Paper.Base;
using LanvoDex.Graphics.Compression;
using LanvoDex.Exporting.XPS.Converter;

internal abstract class ImageConverterBase
{    
    private readonly IWarningCallback warningCallback;
    private readonly LanvoDex.General.Paper.Base.WarningSourceCore warningSource;

    private readonly int jpegQuality = 95;

    protected ImageConverterBase(int jpegQuality,
        IWarningCallback warningCallback,
        LanvoDex.General.Paper.Base.WarningSourceCore warningSource)
    {
        this.jpegQuality = jpegQuality;
        this.warningCallback = warningCallback;
        this.warningSource = warningSource;
    }

    /// <summary>
    /// Any failure while decoding or encoding returns the bytes from CommonUtils.GetResourceBytes
    /// instead of throwing.
    /// </summary>
    internal byte[] EnsureFormat(byte[] data)
    {
        if (this.IsTargetFormat(data))
        {
            return data;
        }
        try
        {
            using (RasterImage image = new RasterImage(data))
            {
                return this.Encode(image);
            }
        }
        catch
        {
            return CommonUtils.GetResourceBytes();
        }
    }

    /// <summary>
    /// The source format is kept when it is accepted. A GIF becomes PNG when PNG is accepted, and
    /// everything else is saved as JPEG at the configured quality.
    /// </summary>
    internal byte[] Encode(RasterImage image)
    {
        MemoryStream GetImageData = new MemoryStream();
        if (this.IsTargetFormat(image.SourceFormat()))
        {
            image.SaveToStream(GetImageData, image.SourceFormat());
        }
        else if (image.SourceFormat() == FileFormat.Gif && this.IsTargetFormat(FileFormat.Png))
        {
            image.SaveToStream(GetImageData, FileFormat.Png);
        }
        else
        {
            image.SaveAsJpeg(GetImageData, this.jpegQuality);
            if (image.SourceFormat() != FileFormat.Unknown)
            {
                FileFormatRegistry.GetMimeType(image.SourceFormat());
            }
        }
        return CommonUtils.ReadAllStreamBytes(GetImageData);
    }

    /// <summary>
    /// Cropping runs only for non-null, positive margins. On any exception, the input bytes are
    /// returned unchanged because the assignment never happens.
    /// </summary>
    internal byte[] ConvertBytes(byte[] data, CropMargins margins)
    {
        try
        {
            if (margins != null && margins.IsPositive())
            {
                using (RasterImage img = margins.CropImage(data))
                {
                    data = this.Encode(img);
                }
            }
        }
        catch (Exception)
        {
        }

        return data;
    }
    internal virtual bool IsTargetFormat(byte[] data)
    {
        FileFormat format = ImageLoader.DetectFormat(data);
        return this.IsTargetFormat(format);
    }

    /// <summary>
    /// The base accepts no format, so without an override every image ends up JPEG-encoded.
    /// </summary>
    internal virtual bool IsTargetFormat(FileFormat format)
    {
        return false;
    }
}
