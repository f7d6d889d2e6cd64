/// <summary>
/// Turns a System.Drawing bitmap into flat pixel arrays. The constructor first redraws any bitmap
/// outside three direct RGB formats through BitmapFactory.ibp and records the resulting format. It
/// then re-encodes the bitmap as an in-memory BMP and copies its rows top-down. Direct formats
/// become R,G,B bytes in kmp plus one alpha byte per pixel in kmq when the format has alpha, while
/// indexed formats keep packed palette indices in kmp with the palette in kmr. Extraction also sets
/// hasTransparency, which the overrides report with size, bits per component and layout, so both
/// setup steps must finish before any query.
/// </summary>
internal class BitmapPixelSource : ImageSourceBase
{
    internal BitmapPixelSource(System.Drawing.Bitmap A_0)
    {
        sourceBitmap = A_0;
        // NormalizePixelFormat must run before extraction because IsIndexed and HasAlphaChannel
        // read sourcePixelFormat, which is only set there.
        NormalizePixelFormat();
        ExtractPixels();
    }
    private void NormalizePixelFormat()
    {
        System.Drawing.Imaging.PixelFormat format = sourceBitmap.PixelFormat;
        if (format != System.Drawing.Imaging.PixelFormat.Format32bppArgb
            && format != System.Drawing.Imaging.PixelFormat.Format24bppRgb
            && format != System.Drawing.Imaging.PixelFormat.Format32bppRgb)
        {
            // The original is drawn at the origin onto a new bitmap of the same size; the new
            // format is whatever BitmapFactory.ibp produces, which is why the format is read back
            // afterwards.
            System.Drawing.Bitmap converted = BitmapFactory.ibp(sourceBitmap.Width, sourceBitmap.Height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage((System.Drawing.Image)converted))
            {
                graphics.DrawImage((System.Drawing.Image)sourceBitmap, 0, 0);
                sourceBitmap = converted;
            }
        }
        sourcePixelFormat = sourceBitmap.PixelFormat;
    }
    private void ExtractPixels()
    {
        // Indexed formats keep packed palette indices; all others are expanded to one RGB triple
        // per pixel.
        if (!IsIndexed())
        {
            ExtractDirectPixels();
            return;
        }
        ExtractIndexedPixels();
    }
    internal static void ReadBitmapData(System.Drawing.Bitmap bitmap, out byte[] data, out int stride)
    {
        // Saving as BMP gives a known layout: the 14-byte file header holds the file size at
        // offset 2 and the pixel-data offset at offset 10; the next 40 bytes are read and
        // discarded, and the seek to the data offset makes their content irrelevant.
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        bitmap.Save((System.IO.Stream)stream, System.Drawing.Imaging.ImageFormat.Bmp);
        stream.Position = 0L;
        System.IO.BinaryReader reader = new System.IO.BinaryReader((System.IO.Stream)stream);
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
        stream.Position = (long)dataOffset;
        // Everything from the data offset to the end of the file is pixel data, so stride includes
        // the BMP padding of each row to a multiple of four bytes; a 10-pixel 24-bit row of 30
        // bytes is stored as 32.
        data = new byte[fileSize - dataOffset];
        stride = data.Length / bitmap.Height;
        // BMP rows are stored bottom-up, so filling from the last row backwards leaves data
        // top-down: with height 2 and stride 32, the first stored row lands at offset 32 and the
        // second at offset 0.
        for (int row = bitmap.Height - 1; row >= 0; row--)
        {
            stream.Read(data, row * stride, stride);
        }
        stream.Close();
        stream = null;
    }
    private void ExtractDirectPixels()
    {
        // kmq gets one byte per pixel only when the format has alpha and is empty otherwise; kmr
        // is an empty palette for direct formats.
        int colorLength = sourceBitmap.Width * sourceBitmap.Height * 3;
        kmp = new byte[colorLength];
        int alphaLength = HasAlphaChannel() ? sourceBitmap.Width * sourceBitmap.Height : 0;
        kmq = new byte[alphaLength];
        kmr = new System.Drawing.Color[0];
        byte[] data;
        int stride;
        ReadBitmapData(sourceBitmap, out data, out stride);
        int colorIndex = stride < 0 ? kmp.Length - sourceBitmap.Width * 3 : 0;
        int alphaIndex = stride < 0 ? kmq.Length - sourceBitmap.Width : 0;
        int dataIndex = 0;
        for (int y = 0; y < sourceBitmap.Height; y++)
        {
            for (int x = 0; x < sourceBitmap.Width; x++)
            {
                // The source bytes come in B, G, R order and are written reversed, so kmp holds R,
                // G, B per pixel.
                kmp[colorIndex + 2] = data[dataIndex++];
                kmp[colorIndex + 1] = data[dataIndex++];
                kmp[colorIndex] = data[dataIndex++];
                colorIndex += 3;
                // A 32bppRgb pixel has a fourth byte that is skipped; in an alpha format that byte
                // is the alpha, and any value below 255 marks the image as transparent.
                if (sourceBitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
                {
                    dataIndex++;
                }
                else if (HasAlphaChannel())
                {
                    byte alpha = data[dataIndex++];
                    if (alpha < 255)
                    {
                        hasTransparency = true;
                    }
                    kmq[alphaIndex++] = alpha;
                }
            }
            if (stride < 0)
            {
                dataIndex -= sourceBitmap.Width * 3 * 2;
            }
        }
    }
    private void ExtractIndexedPixels()
    {
        int bitsPerComponent = __n4e07408562bedb8b60ce05c1();
        // Packed row length rounded up to whole bytes: width 10 at 4 bits gives 5 bytes, and at 1
        // bit gives ceil(1.25) = 2; kmp stores rows at this length without the BMP padding.
        int rowBytes = (int)System.Math.Ceiling((double)((float)sourceBitmap.Width * (float)bitsPerComponent / 8f));
        kmp = new byte[rowBytes * sourceBitmap.Height];
        int alphaLength = HasAlphaChannel() ? sourceBitmap.Width * sourceBitmap.Height : 0;
        kmq = new byte[alphaLength];
        kmr = sourceBitmap.Palette.Entries;
        int colorIndex = 0;
        int dataIndex = 0;
        byte[] data;
        int stride;
        ReadBitmapData(sourceBitmap, out data, out stride);
        // The BMP padding at the end of each row, skipped after the row is copied.
        int padding = stride - rowBytes;
        if (HasAlphaChannel())
        {
            int alphaIndex = 0;
            // Keeps the low bitsPerComponent bits, e.g. 15 for 4-bit indices.
            int mask = (1 << bitsPerComponent) - 1;
            for (int y = 0; y < sourceBitmap.Height; y++)
            {
                for (int x = 0; x < rowBytes; x++)
                {
                    kmp[colorIndex] = data[dataIndex++];
                    // At each shift the loop visits, the index bits are looked up in the palette
                    // and that entry's alpha goes to kmq; with 4 bits and a byte of 58, shift 4
                    // gives (58 >> 4) & 15 = 3.
                    for (int shift = 8 - bitsPerComponent; shift > 0; shift -= bitsPerComponent)
                    {
                        System.Drawing.Color entry = kmr[kmp[colorIndex] >> shift & mask];
                        kmq[alphaIndex++] = entry.A;
                        if (entry.A < 255)
                        {
                            hasTransparency = true;
                        }
                    }
                    colorIndex++;
                }
                dataIndex += padding;
            }
            return;
        }
        for (int y = 0; y < sourceBitmap.Height; y++)
        {
            for (int x = 0; x < rowBytes; x++)
            {
                kmp[colorIndex++] = data[dataIndex++];
            }
            dataIndex += padding;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.Image __n6b86b273ff34fce19d6b804e()
    {
        return sourceBitmap;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override int __n4b227777d4dd1fc61c6f884f()
    {
        return sourceBitmap.Width;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override int __nd4735e3a265e16eee03f5971()
    {
        return sourceBitmap.Height;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override int __n4e07408562bedb8b60ce05c1()
    {
        // Bits per component: 1 or 4 for packed indexed formats, 8 for 8-bit indexed and
        // 8-bit-per-channel formats, 16 for 48- and 64-bit formats; any other format throws.
        switch (sourcePixelFormat)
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
        }
        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override PixelLayout __nef2d127de37b942baad06145()
    {
        if (!IsIndexed())
        {
            return PixelLayout.xos();
        }
        return PixelLayout.xou();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool twi()
    {
        // hasTransparency is only set during extraction, when an alpha byte or palette alpha below
        // 255 is seen.
        return hasTransparency;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool __ne7f6c011776e8db7cd330b54()
    {
        // True only for images under 4096 bytes with no transparent pixel: a 30x30 24-bit image is
        // 2700 bytes and qualifies if opaque, while 40x40 is 4800 bytes and does not.
        if (GetByteSize() < 4096)
        {
            return !hasTransparency;
        }
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasAlphaChannel()
    {
        // Alpha comes either from the pixel format itself or, for indexed formats, from the
        // palette flags, where bit value 1 is the GDI+ has-alpha palette flag.
        if (System.Drawing.Image.IsAlphaPixelFormat(sourcePixelFormat))
        {
            return true;
        }
        if (!IsIndexed())
        {
            return false;
        }
        return (sourceBitmap.Palette.Flags & 1) == 1;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsIndexed()
    {
        // PixelFormat values carry an Indexed flag bit, so every indexed format matches whatever
        // its depth.
        return (sourcePixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) == System.Drawing.Imaging.PixelFormat.Indexed;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetByteSize()
    {
        // Uses total bits per pixel with integer division: a 10x10 1-bit image gives 100 / 8 = 12
        // bytes.
        return sourceBitmap.Width * sourceBitmap.Height * System.Drawing.Image.GetPixelFormatSize(sourcePixelFormat) / 8;
    }
    /// <summary>
    /// Skips both setup steps, leaving the bitmap, the recorded format and the arrays unset.
    /// </summary>
    private BitmapPixelSource()
    {
    }
}
