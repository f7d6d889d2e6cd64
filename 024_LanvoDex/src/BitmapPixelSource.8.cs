/*
 * Turns a GDI+ bitmap into flat buffers: one holds either RGB triples or packed palette indices
 * row by row, and a separate buffer holds one alpha byte per pixel. It also records whether any
 * pixel is partly transparent. The constructor first redraws bitmaps that are not 32bpp ARGB,
 * 24bpp RGB or 32bpp RGB into a new bitmap, then records the pixel format, then loads the bytes;
 * each loader reads that recorded format. Pixel bytes come from saving the bitmap as BMP in memory
 * and reading its rows back top to bottom.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class BitmapPixelSource : PixelSourceBase
{
    /// <summary>
    /// Either the bitmap passed in or the redrawn copy that NormalizeFormat makes from it.
    /// </summary>
    private Bitmap sourceBitmap;

    /// <summary>
    /// Set by NormalizeFormat. NeedsAlpha, IsIndexedFormat and the bit-depth switch all read this,
    /// so it must be set before any pixel loading.
    /// </summary>
    private PixelFormat pixelFormat;

    /// <summary>
    /// Set to true only while loading, by any alpha byte or palette alpha below 255. It is never
    /// reset afterwards.
    /// </summary>
    private bool hasTransparency;

    /// <summary>
    /// Holds R,G,B triples for direct formats, or packed palette indices with the row padding
    /// removed for indexed formats.
    /// </summary>
    private byte[] rgbBuffer;

    /// <summary>
    /// Holds one alpha byte per pixel when NeedsAlpha is true; otherwise it is a zero-length array.
    /// </summary>
    private byte[] outputBuffer;

    /// <summary>
    /// Empty for direct formats; for indexed formats it holds the bitmap's palette entries.
    /// </summary>
    private Color[] paletteColors;

    private BitmapPixelSource()
    {
    }

    internal BitmapPixelSource(Bitmap bitmap)
    {
        this.sourceBitmap = bitmap;
        // Must run before LoadPixelData, because the loaders branch on pixelFormat.
        this.NormalizeFormat();
        this.LoadPixelData();
    }

    private void NormalizeFormat()
    {
        if (this.sourceBitmap.PixelFormat != PixelFormat.Format32bppArgb
            && this.sourceBitmap.PixelFormat != PixelFormat.Format24bppRgb
            && this.sourceBitmap.PixelFormat != PixelFormat.Format32bppRgb)
        {
            Bitmap bitmap = BitmapFactory.ike(this.sourceBitmap.Width, this.sourceBitmap.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.DrawImage(this.sourceBitmap, 0, 0);
                // The original bitmap is replaced here but not disposed by this method.
                this.sourceBitmap = bitmap;
            }
        }
        this.pixelFormat = this.sourceBitmap.PixelFormat;
    }

    private void LoadPixelData()
    {
        if (!this.IsIndexedFormat())
        {
            this.LoadDirectPixels();
            return;
        }
        this.LoadIndexedPixels();
    }

    /// <summary>
    /// Parses the BMP file header for the total size and the pixel-data offset, then skips the
    /// 40-byte info header fields, whose values are not used. The stride includes the BMP's 4-byte
    /// row padding: a 10x5 24bpp image has 30 pixel bytes per row padded to 32, so 160 data bytes
    /// give a stride of 32. BMP rows are stored bottom-up, so the loop fills the last row slot
    /// first, which leaves data in top-down order.
    /// </summary>
    internal static void ExtractBitmapRows(Bitmap bitmap, out byte[] data, out int stride)
    {
        MemoryStream memoryStream = new MemoryStream();
        bitmap.Save(memoryStream, ImageFormat.Bmp);
        memoryStream.Position = 0L;
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        binaryReader.ReadBytes(2);
        int length = binaryReader.ReadInt32();
        binaryReader.ReadBytes(4);
        int offset = binaryReader.ReadInt32();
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
        memoryStream.Position = offset;
        data = new byte[length - offset];
        stride = data.Length / bitmap.Height;
        int row = bitmap.Height - 1;
        while (row >= 0)
        {
            memoryStream.Read(data, row * stride, stride);
            row--;
        }
        memoryStream.Close();
        memoryStream = null;
    }

    private void LoadDirectPixels()
    {
        // Three bytes per pixel, whatever the source depth is.
        int rgbLength = this.sourceBitmap.Width * this.sourceBitmap.Height * 3;
        this.rgbBuffer = new byte[rgbLength];
        int alphaLength = this.NeedsAlpha() ? this.sourceBitmap.Width * this.sourceBitmap.Height : 0;
        this.outputBuffer = new byte[alphaLength];
        this.paletteColors = new Color[0];
        byte[] data = new byte[0];
        int stride = 0;
        ExtractBitmapRows(this.sourceBitmap, out data, out stride);
        int rgbIndex = (stride < 0) ? this.rgbBuffer.Length - this.sourceBitmap.Width * 3 : 0;
        int alphaIndex = (stride < 0) ? this.outputBuffer.Length - this.sourceBitmap.Width : 0;
        int dataIndex = 0;
        for (int row = 0; row < this.sourceBitmap.Height; row++)
        {
            for (int column = 0; column < this.sourceBitmap.Width; column++)
            {
                // BMP stores the bytes as B,G,R(,A), so each triple is written in reverse to give
                // R,G,B order.
                this.rgbBuffer[rgbIndex + 2] = data[dataIndex++];
                this.rgbBuffer[rgbIndex + 1] = data[dataIndex++];
                this.rgbBuffer[rgbIndex] = data[dataIndex++];
                rgbIndex += 3;
                // For 32bpp RGB the fourth byte is skipped. For alpha formats it goes to
                // outputBuffer; 24bpp has no fourth byte.
                if (this.sourceBitmap.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    dataIndex++;
                }
                else if (this.NeedsAlpha())
                {
                    byte alpha = data[dataIndex++];
                    if (alpha < 255)
                    {
                        this.hasTransparency = true;
                    }
                    this.outputBuffer[alphaIndex++] = alpha;
                }
            }
            if (stride < 0)
            {
                dataIndex -= this.sourceBitmap.Width * 3 * 2;
            }
        }
    }

    private void LoadIndexedPixels()
    {
        // Bits per pixel for indexed formats: 1, 4 or 8.
        int bitsPerPixel = this.__n4e07408562bedb8b60ce05c1();
        // Bytes per packed row, rounded up: a width of 10 at 1bpp gives 1.25, so 2 bytes; at 4bpp
        // it gives 5 bytes.
        int rowLength = (int)Math.Ceiling((double)((float)this.sourceBitmap.Width * (float)bitsPerPixel / 8f));
        int rgbLength = rowLength * this.sourceBitmap.Height;
        this.rgbBuffer = new byte[rgbLength];
        int alphaLength = this.NeedsAlpha() ? this.sourceBitmap.Width * this.sourceBitmap.Height : 0;
        this.outputBuffer = new byte[alphaLength];
        this.paletteColors = this.sourceBitmap.Palette.Entries;
        int targetIndex = 0;
        int dataIndex = 0;
        byte[] data;
        int stride;
        ExtractBitmapRows(this.sourceBitmap, out data, out stride);
        // The bytes at the end of each BMP row beyond the packed pixels; they are skipped after
        // every row.
        int padding = stride - rowLength;
        if (this.NeedsAlpha())
        {
            int alphaIndex = 0;
            // For example, 4bpp gives mask 15, and the shift loop then runs once at shift 4,
            // reading the palette entry of the high nibble.
            int mask = (1 << bitsPerPixel) - 1;
            for (int row = 0; row < this.sourceBitmap.Height; row++)
            {
                for (int column = 0; column < rowLength; column++)
                {
                    this.rgbBuffer[targetIndex] = data[dataIndex++];
                    for (int shift = 8 - bitsPerPixel; shift > 0; shift -= bitsPerPixel)
                    {
                        Color color = this.paletteColors[(this.rgbBuffer[targetIndex] >> shift) & mask];
                        this.outputBuffer[alphaIndex++] = color.A;
                        if (color.A < 255)
                        {
                            this.hasTransparency = true;
                        }
                    }
                    targetIndex++;
                }
                dataIndex += padding;
            }
            return;
        }
        for (int row = 0; row < this.sourceBitmap.Height; row++)
        {
            for (int column = 0; column < rowLength; column++)
            {
                this.rgbBuffer[targetIndex++] = data[dataIndex++];
            }
            dataIndex += padding;
        }
    }

    internal override Image GetSourceImage()
    {
        return this.sourceBitmap;
    }

    internal override int GetWidth()
    {
        return this.sourceBitmap.Width;
    }

    internal override int GetHeight()
    {
        return this.sourceBitmap.Height;
    }

    /// <summary>
    /// Bits per component: 1 or 4 for the small indexed formats, 8 for 8bpp indexed and the
    /// 24/32-bit formats, and 16 for the 48/64-bit formats. Any other format throws.
    /// </summary>
    internal override int __n4e07408562bedb8b60ce05c1()
    {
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
                throw new Exception(PdfNamedAction.b("ùûÇ", 3));
        }
    }

    /// <summary>
    /// Chooses between two ColorModel values, depending only on whether the recorded format is
    /// indexed.
    /// </summary>
    internal override ColorModel __nef2d127de37b942baad06145()
    {
        if (this.IsIndexedFormat())
        {
            return ColorModel.yda();
        }
        return ColorModel.ycy();
    }

    internal override bool IsTransparent()
    {
        return this.hasTransparency;
    }

    /// <summary>
    /// True only when the packed data is under 4096 bytes and no transparency was found. A 32x32
    /// image at 24bpp is 3072 bytes, so it qualifies if opaque; at 32bpp it is exactly 4096 bytes
    /// and does not.
    /// </summary>
    internal override bool IsSmallOpaque()
    {
        if (this.GetDataSize() < 4096)
        {
            return !this.hasTransparency;
        }
        return false;
    }

    /// <summary>
    /// True for alpha pixel formats. For indexed formats it is true when the palette flags have the
    /// lowest bit set, which is GDI+'s HasAlpha palette flag.
    /// </summary>
    internal bool NeedsAlpha()
    {
        if (Image.IsAlphaPixelFormat(this.pixelFormat))
        {
            return true;
        }
        if (!this.IsIndexedFormat())
        {
            return false;
        }
        return (this.sourceBitmap.Palette.Flags & 1) == 1;
    }

    internal bool IsIndexedFormat()
    {
        return (this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    internal int GetDataSize()
    {
        // Bits across all pixels, divided by 8: 100x100 at 24bpp gives 30000 bytes.
        return (this.sourceBitmap.Width * this.sourceBitmap.Height * Image.GetPixelFormatSize(this.pixelFormat)) / 8;
    }
}
