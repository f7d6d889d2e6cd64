/*
 * Turns a System.Drawing Bitmap into raw sample bytes, per-pixel alpha bytes and a palette, stored
 * in the pixelData, alphaData and palette fields. The constructor first redraws any bitmap whose
 * format is not 24bpp RGB, 32bpp RGB or 32bpp ARGB. It then records the resulting format and
 * extracts pixels through either the RGB path or the indexed path. Both paths get their bytes by
 * saving the bitmap as BMP and reading the pixel array back in top-down order. The overrides
 * report size, bit depth, color space and any transparency found during extraction.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using LanvoDex.General.Paper.Drawing;

internal class BitmapPixelConverter : BitmapDecoderBase
{
    private Bitmap bitmap;
    private PixelFormat pixelFormat;
    private bool hasTransparency;

    private BitmapPixelConverter()
    {
    }

    internal BitmapPixelConverter(Bitmap source)
    {
        bitmap = source;
        // Order matters here: NormalizePixelFormat sets pixelFormat, which IsIndexedFormat and
        // HasAlphaChannel read during extraction.
        NormalizePixelFormat();
        ExtractPixels();
    }

    private void NormalizePixelFormat()
    {
        if (bitmap.PixelFormat != PixelFormat.Format32bppArgb
            && bitmap.PixelFormat != PixelFormat.Format24bppRgb
            && bitmap.PixelFormat != PixelFormat.Format32bppRgb)
        {
            // Other formats are drawn onto a new bitmap from ImageLoader.CreateBitmap, and that
            // bitmap replaces the source for every later read, including GetSourceImage.
            Bitmap converted = ImageLoader.CreateBitmap(bitmap.Width, bitmap.Height);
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
        if (!IsIndexedFormat())
        {
            ExtractRgbPixels();
        }
        else
        {
            ExtractIndexedPixels();
        }
    }

    /// <summary>
    /// Reads the pixel array of the bitmap's BMP encoding. After the 14-byte file header
    /// (signature, file size, reserved, data offset), it skips the eleven fields of a 40-byte info
    /// header and seeks to the data offset. Everything up to the file size is treated as rows of
    /// equal stride. Example: width 3 at 24bpp is 9 bytes, padded to 12 per row, so height 2 gives
    /// 24 bytes and a stride of 12.
    /// </summary>
    internal static void ExtractBmpPixelData(Bitmap image, out byte[] data, out int stride)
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
        stride = data.Length / image.Height;
        // BMP rows are stored bottom-up, so the first row read fills the last slot, which leaves
        // data in top-down order.
        for (int row = image.Height - 1; row >= 0; row--)
        {
            stream.Read(data, row * stride, stride);
        }
        stream.Close();
    }

    /// <summary>
    /// Reorders the BMP's blue-green-red bytes into RGB triplets. The fourth byte of 32bpp RGB
    /// pixels is dropped, and the fourth byte of alpha formats goes into alphaData, where any value
    /// below 255 sets hasTransparency.
    /// </summary>
    private void ExtractRgbPixels()
    {
        int length = bitmap.Width * bitmap.Height * 3;
        pixelData = new byte[length];
        int alphaLength = HasAlphaChannel() ? bitmap.Width * bitmap.Height : 0;
        alphaData = new byte[alphaLength];
        palette = new Color[0];
        byte[] source = new byte[0];
        int stride = 0;
        ExtractBmpPixelData(bitmap, out source, out stride);

        int pixelIndex = stride < 0 ? pixelData.Length - bitmap.Width * 3 : 0;
        int alphaIndex = stride < 0 ? alphaData.Length - bitmap.Width : 0;
        int sourceIndex = 0;
        for (int row = 0; row < bitmap.Height; row++)
        {
            for (int column = 0; column < bitmap.Width; column++)
            {
                pixelData[pixelIndex + 2] = source[sourceIndex++];
                pixelData[pixelIndex + 1] = source[sourceIndex++];
                pixelData[pixelIndex] = source[sourceIndex++];
                pixelIndex += 3;
                if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    sourceIndex++;
                }
                else if (HasAlphaChannel())
                {
                    byte alpha = source[sourceIndex++];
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

    private void ExtractIndexedPixels()
    {
        // Bytes per row of packed indices, rounded up: a width of 5 at 4 bits is 20 bits, so 3
        // bytes.
        int rowLength = (int)Math.Ceiling((double)((float)bitmap.Width * (float)GetBitsPerComponent() / 8f));
        int length = rowLength * bitmap.Height;
        pixelData = new byte[length];
        int alphaLength = HasAlphaChannel() ? bitmap.Width * bitmap.Height : 0;
        alphaData = new byte[alphaLength];
        palette = bitmap.Palette.Entries;
        int pixelIndex = 0;
        int sourceIndex = 0;
        byte[] source;
        int stride;
        ExtractBmpPixelData(bitmap, out source, out stride);
        // Bytes in each BMP row beyond the packed indices, which are skipped after every row.
        int padding = stride - rowLength;

        // Without palette alpha, the packed index bytes are copied unchanged, row by row.
        if (!HasAlphaChannel())
        {
            for (int row = 0; row < bitmap.Height; row++)
            {
                for (int column = 0; column < rowLength; column++)
                {
                    pixelData[pixelIndex++] = source[sourceIndex++];
                }
                sourceIndex += padding;
            }
            return;
        }

        int alphaIndex = 0;
        // The alpha path also copies the packed bytes, but it unpacks indices with this mask (15
        // for 4 bits) to look up the alpha of each palette color.
        int mask = (1 << GetBitsPerComponent()) - 1;
        for (int row = 0; row < bitmap.Height; row++)
        {
            for (int column = 0; column < rowLength; column++)
            {
                pixelData[pixelIndex] = source[sourceIndex++];
                for (int shift = 8 - GetBitsPerComponent(); shift > 0; shift -= GetBitsPerComponent())
                {
                    int paletteIndex = (pixelData[pixelIndex] >> shift) & mask;
                    Color color = palette[paletteIndex];
                    alphaData[alphaIndex++] = color.A;
                    if (color.A < 255)
                    {
                        hasTransparency = true;
                    }
                }
                pixelIndex++;
            }
            sourceIndex += padding;
        }
    }

    internal override Image GetSourceImage()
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
    /// Throws for any pixel format not listed in the switch.
    /// </summary>
    internal override int GetBitsPerComponent()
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
        throw new Exception();
    }

    internal override NamedToken GetColorSpace()
    {
        if (!IsIndexedFormat())
        {
            return NamedToken.Alternate();
        }
        return NamedToken.Compact();
    }

    /// <summary>
    /// Returns whether extraction found any alpha below 255.
    /// </summary>
    internal override bool IsDecoded()
    {
        return hasTransparency;
    }

    /// <summary>
    /// Returns true only for images under 4096 bytes with no transparency; an opaque 32x32 24bpp
    /// image is 3072 bytes by GetImageByteSize, so it qualifies.
    /// </summary>
    internal override bool ShouldUseStreaming()
    {
        if (GetImageByteSize() >= 4096)
        {
            return false;
        }
        return !hasTransparency;
    }

    internal bool HasAlphaChannel()
    {
        if (Image.IsAlphaPixelFormat(pixelFormat))
        {
            return true;
        }
        if (!IsIndexedFormat())
        {
            return false;
        }
        // Flag bit 1 is PaletteFlags.HasAlpha, so an indexed image counts as having alpha only
        // when its palette sets that bit.
        return ((bitmap.Palette.Flags & 1) == 1);
    }

    internal bool IsIndexedFormat()
    {
        return ((pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed);
    }

    internal int GetImageByteSize()
    {
        return bitmap.Width * bitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
    }
}
