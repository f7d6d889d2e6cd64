/*
 * Estimates storage per pixel for GDI+ pixel formats, turns that into a scale factor that keeps an
 * image within a fixed byte budget, and reads the content of a PDF stream object. GetScaleToFit
 * expects a value from GetBytesPerPixel, while ReadStreamContent works on its own.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using LanvoDex.Annotations;

internal partial class ImageDecoder2
{
    /// <summary>
    /// Sub-byte indexed formats return fractions, such as 0.125 for 1bpp, and any format not listed
    /// falls back to 4.0, so the result is never zero.
    /// </summary>
    internal double GetBytesPerPixel(PixelFormat format)
    {
        switch (format)
        {
            case PixelFormat.Format16bppGrayScale:
                return 2.0;

            case PixelFormat.Format48bppRgb:
                return 6.0;

            case PixelFormat.Format24bppRgb:
                return 3.0;

            case PixelFormat.Format16bppArgb1555:
                return 2.0;
            case PixelFormat.Format16bppRgb555:
            case PixelFormat.Format16bppRgb565:
                return 2.0;

            case PixelFormat.Canonical:
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
                return 4.0;

            case PixelFormat.Format64bppPArgb:
            case PixelFormat.Format64bppArgb:
                return 8.0;

            case PixelFormat.Format4bppIndexed:
                return 0.5;

            case PixelFormat.Format1bppIndexed:
                return 0.125;

            case PixelFormat.Format8bppIndexed:
                return 1.0;
        }

        return 4.0;
    }

    internal double GetScaleToFit(Image image, double bytesPerPixel)
    {
        // With 4 bytes per pixel, 52428800 / 4 = 13107200 pixels, whose square root is about 3620,
        // so a 7240 by 1000 image gets min(0.5, 3.62) = 0.5; a result above 1 means the image
        // already fits.
        double ratio = Math.Sqrt(52428800 / bytesPerPixel);
        return Math.Min(ratio / image.Width, ratio / image.Height);
    }

    private MemoryStream ReadStreamContent(PdfDictionary oAutoShape)
    {
        string fullId;

        int FrameTypeDDG = 19;

        MemoryStream ms = new MemoryStream();

        oAutoShape = (oAutoShape.bsm(Pdf3DActivation.b("", FrameTypeDDG)) as PdfReference).nan() as PdfDictionary;

        MemoryStream memoryStream = (oAutoShape as PdfStream).btm();

        fullId = string.Empty;

        if (oAutoShape.ContainsName(Pdf3DActivation.b("", FrameTypeDDG)))
        {
            fullId = (oAutoShape.bsm(Pdf3DActivation.b("", FrameTypeDDG)) as PdfName).xax().ToString();
        }

        // A non-empty name that does not match leaves ms as the empty stream created above.
        if (fullId == Pdf3DActivation.b("", FrameTypeDDG))
        {
            // Rewinds so the deserializer reads the stream from its start.
            memoryStream.Position = 0;

            StreamDeserializer deserializer = new StreamDeserializer();

            ms = deserializer.nat(memoryStream) as MemoryStream;
        }
        else if (fullId == string.Empty)
        {
            ms = memoryStream;
        }

        return ms;
    }
}
