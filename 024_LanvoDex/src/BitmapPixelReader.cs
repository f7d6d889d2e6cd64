/*
 * Wraps a GDI+ bitmap and extracts its pixels once, at construction. Bitmaps in any format other
 * than 32bppArgb, 24bppRgb or 32bppRgb are first redrawn onto a new bitmap. The rows are then
 * obtained by saving the bitmap as BMP into memory and reading them back top-down. Non-indexed
 * pixels become RGB triples in hpv, with optional per-pixel alpha in hpw. Indexed pixels keep
 * their packed index bytes in hpv, the palette goes in hpx, and each pixel's palette alpha goes in
 * hpw. The transparency flag found while reading feeds IsTransparent and CanEmbed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class BitmapPixelReader : ImageSourceBase
{
    private Bitmap bitmap;
    private PixelFormat pixelFormat;
    /// <summary>
    /// Set during construction when any alpha read, whether per pixel or taken from the palette, is
    /// below 255; it stays false when no alpha is read.
    /// </summary>
    private bool hasTransparency;

    private BitmapPixelReader() { }

    internal BitmapPixelReader(Bitmap source)
    {
        bitmap = source;
        // Conversion must run first because it sets pixelFormat, which IsIndexed and HasAlpha read
        // to choose how ReadPixels decodes the rows.
        ConvertToSupportedFormat();
        ReadPixels();
    }

    private void ConvertToSupportedFormat()
    {
        Bitmap converted = null;
        if (bitmap.PixelFormat != PixelFormat.Format32bppArgb
            && bitmap.PixelFormat != PixelFormat.Format24bppRgb
            && bitmap.PixelFormat != PixelFormat.Format32bppRgb)
        {
            converted = BitmapFactory.fxx(bitmap.Width, bitmap.Height);
            using (Graphics graphics = Graphics.FromImage(converted))
            {
                graphics.DrawImage(bitmap, 0, 0);
                bitmap = converted;
            }
        }

        // Read after any redraw, so the recorded format is that of the bitmap actually decoded,
        // not the one passed in.
        pixelFormat = bitmap.PixelFormat;
    }

    private void ReadPixels()
    {
        if (!IsIndexed())
        {
            ReadDirectPixels();
            return;
        }

        ReadIndexedPixels();
    }

    /// <summary>
    /// Takes the file size and pixel data offset from the BMP file header and copies the pixel area
    /// into rows. BMP stores rows bottom-up, so filling from the last row slot backwards leaves
    /// rows in top-down order. Stride is the pixel area divided by height, so it includes each
    /// row's padding to 4 bytes: a 3-pixel-wide 24-bit image has 9 data bytes per row and a stride
    /// of 12.
    /// </summary>
    internal static void ReadBmpRows(Bitmap source, out byte[] rows, out int stride)
    {
        MemoryStream stream = new MemoryStream();
        source.Save(stream, ImageFormat.Bmp);
        stream.Position = 0;
        BinaryReader reader = new BinaryReader(stream);
        reader.ReadBytes(2);
        int fileSize = reader.ReadInt32();
        reader.ReadBytes(4);
        int dataOffset = reader.ReadInt32();
        // The 40-byte info header fields are read and discarded; the seek to dataOffset below is
        // what positions the stream.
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
        rows = new byte[fileSize - dataOffset];
        stride = rows.Length / source.Height;

        int row = source.Height - 1;
        while (row >= 0)
        {
            stream.Read(rows, row * stride, stride);
            row--;
        }

        stream.Close();
        stream = null;
    }

    /// <summary>
    /// Writes three bytes per pixel into hpv in R, G, B order, reversing the B, G, R order of BMP
    /// data. It also writes one alpha byte per pixel into hpw when the format has alpha. For
    /// 32bppRgb the fourth byte is skipped.
    /// </summary>
    private void ReadDirectPixels()
    {
        hpv = new byte[bitmap.Width * bitmap.Height * 3];
        bool withAlpha = HasAlpha();
        int alphaLength = withAlpha ? bitmap.Width * bitmap.Height : 0;
        hpw = new byte[alphaLength];
        hpx = new Color[0];
        byte[] rows = new byte[0];
        int stride = 0;
        ReadBmpRows(bitmap, out rows, out stride);

        int colorIndex = stride < 0 ? hpv.Length - bitmap.Width * 3 : 0;
        int alphaIndex = stride < 0 ? hpw.Length - bitmap.Width : 0;
        int source = 0;

        for (int y = 0; y < bitmap.Height; y++)
        {
            for (int x = 0; x < bitmap.Width; x++)
            {
                hpv[colorIndex + 2] = rows[source++];
                hpv[colorIndex + 1] = rows[source++];
                hpv[colorIndex] = rows[source++];
                colorIndex += 3;

                if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    source++;
                }
                else if (withAlpha)
                {
                    byte alpha = rows[source++];
                    if (alpha < 255)
                    {
                        hasTransparency = true;
                    }

                    hpw[alphaIndex++] = alpha;
                }
            }

            if (stride < 0)
            {
                source -= bitmap.Width * 3 * 2;
            }
            else
            {
                // Jumps to the start of the next source row so that padding bytes are never read;
                // in the 3-pixel 24-bit case, source moves from 9 to 12.
                source = (y + 1) * stride;
            }
        }
    }

    /// <summary>
    /// Copies each row without its padding, so hpv holds rowLength bytes per row. rowLength rounds
    /// bits up to whole bytes, so a width of 10 at 4 bits gives 40 bits, or 5 bytes.
    /// </summary>
    private void ReadIndexedPixels()
    {
        int bitsPerComponent = __n4e07408562bedb8b60ce05c1();
        int rowLength = (int)Math.Ceiling((double)((float)bitmap.Width * (float)bitsPerComponent / 8f));
        hpv = new byte[rowLength * bitmap.Height];
        bool withAlpha = HasAlpha();
        int alphaLength = withAlpha ? bitmap.Width * bitmap.Height : 0;
        hpw = new byte[alphaLength];
        hpx = bitmap.Palette.Entries;
        int target = 0;
        int source = 0;
        byte[] rows;
        int stride;
        ReadBmpRows(bitmap, out rows, out stride);
        int padding = stride - rowLength;

        if (withAlpha)
        {
            int alphaIndex = 0;
            int mask = (1 << bitsPerComponent) - 1;
            for (int y = 0; y < bitmap.Height; y++)
            {
                int column = 0;
                for (int x = 0; x < rowLength; x++)
                {
                    hpv[target] = rows[source++];
                    // Unpacks indices from the high bits down. The column check stops at the image
                    // width, so a 1-bit row 10 pixels wide yields 8 indices from its first byte
                    // and only 2 from its second.
                    for (int shift = 8 - bitsPerComponent; shift >= 0 && column < bitmap.Width; shift -= bitsPerComponent)
                    {
                        Color entry = hpx[hpv[target] >> shift & mask];
                        hpw[alphaIndex++] = entry.A;
                        if (entry.A < 255)
                        {
                            hasTransparency = true;
                        }

                        column++;
                    }

                    target++;
                }

                source += padding;
            }

            return;
        }

        for (int y = 0; y < bitmap.Height; y++)
        {
            for (int x = 0; x < rowLength; x++)
            {
                hpv[target++] = rows[source++];
            }

            source += padding;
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
    /// Gives bits per sample: 1 or 4 for the small indexed formats, 8 for 8-bit indexed and
    /// 24/32-bit formats, and 16 for 48/64-bit ones; any other format throws. ReadIndexedPixels
    /// uses this as the bits per index.
    /// </summary>
    internal override int __n4e07408562bedb8b60ce05c1()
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
                throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
    }

    internal override ColorModel __nef2d127de37b942baad06145()
    {
        if (!IsIndexed())
        {
            return ColorModel.ruz();
        }

        return ColorModel.rvb();
    }

    internal override bool IsTransparent()
    {
        return hasTransparency;
    }

    /// <summary>
    /// True only for opaque images under 4096 raw bytes: 32x32 at 32 bits is exactly 4096 and is
    /// rejected, while 32x31 (3968 bytes) qualifies when it has no transparency.
    /// </summary>
    internal override bool CanEmbed()
    {
        if (GetRawSize() < 4096)
        {
            return !hasTransparency;
        }

        return false;
    }

    /// <summary>
    /// Alpha comes from the pixel format itself or, for indexed bitmaps, from palette flag bit 1,
    /// which GDI+ sets when palette entries carry alpha.
    /// </summary>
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

        return (bitmap.Palette.Flags & 1) == 1;
    }

    internal bool IsIndexed()
    {
        return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    internal int GetRawSize()
    {
        // Multiplies before dividing by 8, and integer division drops any remainder: a 10x3 image
        // at 1 bit gives 30 / 8 = 3 bytes.
        return bitmap.Width * bitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
    }
}
