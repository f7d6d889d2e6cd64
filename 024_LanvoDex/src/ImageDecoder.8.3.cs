/*
 * Helpers for turning PDF image objects into images. They read an integer entry from arlz,
 * estimate bytes per pixel for a PixelFormat, and compute a scale that keeps an image's pixel data
 * within a fixed byte count. They also fetch an image's data stream and decode it according to its
 * filter.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class ImageDecoder
{
    private int GetIntegerValue()
    {
        int stringKey = 1;
        int result = 0;
        // Yields 0 when arlz is null or lacks the key.
        if (arlz != null && arlz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
        {
            result = (arlz.GetItem(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) as PdfNumber).IntValue;
        }
        return result;
    }

    /// <summary>
    /// Indexed formats below one byte give fractions, and any format not listed falls back to 4, as
    /// the 32-bit formats do.
    /// </summary>
    internal double GetBytesPerPixel(PixelFormat format)
    {
        switch (format)
        {
            case PixelFormat.Format1bppIndexed:
                return 0.125;
            case PixelFormat.Format4bppIndexed:
                return 0.5;
            case PixelFormat.Format8bppIndexed:
                return 1d;
            case PixelFormat.Format16bppGrayScale:
            case PixelFormat.Format16bppArgb1555:
            case PixelFormat.Format16bppRgb555:
            case PixelFormat.Format16bppRgb565:
                return 2d;
            case PixelFormat.Format24bppRgb:
                return 3d;
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Canonical:
                return 4d;
            case PixelFormat.Format48bppRgb:
                return 6d;
            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
                return 8d;
            default:
                return 4d;
        }
    }

    internal double GetScaleToFit(Image image, double bytesPerPixel)
    {
        // side is chosen so that side * side * bytesPerPixel equals 5.24288e+7; e.g. bytesPerPixel
        // 4 gives side ≈ 3620.
        double side = Math.Sqrt(5.24288e+7 / bytesPerPixel);
        // The smaller ratio keeps both dimensions within side: a 7240×2000 image gives min(0.5,
        // 1.81) = 0.5, and a small image gets a factor above 1, which is not clamped.
        return Math.Min(side / image.Width, side / image.Height);
    }

    private MemoryStream GetImageStream(PdfDictionary dictionary)
    {
        int stringKey = 13;
        MemoryStream result = new MemoryStream();
        // The entry is a reference, and the dictionary is replaced by the object it resolves to,
        // which must also be an ImageObject for the next line.
        dictionary = (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) as PdfReference).GetObject() as PdfDictionary;
        MemoryStream data = (dictionary as ImageObject).GetStream();
        string filter = string.Empty;
        if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
        {
            filter = (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) as PdfName).GetValue().ToString();
        }
        // A matching filter is decoded by ImageDecoder2 after rewinding the data. With no filter
        // the raw data is returned, and any other filter returns the empty stream created above.
        if (filter == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            data.Position = 0L;
            ImageDecoder2 decoder = new ImageDecoder2();
            result = decoder.Decode(data) as MemoryStream;
        }
        else if (filter == string.Empty)
        {
            result = data;
        }
        return result;
    }
}
