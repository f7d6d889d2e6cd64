internal partial class BitmapImageSource : BitmapSourceBase
{
    private BitmapImageSource()
    {
    }

    /// <summary>
    /// Stores the bitmap and then normalizes its pixel format before loading. The order matters
    /// because NormalizePixelFormat sets txx, which every format check in the loaders reads.
    /// </summary>
    internal BitmapImageSource(System.Drawing.Bitmap bitmap)
    {
        txw = bitmap;
        NormalizePixelFormat();
        LoadData();
    }

    private void NormalizePixelFormat()
    {
        // Only 32bpp ARGB, 24bpp RGB and 32bpp RGB are kept as they are. Any other format, indexed
        // ones included, is drawn onto a new same-sized bitmap from BitmapFactory.idh, and that
        // copy replaces the bitmap that was passed in.
        if (txw.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb
            && txw.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb
            && txw.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb)
        {
            System.Drawing.Bitmap image = BitmapFactory.idh(txw.Width, txw.Height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image))
            {
                graphics.DrawImage(txw, 0, 0);
                txw = image;
            }
        }

        txx = txw.PixelFormat;
    }

    private void LoadData()
    {
        if (!IsIndexedFormat())
        {
            LoadRgbData();
            return;
        }

        LoadIndexedData();
    }

    /// <summary>
    /// Gets raw pixel rows by saving the bitmap as a BMP into memory and reading past its headers.
    /// Rows come back top-down with their BMP row padding kept, and stride counts the bytes in one
    /// padded row.
    /// </summary>
    internal static void ExtractBmpPixels(System.Drawing.Bitmap bitmap, out byte[] data, out int stride)
    {
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
        memoryStream.Position = 0L;
        System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream);
        // For the file header it skips the two-byte signature, reads the file size, skips four
        // reserved bytes, then reads where the pixel data starts.
        binaryReader.ReadBytes(2);
        int fileSize = binaryReader.ReadInt32();
        binaryReader.ReadBytes(4);
        int dataOffset = binaryReader.ReadInt32();
        // These reads step over the 40-byte info header. Their values are discarded because the
        // position is reset to the data offset next.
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
        memoryStream.Position = dataOffset;
        // Stride assumes the pixel data divides evenly by the height. A 3x2 24bpp image has 9-byte
        // rows padded to 12, so 24 data bytes give a stride of 12.
        data = new byte[fileSize - dataOffset];
        stride = data.Length / bitmap.Height;
        // BMP stores rows bottom-up, so the first stored row fills the last slot. With stride 12
        // and height 2 it lands at offset 12, and the next row lands at 0.
        for (int row = bitmap.Height - 1; row >= 0; row--)
        {
            memoryStream.Read(data, row * stride, stride);
        }

        memoryStream.Close();
    }

    /// <summary>
    /// Unpacks pixels into kod as three bytes each in R, G, B order, reversing the B, G, R order of
    /// the BMP data. koe gets one alpha byte per pixel only when HasAlpha is true, and kof is an
    /// empty palette.
    /// </summary>
    private void LoadRgbData()
    {
        kod = new byte[txw.Width * txw.Height * 3];
        int alphaLength = HasAlpha() ? txw.Width * txw.Height : 0;
        koe = new byte[alphaLength];
        kof = new System.Drawing.Color[0];
        byte[] source;
        int stride;
        ExtractBmpPixels(txw, out source, out stride);
        int target = stride < 0 ? kod.Length - txw.Width * 3 : 0;
        int alphaIndex = stride < 0 ? koe.Length - txw.Width : 0;
        int sourceIndex = 0;
        for (int y = 0; y < txw.Height; y++)
        {
            for (int x = 0; x < txw.Width; x++)
            {
                kod[target + 2] = source[sourceIndex++];
                kod[target + 1] = source[sourceIndex++];
                kod[target] = source[sourceIndex++];
                target += 3;
                // The fourth byte of a 32bpp RGB pixel carries no alpha and is skipped. For alpha
                // formats it is copied to koe, and any value below 255 sets txy, which IsModified
                // reports and which blocks CanCache.
                if (txw.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
                {
                    sourceIndex++;
                }
                else if (HasAlpha())
                {
                    byte alpha = source[sourceIndex++];
                    if (alpha < byte.MaxValue)
                    {
                        txy = true;
                    }

                    koe[alphaIndex++] = alpha;
                }
            }

            if (stride < 0)
            {
                sourceIndex -= txw.Width * 3 * 2;
            }
        }
    }

    private void LoadIndexedData()
    {
        // Bytes per packed row of palette indices are ceil(width * bits / 8), so width 10 needs 5
        // bytes at 4 bits and 2 bytes at 1 bit.
        int rowBytes = (int)System.Math.Ceiling((float)txw.Width * (float)__n4e07408562bedb8b60ce05c1() / 8f);
        kod = new byte[rowBytes * txw.Height];
        int alphaLength = HasAlpha() ? txw.Width * txw.Height : 0;
        koe = new byte[alphaLength];
        kof = txw.Palette.Entries;
        int target = 0;
        int sourceIndex = 0;
        byte[] source;
        int stride;
        ExtractBmpPixels(txw, out source, out stride);
        // padding is the BMP row padding skipped after each row, so kod keeps its rows tightly
        // packed.
        int padding = stride - rowBytes;
        if (HasAlpha())
        {
            int alphaIndex = 0;
            // mask isolates one index, for example 0x0F at 4 bits. Shifts run from the high bits
            // down (4, then 0), and the x < Width test ignores leftover bits in a row's last byte.
            int mask = (1 << __n4e07408562bedb8b60ce05c1()) - 1;
            for (int y = 0; y < txw.Height; y++)
            {
                int x = 0;
                for (int column = 0; column < rowBytes; column++)
                {
                    kod[target] = source[sourceIndex++];
                    for (int shift = 8 - __n4e07408562bedb8b60ce05c1(); shift >= 0 && x < txw.Width; shift -= __n4e07408562bedb8b60ce05c1())
                    {
                        // Each index looks up its palette color so the palette alpha can fill koe
                        // with one byte per pixel.
                        System.Drawing.Color color = kof[kod[target] >> shift & mask];
                        koe[alphaIndex++] = color.A;
                        if (color.A < byte.MaxValue)
                        {
                            txy = true;
                        }

                        x++;
                    }

                    target++;
                }

                sourceIndex += padding;
            }

            return;
        }

        for (int y = 0; y < txw.Height; y++)
        {
            for (int column = 0; column < rowBytes; column++)
            {
                kod[target++] = source[sourceIndex++];
            }

            sourceIndex += padding;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.Image GetImage()
    {
        return txw;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetWidth()
    {
        return txw.Width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetHeight()
    {
        return txw.Height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int __n4e07408562bedb8b60ce05c1()
    {
        // Returns bits per index for indexed formats and bits per channel otherwise. Formats not
        // listed throw.
        switch (txx)
        {
            case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                return 1;
            case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
                return 4;
            case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
            case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
            case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
            case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
            case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                return 8;
            case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
            case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
            case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
                return 16;
            default:
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("俺刂入嫚䕡崣堥儧崩䙫Ｍ", 14));
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override ColorModelType __nef2d127de37b942baad06145()
    {
        if (!IsIndexedFormat())
        {
            return ColorModelType.xqk();
        }

        return ColorModelType.xqm();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsModified()
    {
        return txy;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool CanCache()
    {
        // Only images under 4096 raw bytes with no partial alpha may be cached. A 32x32 32bpp
        // image is exactly 4096 bytes and so is excluded.
        return GetRawDataSize() < 4096 && !txy;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasAlpha()
    {
        // Alpha pixel formats always count. Other non-indexed formats never do. Indexed images
        // count only when the palette's HasAlpha flag (value 1) is set.
        if (System.Drawing.Image.IsAlphaPixelFormat(txx))
        {
            return true;
        }

        if (!IsIndexedFormat())
        {
            return false;
        }

        return (txw.Palette.Flags & 1) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsIndexedFormat()
    {
        return (txx & System.Drawing.Imaging.PixelFormat.Indexed) == System.Drawing.Imaging.PixelFormat.Indexed;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRawDataSize()
    {
        // Multiplies before dividing, so a partial byte is truncated only once: 10x10 at 1 bit
        // gives 100 / 8 = 12.
        return txw.Width * txw.Height * System.Drawing.Image.GetPixelFormatSize(txx) / 8;
    }
}
