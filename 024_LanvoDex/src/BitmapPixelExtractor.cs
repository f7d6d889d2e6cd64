/*
 * Turns a GDI+ bitmap into raw pixel bytes, an alpha channel and a palette. The constructor first
 * settles the pixel format in the shared pixelFormat field, then extracts pixels. Both extraction
 * paths get their rows by saving the bitmap as BMP and reading the pixel block back top-down. The
 * accessors then report size, depth, transparency and byte count from that state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal partial class BitmapPixelExtractor : ImageSourceBase
{
    private BitmapPixelExtractor()
    {
    }

    /// <summary>
    /// Format normalization must come first, because extraction, HasAlpha and IsIndexed all read
    /// the pixelFormat field it sets.
    /// </summary>
    internal BitmapPixelExtractor(Bitmap source)
    {
        bitmap = source;
        NormalizeFormat();
        ExtractPixels();
    }

    private void NormalizeFormat()
    {
        // Any format other than these three is redrawn at the same size onto a bitmap from
        // MetafileLoader.CreateBitmap, which replaces the source; pixelFormat is then read from
        // whichever bitmap remains.
        if (bitmap.PixelFormat != PixelFormat.Format32bppArgb
            && bitmap.PixelFormat != PixelFormat.Format24bppRgb
            && bitmap.PixelFormat != PixelFormat.Format32bppRgb)
        {
            Bitmap converted = MetafileLoader.CreateBitmap(bitmap.Width, bitmap.Height);
            using (Graphics graphics = Graphics.FromImage(converted))
            {
                graphics.DrawImage(bitmap, 0, 0);
                bitmap = converted;
            }
        }
        pixelFormat = bitmap.PixelFormat;
    }

    private void ExtractPixels()
    {
        if (!IsIndexed())
        {
            ExtractRgb();
            return;
        }
        ExtractIndexed();
    }

    /// <summary>
    /// Saves the image as BMP in memory and reads only the file size and the pixel-block offset,
    /// passing over the other header fields. BMP stores rows bottom-up, so filling row slots from
    /// the last upward yields a top-down buffer.
    /// </summary>
    internal static void ExtractBmpRows(Bitmap image, out byte[] data, out int stride)
    {
        MemoryStream stream = new MemoryStream();
        image.Save(stream, ImageFormat.Bmp);
        stream.Position = 0L;
        BinaryReader reader = new BinaryReader(stream);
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
        data = new byte[fileSize - dataOffset];
        // Stride includes the BMP row padding to 4 bytes: a 3-pixel 24-bit row is 9 bytes padded
        // to 12, so a 2-row block of 24 bytes gives stride 12.
        stride = data.Length / image.Height;
        for (int row = image.Height - 1; row >= 0; row--)
        {
            stream.Read(data, row * stride, stride);
        }
        stream.Close();
        stream = null;
    }

    private void ExtractRgb()
    {
        pixelData = new byte[bitmap.Width * bitmap.Height * 3];
        alphaData = new byte[HasAlpha() ? bitmap.Width * bitmap.Height : 0];
        palette = new Color[0];
        byte[] buffer = new byte[0];
        int stride = 0;
        ExtractBmpRows(bitmap, out buffer, out stride);
        int dataIndex = stride < 0 ? pixelData.Length - bitmap.Width * 3 : 0;
        int alphaIndex = stride < 0 ? alphaData.Length - bitmap.Width : 0;
        int sourceIndex = 0;
        for (int row = 0; row < bitmap.Height; row++)
        {
            for (int column = 0; column < bitmap.Width; column++)
            {
                // BMP stores each pixel as B, G, R, so the bytes are written in reverse to get R,
                // G, B.
                pixelData[dataIndex + 2] = buffer[sourceIndex++];
                pixelData[dataIndex + 1] = buffer[sourceIndex++];
                pixelData[dataIndex] = buffer[sourceIndex++];
                dataIndex += 3;
                // The fourth byte of 32bpp RGB is unused and skipped; in an alpha format it is the
                // alpha value, and any value below 255 marks the image transparent.
                if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    sourceIndex++;
                }
                else if (HasAlpha())
                {
                    byte alpha = buffer[sourceIndex++];
                    if (alpha < 255)
                    {
                        hasTransparency = true;
                    }
                    alphaData[alphaIndex++] = alpha;
                }
            }
            if (stride < 0)
            {
                sourceIndex -= bitmap.Width * 3 * 2;
            }
        }
    }

    private void ExtractIndexed()
    {
        // Packed bytes per row, rounded up: 10 pixels at 4 bits is 40 bits, so 5 bytes; with a
        // stride of 8, 3 padding bytes are skipped after each row.
        int rowBytes = (int)Math.Ceiling((double)((float)bitmap.Width * (float)GetBitsPerPixel() / 8f));
        pixelData = new byte[rowBytes * bitmap.Height];
        alphaData = new byte[HasAlpha() ? bitmap.Width * bitmap.Height : 0];
        palette = bitmap.Palette.Entries;
        int dataIndex = 0;
        int sourceIndex = 0;
        byte[] buffer;
        int stride;
        ExtractBmpRows(bitmap, out buffer, out stride);
        int padding = stride - rowBytes;
        if (HasAlpha())
        {
            int alphaIndex = 0;
            // Alpha comes from the palette, so each index is unpacked from the high bits down: at
            // 4 bits a byte b gives (b >> 4) & 15, then b & 15. The column test stops inside a
            // row's partly used last byte.
            int mask = (1 << GetBitsPerPixel()) - 1;
            for (int row = 0; row < bitmap.Height; row++)
            {
                int column = 0;
                for (int i = 0; i < rowBytes; i++)
                {
                    pixelData[dataIndex] = buffer[sourceIndex++];
                    for (int shift = 8 - GetBitsPerPixel(); shift >= 0 && column < bitmap.Width; shift -= GetBitsPerPixel(), column++)
                    {
                        Color color = palette[(pixelData[dataIndex] >> shift) & mask];
                        alphaData[alphaIndex++] = color.A;
                        if (color.A < 255)
                        {
                            hasTransparency = true;
                        }
                    }
                    dataIndex++;
                }
                sourceIndex += padding;
            }
        }
        else
        {
            // Without alpha the packed index bytes are copied unchanged, dropping only the row
            // padding.
            for (int row = 0; row < bitmap.Height; row++)
            {
                for (int i = 0; i < rowBytes; i++)
                {
                    pixelData[dataIndex++] = buffer[sourceIndex++];
                }
                sourceIndex += padding;
            }
        }
    }

    internal override Image GetImage()
    {
        return bitmap;
    }

    internal override int GetWidth()
    {
        return bitmap.Width;
    }

    internal override int GetHeight()
    {
        return bitmap.Height;
    }

    /// <summary>
    /// Gives bits per component for RGB formats and bits per index for indexed ones, so 24bpp RGB
    /// and 32bpp ARGB both return 8.
    /// </summary>
    internal override int GetBitsPerPixel()
    {
        switch (pixelFormat)
        {
            case PixelFormat.Format1bppIndexed:
                return 1;
            case PixelFormat.Format4bppIndexed:
                return 4;
            case PixelFormat.Format8bppIndexed:
            case PixelFormat.Format24bppRgb:
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
                return 8;
            case PixelFormat.Format48bppRgb:
            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
                return 16;
        }
        throw new Exception(PdfNamedAction.DecodeString("", 15));
    }

    internal override PixelFormatInfo GetPixelInfo()
    {
        if (!IsIndexed())
        {
            return PixelFormatInfo.GetRgb();
        }
        return PixelFormatInfo.GetIndexed();
    }

    internal override bool IsTransparent()
    {
        return hasTransparency;
    }

    internal override bool IsSmallAndOpaque()
    {
        // Example: 32 by 32 pixels at 24 bits is 3072 bytes, under 4096, so this is true when no
        // alpha below 255 was seen.
        if (GetRawByteCount() < 4096)
        {
            return !hasTransparency;
        }
        return false;
    }

    internal bool HasAlpha()
    {
        if (Image.IsAlphaPixelFormat(pixelFormat))
        {
            return true;
        }
        if (!IsIndexed())
        {
            return false;
        }
        // In GDI+ the lowest palette flag bit marks entries that carry alpha.
        return (bitmap.Palette.Flags & 1) == 1;
    }

    internal bool IsIndexed()
    {
        return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    internal int GetRawByteCount()
    {
        return bitmap.Width * bitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
    }
}
