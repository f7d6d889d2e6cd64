/*
 * Wraps a System.Drawing Bitmap and, when constructed, turns its pixels into the inherited arrays
 * lbp (colour or palette-index bytes), lbq (one alpha byte per pixel) and lbr (palette). Formats
 * other than 32bpp ARGB, 24bpp RGB and 32bpp RGB are first redrawn onto a bitmap from
 * BitmapFactory.iqj. The pixel bytes are then taken by saving the bitmap as BMP into memory and
 * reading its rows, stored bottom-up, into top-down order. Direct formats become RGB triples with
 * a separate alpha array, while indexed formats keep their packed index bytes with the row padding
 * removed. A flag records whether any alpha below 255 was seen, and IsOpaque and IsCompact read
 * it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal class BitmapPixelSource : BitmapSourceBase {
    Bitmap bitmap;
    PixelFormat pixelFormat;
    /// <summary>
    /// Becomes true only when the reading pass meets an alpha value below 255, either from the
    /// pixel data or from a palette entry that is used.
    /// </summary>
    bool hasTransparency;

    private BitmapPixelSource() {
    }

    internal BitmapPixelSource(Bitmap bitmap)
    {
        this.bitmap = bitmap;
        // Must run before ReadPixels, because pixelFormat is set only here and IsIndexed and
        // HasAlpha both read it.
        NormalizeFormat();
        ReadPixels();
    }

    private void NormalizeFormat()
    {
        if (!(this.bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb || this.bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb || this.bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb))
        {
            Bitmap converted = BitmapFactory.iqj(this.bitmap.Width, this.bitmap.Height);
            Graphics graphics = Graphics.FromImage(converted);
            try
            {
                graphics.DrawImage(this.bitmap, 0, 0);
                // The field is swapped only after DrawImage returns, so a failed draw leaves the
                // original bitmap in place.
                this.bitmap = converted;
            }
            finally
            {
                if (graphics != null)
                {
                    ((IDisposable)graphics).Dispose();
                }
            }
        }

        // Taken from the bitmap that will actually be read, which may be the redrawn one.
        pixelFormat = this.bitmap.PixelFormat;
    }

    private void ReadPixels()
    {
        if (!IsIndexed)
        {
            ReadDirectPixels();
        }
        else
        {
            ReadIndexedPixels();
        }
    }

    /// <summary>
    /// Returns the BMP pixel data as a top-down array, along with the number of bytes per row,
    /// including any padding.
    /// </summary>
    internal static void ExtractRows(Bitmap bitmap, out byte[] bytes, out int widthBytesCount)
    {
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
        memoryStream.Position = 0;
        System.IO.BinaryReader reader = new System.IO.BinaryReader(memoryStream);
        // Parses the 14-byte BMP file header: a 2-byte signature, the file size, 4 reserved bytes
        // and the offset to the pixel data.
        reader.ReadBytes(2);
        int fileSize = reader.ReadInt32();
        reader.ReadBytes(4);
        int dataOffset = reader.ReadInt32();
        reader.ReadInt32(); // The information header size is usually 40 bytes
        // Skips the remaining BITMAPINFOHEADER fields: width, height, planes, bit count,
        // compression, image size, both resolutions and both colour counts.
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
        memoryStream.Position = dataOffset;
        bytes = new byte[fileSize - dataOffset];
        // Infers the row stride from the data size. For example, 3 pixels at 24bpp take 9 bytes,
        // padded to 12, so 2 rows give 24 bytes and a stride of 12.
        widthBytesCount = bytes.Length / bitmap.Height;
        // BMP stores the bottom row first, so filling from the last row upward yields top-down
        // order.
        for (int row = bitmap.Height - 1; row >= 0; row--)
        {
            memoryStream.Read(bytes, row * widthBytesCount, widthBytesCount);
        }

        memoryStream.Close();
        memoryStream = null;
    }

    private void ReadDirectPixels()
    {
        int colorSize = this.bitmap.Width * this.bitmap.Height * 3;
        lbp = new byte[colorSize];
        // One alpha byte per pixel when the format carries alpha, otherwise an empty array.
        int alphaSize = HasAlpha ? this.bitmap.Width * this.bitmap.Height : 0;
        lbq = new byte[alphaSize];
        lbr = new Color[0];
        byte[] bytes = new byte[0];
        int widthBytesCount = 0;
        ExtractRows(this.bitmap, out bytes, out widthBytesCount);
        int colorIndex = widthBytesCount < 0 ? lbp.Length - this.bitmap.Width * 3 : 0;
        int alphaIndex = widthBytesCount < 0 ? lbq.Length - this.bitmap.Width : 0;
        int sourceIndex = 0;
        for (int row = 0; row < this.bitmap.Height; row++)
        {
            int rowStart = sourceIndex;
            for (int column = 0; column < this.bitmap.Width; column++)
            {
                // BMP stores each pixel as blue, green, red, so the bytes are written back in
                // reverse to give R, G, B.
                lbp[colorIndex + 2] = bytes[sourceIndex++];
                lbp[colorIndex + 1] = bytes[sourceIndex++];
                lbp[colorIndex] = bytes[sourceIndex++];
                colorIndex += 3;
                if (this.bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
                {
                    // 32bpp RGB has a fourth byte with no meaning, which is skipped.
                    sourceIndex++;
                }
                else if (HasAlpha)
                {
                    // For ARGB the alpha byte follows the blue, green and red bytes.
                    byte alpha = bytes[sourceIndex++];
                    if (alpha < 255)
                    {
                        hasTransparency = true;
                    }

                    lbq[alphaIndex++] = alpha;
                }
            }

            if (widthBytesCount < 0)
            {
                sourceIndex -= this.bitmap.Width * 3 * 2;
            }
            else
            {
                // Jumps to the next stored row, which skips the padding. For example, with width 3
                // at 24bpp, 9 bytes are read and the next row starts 12 bytes after rowStart.
                sourceIndex = rowStart + widthBytesCount;
            }
        }
    }

    private void ReadIndexedPixels()
    {
        int bitsPerPixel = __n4e07408562bedb8b60ce05c1;
        // Packed bytes per row, rounded up. For example, 10 pixels at 4bpp give 40/8 = 5 bytes,
        // and 10 pixels at 1bpp give 1.25, which rounds up to 2.
        int rowBytes = (int)System.Math.Ceiling((this.bitmap.Width * bitsPerPixel / 8.0f));
        int colorSize = rowBytes * this.bitmap.Height;
        lbp = new byte[colorSize];
        int alphaSize = HasAlpha ? this.bitmap.Width * this.bitmap.Height : 0;
        lbq = new byte[alphaSize];
        lbr = this.bitmap.Palette.Entries;
        int targetIndex = 0;
        int sourceIndex = 0;
        byte[] bytes;
        int widthBytesCount;
        ExtractRows(this.bitmap, out bytes, out widthBytesCount);
        // The alignment bytes at the end of each stored row, which are skipped so that lbp holds
        // exactly rowBytes per row.
        int padding = widthBytesCount - rowBytes;
        if (HasAlpha)
        {
            int alphaIndex = 0;
            // Selects one index. The mask is 1 for 1bpp, 15 for 4bpp and 255 for 8bpp.
            int mask = (1 << bitsPerPixel) - 1;
            for (int row = 0; row < this.bitmap.Height; row++)
            {
                int column = 0;
                for (int i = 0; i < rowBytes; i++)
                {
                    lbp[targetIndex] = bytes[sourceIndex++];
                    // Walks from the high bits down, so at 4bpp the first pixel is the high nibble
                    // (shift 4, then 0). The column check ignores the unused bits in the last byte
                    // of a row.
                    for (int shift = 8 - bitsPerPixel; shift >= 0 && column < this.bitmap.Width; shift -= bitsPerPixel)
                    {
                        // The alpha of the palette colour that the index points to becomes that
                        // pixel's alpha.
                        Color color = lbr[(lbp[targetIndex] >> shift) & mask];
                        lbq[alphaIndex++] = color.A;
                        if (color.A < 255)
                        {
                            hasTransparency = true;
                        }

                        column++;
                    }

                    targetIndex++;
                }

                sourceIndex += padding;
            }
        }
        else
        {
            // Without alpha only the packed bytes are copied, and the palette is not consulted.
            for (int row = 0; row < this.bitmap.Height; row++)
            {
                for (int i = 0; i < rowBytes; i++)
                {
                    lbp[targetIndex++] = bytes[sourceIndex++];
                }

                sourceIndex += padding;
            }
        }
    }

    internal override System.Drawing.Image Image
    {
        get { return this.bitmap; }
    }

    internal override int Width
    {
        get { return this.bitmap.Width; }
    }

    internal override int Height
    {
        get { return this.bitmap.Height; }
    }

    /// <summary>
    /// Gives 8 for the 24 and 32bpp formats and for 8bpp indexed, the index width for 1 and 4bpp
    /// indexed, and 16 for the 48 and 64bpp formats. Any other format throws.
    /// </summary>
    internal override int __n4e07408562bedb8b60ce05c1
    {
        get
        {
            switch (pixelFormat)
            {
                case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                    return 8;
                case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                    return 1;
                case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
                    return 4;
                case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
                case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
                case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
                    return 16;
                default:
                    throw new Exception(LanvoDex.Actions.PdfNamedAction.b("๘๕ณ๊๗ฮࡠࡩ࡮ࡥࡴࡳ࠱ࡪ࡯࡭࡬࡬࡯࡭ࡻࡽࡦࡷࡱๆ๠๏ࡸ๷๞‫", 14));
            }
        }
    }

    internal override ColorEncoding __nef2d127de37b942baad06145
    {
        get
        {
            // Direct formats report aaaa and indexed formats report aaac.
            if (!IsIndexed)
            {
                return ColorEncoding.aaaa();
            }

            return ColorEncoding.aaac();
        }
    }

    internal override bool IsOpaque
    {
        get { return hasTransparency; }
    }

    internal override bool IsCompact
    {
        // True only when the raw data is under 4096 bytes and no partial alpha was seen. For
        // example, 32x32 at 32bpp is exactly 4096, so this gives false.
        get
        {
            if (DataSize < 4096)
            {
                return !hasTransparency;
            }

            return false;
        }
    }

    internal bool HasAlpha
    {
        get
        {
            // Formats that carry alpha per pixel count directly. Indexed formats count only when
            // bit 0 of the palette flags is set.
            if (Image.IsAlphaPixelFormat(pixelFormat))
            {
                return true;
            }

            if (!IsIndexed)
            {
                return false;
            }

            return (this.bitmap.Palette.Flags & 1) == 1;
        }
    }

    internal bool IsIndexed
    {
        // Tests the Indexed flag bit of the format, not a specific format value.
        get { return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed; }
    }

    internal int DataSize
    {
        // Unpadded size in bytes. For example, 10x10 at 4bpp gives 100*4/8 = 50.
        get { return this.bitmap.Width * this.bitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8; }
    }
}
