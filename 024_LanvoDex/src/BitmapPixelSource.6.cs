/// <summary>
/// Wraps a GDI+ bitmap and, during construction, unpacks its pixels into the inherited kxy, kxz and
/// kya arrays. The constructor runs three steps in order. First, any bitmap that is not 32bpp ARGB,
/// 24bpp RGB or 32bpp RGB is redrawn onto a new bitmap of the same size. Next, the resulting format
/// is recorded. Last, IsIndexedFormat chooses RGB or indexed extraction. Both extraction paths get
/// top-down raw rows by saving the bitmap as BMP in memory. The hasAlpha flag is raised only when
/// some pixel's alpha is below 255, and it drives GetHasAlpha and NeedsConversion.
/// </summary>
internal class BitmapPixelSource : ImageSourceBase
{
    /// <summary>
    /// After NormalizeFormat this may point to the redrawn copy rather than the caller's bitmap,
    /// which this class does not dispose.
    /// </summary>
    private System.Drawing.Bitmap bitmap;
    /// <summary>
    /// Format after normalization; GetBitsPerComponent, HasAlphaChannel, IsIndexedFormat and
    /// GetByteCount all read this, so it must be set before ExtractPixels runs.
    /// </summary>
    private System.Drawing.Imaging.PixelFormat pixelFormat;
    /// <summary>
    /// False until an extraction pass finds a pixel or palette entry with alpha below 255.
    /// </summary>
    private bool hasAlpha;

    private BitmapPixelSource()
    {
    }

    internal BitmapPixelSource(System.Drawing.Bitmap source)
    {
        bitmap = source;
        NormalizeFormat();
        ExtractPixels();
    }

    private void NormalizeFormat()
    {
        if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb
            && bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb
            && bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb)
        {
            // Drawing the old bitmap onto the new one at (0,0) converts its pixels to the new
            // bitmap's format.
            System.Drawing.Bitmap converted = BitmapFactory.imk(bitmap.Width, bitmap.Height);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(converted);
            try
            {
                graphics.DrawImage(bitmap, 0, 0);
                bitmap = converted;
            }
            finally
            {
                if (graphics != null)
                    graphics.Dispose();
            }
        }

        // Read from bitmap after any swap, so it reflects the converted copy.
        pixelFormat = bitmap.PixelFormat;
    }

    private void ExtractPixels()
    {
        if (!IsIndexedFormat())
        {
            ExtractRgbData();
            return;
        }

        ExtractIndexedData();
    }

    internal static void ExtractRawBitmapData(System.Drawing.Bitmap source, out byte[] data, out int stride)
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        source.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
        stream.Position = 0;
        System.IO.BinaryReader reader = new System.IO.BinaryReader((System.IO.Stream)stream);
        // The BMP header is walked field by field: 2-byte signature, file size, 4 reserved bytes,
        // pixel-data offset, then the ten info-header fields, which are read and discarded.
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
        // Everything after the data offset is pixel data, so stride includes BMP row padding; for
        // example, a 3-row image with 36 data bytes gives a stride of 12.
        data = new byte[fileSize - dataOffset];
        stride = data.Length / source.Height;

        // BMP stores rows bottom-up, so the first row read is written at the last row slot, giving
        // top-down order in data.
        for (int row = source.Height - 1; row >= 0; --row)
        {
            stream.Read(data, row * stride, stride);
        }

        stream.Close();
        stream = null;
    }

    private void ExtractRgbData()
    {
        // The output has three bytes per pixel, with no row padding.
        int rgbLength = bitmap.Width * bitmap.Height * 3;
        kxy = new byte[rgbLength];
        int alphaLength = HasAlphaChannel() ? bitmap.Width * bitmap.Height : 0;
        kxz = new byte[alphaLength];
        // RGB data has no palette, so it gets an empty one.
        kya = new System.Drawing.Color[0];
        byte[] data = new byte[0];
        int stride = 0;
        ExtractRawBitmapData(bitmap, out data, out stride);

        int rgbIndex = stride < 0 ? kxy.Length - bitmap.Width * 3 : 0;
        int alphaIndex = stride < 0 ? kxz.Length - bitmap.Width : 0;
        int dataIndex = 0;

        for (int row = 0; row < bitmap.Height; ++row)
        {
            for (int column = 0; column < bitmap.Width; ++column)
            {
                // BMP stores channels as B,G,R, and this reverses them into R,G,B order in kxy.
                kxy[rgbIndex + 2] = data[dataIndex++];
                kxy[rgbIndex + 1] = data[dataIndex++];
                kxy[rgbIndex] = data[dataIndex++];
                rgbIndex += 3;

                // In the 32bpp RGB layout the fourth byte is unused and is skipped. For alpha
                // formats it is the alpha value, which is copied to kxz.
                if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
                {
                    dataIndex++;
                }
                else if (HasAlphaChannel())
                {
                    byte alpha = data[dataIndex++];
                    if (alpha < 255)
                        hasAlpha = true;
                    kxz[alphaIndex++] = alpha;
                }
            }

            if (stride < 0)
                dataIndex -= bitmap.Width * 3 * 2;
        }
    }

    private void ExtractIndexedData()
    {
        // Packed bytes per row, rounded up; for example, width 10 at 1 bit gives ceil(1.25) = 2,
        // and at 4 bits gives 5.
        int rowLength = (int)System.Math.Ceiling((double)((float)bitmap.Width * (float)GetBitsPerComponent() / 8.0f));
        int dataLength = rowLength * bitmap.Height;
        kxy = new byte[dataLength];
        int alphaLength = HasAlphaChannel() ? bitmap.Width * bitmap.Height : 0;
        kxz = new byte[alphaLength];
        kya = bitmap.Palette.Entries;
        int targetIndex = 0;
        int sourceIndex = 0;
        byte[] data;
        int stride;
        ExtractRawBitmapData(bitmap, out data, out stride);
        // The number of BMP padding bytes at the end of each row, which are skipped so that kxy
        // holds only rowLength bytes per row.
        int padding = stride - rowLength;

        if (!HasAlphaChannel())
        {
            for (int row = 0; row < bitmap.Height; ++row)
            {
                for (int column = 0; column < rowLength; ++column)
                {
                    kxy[targetIndex++] = data[sourceIndex++];
                }

                sourceIndex += padding;
            }

            return;
        }

        int alphaIndex = 0;
        // With a palette that carries alpha, each byte is also split into palette indices from the
        // high bits down. At 4 bits the mask is 15, so byte 0x3A yields indices 3 then 10, and
        // each entry's alpha goes to kxz. The pixel < width test stops at the final byte's unused
        // bits.
        int mask = (1 << GetBitsPerComponent()) - 1;
        for (int row = 0; row < bitmap.Height; ++row)
        {
            int pixel = 0;
            for (int column = 0; column < rowLength; ++column)
            {
                kxy[targetIndex] = data[sourceIndex++];
                for (int shift = 8 - GetBitsPerComponent(); shift >= 0 && pixel < bitmap.Width; shift -= GetBitsPerComponent())
                {
                    System.Drawing.Color color = kya[kxy[targetIndex] >> shift & mask];
                    kxz[alphaIndex++] = color.A;
                    if (color.A < 255)
                        hasAlpha = true;
                    pixel++;
                }

                targetIndex++;
            }

            sourceIndex += padding;
        }
    }

    internal override System.Drawing.Image GetImage()
    {
        return bitmap;
    }

    internal override int GetWidth()
    {
        return bitmap.Width;
    }

    internal override int GetHeight()
    {
        return bitmap.Height;
    }

    internal override int GetBitsPerComponent()
    {
        switch (pixelFormat)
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
                // Any format outside these cases throws.
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
    }

    internal override ImageFormatInfo GetImageFormat()
    {
        if (IsIndexedFormat())
            return ImageFormatInfo.zcp();

        return ImageFormatInfo.zcn();
    }

    internal override bool GetHasAlpha()
    {
        return hasAlpha;
    }

    internal override bool NeedsConversion()
    {
        // True only for images under 4096 bytes of pixel data with no translucent pixel; for
        // example, an opaque 30x30 24bpp image is 2700 bytes and returns true.
        return GetByteCount() < (1 << 12) && !hasAlpha;
    }

    internal bool HasAlphaChannel()
    {
        if (System.Drawing.Image.IsAlphaPixelFormat(pixelFormat))
            return true;
        if (!IsIndexedFormat())
            return false;
        // Flag bit 1 of the palette is GDI+'s HasAlpha flag.
        return (bitmap.Palette.Flags & 1) == 1;
    }

    internal bool IsIndexedFormat()
    {
        return (pixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) == System.Drawing.Imaging.PixelFormat.Indexed;
    }

    internal int GetByteCount()
    {
        // Integer arithmetic with no row padding.
        return bitmap.Width * bitmap.Height * System.Drawing.Image.GetPixelFormatSize(pixelFormat) / 8;
    }
}
