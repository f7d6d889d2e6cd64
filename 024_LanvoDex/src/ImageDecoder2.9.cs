/*
 * Estimates a bitmap's memory cost from its pixel format, derives a uniform scale factor that
 * keeps a resized image within a fixed byte budget, and pulls an image stream out of a PDF
 * dictionary. The stream is inflated when a name entry matches a given value. GetBytesPerPixel
 * yields the kind of figure ComputeThumbnailScale takes as input.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal partial class ImageDecoder2
{
    /// <summary>
    /// Returns bytes, not bits, per pixel, so sub-byte indexed formats give fractions: 1bpp is
    /// 0.125 and 4bpp is 0.5.
    /// </summary>
    internal double GetBytesPerPixel(PixelFormat pixelFormat)
    {
        double num;
        switch (pixelFormat)
        {
            case PixelFormat.Format1bppIndexed:
                num = 0.125;
                break;
            case PixelFormat.Format4bppIndexed:
                num = 0.5;
                break;
            case PixelFormat.Format8bppIndexed:
                num = 1;
                break;
            case PixelFormat.Format16bppRgb555:
            case PixelFormat.Format16bppRgb565:
            case PixelFormat.Format16bppArgb1555:
            case PixelFormat.Format16bppGrayScale:
                num = 2;
                break;
            case PixelFormat.Format24bppRgb:
                num = 3;
                break;
            case PixelFormat.Format48bppRgb:
                num = 6;
                break;
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Canonical:
                num = 4;
                break;
            case PixelFormat.Format64bppPArgb:
            case PixelFormat.Format64bppArgb:
                num = 8;
                break;
            // Any format not listed falls back to 4 bytes, the same as the 32-bit formats.
            default:
                num = 4;
                break;
        }
        return num;
    }

    internal double ComputeThumbnailScale(Image image, double bytesPerPixel)
    {
        // The budget is 1048576 × 50 = 52,428,800 bytes, and the square root of budget over bytes
        // per pixel is the side of a square that fits it, about 3620 at 4 bytes.
        double num = Math.Sqrt(1048576.0 * 50.0 / bytesPerPixel);
        // The smaller ratio keeps both scaled sides within that side, so the pixel count fits:
        // 8000×4000 at 4 bytes gives min(0.4526, 0.905) = 0.4526. Small images yield a factor
        // above 1.
        return Math.Min(num / image.Width, num / image.Height);
    }

    /// <summary>
    /// If the name read is present but does not match, the fresh empty stream is returned.
    /// </summary>
    private MemoryStream CopyImageStream(PdfDictionary dictionary)
    {
        MemoryStream memoryStream = new MemoryStream();
        // The parameter is replaced by the resolved object, so later lookups read it rather than
        // the caller's dictionary.
        dictionary = (dictionary.jrm(PdfNamedAction.b("A", 19)) as PdfReference).alie() as PdfDictionary;
        MemoryStream memoryStream2 = (dictionary as PdfStream).sog();
        string str = string.Empty;
        if (dictionary.jrx(PdfNamedAction.b("A", 19)))
        {
            str = (dictionary.jrm(PdfNamedAction.b("A", 19)) as PdfName).GetEncodedValue().ToString();
        }
        if (str == PdfNamedAction.b("A", 19))
        {
            // Rewinds so inflation reads from the start of the data.
            memoryStream2.Position = 0L;
            memoryStream = new FlateFilter().WrapWithInflate(memoryStream2) as MemoryStream;
        }
        else if (str == string.Empty)
        {
            // With no name entry, the raw stream is returned uninflated.
            memoryStream = memoryStream2;
        }
        return memoryStream;
    }
}
