/*
 * Sizes images and reads PDF image data: one method maps a pixel format to bytes per pixel,
 * another turns that into a scale factor that keeps width times height within a fixed byte budget,
 * and a third loads a referenced stream object, inflating it when its filter name matches.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal partial class ImageDecoder
{
    internal double GetBytesPerPixel(PixelFormat format)
    {
        switch (format)
        {
            case PixelFormat.Format1bppIndexed:
                // Indexed formats below 8 bits give fractional byte counts.
                return 0.125;
            case PixelFormat.Format4bppIndexed:
                return 0.5;
            case PixelFormat.Format8bppIndexed:
                return 1.0;
            case PixelFormat.Format16bppRgb555:
            case PixelFormat.Format16bppRgb565:
            case PixelFormat.Format16bppArgb1555:
            case PixelFormat.Format16bppGrayScale:
                return 2.0;
            case PixelFormat.Format24bppRgb:
                return 3.0;
            case PixelFormat.Format48bppRgb:
                return 6.0;
            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
                return 8.0;
            default:
                // Any format not listed, including the 32-bit ones, counts as 4 bytes.
                return 4.0;
        }
    }

    internal double GetScaleForMaxPixels(Image image, double bytesPerPixel)
    {
        // With 4 bytes per pixel the side is about 3620, so a 7240 by 3620 image gets min(0.5,
        // 1.0) = 0.5.
        double side = Math.Sqrt(52428800.0 / bytesPerPixel);
        return Math.Min(side / image.Width, side / image.Height);
    }

    private MemoryStream ReadEmbeddedStream(PdfDictionary dictionary)
    {
        int num = 17;
        MemoryStream result = new MemoryStream();
        // The entry must be a reference that resolves to a stream dictionary, which replaces the
        // argument.
        dictionary = (dictionary.GetEntry(PdfNamedAction.b("", num)) as PdfReference).aivy() as PdfDictionary;
        MemoryStream data = ((object)dictionary as PdfStream).sjz();
        string filter = string.Empty;
        if (dictionary.ContainsName(PdfNamedAction.b("", num)))
        {
            filter = (dictionary.GetEntry(PdfNamedAction.b("", num)) as PdfName).acay().ToString();
        }
        if (filter == PdfNamedAction.b("", num))
        {
            // Rewinds so the decoder reads from the first byte.
            data.Position = 0L;
            FlateDecoder decoder = new FlateDecoder();
            result = decoder.acbe(data) as MemoryStream;
        }
        else if (filter == string.Empty)
        {
            result = data;
        }
        // Any other filter leaves the empty stream created at the start.
        return result;
    }
}
