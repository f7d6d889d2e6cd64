/*
 * Converts a GDI+ bitmap into raw pixel bytes for an ImageSource. The constructor first redraws
 * any bitmap that is not 24-bit RGB, 32-bit RGB or 32-bit ARGB into a bitmap from ImageReader.iwi.
 * It then records the resulting format, which every later query reads. Pixels are read by saving
 * the bitmap as BMP and copying its rows. RGB formats go to lhv as RGB triplets with alpha in lhw,
 * while indexed formats keep packed palette indices in lhv and the palette in lhx.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal class BitmapPixelSource : ImageSource
{
    private Bitmap bitmap;

    private PixelFormat pixelFormat;

    private bool hasAlpha;

    private BitmapPixelSource()
    {

    }

    internal BitmapPixelSource(Bitmap source)
    {
        bitmap = source;
        // NormalizeFormat must run before LoadPixels, because pixelFormat, which IsIndexed,
        // HasTransparency and BitsPerComponent read, is set only there.
        NormalizeFormat();
        LoadPixels();
    }

    private void NormalizeFormat()
    {
        switch (bitmap.PixelFormat)
        {
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format24bppRgb:
            case PixelFormat.Format32bppRgb:
                break;
            default:
                Bitmap converted = null;
                converted = ImageReader.iwi(bitmap.Width, bitmap.Height);
                Graphics graphics = Graphics.FromImage(converted);
                try
                {
                    graphics.DrawImage(bitmap, 0, 0);
                    // The field is replaced only once DrawImage succeeds; the Graphics is disposed
                    // either way, while the earlier bitmap is not disposed here.
                    bitmap = converted;
                }
                finally
                {
                    if (graphics != null)
                        graphics.Dispose();
                }
                break;
        }
        // Read from the bitmap after any conversion, so it describes the pixels actually
        // extracted.
        pixelFormat = bitmap.PixelFormat;
    }

    private void LoadPixels()
    {
        if (!IsIndexed())
        {
            ReadRgbPixels();
            return;
        }
        ReadIndexedPixels();
    }

    /// <summary>
    /// Rows come out top-down: BMP stores them bottom-up, so the loop fills the last row of the
    /// array first. stride includes each row's BMP padding to a multiple of 4 bytes; for example, 3
    /// pixels of 24-bit RGB need 9 bytes padded to 12, and with height 2 the 24 data bytes give
    /// stride 12.
    /// </summary>
    internal static void ExtractBmpPixels(Bitmap source, out byte[] pixels, out int stride)
    {
        MemoryStream stream = new MemoryStream();
        source.Save(stream, ImageFormat.Bmp);
        stream.Position = 0L;
        BinaryReader reader = new BinaryReader(stream);
        // Skips the two-byte signature; the next fields are the file size and, after four reserved
        // bytes, the offset of the pixel data.
        reader.ReadBytes(2);
        int fileSize = reader.ReadInt32();
        reader.ReadBytes(4);
        int dataOffset = reader.ReadInt32();
        // These info-header values are discarded, since the position is then set directly to
        // dataOffset.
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
        pixels = new byte[fileSize - dataOffset];
        stride = pixels.Length / source.Height;
        int row = source.Height - 1;
        while (row >= 0)
        {
            stream.Read(pixels, row * stride, stride);
            row--;
        }
        stream.Close();
        stream = null;
    }

    private void ReadRgbPixels()
    {
        // Three bytes per pixel with no row padding; lhw gets one byte per pixel only when the
        // format carries alpha.
        int colorLength = bitmap.Width * bitmap.Height * 3;
        lhv = new byte[colorLength];
        int alphaLength = HasTransparency() ? bitmap.Width * bitmap.Height : 0;
        lhw = new byte[alphaLength];
        lhx = new Color[0];
        byte[] data = new byte[0];
        int stride = 0;
        ExtractBmpPixels(bitmap, out data, out stride);
        int colorIndex = stride < 0 ? lhv.Length - bitmap.Width * 3 : 0;
        int alphaIndex = stride < 0 ? lhw.Length - bitmap.Width : 0;
        int dataIndex = 0;
        for (int row = 0; row < bitmap.Height; row++)
        {
            for (int column = 0; column < bitmap.Width; column++)
            {
                // BMP stores blue, green, red, so writing to +2, +1 and +0 puts each pixel in red,
                // green, blue order.
                lhv[colorIndex + 2] = data[dataIndex++];
                lhv[colorIndex + 1] = data[dataIndex++];
                lhv[colorIndex] = data[dataIndex++];
                colorIndex += 3;
                // The fourth byte of 32bppRgb is unused and skipped; for ARGB it is the alpha, and
                // hasAlpha turns true at the first value below 255.
                if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    dataIndex++;
                }
                else if (HasTransparency())
                {
                    byte alpha = data[dataIndex++];
                    if (alpha < 255)
                    {
                        hasAlpha = true;
                    }
                    lhw[alphaIndex++] = alpha;
                }
            }
            if (stride < 0)
            {
                dataIndex -= bitmap.Width * 3 * 2;
            }
        }
    }

    private void ReadIndexedPixels()
    {
        // Width in bits rounded up to whole bytes: 10 pixels at 4 bits give 40 bits, so 5 bytes.
        int rowLength = (int)Math.Ceiling((double)((float)bitmap.Width * (float)BitsPerComponent() / 8f));
        int colorLength = rowLength * bitmap.Height;
        lhv = new byte[colorLength];
        int alphaLength = HasTransparency() ? bitmap.Width * bitmap.Height : 0;
        lhw = new byte[alphaLength];
        lhx = bitmap.Palette.Entries;
        int colorIndex = 0;
        int dataIndex = 0;
        byte[] data;
        int stride;
        ExtractBmpPixels(bitmap, out data, out stride);
        // Extra bytes in each BMP row beyond the packed indices; with the 5-byte row above, stride
        // 8 gives 3, skipped after every row.
        int padding = stride - rowLength;
        if (HasTransparency())
        {
            int alphaIndex = 0;
            // Keeps one palette index of BitsPerComponent bits after shifting, e.g. 0x0F at 4
            // bits.
            int mask = (1 << BitsPerComponent()) - 1;
            for (int row = 0; row < bitmap.Height; row++)
            {
                for (int column = 0; column < rowLength; column++)
                {
                    // The packed byte is stored unchanged; the shifts below only read indices from
                    // it to look up palette alpha.
                    lhv[colorIndex] = data[dataIndex++];
                    for (int shift = 8 - BitsPerComponent(); shift > 0; shift -= BitsPerComponent())
                    {
                        Color color = lhx[lhv[colorIndex] >> shift & mask];
                        lhw[alphaIndex++] = color.A;
                        if (color.A < 255)
                        {
                            hasAlpha = true;
                        }
                    }
                    colorIndex++;
                }
                dataIndex += padding;
            }
            return;
        }
        for (int row = 0; row < bitmap.Height; row++)
        {
            for (int column = 0; column < rowLength; column++)
            {
                lhv[colorIndex++] = data[dataIndex++];
            }
            dataIndex += padding;
        }
    }

    internal override Image SourceImage()
    {
        return bitmap;
    }

    internal override int Width()
    {
        return bitmap.Width;
    }

    internal override int Height()
    {
        return bitmap.Height;
    }

    /// <summary>
    /// For indexed formats this is the bits per palette index; any format not listed throws.
    /// </summary>
    internal override int BitsPerComponent()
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
            default:
                throw new Exception(PdfNamedAction.b("", 5));
        }
    }

    internal override ColorSpace2 ColorSpace()
    {
        if (!IsIndexed())
        {
            return ColorSpace2.aahy();
        }
        return ColorSpace2.aaia();
    }

    internal override bool HasAlpha()
    {
        return hasAlpha;
    }

    internal override bool IsSmallOpaque()
    {
        // Example: 32 by 31 pixels at 32 bits is 3968 bytes, under 4096, so it counts as small
        // when no alpha below 255 was read.
        if (GetByteCount() < 4096)
        {
            return !hasAlpha;
        }
        return false;
    }

    internal bool HasTransparency()
    {
        // Alpha formats count as transparent; for indexed ones, bit 1 of the palette flags, which
        // GDI+ sets for palettes holding alpha, decides.
        if (Image.IsAlphaPixelFormat(pixelFormat))
        {
            return true;
        }
        if (!IsIndexed())
        {
            return false;
        }
        return (bitmap.Palette.Flags & 1) == 1;
    }

    internal bool IsIndexed()
    {
        return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    internal int GetByteCount()
    {
        // Uncompressed size from the format's bits per pixel, e.g. 32 by 32 at 32 bits is exactly
        // 4096 bytes.
        return bitmap.Width * bitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
    }
}
