/*
 * Reads a GDI+ bitmap's pixels into flat arrays held by the base class: colour bytes in kxj,
 * per-pixel alpha in kxk and palette entries in kxl. The constructor first redraws bitmaps in
 * other formats onto a new bitmap. It then reads the samples from an in-memory BMP copy made by
 * ExtractPixelRows, taking the RGB or the indexed path by pixel format. While loading it records
 * whether any alpha below 255 was seen. The properties then report size, bits per component,
 * colour space and transparency from the stored bitmap and format.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
internal class BitmapPixelSource : BitmapSourceBase
{
    /// <summary>
    /// The bitmap the arrays are read from; it is replaced by the redrawn copy when the source
    /// format is converted.
    /// </summary>
    private Bitmap bitmap;
    /// <summary>
    /// Format captured after normalization; most format-dependent properties read this rather than
    /// the bitmap.
    /// </summary>
    private PixelFormat pixelFormat;
    /// <summary>
    /// Set during loading once any alpha value below 255 is found, and never cleared afterward.
    /// </summary>
    private bool transparent;

    private BitmapPixelSource() { }
    /// <summary>
    /// Order matters: normalization must run first, because the loaders read pixelFormat through
    /// IsIndexedFormat, HasAlphaChannel and BitsPerComponent.
    /// </summary>
    internal BitmapPixelSource(Bitmap image)
    {
        this.bitmap = image;
        this.NormalizePixelFormat();
        this.LoadPixelData();
    }

    private void NormalizePixelFormat()
    {
        // Only 32bpp ARGB, 24bpp RGB and 32bpp RGB are kept as they are; any other format, indexed
        // ones included, is drawn at the origin onto a new bitmap of the same size, and
        // pixelFormat then takes that bitmap's format.
        if (this.bitmap.PixelFormat != PixelFormat.Format32bppArgb && this.bitmap.PixelFormat != PixelFormat.Format24bppRgb && this.bitmap.PixelFormat != PixelFormat.Format32bppRgb)
        {
            Bitmap converted = BitmapFactory.ilq(this.bitmap.Width, this.bitmap.Height);
            using (Graphics graphics = Graphics.FromImage(converted))
            {
                graphics.DrawImage(this.bitmap, 0, 0);
                this.bitmap = converted;
            }
        }
        this.pixelFormat = this.bitmap.PixelFormat;
    }

    private void LoadPixelData()
    {
        if (!this.IsIndexedFormat)
        {
            this.LoadRgbPixels();
        }
        else
        {
            this.LoadIndexedPixels();
        }
    }

    /// <summary>
    /// Saves the image as a BMP in memory and copies its pixel array out top row first. The header
    /// reads follow BMP field order: after the two-byte signature come the file size, four reserved
    /// bytes and the pixel-data offset, and the remaining header integers are read and discarded.
    /// The buffer length is file size minus offset, and pitch is that length divided by height, so
    /// pitch includes each row's padding to four bytes; width 3 at 24bpp is 9 bytes padded to 12,
    /// so height 2 gives 24 bytes and pitch 12.
    /// </summary>
    internal static void ExtractPixelRows(Bitmap image, out byte[] pix, out int pitch)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            image.Save(memoryStream, ImageFormat.Bmp);
            memoryStream.Position = 0L;
            BinaryReader binaryReader = new BinaryReader(memoryStream);
            binaryReader.ReadBytes(2);
            int num = binaryReader.ReadInt32();
            binaryReader.ReadBytes(4);
            int num2 = binaryReader.ReadInt32();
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
            memoryStream.Position = (long)num2;
            pix = new byte[num - num2];
            pitch = pix.Length / image.Height;
            // BMP rows are stored bottom-up, so the first stored row fills the last pitch slot and
            // pix ends up ordered top to bottom.
            for (int num3 = image.Height - 1; 0 <= num3; num3--)
            {
                memoryStream.Read(pix, num3 * pitch, pitch);
            }
            memoryStream.Close();
        }
    }

    private void LoadRgbPixels()
    {
        // Three colour bytes per pixel with no row padding, so 4x2 gives 24 bytes; alpha gets one
        // byte per pixel only when the format carries alpha.
        int num = this.bitmap.Width * this.bitmap.Height * 3;
        this.kxj = new byte[num];
        int alphaLength = this.HasAlphaChannel ? this.bitmap.Width * this.bitmap.Height : 0;
        this.kxk = new byte[alphaLength];
        // RGB data has no palette, so the palette array is left empty.
        this.kxl = new Color[0];
        byte[] pixels;
        int stride;
        BitmapPixelSource.ExtractPixelRows(this.bitmap, out pixels, out stride);
        int target = 0;
        int alphaIndex = 0;
        for (int row = 0; row < this.bitmap.Height; row++)
        {
            // Each row starts at a multiple of stride, which skips the BMP padding left after the
            // previous row.
            int source = row * stride;
            for (int column = 0; column < this.bitmap.Width; column++)
            {
                // BMP stores blue, green, red, so writing them at offsets 2, 1 and 0 leaves red,
                // green, blue in kxj.
                this.kxj[target + 2] = pixels[source++];
                this.kxj[target + 1] = pixels[source++];
                this.kxj[target] = pixels[source++];
                target += 3;
                // A fourth byte follows in 32bpp layouts: in 32bpp RGB it is unused and skipped,
                // in alpha formats it is copied to kxk; 24bpp takes neither branch.
                if (this.bitmap.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    source++;
                }
                else if (this.HasAlphaChannel)
                {
                    byte alpha = pixels[source++];
                    if (alpha < 255)
                    {
                        this.transparent = true;
                    }
                    this.kxk[alphaIndex++] = alpha;
                }
            }
        }
    }

    /// <summary>
    /// Copies packed palette indices into kxj without the BMP row padding, and the palette entries
    /// into kxl.
    /// </summary>
    private void LoadIndexedPixels()
    {
        // Bytes per unpadded row, rounded up: width 10 at 4 bits is 5 bytes, and at 1 bit its 10
        // bits round up to 2 bytes.
        int rowSize = (int)Math.Ceiling((double)((float)this.bitmap.Width * (float)this.BitsPerComponent / 8f));
        int num2 = rowSize * this.bitmap.Height;
        this.kxj = new byte[num2];
        int alphaLength = this.HasAlphaChannel ? this.bitmap.Width * this.bitmap.Height : 0;
        this.kxk = new byte[alphaLength];
        this.kxl = this.bitmap.Palette.Entries;
        int target = 0;
        int source = 0;
        byte[] pixels;
        int stride;
        BitmapPixelSource.ExtractPixelRows(this.bitmap, out pixels, out stride);
        // BMP padding at each row end, skipped after every row so that source stays aligned with
        // the next row.
        int padding = stride - rowSize;
        if (this.HasAlphaChannel)
        {
            int alphaIndex = 0;
            // Mask of the low BitsPerComponent bits, 15 for 4-bit indices; an index shifted down
            // and masked selects the palette entry whose alpha is recorded.
            int mask = (1 << this.BitsPerComponent) - 1;
            for (int row = 0; row < this.bitmap.Height; row++)
            {
                for (int column = 0; column < rowSize; column++)
                {
                    this.kxj[target] = pixels[source++];
                    for (int shift = 8 - this.BitsPerComponent; shift > 0; shift -= this.BitsPerComponent)
                    {
                        Color color = this.kxl[this.kxj[target] >> shift & mask];
                        this.kxk[alphaIndex++] = color.A;
                        if (color.A < 255)
                        {
                            this.transparent = true;
                        }
                    }
                    target++;
                }
                source += padding;
            }
        }
        else
        {
            for (int row = 0; row < this.bitmap.Height; row++)
            {
                for (int column = 0; column < rowSize; column++)
                {
                    this.kxj[target++] = pixels[source++];
                }
                source += padding;
            }
        }
    }

    internal override Image SourceImage
    {
        get
        {
            return this.bitmap;
        }
    }

    internal override int PixelWidth
    {
        get
        {
            return this.bitmap.Width;
        }
    }

    internal override int PixelHeight
    {
        get
        {
            return this.bitmap.Height;
        }
    }

    /// <summary>
    /// Bits per sample: the 1- and 4-bit indexed formats give their index size, 8bpp indexed and
    /// the 24/32-bit formats 8, the 48/64-bit formats 16; any other format throws.
    /// </summary>
    internal override int BitsPerComponent
    {
        get
        {
            PixelFormat format = this.pixelFormat;
            if (format == PixelFormat.Format1bppIndexed)
            {
                return 1;
            }
            if (format == PixelFormat.Format4bppIndexed)
            {
                return 4;
            }
            if (format == PixelFormat.Format8bppIndexed || format == PixelFormat.Format24bppRgb || format == PixelFormat.Format32bppRgb || format == PixelFormat.Format32bppArgb || format == PixelFormat.Format32bppPArgb)
            {
                return 8;
            }
            if (format == PixelFormat.Format48bppRgb || format == PixelFormat.Format64bppArgb || format == PixelFormat.Format64bppPArgb)
            {
                return 16;
            }
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
    }

    /// <summary>
    /// Returns one of two LayoutOptions values, chosen only by whether the format is indexed.
    /// </summary>
    internal override LayoutOptions ColorSpace
    {
        get
        {
            if (!this.IsIndexedFormat)
            {
                return LayoutOptions.zlt();
            }
            return LayoutOptions.zlv();
        }
    }

    internal override bool IsTransparent
    {
        get
        {
            return this.transparent;
        }
    }

    /// <summary>
    /// True only when the pixel data is under 4096 bytes and no alpha below 255 was seen; 30x30 at
    /// 32bpp is 3600 bytes, so an opaque image of that size returns true.
    /// </summary>
    internal override bool RequiresAlphaPass
    {
        get
        {
            if (this.ComputeByteSize < 4096)
            {
                return !this.transparent;
            }
            return false;
        }
    }

    /// <summary>
    /// True for alpha pixel formats; otherwise true only for indexed formats whose palette flags
    /// have the lowest bit set.
    /// </summary>
    internal bool HasAlphaChannel
    {
        get
        {
            if (Image.IsAlphaPixelFormat(this.pixelFormat))
            {
                return true;
            }
            if (!this.IsIndexedFormat)
            {
                return false;
            }
            return (this.bitmap.Palette.Flags & 1) == 1;
        }
    }

    internal bool IsIndexedFormat
    {
        get
        {
            return (this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
        }
    }

    /// <summary>
    /// Uncompressed size from the format's total bit depth: 100x50 at 24 bits is 100*50*24/8 =
    /// 15000 bytes.
    /// </summary>
    internal int ComputeByteSize
    {
        get
        {
            return this.bitmap.Width * this.bitmap.Height * Image.GetPixelFormatSize(this.pixelFormat) / 8;
        }
    }
}
