/*
 * Turns a System.Drawing bitmap into raw pixel arrays kept in base-class fields, and adds a small
 * layout factory. The constructor normalizes the bitmap, caches its pixel format and then reads
 * pixels, and later queries such as HasAlpha and BitsPerPixel rely on that cached format. Both
 * reading paths take bytes from GetBmpPixelData, which encodes the bitmap as BMP in memory and
 * returns its rows top-down. Direct formats yield RGB triples in lvo and optional alpha in lvp.
 * Indexed formats yield packed index bytes in lvo and the palette in lvq.
 */
using System;
using System.IO;

class BitmapPixelReader : BitmapSourceBase
{
    private System.Drawing.Bitmap bitmap;
    private System.Drawing.Imaging.PixelFormat pixelFormat;
    /// <summary>
    /// Set by either reading path when it meets an alpha value below 255, and consulted by
    /// FitsInline.
    /// </summary>
    private bool transparent;

    private BitmapPixelReader() { }

    internal BitmapPixelReader(System.Drawing.Bitmap source)
    {
        bitmap = source;
        // Must run before ReadPixels, because the readers branch on pixelFormat, which
        // NormalizeFormat assigns.
        NormalizeFormat();
        ReadPixels();
    }

    private void NormalizeFormat()
    {
        // Only these three formats are kept as they are. Any other format, indexed ones included,
        // is redrawn at 0,0 onto a same-sized bitmap from PaperFormatLoader.CreateBitmap, and the
        // cached format becomes that bitmap's format.
        if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb
            || bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb
            || bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
        {
            //No need to use a new bitmap
        }
        else
        {
            System.Drawing.Bitmap converted = PaperFormatLoader.CreateBitmap(bitmap.Width, bitmap.Height);
            using(System.Drawing.Graphics graf = System.Drawing.Graphics.FromImage(converted))
            {
                graf.DrawImage(bitmap, 0, 0);
                bitmap = converted;
            }
        }
        pixelFormat = bitmap.PixelFormat;
    }

    private void ReadPixels()
    {
        if (IsIndexed())
        {
            ReadIndexedPixels();
        }
        else
        {
            ReadDirectPixels();
        }
    }

    /// <summary>
    /// Reads the 14-byte BMP file header for the total size and the pixel-data offset, then skips
    /// the 40-byte info header. It treats everything after the offset as pixel rows, so the stride
    /// is that byte count divided by the height, row padding included.
    /// </summary>
    internal static void GetBmpPixelData(System.Drawing.Bitmap source, out byte[] data, out int stride)
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        source.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
        stream.Position = 0;
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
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
        stride = data.Length / source.Height;
        // BMP stores rows bottom-up, so the first row in the stream lands in the last slot: with
        // height 3 and stride 12 the reads go to offsets 24, 12 and 0, leaving the data top-down.
        for (int row = source.Height - 1; row >= 0; row--)
        {
            stream.Read(data, row * stride, stride);
        }
        stream.Close();
        stream = null;
    }

    private void ReadDirectPixels()
    {
        // Gets three bytes per pixel. lvp gets one byte per pixel only when the format has alpha,
        // and lvq stays empty because colors are stored directly.
        lvo = new byte[bitmap.Width * bitmap.Height * 3];
        int alphaLength = HasAlpha() ? bitmap.Width * bitmap.Height : 0;
        lvp = new byte[alphaLength];
        lvq = new System.Drawing.Color[0];
        byte[] data;
        int stride;
        GetBmpPixelData(bitmap, out data, out stride);
        int colorIndex = stride < 0 ? lvo.Length - (bitmap.Width * 3) : 0;
        int alphaIndex = stride < 0 ? lvp.Length - bitmap.Width : 0;
        int dataIndex = 0;
        for (int row = 0; row < bitmap.Height; row++)
        {
            for (int column = 0; column < bitmap.Width; column++)
            {
                // BMP pixels are stored blue, green, red, so they are written back in reverse:
                // bytes 10, 20, 30 become R=30, G=20, B=10.
                lvo[colorIndex + 2] = data[dataIndex++];
                lvo[colorIndex + 1] = data[dataIndex++];
                lvo[colorIndex + 0] = data[dataIndex++];
                colorIndex += 3;
                // 32bppRgb has an unused fourth byte that is skipped, while an alpha format
                // supplies its fourth byte as alpha.
                if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
                {
                    dataIndex++;
                }
                else if (HasAlpha())
                {
                    byte alpha = data[dataIndex++];
                    if (alpha < 255)
                    {
                        transparent = true;
                    }
                    lvp[alphaIndex++] = alpha;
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
        // Bytes needed for one row of packed indexes, rounded up: width 10 at 4 bits is 40 bits,
        // so 5 bytes.
        int rowLength = (int)System.Math.Ceiling(((float)bitmap.Width * (float)BitsPerPixel()) / 8f);
        int colorLength = rowLength * bitmap.Height;
        lvo = new byte[colorLength];
        int alphaLength = HasAlpha() ? bitmap.Width * bitmap.Height : 0;
        lvp = new byte[alphaLength];
        lvq = bitmap.Palette.Entries;
        int colorIndex = 0;
        int dataIndex = 0;
        byte[] data;
        int stride;
        GetBmpPixelData(bitmap, out data, out stride);
        // BMP rows are padded, so the bytes past rowLength are skipped at the end of each row.
        int padding = stride - rowLength;
        if (HasAlpha())
        {
            int alphaIndex = 0;
            int mask = (1 << BitsPerPixel()) - 1;
            for (int row = 0; row < bitmap.Height; row++)
            {
                for (int column = 0; column < rowLength; column++)
                {
                    lvo[colorIndex] = data[dataIndex++];
                    // Indexes are taken from the high bits downward by shifting the packed byte
                    // and masking, and each one's palette alpha goes to lvp.
                    for (int shift = 8 - BitsPerPixel(); shift > 0; shift -= BitsPerPixel())
                    {
                        int paletteIndex = (lvo[colorIndex] >> shift) & mask;
                        System.Drawing.Color color = lvq[paletteIndex];
                        lvp[alphaIndex++] = color.A;
                        if (color.A < 255)
                        {
                            transparent = true;
                        }
                    }
                    colorIndex++;
                }
                dataIndex += padding;
            }
        }
        else
        {
            for (int row = 0; row < bitmap.Height; row++)
            {
                for (int column = 0; column < rowLength; column++)
                {
                    lvo[colorIndex++] = data[dataIndex++];
                }
                dataIndex += padding;
            }
        }
    }

    internal override System.Drawing.Image Image()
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
    /// Gives bits per color component for direct formats (8 for 24- and 32-bit, 16 for 48- and
    /// 64-bit) and bits per index for indexed ones; any other format throws.
    /// </summary>
    internal override int BitsPerPixel()
    {
        System.Drawing.Imaging.PixelFormat format = pixelFormat;
        if ((format == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            || (format == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
            || (format == System.Drawing.Imaging.PixelFormat.Format32bppPArgb)
            || (format == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            || (format == System.Drawing.Imaging.PixelFormat.Format8bppIndexed))
        {
            return 8;
        }
        if ((format == System.Drawing.Imaging.PixelFormat.Format48bppRgb)
            || (format == System.Drawing.Imaging.PixelFormat.Format64bppArgb)
            || (format == System.Drawing.Imaging.PixelFormat.Format64bppPArgb))
        {
            return 16;
        }
        if (format == System.Drawing.Imaging.PixelFormat.Format1bppIndexed)
        {
            return 1;
        }
        if (format == System.Drawing.Imaging.PixelFormat.Format4bppIndexed)
        {
            return 4;
        }
        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("\0\0\0\u04d0\0", 1));
    }

    internal override ImageTransform Transform()
    {
        if (IsIndexed())
        {
            return ImageTransform.aaul();
        }
        return ImageTransform.aauj();
    }

    internal override bool IsTransparent()
    {
        return transparent;
    }

    /// <summary>
    /// True only for opaque images whose pixel data, as ComputeRowSize measures it, is under 4096
    /// bytes.
    /// </summary>
    internal override bool FitsInline()
    {
        return (ComputeRowSize() < 4096) && !transparent;
    }

    internal bool HasAlpha()
    {
        if (!IsIndexed())
        {
            return System.Drawing.Image.IsAlphaPixelFormat(pixelFormat);
        }
        // For indexed images, alpha depends on bit 1 of the palette flags, which GDI+ sets when
        // palette entries carry alpha.
        return (bitmap.Palette.Flags & 1) == 1;
    }

    internal bool IsIndexed()
    {
        return (pixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) == System.Drawing.Imaging.PixelFormat.Indexed;
    }

    internal int ComputeRowSize()
    {
        // Covers the whole image, not one row: width × height × bits per pixel / 8, so 32×32 at 32
        // bits gives 4096, which FitsInline rejects.
        return (((bitmap.Width * bitmap.Height) * System.Drawing.Image.GetPixelFormatSize(pixelFormat)) / 8);
    }
}

class SizeLayoutFactory : LayoutBase
{
    public SizeLayoutFactory(MetafileSource source, LayoutOptions options) : base(source, options)
    { }

    protected override PdfAnnotation CreateLayout(System.Drawing.SizeF size, LayoutParams parameters)
    {
        // Builds a BrushRenderer from lxz() and lxx and lets its lwf produce the layout for the
        // requested size and parameters.aotf().
        return new BrushRenderer(lxz(), lxx).lwf(size, parameters.aotf());
    }
}
