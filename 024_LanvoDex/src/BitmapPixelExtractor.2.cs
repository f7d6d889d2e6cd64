/*
 * Turns a GDI+ bitmap into raw pixel buffers for an image source. The constructor first redraws a
 * bitmap in an unsupported format onto a new bitmap. It then fills the inherited buffers with
 * either packed palette indices or RGB triplets, plus an alpha buffer when the format has
 * transparency. Both paths get their bytes by saving the bitmap as BMP in memory and copying the
 * pixel rows top-down. The recorded pixel format and the hasAlpha flag, both set during
 * construction, drive the later answers for depth, color mode and compactness.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal class BitmapPixelExtractor : ImageSourceBase
{
    /// <summary>
    /// Replaced by the redrawn copy when the source format is converted.
    /// </summary>
    private Bitmap bitmap;
    private PixelFormat pixelFormat;
    /// <summary>
    /// Set during extraction when any alpha value read is below 255; read by NeedsAlpha and
    /// IsCompact.
    /// </summary>
    private bool hasAlpha;

    private BitmapPixelExtractor() {}
    /// <summary>
    /// Conversion must run before extraction, because extraction branches on pixelFormat, which is
    /// only assigned at the end of ConvertToSupportedFormat.
    /// </summary>
    internal BitmapPixelExtractor(Bitmap source)
    {
        bitmap = source;
        ConvertToSupportedFormat();
        ExtractPixels();
    }

    private void ConvertToSupportedFormat()
    {
        Bitmap converted;
        Graphics graphics;
        // Only 32bppRgb, 24bppRgb and 32bppArgb are kept as they are; any other format is drawn
        // onto a new bitmap of the same size, and the source bitmap is not disposed here.
        if (bitmap.PixelFormat != PixelFormat.Format32bppRgb && bitmap.PixelFormat != PixelFormat.Format24bppRgb && bitmap.PixelFormat != PixelFormat.Format32bppArgb)
        {
            converted = BitmapFactory.gbo(bitmap.Width, bitmap.Height);
            graphics = Graphics.FromImage(converted);
            try
            {
                graphics.DrawImage(bitmap, 0, 0);
                bitmap = converted;
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
        }
        // Assigned after any replacement, so it describes the bitmap that is actually read.
        pixelFormat = bitmap.PixelFormat;
    }

    private void ExtractPixels()
    {
        if (IsIndexed())
        {
            ExtractIndexed();
            return;
        }

        ExtractRgb();
    }

    /// <summary>
    /// Saves the image as BMP in memory and copies its pixel array into data; stride is the byte
    /// length of one stored row, padding included.
    /// </summary>
    internal static void CopyBitmapRows(Bitmap image, out byte[] data, out int stride)
    {
        MemoryStream stream = new MemoryStream();
        image.Save(stream, ImageFormat.Bmp);
        stream.Position = 0L;
        BinaryReader reader = new BinaryReader(stream);
        // Reads only the file size and the pixel data offset, skipping the rest of the 14-byte
        // file header and all fields of the 40-byte info header.
        reader.ReadBytes(2);
        int fileSize = reader.ReadInt32();
        reader.ReadBytes(4);
        int dataOffset = reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        stream.Position = dataOffset;
        // Pixel bytes run from the data offset to the end of the file, so dividing by height gives
        // the padded row size; for example, 10 pixels at 24 bits take 30 bytes, padded to 32.
        data = new byte[fileSize - dataOffset];
        stride = data.Length / image.Height;
        // BMP stores rows bottom-up, so the first stored row goes into the last slot, which leaves
        // data in top-down order.
        for (int row = image.Height - 1; row >= 0; row--)
        {
            stream.Read(data, row * stride, stride);
        }

        stream.Close();
        stream = null;
    }

    private void ExtractRgb()
    {
        // The output always uses three bytes per pixel, whatever the source's bytes per pixel.
        int size = bitmap.Width * bitmap.Height * 3;
        hty = new byte[size];
        int alphaSize = HasTransparency() ? bitmap.Width * bitmap.Height : 0;
        htz = new byte[alphaSize];
        hua = new Color[0];
        byte[] data;
        int stride;
        CopyBitmapRows(bitmap, out data, out stride);
        int target = 0;
        int alphaIndex = 0;
        int source = 0;
        for (int row = 0; row < bitmap.Height; row++)
        {
            // Restarting at row * stride skips the padding at the end of each stored row.
            source = row * stride;
            for (int column = 0; column < bitmap.Width; column++)
            {
                // BMP stores blue, green, red, so the bytes are written in reverse to give red,
                // green, blue.
                hty[target + 2] = data[source++];
                hty[target + 1] = data[source++];
                hty[target] = data[source++];
                target += 3;
                if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    // The fourth byte of a 32bppRgb pixel is unused and is skipped.
                    source++;
                }
                else if (HasTransparency())
                {
                    byte alpha = data[source++];
                    if (alpha < 255)
                    {
                        hasAlpha = true;
                    }

                    htz[alphaIndex++] = alpha;
                }
            }
        }
    }

    private void ExtractIndexed()
    {
        // Bytes per packed row without padding; for example, width 10 at 4 bits gives ceil(40 / 8)
        // = 5.
        int rowLength = (int) Math.Ceiling(bitmap.Width * __n4e07408562bedb8b60ce05c1() / 8.0f);
        int size = rowLength * bitmap.Height;
        hty = new byte[size];
        int alphaSize = HasTransparency() ? bitmap.Width * bitmap.Height : 0;
        htz = new byte[alphaSize];
        hua = bitmap.Palette.Entries;
        int target = 0;
        int source = 0;
        byte[] data;
        int stride;
        CopyBitmapRows(bitmap, out data, out stride);
        // For example, a 5-byte row stored with a stride of 8 leaves 3 padding bytes to skip.
        int padding = stride - rowLength;
        if (HasTransparency())
        {
            int alphaIndex = 0;
            // Keeps the low bits of one index; at 4 bits the mask is 15.
            int mask = (1 << __n4e07408562bedb8b60ce05c1()) - 1;
            for (int row = 0; row < bitmap.Height; row++)
            {
                for (int column = 0; column < rowLength; column++)
                {
                    hty[target] = data[source++];
                    for (int shift = 8 - __n4e07408562bedb8b60ce05c1(); shift > 0; shift -= __n4e07408562bedb8b60ce05c1())
                    {
                        // The index is looked up in the palette and that entry's alpha is copied
                        // to htz.
                        Color color = hua[(hty[target] >> shift) & mask];
                        htz[alphaIndex++] = color.A;
                        if (color.A < 255)
                        {
                            hasAlpha = true;
                        }
                    }

                    target++;
                }

                source += padding;
            }

            return;
        }

        // Without transparency, the packed index bytes are copied unchanged and only the row
        // padding is dropped.
        for (int row = 0; row < bitmap.Height; row++)
        {
            for (int column = 0; column < rowLength; column++)
            {
                hty[target++] = data[source++];
            }

            source += padding;
        }
    }

    [System.Runtime.CompilerServices.SpecialName] internal override Image SourceImage()
    {
        return bitmap;
    }

    [System.Runtime.CompilerServices.SpecialName] internal override int __nef2d127de37b942baad06145()
    {
        return bitmap.Width;
    }

    [System.Runtime.CompilerServices.SpecialName] internal override int Height()
    {
        return bitmap.Height;
    }

    [System.Runtime.CompilerServices.SpecialName] internal override int __n4e07408562bedb8b60ce05c1()
    {
        // Returns 16 for the 48- and 64-bit formats, 8 for the 24- and 32-bit formats and for 8bpp
        // indexed, and 4 or 1 for the smaller indexed formats; any other format throws.
        switch (pixelFormat)
        {
            case PixelFormat.Format64bppArgb:
                return 16;
            case PixelFormat.Format64bppPArgb:
                return 16;
            case PixelFormat.Format48bppRgb:
                return 16;
            case PixelFormat.Format8bppIndexed:
                return 8;
            case PixelFormat.Format1bppIndexed:
                return 1;
            case PixelFormat.Format32bppArgb:
                return 8;
            case PixelFormat.Format32bppPArgb:
                return 8;
            case PixelFormat.Format32bppRgb:
                return 8;
            case PixelFormat.Format4bppIndexed:
                return 4;
            case PixelFormat.Format24bppRgb:
                return 8;
        }

        throw new Exception(PdfNamedAction.b("H.7_&A]", 13));
    }

    [System.Runtime.CompilerServices.SpecialName] internal override ColorMode ColorSpace()
    {
        // Picks one of two ColorMode values by whether the recorded format is indexed.
        return IsIndexed() ? ColorMode.sdp() : ColorMode.sdn();
    }

    [System.Runtime.CompilerServices.SpecialName] internal override bool NeedsAlpha()
    {
        return hasAlpha;
    }

    [System.Runtime.CompilerServices.SpecialName] internal override bool IsCompact()
    {
        // True only when the raw size is under 4096 bytes and no alpha below 255 was found; for
        // example, 30 x 30 at 24 bits is 2700 bytes, while 40 x 40 is 4800 bytes.
        return GetDataSize() < 4096 ? !hasAlpha : false;
    }

    [System.Runtime.CompilerServices.SpecialName] internal bool HasTransparency()
    {
        if (IsIndexed())
        {
            // Indexed formats take transparency from the lowest bit of the palette flags; other
            // formats take it from whether the pixel format carries alpha.
            return (bitmap.Palette.Flags & 1) == 1;
        }

        return Image.IsAlphaPixelFormat(pixelFormat);
    }

    [System.Runtime.CompilerServices.SpecialName] internal bool IsIndexed()
    {
        return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    [System.Runtime.CompilerServices.SpecialName] internal int GetDataSize()
    {
        // Uses the full bits per pixel and ignores row padding.
        return (bitmap.Width * bitmap.Height) * Image.GetPixelFormatSize(pixelFormat) / 8;
    }
}
