/*
 * Wraps a System.Drawing Bitmap and unpacks its pixels into the inherited arrays. iap gets the
 * colour bytes, iaq gets one alpha byte per pixel when the format carries alpha, and iar gets the
 * palette, or an empty array for RGB data. The constructor first redraws formats it does not read
 * directly. It then reads the pixels by saving the bitmap as BMP in memory and parsing that. Size,
 * component depth, colour space and transparency are reported from the normalised bitmap and the
 * flag set while loading.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

class RawBitmapImage : ImageSourceBase
{
    /// <summary>
    /// Palette flag bits; HasAlphaChannel tests the value 1 directly against the palette flags.
    /// </summary>
    private const int PaletteHasAlpha = 1;
    private const int PaletteGrayScale = 2;
    private const int PaletteHalftone = 4;
    private Bitmap image;
    private PixelFormat pixelFormat;
    /// <summary>
    /// Set during loading as soon as any alpha value below 255 is seen.
    /// </summary>
    private bool hasTransparency;

    private RawBitmapImage()
    {
    }

    internal RawBitmapImage(Bitmap bitmap)
    {
        image = bitmap;
        // Normalisation must come first, since loading reads pixelFormat through IsIndexed,
        // HasAlphaChannel and BitsPerPixel.
        NormalizePixelFormat();
        LoadPixelData();
    }

    private void NormalizePixelFormat()
    {
        switch (image.PixelFormat)
        {
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format24bppRgb:
            case PixelFormat.Format32bppRgb:
                break;
            default:
                // Every other format, indexed ones included, is drawn at the same size onto a
                // bitmap from ImageDecoder.ᜂ, which then replaces the original.
                Bitmap bitmap = ImageDecoder.ᜂ(image.Width, image.Height);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.DrawImage(image, 0, 0);
                    image = bitmap;
                }
                break;
        }
        pixelFormat = image.PixelFormat;
    }

    private void LoadPixelData()
    {
        if (!IsIndexed)
        {
            LoadRgbData();
        }
        else
        {
            LoadIndexedData();
        }
    }

    /// <summary>
    /// Copies the pixel area of the in-memory BMP into data in top-down row order; stride is the
    /// padded length of one row.
    /// </summary>
    internal static void ExtractBmpData(Bitmap bitmap, out byte[] data, out int stride)
    {
        MemoryStream memoryStream = new MemoryStream();
        bitmap.Save(memoryStream, ImageFormat.Bmp);
        memoryStream.Position = 0L;
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        binaryReader.ReadBytes(2);
        // In the BMP file header, bytes 2 to 5 give the total file size and, after four reserved
        // bytes, bytes 10 to 13 give the offset of the pixel data.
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
        // The remaining header fields were only skipped, so the reader jumps straight to the pixel
        // data.
        memoryStream.Position = num2;
        data = new byte[num - num2];
        // Assumes the pixel area is exactly Height rows; BMP pads each row to a multiple of 4
        // bytes, so 10 pixels at 24 bits gives 30 bytes padded to 32.
        stride = data.Length / bitmap.Height;
        // BMP stores rows bottom-up, so the first stored row lands in the last slot.
        for (int num3 = bitmap.Height - 1; num3 >= 0; num3--)
        {
            memoryStream.Read(data, num3 * stride, stride);
        }
        memoryStream.Close();
        memoryStream = null;
    }

    private void LoadRgbData()
    {
        int length = image.Width * image.Height * 3;
        iap = new byte[length];
        int maskLength;
        if (HasAlphaChannel)
        {
            maskLength = image.Width * image.Height;
        }
        else
        {
            maskLength = 0;
        }
        iaq = new byte[maskLength];
        iar = new Color[0];
        byte[] data;
        int stride;
        ExtractBmpData(image, out data, out stride);
        int target = 0;
        int maskIndex = 0;
        int source = 0;
        int row = 0;
        while (row < image.Height)
        {
            int rowStart = source;
            int column = 0;
            while (column < image.Width)
            {
                // BMP pixel bytes come as blue, green, red, so they are written back to front to
                // give RGB order in iap.
                iap[target + 2] = data[source++];
                iap[target + 1] = data[source++];
                iap[target] = data[source++];
                target += 3;
                // The fourth byte of a 32bppRgb pixel carries nothing and is skipped; in other
                // alpha formats it is the alpha value.
                if (image.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    source++;
                }
                else if (HasAlphaChannel)
                {
                    byte alpha = data[source++];
                    if (alpha < 255)
                    {
                        hasTransparency = true;
                    }
                    iaq[maskIndex++] = alpha;
                }
                column++;
            }
            // Restarting from the row start plus stride skips any end-of-row padding.
            source = rowStart + stride;
            row++;
        }
    }

    private void LoadIndexedData()
    {
        // Packed bytes per row; for example, width 10 at 4 bits is ceil(40 / 8) = 5 bytes.
        int rowLength = (int)Math.Ceiling((float)image.Width * (float)BitsPerPixel / 8f);
        int length = rowLength * image.Height;
        iap = new byte[length];
        int maskLength;
        if (HasAlphaChannel)
        {
            maskLength = image.Width * image.Height;
        }
        else
        {
            maskLength = 0;
        }
        iaq = new byte[maskLength];
        iar = image.Palette.Entries;
        int target = 0;
        int source = 0;
        byte[] data;
        int stride;
        ExtractBmpData(image, out data, out stride);
        int padding = stride - rowLength;
        // Without alpha, the packed palette indices are copied unchanged.
        if (!HasAlphaChannel)
        {
            int row = 0;
            while (row < image.Height)
            {
                int column = 0;
                while (column < rowLength)
                {
                    iap[target++] = data[source++];
                    column++;
                }
                source += padding;
                row++;
            }
        }
        else
        {
            int maskIndex = 0;
            // Extracts one index; at 4 bits the mask is 15.
            int valueMask = (1 << BitsPerPixel) - 1;
            int row = 0;
            while (row < image.Height)
            {
                int pixel = 0;
                int column = 0;
                while (column < rowLength)
                {
                    iap[target] = data[source++];
                    int shift = 8 - BitsPerPixel;
                    // Indices are unpacked from the high bits down, so at 4 bits the shifts are 4
                    // then 0. The check against Width ignores the unused bits in a row's last
                    // byte.
                    while (shift >= 0 && pixel < image.Width)
                    {
                        int index = iap[target] >> shift & valueMask;
                        Color color = iar[index];
                        // The mask takes each pixel's alpha from its palette entry.
                        iaq[maskIndex++] = color.A;
                        if (color.A < 255)
                        {
                            hasTransparency = true;
                        }
                        pixel++;
                        shift -= BitsPerPixel;
                    }
                    target++;
                    column++;
                }
                source += padding;
                row++;
            }
        }
    }

    internal override Image SourceImage
    {
        get
        {
            return image;
        }
    }

    internal override int Width
    {
        get
        {
            return image.Width;
        }
    }

    internal override int Height
    {
        get
        {
            return image.Height;
        }
    }

    /// <summary>
    /// Gives bits per component rather than per pixel: 8 for RGB formats, 16 for 48- and 64-bit
    /// ones, the index width for indexed ones, and an exception for anything else.
    /// </summary>
    internal override int BitsPerPixel
    {
        get
        {
            switch (pixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                    return 1;
                case PixelFormat.Format4bppIndexed:
                    return 4;
                case PixelFormat.Format8bppIndexed:
                    return 8;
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
            throw new Exception("Image.PixelFormat");
        }
    }

    internal override ColorSpace2 ColorSpace
    {
        get
        {
            if (IsIndexed)
            {
                return ColorSpace2.ᜁ();
            }
            return ColorSpace2.ᜃ();
        }
    }

    internal override bool IsOpaque
    {
        get
        {
            return hasTransparency;
        }
    }

    internal override bool ShouldConvert
    {
        get
        {
            // True only when the raw data is under 4096 bytes and no pixel had alpha below 255.
            return RawByteCount < 4096 && !hasTransparency;
        }
    }

    internal bool HasAlphaChannel
    {
        get
        {
            if (Image.IsAlphaPixelFormat(pixelFormat))
            {
                return true;
            }
            // An indexed image counts as having alpha when its palette has flag bit 1 set.
            return IsIndexed && (image.Palette.Flags & 1) == 1;
        }
    }

    internal bool IsIndexed
    {
        get
        {
            return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
        }
    }

    internal int RawByteCount
    {
        get
        {
            // The multiplication happens before the integer division; for example, 100 × 50 at 24
            // bits gives 120000 / 8 = 15000 bytes.
            return image.Width * image.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
        }
    }
}
