/*
 * Computes bytes per pixel for a System.Drawing pixel format and a scale factor that keeps an
 * image within a fixed 50 MiB budget, and reads PDF dictionary data: a number from the resources
 * dictionary, and an image stream that is either decoded or returned as is, depending on its
 * filter name. A separate operator class replaces the top stack value with its natural logarithm.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal partial class BitmapSizer
{
    private int GetPageCount()
    {
        // With no resources dictionary there is nothing to read, so the count is 0.
        if (resources == null)
        {
            return 0;
        }

        if (resources.ᜆ(PdfNamedAction.b("", 6)))
        {
            PdfNumber sizeObject = resources.ᜈ(PdfNamedAction.b("", 6)) as PdfNumber;
            return sizeObject.ᜀ();
        }
        // Reached when the key is absent; 0 doubles as "unknown".
        return 0;
    }

    internal double GetBytesPerPixel(PixelFormat pixelFormat)
    {
        double defaultColorDepth = 0;
        switch (pixelFormat)
        {
            case PixelFormat.Canonical:
            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppRgb:
            // Any unlisted format, including the 32-bit ones, falls back to 4 bytes.
            default:
                defaultColorDepth = 4;
                break;
            case PixelFormat.Format1bppIndexed:
                // Sub-byte formats give fractions, e.g. 1 bpp is 1/8 = 0.125 bytes.
                defaultColorDepth = 0.125;
                break;
            case PixelFormat.Format4bppIndexed:
                defaultColorDepth = 0.5;
                break;
            case PixelFormat.Format8bppIndexed:
                defaultColorDepth = 1;
                break;
            case PixelFormat.Format16bppRgb555:
            case PixelFormat.Format16bppRgb565:
            case PixelFormat.Format16bppArgb1555:
            case PixelFormat.Format16bppGrayScale:
                defaultColorDepth = 2;
                break;
            case PixelFormat.Format24bppRgb:
                defaultColorDepth = 3;
                break;
            case PixelFormat.Format48bppRgb:
                defaultColorDepth = 6;
                break;
            case PixelFormat.Format64bppPArgb:
            case PixelFormat.Format64bppArgb:
                defaultColorDepth = 8;
                break;
        }

        return defaultColorDepth;
    }

    internal double GetFitScale(Image image, double srcSize)
    {
        // a is the side of a square whose area times srcSize equals 52428800; e.g. srcSize 4 gives
        // a ≈ 3620.4. A srcSize of 0 makes a infinite.
        double a = Math.Sqrt(50 * 1024 * 1024 / srcSize);
        // Taking the smaller ratio fits the longer side to a, e.g. 4000×2000 with a ≈ 3620.4 gives
        // min(0.905, 1.81) = 0.905.
        return Math.Min(a / image.Width, a / image.Height);
    }

    private MemoryStream ReadContentStream(PdfDictionary srcStream)
    {
        var memoryStream = new MemoryStream();
        srcStream = (srcStream.ᜈ(PdfNamedAction.b("", 18)) as PdfReference).ᜅ() as PdfDictionary;
        var dctMemoryStream = (srcStream as PdfStream).ᜇ();
        string streamFilter = String.Empty;
        if (srcStream.ᜆ(PdfNamedAction.b("", 18)))
        {
            streamFilter =
                (srcStream.ᜈ(PdfNamedAction.b("", 18)) as PdfName)
                    .ᜅ().ToString();
        }
        if (streamFilter == PdfNamedAction.b("", 18))
        {
            // Rewinds so the decoder reads from the first byte.
            dctMemoryStream.Position = 0;
            var decoder = new StreamDecoder();
            memoryStream = decoder.ᜁ(dctMemoryStream) as MemoryStream;
        }
        else if (streamFilter == String.Empty)
        {
            memoryStream = dctMemoryStream;
        }
        // If the filter name matches neither branch, the empty stream created first is returned.
        return memoryStream;
    }
}

internal class NaturalLogOperator : sprᬗ, bn
{
    public override void ᜉ(Stack<Object> stack)
    {
        // Math.Log with base Math.E is the natural log; 0 pushes negative infinity and a negative
        // operand pushes NaN.
        stack.Push(Math.Log(ᜀ(stack.Pop()), Math.E));
    }
}
