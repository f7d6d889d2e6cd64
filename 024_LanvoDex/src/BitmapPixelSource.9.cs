/*
 * Converts a GDI+ bitmap into raw byte arrays of colour or palette-index data plus an optional
 * alpha channel. The constructor first runs NormalizeFormat, which redraws any bitmap that is not
 * 32bpp ARGB, 24bpp RGB or 32bpp RGB into a new bitmap from BitmapFactory.iiy, and records its
 * pixel format. ExtractPixels then takes the indexed or the RGB path. Both paths read their bytes
 * through ReadBmpPixels, which saves the bitmap as an in-memory BMP. The flags gathered while
 * extracting feed UsesTransparency and IsCompact.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

#pragma warning disable 1591
internal partial class BitmapPixelSource : ImageSourceBase
{
    private BitmapPixelSource()
    {
    }

    /// <summary>
    /// NormalizeFormat must run before ExtractPixels: HasAlpha, IsIndexed and BitsPerComponent all
    /// read the pixelFormat field, which only NormalizeFormat assigns.
    /// </summary>
    internal BitmapPixelSource(Bitmap bitmap)
    {
        this.bitmap = bitmap;
        this.NormalizeFormat();
        this.ExtractPixels();
    }

    private void NormalizeFormat()
    {
        Graphics graphics = null;
        Bitmap image = null;
        if (this.bitmap.PixelFormat != PixelFormat.Format32bppArgb
            && this.bitmap.PixelFormat != PixelFormat.Format24bppRgb
            && this.bitmap.PixelFormat != PixelFormat.Format32bppRgb)
        {
            image = BitmapFactory.iiy(this.bitmap.Width, this.bitmap.Height);
            graphics = Graphics.FromImage(image);
            try
            {
                graphics.DrawImage(this.bitmap, 0, 0);
                // The converted copy replaces the field, so every later member, Image included,
                // works on the redrawn bitmap.
                this.bitmap = image;
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
        }
        this.pixelFormat = this.bitmap.PixelFormat;
    }

    private void ExtractPixels()
    {
        if (!this.IsIndexed)
        {
            this.ExtractRgbPixels();
            return;
        }
        this.ExtractIndexedPixels();
    }

    /// <summary>
    /// The BMP file header stores the file size at byte 2 and the pixel-data offset at byte 10. The
    /// 40-byte info header read after them is discarded, because the stream is moved to the data
    /// offset. Rows are stored bottom-up, so filling rows from Height-1 down to 0 leaves the top
    /// row first in pixels. Example: a 3x2 image at 24bpp has 9-byte rows padded to 12, so the data
    /// is 24 bytes and the stride is 24 / 2 = 12.
    /// </summary>
    internal static void ReadBmpPixels(Bitmap image, out byte[] pixels, out int stride)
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
        pixels = new byte[fileSize - dataOffset];
        // The stride includes the row padding, because it is the whole data length divided evenly
        // by the row count.
        stride = pixels.Length / image.Height;
        for (int row = image.Height - 1; row >= 0; row--)
        {
            stream.Read(pixels, row * stride, stride);
        }
        stream.Close();
        stream = null;
    }

    /// <summary>
    /// Produces three bytes per pixel in R,G,B order and, for alpha formats, one alpha byte per
    /// pixel. Any alpha below 255 sets hasTransparency.
    /// </summary>
    private void ExtractRgbPixels()
    {
        byte[] pixels;
        int stride;
        this.rgbData = new byte[(this.bitmap.Width * this.bitmap.Height) * 3];
        int alphaLength = this.HasAlpha ? this.bitmap.Width * this.bitmap.Height : 0;
        this.alphaData = new byte[alphaLength];
        this.palette = new Color[0];
        ReadBmpPixels(this.bitmap, out pixels, out stride);
        int rgbIndex = stride < 0 ? this.rgbData.Length - (this.bitmap.Width * 3) : 0;
        int alphaIndex = stride < 0 ? this.alphaData.Length - this.bitmap.Width : 0;
        int sourceIndex = 0;
        for (int row = 0; row < this.bitmap.Height; row++)
        {
            int rowStart = sourceIndex;
            for (int column = 0; column < this.bitmap.Width; column++)
            {
                // BMP stores each pixel as B,G,R, so the three bytes are written in reverse.
                // Stored bytes 10,20,30 become rgbData 30,20,10.
                this.rgbData[rgbIndex + 2] = pixels[sourceIndex++];
                this.rgbData[rgbIndex + 1] = pixels[sourceIndex++];
                this.rgbData[rgbIndex] = pixels[sourceIndex++];
                rgbIndex += 3;
                if (this.bitmap.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    // The fourth byte of a 32bpp RGB pixel carries no alpha and is skipped.
                    sourceIndex++;
                }
                else if (this.HasAlpha)
                {
                    byte alpha = pixels[sourceIndex++];
                    if (alpha < 255)
                    {
                        this.hasTransparency = true;
                    }
                    this.alphaData[alphaIndex++] = alpha;
                }
            }
            if (stride >= 0)
            {
                // Jumping from rowStart by the stride skips the padding. At 3 pixels and 24bpp, 9
                // bytes are read and the next row starts 12 bytes later.
                sourceIndex = rowStart + stride;
            }
            else
            {
                sourceIndex -= (this.bitmap.Width * 3) * 2;
            }
        }
    }

    /// <summary>
    /// Keeps the packed index bytes unchanged, without expanding them to colours, and copies the
    /// bitmap's palette. Example: width 10 at 1 bit gives ceil(10 / 8) = 2 bytes per row. Any
    /// stride bytes beyond rowBytes are skipped as padding.
    /// </summary>
    private void ExtractIndexedPixels()
    {
        byte[] pixels;
        int stride;
        int rowBytes = (int) Math.Ceiling((double) ((this.bitmap.Width * this.BitsPerComponent) / 8f));
        this.rgbData = new byte[rowBytes * this.bitmap.Height];
        int alphaLength = this.HasAlpha ? this.bitmap.Width * this.bitmap.Height : 0;
        this.alphaData = new byte[alphaLength];
        this.palette = this.bitmap.Palette.Entries;
        int targetIndex = 0;
        int sourceIndex = 0;
        ReadBmpPixels(this.bitmap, out pixels, out stride);
        int padding = stride - rowBytes;
        if (this.HasAlpha)
        {
            int alphaIndex = 0;
            // With 4 bits per index the mask is 15, so a shifted byte yields an index from 0 to 15
            // into the palette.
            int mask = (1 << this.BitsPerComponent) - 1;
            for (int row = 0; row < this.bitmap.Height; row++)
            {
                for (int column = 0; column < rowBytes; column++)
                {
                    this.rgbData[targetIndex] = pixels[sourceIndex++];
                    for (int shift = 8 - this.BitsPerComponent; shift > 0; shift -= this.BitsPerComponent)
                    {
                        // The alpha comes from the palette entry that the index names, because
                        // indexed pixels carry no alpha of their own.
                        Color color = this.palette[(this.rgbData[targetIndex] >> shift) & mask];
                        this.alphaData[alphaIndex++] = color.A;
                        if (color.A < 255)
                        {
                            this.hasTransparency = true;
                        }
                    }
                    targetIndex++;
                }
                sourceIndex += padding;
            }
            return;
        }
        for (int row = 0; row < this.bitmap.Height; row++)
        {
            for (int column = 0; column < rowBytes; column++)
            {
                this.rgbData[targetIndex++] = pixels[sourceIndex++];
            }
            sourceIndex += padding;
        }
    }

    internal override Image Image
    {
        get
        {
            return this.bitmap;
        }
    }

    internal override int Width
    {
        get
        {
            return this.bitmap.Width;
        }
    }

    internal override int Height
    {
        get
        {
            return this.bitmap.Height;
        }
    }

    /// <summary>
    /// Returns bits per channel, or per index for indexed formats. Any other format throws.
    /// </summary>
    internal override int BitsPerComponent
    {
        get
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
            }
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
    }

    internal override ColorModel ColorModel
    {
        get
        {
            if (this.IsIndexed)
            {
                return ColorModel.ybv();
            }
            return ColorModel.ybt();
        }
    }

    internal override bool UsesTransparency
    {
        get
        {
            return this.hasTransparency;
        }
    }

    /// <summary>
    /// True only when the uncompressed data is below 4096 bytes and no transparency was found. A
    /// 32x32 bitmap at 24bpp is 3072 bytes and can be compact, while at 32bpp it is exactly 4096
    /// and is not.
    /// </summary>
    internal override bool IsCompact
    {
        get
        {
            if (this.ComputeDataSize < 0x1000)
            {
                return !this.hasTransparency;
            }
            return false;
        }
    }

    internal bool HasAlpha
    {
        get
        {
            if (Image.IsAlphaPixelFormat(this.pixelFormat))
            {
                return true;
            }
            if (!this.IsIndexed)
            {
                return false;
            }
            // Indexed bitmaps count as having alpha when the palette's lowest flag bit is set,
            // which GDI+ uses to mark a palette that holds alpha.
            return ((this.bitmap.Palette.Flags & 1) == 1);
        }
    }

    internal bool IsIndexed
    {
        get
        {
            return ((this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed);
        }
    }

    internal int ComputeDataSize
    {
        get
        {
            // Width times height times bits per pixel, divided by 8 with integer division. 10x10
            // at 1bpp gives 100 / 8 = 12.
            return (((this.bitmap.Width * this.bitmap.Height) * Image.GetPixelFormatSize(this.pixelFormat)) / 8);
        }
    }
}
#pragma warning restore 1591
