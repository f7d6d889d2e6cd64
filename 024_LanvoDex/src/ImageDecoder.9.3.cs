/*
 * Sizes decoded images against a fixed byte budget and pulls image bytes out of a PDF image
 * dictionary. A pixel format is mapped to bytes per pixel, and that figure feeds the fit
 * calculation that shrinks an image to the budget. The PDF helper follows the image's mask
 * reference, then either decodes the stream or passes it through.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class ImageDecoder
{
    /// <summary>
    /// Returns bytes per pixel, with fractions for packed formats: 1bpp gives 0.125 and 4bpp gives
    /// 0.5.
    /// </summary>
    internal double ScaleFactorForPixelFormat(PixelFormat pixelFormat)
    {
        switch (pixelFormat)
        {
            case PixelFormat.Format1bppIndexed:
                return 0.125;

            case PixelFormat.Format4bppIndexed:
                return 0.5;

            case PixelFormat.Format8bppIndexed:
                return 1;

            case PixelFormat.Format16bppArgb1555:
            case PixelFormat.Format16bppGrayScale:
            case PixelFormat.Format16bppRgb555:
            case PixelFormat.Format16bppRgb565:
                return 2;

            case PixelFormat.Format24bppRgb:
                return 3;

            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Canonical:
                return 4;

            case PixelFormat.Format48bppRgb:
                return 6;

            case PixelFormat.Format64bppPArgb:
            case PixelFormat.Format64bppArgb:
                return 8;
        }
        // Formats not listed above are costed at 4 bytes per pixel.
        return 4;
    }

    internal double FitScaleFactor(Image image, double bytesPerPixel)
    {
        // This is the side of a square whose pixels fit into 52428800 bytes. At 4 bytes per pixel
        // it is about 3620.4, so a 7240x3620 image gets min(0.5, 1.0) = 0.5. Taking the smaller
        // ratio keeps both scaled sides within it, and a result above 1 means the image already
        // fits.
        double sqrt = Math.Sqrt(52428800.0 / bytesPerPixel);
        return Math.Min((double)(sqrt / ((double)image.Width)), (double)(sqrt / ((double)image.Height)));
    }

    private MemoryStream GetStreamFromPdfImage(PdfDictionary image)
    {
        MemoryStream result = new MemoryStream();
        // The dictionary passed in is replaced by the one its ImageMask reference resolves to, and
        // the rest of the method reads only that one.
        image = (image.GetValue("ImageMask") as PdfReference).Resolve() as PdfDictionary;
        MemoryStream imgDataStream = (image as PdfStream).GetStream();
        string pafilter = string.Empty;
        if (image.ContainsKey("Filter"))
        {
            pafilter = (image.GetValue("Filter") as PdfName).GetValue().ToString();
        }
        // Only DCTDecode is decompressed, and the stream is rewound to 0 first. An unfiltered
        // stream is returned as is. Any other filter name returns the empty stream created at the
        // start.
        if (pafilter == "DCTDecode")
        {
            imgDataStream.Position = 0L;
            StreamDecompressor decodeFilter = new StreamDecompressor();
            result = decodeFilter.Decompress(imgDataStream) as MemoryStream;
        }
        else if (pafilter == string.Empty)
        {
            result = imgDataStream;
        }
        return result;
    }
}
