internal partial class BitmapPixelAdapter : ImageDataSource
{
    private BitmapPixelAdapter()
    {
    }

    /// <summary>
    /// Conversion must run before extraction, because ConvertToSupportedFormat sets ukv, and
    /// IsIndexed, HasTransparency and GetBitsPerComponent all read ukv while the pixel arrays are
    /// filled.
    /// </summary>
    internal BitmapPixelAdapter(System.Drawing.Bitmap bitmap)
    {
        uku = bitmap;
        ConvertToSupportedFormat();
        ExtractPixelData();
    }

    private void ConvertToSupportedFormat()
    {
        // Any format other than these three, indexed ones included, is redrawn onto a new bitmap
        // from BitmapFactory.iki, and that bitmap replaces uku.
        if (uku.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb && uku.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb && uku.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb)
        {
            System.Drawing.Bitmap @bitmap = BitmapFactory.iki(uku.Width, uku.Height);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(@bitmap);

            try
            {
                graphics.DrawImage(uku, 0, 0);
                uku = @bitmap;
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
        }

        // ukv records the format of whichever bitmap uku now holds, so every later format query
        // sees the converted format.
        ukv = uku.PixelFormat;
    }

    private void ExtractPixelData()
    {
        if (IsIndexed())
        {
            ExtractIndexedData();
        }
        else
        {
            ExtractRgbData();
        }
    }

    /// <summary>
    /// Saves the bitmap as an in-memory BMP and returns its pixel rows top-down, with the padded
    /// row length in stride.
    /// </summary>
    internal static void ExtractBitmapRows(System.Drawing.Bitmap bitmap, out byte[] data, out int stride)
    {
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
        memoryStream.Position = 0L;
        System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream);
        // Skips the two-byte signature, keeps the file size, skips four reserved bytes and keeps
        // the offset of the pixel data.
        binaryReader.ReadBytes(2);
        int fileSize = binaryReader.ReadInt32();
        binaryReader.ReadBytes(4);
        int dataOffset = binaryReader.ReadInt32();
        // These reads consume the 40-byte info header, and their values are dropped because the
        // position jumps to dataOffset next.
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
        data = new byte[fileSize - dataOffset];
        // Each stored row is padded to four bytes, so stride includes the padding. For example, a
        // 3-pixel 24-bit row is 9 bytes padded to 12, and with height 2 the data is 24 bytes,
        // giving a stride of 12.
        stride = data.Length / bitmap.Height;
        int row = bitmap.Height - 1;
        // BMP stores the bottom row first, so rows are written from the last slot upward to give
        // top-down order.
        while (row >= 0)
        {
            memoryStream.Read(data, row * stride, stride);
            row--;
        }

        memoryStream.Close();
        memoryStream = null;
    }

    /// <summary>
    /// Fills kvd with three bytes per pixel and, for formats with transparency, fills kve with one
    /// alpha byte per pixel. ukw becomes true once any alpha is below 255.
    /// </summary>
    private void ExtractRgbData()
    {
        int colorLength = uku.Width * uku.Height * 3;
        kvd = new byte[colorLength];
        int alphaLength = 0;
        if (HasTransparency())
        {
            alphaLength = uku.Width * uku.Height;
        }

        kve = new byte[alphaLength];
        kvf = new System.Drawing.Color[0];
        byte[] rows = new byte[0];
        int stride = 0;
        ExtractBitmapRows(uku, out rows, out stride);
        int target = 0;
        int alphaIndex = 0;
        int source = 0;
        int row = 0;
        while (row < uku.Height)
        {
            int column = 0;
            while (column < uku.Width)
            {
                // The BMP byte order is blue, green, red, so the bytes are written back to front
                // to give red, green, blue in kvd.
                kvd[target + 2] = rows[source++];
                kvd[target + 1] = rows[source++];
                kvd[target] = rows[source++];
                target += 3;
                if (uku.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb)
                {
                    if (HasTransparency())
                    {
                        byte alpha = rows[source++];
                        if (alpha < 255)
                        {
                            ukw = true;
                        }

                        kve[alphaIndex++] = alpha;
                    }
                }
                else
                {
                    // The fourth byte of a 32bppRgb pixel carries no alpha and is skipped.
                    source++;
                }

                column++;
            }

            row++;
            // Restarting at row * stride skips the row padding. In the 3-pixel 24-bit example, row
            // 1 starts at byte 12 rather than 9.
            source = row * stride;
        }
    }

    /// <summary>
    /// kvd keeps the packed palette indices without row padding, and kvf takes the palette entries.
    /// </summary>
    private void ExtractIndexedData()
    {
        // Packed row length in bytes. For example, 5 pixels at 4 bits give 20 bits, which is 2.5
        // bytes, rounded up to 3.
        int rowLength = (int)System.Math.Ceiling((float)uku.Width * (float)GetBitsPerComponent() / 8f);
        int dataLength = rowLength * uku.Height;
        kvd = new byte[dataLength];
        int alphaLength = 0;
        if (HasTransparency())
        {
            alphaLength = uku.Width * uku.Height;
        }

        kve = new byte[alphaLength];
        kvf = uku.Palette.Entries;
        int target = 0;
        int source = 0;
        byte[] rows;
        int stride;
        ExtractBitmapRows(uku, out rows, out stride);
        int padding = stride - rowLength;
        // Without transparency the packed bytes are copied as they are, and the padding is dropped
        // with each row.
        if (!HasTransparency())
        {
            int row = 0;
            while (row < uku.Height)
            {
                int column = 0;
                while (column < rowLength)
                {
                    kvd[target++] = rows[source++];
                    column++;
                }

                source += padding;
                row++;
            }

            return;
        }

        int alphaIndex = 0;
        // With 4 bits per index the mask is 15, and each byte yields indices at shifts 4 and then
        // 0.
        int mask = (1 << GetBitsPerComponent()) - 1;
        int line = 0;
        while (line < uku.Height)
        {
            int pixel = 0;
            int position = 0;
            while (position < rowLength)
            {
                kvd[target] = rows[source++];
                int shift = 8 - GetBitsPerComponent();
                // The pixel < Width test ignores the unused low bits in the last byte of a row. In
                // the 5-pixel example, only the high nibble of the third byte is read.
                while (shift >= 0 && pixel < uku.Width)
                {
                    int index = (kvd[target] >> shift) & mask;
                    // Each index is looked up in the palette so that the alpha of its entry can be
                    // recorded per pixel.
                    System.Drawing.Color color = kvf[index];
                    kve[alphaIndex++] = color.A;
                    if (color.A < 255)
                    {
                        ukw = true;
                    }

                    shift -= GetBitsPerComponent();
                    pixel++;
                }

                target++;
                position++;
            }

            source += padding;
            line++;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.Image GetImage()
    {
        return uku;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetWidth()
    {
        return uku.Width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetHeight()
    {
        return uku.Height;
    }

    /// <summary>
    /// Returns bits per channel for direct-color formats and bits per palette index for indexed
    /// ones. Any other format throws.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetBitsPerComponent()
    {
        switch (ukv)
        {
            case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
            case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
            case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
                return 16;
            case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
            case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
            case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
            case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
            case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                return 8;
            case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
                return 4;
            case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                return 1;
            default:
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("찵꼹밳ꑬꍯ", 9));
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override ColorModel GetColorModel()
    {
        if (IsIndexed())
        {
            return ColorModel.yha();
        }

        return ColorModel.ygy();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsConverted()
    {
        return ukw;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsPendingSmall()
    {
        // True only when the data is under 4096 bytes and no pixel had alpha below 255. For
        // example, 32x32 at 24 bits is 3072 bytes.
        if (GetDataSize() < 4096)
        {
            return !ukw;
        }

        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasTransparency()
    {
        if (System.Drawing.Image.IsAlphaPixelFormat(ukv))
        {
            return true;
        }

        if (IsIndexed())
        {
            // Bit 1 of the palette flags is the HasAlpha flag in GDI+.
            return (uku.Palette.Flags & 1) == 1;
        }

        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsIndexed()
    {
        // Tests the Indexed bit of the pixel format.
        return (ukv & System.Drawing.Imaging.PixelFormat.Indexed) == System.Drawing.Imaging.PixelFormat.Indexed;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetDataSize()
    {
        // Integer division rounds down. For example, 10x10 at 1 bit is 100 bits, which gives 12
        // bytes.
        return uku.Width * uku.Height * System.Drawing.Image.GetPixelFormatSize(ukv) / 8;
    }
}
