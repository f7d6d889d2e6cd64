/*
 * Converts a GDI+ bitmap into raw byte arrays: hdp receives pixel bytes, hdq per-pixel alpha
 * values and hdr the palette entries. The constructor first brings the bitmap to a supported
 * format and records that format in nhn, then fills the arrays; the query methods read nhn, so
 * that order matters. Pixel bytes come from saving the bitmap as a BMP in memory and copying its
 * rows in top-down order. RGB data is reordered from the BMP blue-green-red layout, indexed data
 * is copied still packed, and nho becomes true once any alpha below 255 is seen.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class BitmapConverter : ImageSourceBase
{
    private BitmapConverter()
    {
    }

    internal BitmapConverter(Bitmap A_0)
    {
        nhm = A_0;
        // Must run before FillData, which picks RGB or indexed filling from the format stored in
        // nhn.
        NormalizePixelFormat();
        FillData();
    }

    /// <summary>
    /// Redraws the bitmap into a supported pixel format and stores that format.
    /// </summary>
    private void NormalizePixelFormat()
    {
        Bitmap bitmap2;
        bitmap2 = null;
        // Any format other than these three is drawn onto the bitmap from BitmapFactory.fpq, which
        // then replaces nhm.
        if (nhm.PixelFormat != PixelFormat.Format32bppArgb &&
            nhm.PixelFormat != PixelFormat.Format24bppRgb &&
            nhm.PixelFormat != PixelFormat.Format32bppRgb)
        {
            bitmap2 = BitmapFactory.fpq(nhm.Width, nhm.Height);
            Graphics g = Graphics.FromImage(bitmap2);
            g.DrawImage(nhm, 0, 0);
            nhm = bitmap2;
        }
        // Recorded after any redraw, so nhn describes the bitmap actually held in nhm.
        nhn = nhm.PixelFormat;
    }

    /// <summary>
    /// Depending on the type of image, call appropriate function which fills the data
    /// array.
    /// </summary>
    private void FillData()
    {
        if (!IsIndexed())
            FillRgbData();
        else
            FillIndexedData();
    }

    /// <summary>
    /// Saves the bitmap as a BMP and returns its pixel block in A_1, with rows reordered top-down,
    /// and the bytes per row in A_2.
    /// </summary>
    internal static void ExtractPixelData(Bitmap A_0, out byte[] A_1, out int A_2)
    {
        MemoryStream memoryStream = new MemoryStream();
        A_0.Save(memoryStream, ImageFormat.Bmp);
        memoryStream.Position = 0;
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        binaryReader.ReadBytes(2);
        // File size from the BMP file header, read after the two signature bytes.
        int c = binaryReader.ReadInt32();
        binaryReader.ReadBytes(4);
        // Offset of the pixel data, read after the four reserved bytes; the reads that follow only
        // skip the info header fields.
        int d = binaryReader.ReadInt32();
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
        memoryStream.Position = d;
        A_1 = new byte[c - d];
        // The stride includes the BMP padding that rounds each row up to four bytes; for example,
        // a 3-pixel 24-bit row holds 9 bytes and has a stride of 12.
        A_2 = A_1.Length / A_0.Height;

        // BMP stores rows bottom-up, so the first stored row is written into the last row slot.
        for (int h = A_0.Height - 1; h >= 0; h--)
            memoryStream.Read(A_1, h * A_2, A_2);
        memoryStream.Close();
        memoryStream = null;
    }

    /// <summary>
    /// Fills the data array with RGB bytes and, for transparent images, the alpha mask.
    /// </summary>
    private void FillRgbData()
    {
        // Three bytes per pixel in red, green, blue order, with no row padding.
        int num = nhm.Width * nhm.Height * 3;
        hdp = new byte[num];
        int alphaLength = HasTransparency() ? nhm.Width * nhm.Height : 0;
        hdq = new byte[alphaLength];
        hdr = new Color[0];
        byte[] data = new byte[0];
        int stride = 0;
        ExtractPixelData(nhm, out data, out stride);

        int dataIndex = 0;
        int alphaIndex = 0;
        int sourceIndex = 0;
        for (int row = 0; row < nhm.Height; row++)
        {
            for (int col = 0; col < nhm.Width; col++)
            {
                // BMP pixels are stored blue, green, red, so the bytes are written in reverse
                // order into each RGB triple.
                hdp[dataIndex + 2] = data[sourceIndex++];
                hdp[dataIndex + 1] = data[sourceIndex++];
                hdp[dataIndex] = data[sourceIndex++];
                dataIndex += 3;

                if (nhm.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    // Skips the unused fourth byte of 32bppRgb pixels.
                    sourceIndex++;
                }
                else if (HasTransparency())
                {
                    // For 32-bit alpha formats, the fourth byte is that pixel's alpha.
                    byte alpha = data[sourceIndex++];
                    if (alpha < 255)
                        nho = true;
                    hdq[alphaIndex++] = alpha;
                }
            }

            // Jumps to the start of the next source row, past any padding.
            sourceIndex = (row + 1) * stride;
        }
    }

    /// <summary>
    /// Fills the data array from an indexed bitmap and, for transparent palettes, the alpha mask.
    /// </summary>
    private void FillIndexedData()
    {
        // Packed bytes per row; for example, 10 pixels at 4 bits give ceil(40 / 8) = 5 bytes.
        int num = (int)Math.Ceiling((nhm.Width * GetBitsPerComponent()) / 8f);
        int num2 = num * nhm.Height;
        hdp = new byte[num2];
        int alphaLength = HasTransparency() ? nhm.Width * nhm.Height : 0;
        hdq = new byte[alphaLength];
        hdr = nhm.Palette.Entries;
        int dataIndex = 0;
        int sourceIndex = 0;
        byte[] data;
        int stride;

        ExtractPixelData(nhm, out data, out stride);
        // Bytes at the end of each source row beyond the packed pixel data.
        int padding = stride - num;

        if (!HasTransparency())
        {
            for (int row = 0; row < nhm.Height; row++)
            {
                for (int col = 0; col < num; col++)
                {
                    hdp[dataIndex++] = data[sourceIndex++];
                }

                sourceIndex += padding;
            }
            return;
        }

        int alphaIndex = 0;
        // Mask that isolates one palette index; at 4 bits it is 15.
        int mask = (1 << GetBitsPerComponent()) - 1;
        for (int row = 0; row < nhm.Height; row++)
        {
            for (int col = 0; col < num; col++)
            {
                hdp[dataIndex] = data[sourceIndex++];
                // Walks the indices packed in this byte from the high bits down, looking each one
                // up in the palette to record its alpha.
                for (int shift = 8 - GetBitsPerComponent(); shift > 0; shift -= GetBitsPerComponent())
                {
                    int paletteIndex = hdp[dataIndex] >> shift & mask;
                    Color color = hdr[paletteIndex];
                    hdq[alphaIndex++] = color.A;
                    if (color.A < 255)
                        nho = true;
                }

                dataIndex++;
            }

            sourceIndex += padding;
        }
    }

    internal override Image GetImage()
    {
        return nhm;
    }

    internal override int GetWidth()
    {
        return nhm.Width;
    }

    internal override int GetHeight()
    {
        return nhm.Height;
    }

    /// <summary>
    /// Bits per sample for the stored format; any format not listed throws.
    /// </summary>
    internal override int GetBitsPerComponent()
    {
        switch (nhn)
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
        throw new Exception($"Invalid pixel format '{nhn}'.");
    }

    internal override ColorModel GetColorModel()
    {
        if (!IsIndexed())
            return ColorModel.qcc();
        return ColorModel.qce();
    }

    internal override bool HasAlpha()
    {
        return nho;
    }

    internal override bool IsCompact()
    {
        // Compact means under 4096 bytes of pixel data with no partial alpha seen; for example, 32
        // x 32 pixels at 24 bits give 3072 bytes.
        if (GetDataSize() < 0x1000)
            return !nho;
        return false;
    }

    internal bool HasTransparency()
    {
        // Alpha formats always count; indexed ones count only when palette flag bit 0 is set,
        // which GDI+ uses to mark a palette that contains alpha.
        if (Image.IsAlphaPixelFormat(nhn))
            return true;
        if (!IsIndexed())
            return false;
        return (nhm.Palette.Flags & 1) == 1;
    }

    internal bool IsIndexed()
    {
        return (nhn & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    internal int GetDataSize()
    {
        // Size in bytes from the total bits of all pixels, ignoring row padding.
        return nhm.Width * nhm.Height *
               Image.GetPixelFormatSize(nhn) / 8;
    }
}
