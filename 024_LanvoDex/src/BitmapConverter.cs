/*
 * Wraps a GDI+ bitmap and copies its pixels into flat byte arrays. The constructor first redraws
 * unsupported pixel formats onto a new bitmap and caches the resulting format in twm, then reads
 * either packed palette indices or RGB triples. Raw pixels come from saving the bitmap as an
 * in-memory BMP, so rows arrive bottom-up with padding that the readers skip. Per-pixel alpha goes
 * into kno, and twn records whether any pixel is less than fully opaque, which drives HasAlpha and
 * CanInlineData.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal partial class BitmapConverter : ImageBase
{
    private BitmapConverter()
    {
    }

    internal BitmapConverter(Bitmap bitmap)
    {
        this.twl = bitmap;
        // Normalization must run before extraction because it may replace twl and it sets twm,
        // which IsIndexed, HasTransparency and the bit-depth switch all read.
        this.NormalizePixelFormat();
        this.ExtractPixelData();
    }

    private void NormalizePixelFormat()
    {
        Bitmap converted = null;
        // Only these three formats are kept as they are; every other format, indexed ones
        // included, is drawn at the same size onto the bitmap from BitmapFactory.ico.
        if (this.twl.PixelFormat != PixelFormat.Format32bppArgb
            && this.twl.PixelFormat != PixelFormat.Format24bppRgb
            && this.twl.PixelFormat != PixelFormat.Format32bppRgb)
        {
            converted = BitmapFactory.ico(this.twl.Width, this.twl.Height);
            using (Graphics graphics = Graphics.FromImage(converted))
            {
                graphics.DrawImage(this.twl, 0, 0);
                this.twl = converted;
            }
        }
        this.twm = this.twl.PixelFormat;
    }

    private void ExtractPixelData()
    {
        if (this.IsIndexed())
        {
            this.ReadIndexedData();
        }
        else
        {
            this.ReadRgbData();
        }
    }

    /// <summary>
    /// Saves the bitmap as BMP in memory and parses the BMP header; the returned rows run top row
    /// first with their padding kept, and stride is the padded row length.
    /// </summary>
    internal static void ReadRawBitmapData(Bitmap bitmap, out byte[] data, out int stride)
    {
        MemoryStream stream = new MemoryStream();
        bitmap.Save(stream, ImageFormat.Bmp);
        stream.Position = 0L;
        BinaryReader reader = new BinaryReader(stream);
        // Skips the two-byte signature; the fields that follow are the file size, four reserved
        // bytes and the offset of the pixel array.
        reader.ReadBytes(2);
        int fileSize = reader.ReadInt32();
        reader.ReadBytes(4);
        int dataOffset = reader.ReadInt32();
        // These reads step over the rest of the 40-byte info header (size, width, height, planes,
        // bit count, compression, image size, two resolutions, two colour counts) without using
        // the values.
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
        // Example: width 10 at 24 bits is 30 bytes padded to 32 per row, so two rows give 64 data
        // bytes and a stride of 32.
        stride = data.Length / bitmap.Height;
        // BMP stores the bottom row first, so filling the row slots in descending order leaves the
        // array top row first.
        for (int row = bitmap.Height - 1; row >= 0; row--)
        {
            stream.Read(data, row * stride, stride);
        }
        stream.Close();
        stream = null;
    }

    /// <summary>
    /// Fills knn with 3 bytes per pixel in R, G, B order and, when the format carries transparency,
    /// fills kno with one alpha byte per pixel.
    /// </summary>
    private void ReadRgbData()
    {
        int length = this.twl.Width * this.twl.Height * 3;
        this.knn = new byte[length];
        int alphaLength = this.HasTransparency() ? this.twl.Width * this.twl.Height : 0;
        this.kno = new byte[alphaLength];
        this.knp = new Color[0];
        byte[] buffer = new byte[0];
        int stride = 0;
        ReadRawBitmapData(this.twl, out buffer, out stride);
        int pixelIndex = stride < 0 ? this.knn.Length - this.twl.Width * 3 : 0;
        int alphaIndex = stride < 0 ? this.kno.Length - this.twl.Width : 0;
        int offset = 0;
        for (int row = 0; row < this.twl.Height; row++)
        {
            for (int column = 0; column < this.twl.Width; column++)
            {
                // BMP pixels are stored blue, green, red, so the three bytes are written back to
                // front.
                this.knn[pixelIndex + 2] = buffer[offset++];
                this.knn[pixelIndex + 1] = buffer[offset++];
                this.knn[pixelIndex] = buffer[offset++];
                pixelIndex += 3;
                if (this.twl.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    offset++;
                }
                else if (this.HasTransparency())
                {
                    byte alpha = buffer[offset++];
                    if (alpha < 255)
                    {
                        this.twn = true;
                    }
                    this.kno[alphaIndex++] = alpha;
                }
            }
            if (stride < 0)
            {
                offset -= this.twl.Width * 3 * 2;
            }
            else
            {
                // Jumping to the next row start drops the padding: width 10 at 24 bits consumes 30
                // bytes, and offset then moves to 32.
                offset = (row + 1) * stride;
            }
        }
    }

    /// <summary>
    /// Copies packed palette indices row by row into knn without the BMP padding and keeps the
    /// palette in knp; with a transparent palette it also records the palette alpha of the unpacked
    /// indices.
    /// </summary>
    private void ReadIndexedData()
    {
        int bitsPerComponent = this.__n4e07408562bedb8b60ce05c1();
        // Row bytes round up: width 10 at 1 bit per index gives ceil(1.25) = 2.
        int rowLength = (int) Math.Ceiling((double) (((float) this.twl.Width) * bitsPerComponent / 8f));
        this.knn = new byte[rowLength * this.twl.Height];
        int alphaLength = this.HasTransparency() ? this.twl.Width * this.twl.Height : 0;
        this.kno = new byte[alphaLength];
        this.knp = this.twl.Palette.Entries;
        int index = 0;
        int offset = 0;
        byte[] buffer;
        int stride;
        ReadRawBitmapData(this.twl, out buffer, out stride);
        int padding = stride - rowLength;
        if (!this.HasTransparency())
        {
            for (int row = 0; row < this.twl.Height; row++)
            {
                for (int i = 0; i < rowLength; i++)
                {
                    this.knn[index++] = buffer[offset++];
                }
                offset += padding;
            }
            return;
        }
        int alphaIndex = 0;
        // mask keeps the bits of one index, e.g. 15 for 4 bits, where the first shift of 4 selects
        // the high nibble.
        int mask = (1 << bitsPerComponent) - 1;
        for (int row = 0; row < this.twl.Height; row++)
        {
            for (int i = 0; i < rowLength; i++)
            {
                this.knn[index] = buffer[offset++];
                for (int shift = 8 - bitsPerComponent; shift > 0; shift -= bitsPerComponent)
                {
                    int paletteIndex = (this.knn[index] >> shift) & mask;
                    Color color = this.knp[paletteIndex];
                    this.kno[alphaIndex++] = color.A;
                    if (color.A < 255)
                    {
                        this.twn = true;
                    }
                }
                index++;
            }
            offset += padding;
        }
    }

    [SpecialName]
    internal override Image GetImage()
    {
        return this.twl;
    }

    [SpecialName]
    internal override int __nef2d127de37b942baad06145()
    {
        return this.twl.Width;
    }

    [SpecialName]
    internal override int GetHeight()
    {
        return this.twl.Height;
    }

    /// <summary>
    /// Maps the cached format to bits per colour component: 1 or 4 for the small indexed formats, 8
    /// for 8-bit indexed and 8-bit-per-channel formats, and 16 for the 48- and 64-bit formats; any
    /// other format throws.
    /// </summary>
    [SpecialName]
    internal override int __n4e07408562bedb8b60ce05c1()
    {
        switch (this.twm)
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
        int num5 = 0;
        throw new Exception(PdfNamedAction.b(string.Empty, num5));
    }

    [SpecialName]
    internal override ColorSpace GetColorSpace()
    {
        if (!this.IsIndexed())
        {
            return ColorSpace.xos();
        }
        return ColorSpace.xou();
    }

    /// <summary>
    /// Only true when extraction met an alpha below 255, so a fully opaque ARGB image reports
    /// false.
    /// </summary>
    [SpecialName]
    internal override bool HasAlpha()
    {
        return this.twn;
    }

    /// <summary>
    /// Inlining needs both an unpadded data size under 4096 bytes and no partial transparency found
    /// during extraction.
    /// </summary>
    [SpecialName]
    internal override bool CanInlineData()
    {
        if (this.GetDataSize() < 0x1000)
        {
            return !this.twn;
        }
        return false;
    }

    [SpecialName]
    internal bool HasTransparency()
    {
        if (Image.IsAlphaPixelFormat(this.twm))
        {
            return true;
        }
        if (!this.IsIndexed())
        {
            return false;
        }
        // For indexed images, transparency comes from the GDI+ has-alpha palette flag, value 1.
        return ((this.twl.Palette.Flags & 1) == 1);
    }

    [SpecialName]
    internal bool IsIndexed()
    {
        return ((this.twm & PixelFormat.Indexed) == PixelFormat.Indexed);
    }

    [SpecialName]
    internal int GetDataSize()
    {
        // Unpadded size: 100 by 100 pixels at 24 bits is 30000 bytes.
        return (((this.twl.Width * this.twl.Height) * Image.GetPixelFormatSize(this.twm)) / 8);
    }
}
