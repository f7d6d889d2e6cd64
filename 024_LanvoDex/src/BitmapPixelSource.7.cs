/*
 * Wraps a GDI+ bitmap and unpacks its pixels into flat byte arrays: colour or palette-index bytes
 * in kxu, one alpha byte per pixel in kxv, and the palette in kxw. The constructor first settles
 * the pixel format, redrawing unsupported formats onto a new bitmap, and only then extracts data,
 * because extraction depends on the settled pixelFormat field. Both extraction paths obtain
 * top-down rows by saving the bitmap as an in-memory BMP and reading its pixel area. While
 * extracting, alphaDetected is set if any pixel or palette entry has alpha below 255, and the
 * overrides later report it.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class BitmapPixelSource : ImageSourceBase
{
    private BitmapPixelSource()
    {
    }

    /// <summary>
    /// NormalizePixelFormat must run before ExtractPixelData, since the latter reads pixelFormat
    /// and may use a replaced sourceBitmap.
    /// </summary>
    internal BitmapPixelSource(Bitmap bitmap)
    {
        this.sourceBitmap = bitmap;
        this.NormalizePixelFormat();
        this.ExtractPixelData();
    }

    private void NormalizePixelFormat()
    {
        // Any format other than these three is drawn at the origin onto a same-sized bitmap from
        // BitmapFactory.imo, and that bitmap replaces sourceBitmap; pixelFormat is then taken from
        // whichever bitmap remains.
        if (this.sourceBitmap.PixelFormat != PixelFormat.Format32bppArgb
            && this.sourceBitmap.PixelFormat != PixelFormat.Format24bppRgb
            && this.sourceBitmap.PixelFormat != PixelFormat.Format32bppRgb)
        {
            Bitmap converted = BitmapFactory.imo(this.sourceBitmap.Width, this.sourceBitmap.Height);
            using (Graphics graphics = Graphics.FromImage((Image)converted))
            {
                graphics.DrawImage((Image)this.sourceBitmap, 0, 0);
                this.sourceBitmap = converted;
            }
        }
        this.pixelFormat = this.sourceBitmap.PixelFormat;
    }

    private void ExtractPixelData()
    {
        if (!this.IsIndexed())
        {
            this.ExtractDirectColorData();
        }
        else
            this.ExtractIndexedData();
    }

    /// <summary>
    /// Follows the BMP file layout: a 2-byte signature, the file size, 4 reserved bytes and the
    /// pixel-data offset, then the info-header fields, which are read and discarded. Everything
    /// from the offset to the file size is treated as pixel rows, and the stride is that length
    /// divided by the height.
    /// </summary>
    internal static void ReadBitmapRows(Bitmap bitmap, out byte[] data, out int stride)
    {
        MemoryStream memoryStream = new MemoryStream();
        bitmap.Save((Stream)memoryStream, ImageFormat.Bmp);
        memoryStream.Position = 0L;
        BinaryReader binaryReader = new BinaryReader((Stream)memoryStream);
        binaryReader.ReadBytes(2);
        int count = binaryReader.ReadInt32();
        binaryReader.ReadBytes(4);
        int dataOffset = binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt16();
        binaryReader.ReadInt16();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        memoryStream.Position = (long)dataOffset;
        data = new byte[count - dataOffset];
        stride = data.Length / bitmap.Height;
        // BMP rows are stored bottom-up, so each row read from the stream is written from the last
        // slot upward, which leaves data in top-down order.
        for (int row = bitmap.Height - 1; row >= 0; row--)
        {
            memoryStream.Read(data, row * stride, stride);
        }
        memoryStream.Close();
        memoryStream = null;
    }

    private void ExtractDirectColorData()
    {
        // kxu holds three bytes per pixel in R, G, B order, and kxv is empty unless the format
        // carries alpha.
        this.kxu = new byte[this.sourceBitmap.Width * this.sourceBitmap.Height * 3];
        int alphaLength = this.HasAlphaChannel() ? this.sourceBitmap.Width * this.sourceBitmap.Height : 0;
        this.kxv = new byte[alphaLength];
        this.kxw = new Color[0];
        byte[] rows = new byte[0];
        int stride = 0;
        BitmapPixelSource.ReadBitmapRows(this.sourceBitmap, out rows, out stride);
        int colorIndex = 0;
        int alphaIndex = 0;
        int sourceIndex = 0;
        for (int row = 0; row < this.sourceBitmap.Height; row++)
        {
            for (int column = 0; column < this.sourceBitmap.Width; column++)
            {
                // BMP stores each pixel as B, G, R, so the bytes are written into kxu in reverse.
                this.kxu[colorIndex + 2] = rows[sourceIndex++];
                this.kxu[colorIndex + 1] = rows[sourceIndex++];
                this.kxu[colorIndex] = rows[sourceIndex++];
                colorIndex += 3;
                // A 32bppRgb pixel has an unused fourth byte that is skipped; with alpha, that
                // byte is the pixel's alpha instead.
                if (this.sourceBitmap.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    sourceIndex++;
                }
                else if (this.HasAlphaChannel())
                {
                    byte alpha = rows[sourceIndex++];
                    if (alpha < byte.MaxValue)
                        this.alphaDetected = true;
                    this.kxv[alphaIndex++] = alpha;
                }
            }
            // Rows are padded to a multiple of four bytes, so each row starts at row times stride.
            // For example, a 5-pixel 24bpp row uses 15 bytes but occupies a 16-byte stride.
            sourceIndex = (row + 1) * stride;
        }
    }

    private void ExtractIndexedData()
    {
        // Bytes of packed indices per row, rounded up: width 10 at 4 bits gives 40/8 = 5, and
        // width 3 at 1 bit gives ceil(0.375) = 1.
        int count = (int)Math.Ceiling((double)((float)this.sourceBitmap.Width * (float)this.__n4e07408562bedb8b60ce05c1() / 8f));
        int num1 = count * this.sourceBitmap.Height;
        this.kxu = new byte[num1];
        int alphaLength = this.HasAlphaChannel() ? this.sourceBitmap.Width * this.sourceBitmap.Height : 0;
        this.kxv = new byte[alphaLength];
        this.kxw = this.sourceBitmap.Palette.Entries;
        int targetIndex = 0;
        int sourceIndex = 0;
        byte[] rows;
        int stride;
        BitmapPixelSource.ReadBitmapRows(this.sourceBitmap, out rows, out stride);
        // The padding is the stride's extra bytes beyond the packed data, skipped after each row
        // so that kxu keeps only the packed bytes.
        int padding = stride - count;
        if (this.HasAlphaChannel())
        {
            int alphaIndex = 0;
            // The mask keeps one index of the current bit depth: 4 bits gives 15 and 1 bit gives
            // 1.
            int mask = (1 << this.__n4e07408562bedb8b60ce05c1()) - 1;
            for (int row = 0; row < this.sourceBitmap.Height; row++)
            {
                for (int column = 0; column < count; column++)
                {
                    this.kxu[targetIndex] = rows[sourceIndex++];
                    for (int shift = 8 - this.__n4e07408562bedb8b60ce05c1(); shift > 0; shift -= this.__n4e07408562bedb8b60ce05c1())
                    {
                        // Each index shifted out of the packed byte selects a palette entry, and
                        // that entry's alpha becomes the pixel's alpha.
                        Color color = this.kxw[this.kxu[targetIndex] >> shift & mask];
                        this.kxv[alphaIndex++] = color.A;
                        if (color.A < byte.MaxValue)
                            this.alphaDetected = true;
                    }
                    targetIndex++;
                }
                sourceIndex += padding;
            }
        }
        else
        {
            for (int row = 0; row < this.sourceBitmap.Height; row++)
            {
                for (int column = 0; column < count; column++)
                {
                    this.kxu[targetIndex++] = rows[sourceIndex++];
                }
                sourceIndex += padding;
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override Image __n6b86b273ff34fce19d6b804e()
    {
        return this.sourceBitmap;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int __n4b227777d4dd1fc61c6f884f()
    {
        return this.sourceBitmap.Width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int __nd4735e3a265e16eee03f5971()
    {
        return this.sourceBitmap.Height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int __n4e07408562bedb8b60ce05c1()
    {
        // Returns bits per sample rather than bits per pixel: the 24- and 32-bit formats give 8
        // and the 48- and 64-bit ones 16. Any other format throws.
        switch (this.pixelFormat)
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
                throw new Exception(LanvoDex.Actions.PdfNamedAction.b("помоч09чьб)уце8рчю8\"яа&хщь\n.əШëЬЂF\u065F\u0001ă", 5));
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override ImageDataLayout __nef2d127de37b942baad06145()
    {
        // The layout chosen follows IsIndexed, so it matches whichever extraction path filled kxu.
        if (!this.IsIndexed())
        {
            return ImageDataLayout.zch();
        }
        else
            return ImageDataLayout.zcj();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool uys()
    {
        return this.alphaDetected;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool __ne7f6c011776e8db7cd330b54()
    {
        // True only when the raw pixel data is under 4096 bytes and no translucent pixel was
        // found. For example, a 32×32 24bpp image is 3072 bytes and qualifies if it is fully
        // opaque.
        if (this.GetRawDataSize() >= 4096)
            return false;
        else
            return !this.alphaDetected;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasAlphaChannel()
    {
        // Indexed formats have no alpha in the format itself, so their alpha comes from the
        // palette's flags, where bit 1 marks entries that carry alpha.
        if (Image.IsAlphaPixelFormat(this.pixelFormat))
            return true;
        if (!this.IsIndexed())
            return false;
        return (this.sourceBitmap.Palette.Flags & 1) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsIndexed()
    {
        // Tests only the Indexed flag bit of the PixelFormat value, which 1-, 4- and 8-bit indexed
        // formats share.
        return (this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRawDataSize()
    {
        // Total bytes without row padding: width × height × bits per pixel / 8. For example,
        // 100×50 at 24bpp gives 15000.
        return this.sourceBitmap.Width * this.sourceBitmap.Height * Image.GetPixelFormatSize(this.pixelFormat) / 8;
    }
}
