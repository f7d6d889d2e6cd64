/*
 * Turns a bitmap image held by the processing context into an 8-bit grayscale buffer and a 256-bin
 * histogram of its values. Invoke checks the pixel format, locks the bitmap and copies its raw
 * bytes into a managed array, then hands them to the converter for that format. Each converter
 * walks the pixels through the row stride, reduces every pixel to one value and passes it to
 * Store, which clamps it to 0..255 and counts it. When the work is done, the bits are unlocked and
 * the buffer and histogram are set back on the context.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Bitmap = System.Drawing.Bitmap;

/// <summary>
/// Holds no state, so Clone can return a new instance and one instance can be run on several
/// contexts.
/// </summary>
internal class BitmapPixelReader : AsyncOperation
{
    internal BitmapPixelReader()
    {
    }

    /// <summary>
    /// Leaves the context unchanged if the image is not a BitmapImage. Otherwise it replaces the
    /// context's pixel source and histogram.
    /// </summary>
    internal override void Invoke(ImageProcessingContext context)
    {
        BitmapImage image = context.GetImage() as BitmapImage;
        if (image == null)
            return;

        Bitmap bitmap = image.Picture;

        // Width and height come from the context bounds, not from the bitmap. The grayscale buffer
        // is width*height bytes with rows packed tightly, so pixel (x, y) sits at y*width + x.
        var rect = context.GetBounds();
        int width = rect.Width;
        rect = context.GetBounds();
        byte[] numArray = new byte[width * rect.Height];
        System.Drawing.Rectangle rect1 = context.GetBounds();
        int width1 = rect1.Width;
        rect1 = context.GetBounds();
        int height1 = rect1.Height;
        // One counter per possible gray value. Store indexes it with a value already clamped to
        // 0..255.
        long[] written = new long[256];

        // Checked before LockBits, so an unsupported format throws while no lock is held.
        if (!IsSupported(bitmap.PixelFormat))
            throw new ReaderException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("sep_mes_channel_bitmap_invalid_bitdepth", 10));

        // The locked rectangle starts at the origin and uses the bounds size, so the bounds must
        // fit inside the bitmap.
        BitmapData bitmapdata = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width1, height1), ImageLockMode.ReadOnly, bitmap.PixelFormat);
        int stride = bitmapdata.Stride;
        // Stride counts bytes per row including padding and can be negative. The absolute value
        // gives the byte count of the copy. For example, 10 pixels at 24bpp give 30 bytes, padded
        // to a stride of 32.
        int length = System.Math.Abs(stride) * height1;
        byte[] data = new byte[length];
        Marshal.Copy(bitmapdata.Scan0, data, 0, length);

        // Each case gets the same output buffer and histogram. Indexed formats also receive the
        // palette so their converters can turn indices into colors.
        switch (bitmap.PixelFormat)
        {
            case PixelFormat.Format24bppRgb:
                {
                    Convert24bppRgb(numArray, data, stride, width1, height1, written);
                    break;
                }
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
                {
                    Convert32bppArgb(numArray, data, stride, width1, height1, written);
                    break;
                }
            case PixelFormat.Format32bppRgb:
                {
                    Convert32bppRgb(numArray, data, stride, width1, height1, written);
                    break;
                }
            case PixelFormat.Format16bppArgb1555:
            case PixelFormat.Format16bppRgb555:
                {
                    Convert16bppRgb555(numArray, data, stride, width1, height1, written);
                    break;
                }
            case PixelFormat.Format16bppRgb565:
                {
                    Convert16bppRgb565(numArray, data, stride, width1, height1, written);
                    break;
                }
            case PixelFormat.Format16bppGrayScale:
                {
                    Convert16bppGrayScale(numArray, data, stride, width1, height1, written);
                    break;
                }
            case PixelFormat.Format48bppRgb:
                {
                    Convert48bppRgb(numArray, data, stride, width1, height1, written);
                    break;
                }
            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
                {
                    Convert64bppArgb(numArray, data, stride, width1, height1, written);
                    break;
                }
            case PixelFormat.Format1bppIndexed:
                {
                    Convert1bppIndexed(numArray, data, stride, width1, height1, bitmap.Palette.Entries, written);
                    break;
                }
            case PixelFormat.Format4bppIndexed:
                {
                    Convert4bppIndexed(numArray, data, stride, width1, height1, bitmap.Palette.Entries, written);
                    break;
                }
            case PixelFormat.Format8bppIndexed:
                {
                    Convert8bppIndexed(numArray, data, stride, width1, height1, bitmap.Palette.Entries, written);
                    break;
                }
            default:
                {
                    throw new ReaderException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("sep_mes_channel_bitmap_invalid_bitdepth", 10));
                }
        }

        bitmap.UnlockBits(bitmapdata);
        // The PixelBuffer takes the same width and height that sized the grayscale array.
        context.SetPixelSource(new PixelBuffer(numArray, width1, height1));
        context.SetHistogram(written);
    }

    /// <summary>
    /// Lists exactly the formats that the switch in Invoke handles.
    /// </summary>
    private static bool IsSupported(PixelFormat format)
    {
        return format == PixelFormat.Format32bppArgb
            || format == PixelFormat.Format32bppPArgb
            || format == PixelFormat.Format24bppRgb
            || format == PixelFormat.Format16bppArgb1555
            || format == PixelFormat.Format16bppRgb555
            || format == PixelFormat.Format16bppRgb565
            || format == PixelFormat.Format16bppGrayScale
            || format == PixelFormat.Format32bppRgb
            || format == PixelFormat.Format1bppIndexed
            || format == PixelFormat.Format64bppArgb
            || format == PixelFormat.Format64bppPArgb
            || format == PixelFormat.Format48bppRgb
            || format == PixelFormat.Format4bppIndexed
            || format == PixelFormat.Format8bppIndexed;
    }

    internal override AsyncOperationBase Clone()
    {
        return new BitmapPixelReader();
    }

    /// <summary>
    /// HSL lightness: the mean of the largest and smallest channel, using integer division. The
    /// result does not depend on argument order. For example, (200, 100, 50) gives (200 + 50) / 2 =
    /// 125.
    /// </summary>
    private static int Lightness(int red, int green, int blue)
    {
        return (System.Math.Max(System.Math.Max(red, green), blue) + System.Math.Min(System.Math.Min(red, green), blue)) / 2;
    }

    /// <summary>
    /// Clamps to 0..255 before storing, then counts the stored byte. This matters for the
    /// 16-bit-per-channel formats, whose values can exceed 255.
    /// </summary>
    private static void Store(byte[] gray, long[] histogram, int index, int value)
    {
        gray[index] = value > 255 ? (byte)255 : value > 0 ? (byte)value : (byte)0;
        ++histogram[gray[index]];
    }

    private static void Convert1bppIndexed(byte[] gray, byte[] pixels, int stride, int width, int height, System.Drawing.Color[] palette, long[] histogram)
    {
        // Scales each palette entry's HSL brightness from 0..1 to 0..255 and truncates it, so
        // white becomes 255.
        int count = palette.Length;
        int[] brightness = new int[count];
        for (int c = 0; c < count; c++)
            brightness[c] = (int)(palette[c].GetBrightness() * 255f);

        // Masks run from the leftmost bit down: 128, 64, ..., 1. Pixel 0 of a byte is its most
        // significant bit.
        byte[] masks = new byte[8];
        byte mask = 128;
        for (int bit = 0; bit < 8; bit++)
        {
            masks[bit] = mask;
            mask /= 2;
        }

        // The lookup is indexed by (byte << 3) | bit, which covers 256 bytes times 8 bit
        // positions. For example, byte 160 at bit 2 is entry 1282. Since 160 & 32 is not zero,
        // that entry holds the brightness of palette index 1.
        int[] lookup = new int[2048];
        for (int value = 0; value < 256; value++)
        {
            for (int bit = 0; bit < 8; bit++)
                lookup[value << 3 | bit] = brightness[(value & masks[bit & 7]) == 0 ? 0 : 1];
        }

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // Each byte holds 8 pixels, so x >> 3 picks the byte and x & 7 picks the bit. For
                // example, x = 10 reads byte 1, bit 2.
                int offset = y * stride + (x >> 3);
                int luminance = lookup[pixels[offset] << 3 | x & 7];
                Store(gray, histogram, y * width + x, luminance);
            }
        }
    }

    private static void Convert4bppIndexed(byte[] gray, byte[] pixels, int stride, int width, int height, System.Drawing.Color[] palette, long[] histogram)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // Each byte holds two pixels: the high nibble for even x and the low nibble for
                // odd x. For example, byte 0x3A gives palette 3 at x = 0 and palette 10 at x = 1.
                byte offs = pixels[y * stride + (x >> 1)];
                System.Drawing.Color color = palette[offs & 15];
                if ((x & 1) == 0)
                    color = palette[offs >> 4];
                int luminance = Lightness(color.R, color.G, color.B);
                Store(gray, histogram, y * width + x, luminance);
            }
        }
    }

    private static void Convert8bppIndexed(byte[] gray, byte[] pixels, int stride, int width, int height, System.Drawing.Color[] palette, long[] histogram)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                System.Drawing.Color color = palette[pixels[y * stride + x]];
                int luminance = Lightness(color.R, color.G, color.B);
                Store(gray, histogram, y * width + x, luminance);
            }
        }
    }

    /// <summary>
    /// Each pixel is 2 little-endian bytes, hence x &lt;&lt; 1. Three 5-bit fields, taken from the
    /// low bits up, are each shifted left by 3 into a 0..248 range. For example, 0x7FFF gives 248
    /// for all three.
    /// </summary>
    private static void Convert16bppRgb555(byte[] gray, byte[] pixels, int stride, int width, int height, long[] histogram)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                int value = System.BitConverter.ToUInt16(pixels, y * stride + (x << 1));
                int blue = (value & 31) << 3;
                value >>= 5;
                int green = (value & 31) << 3;
                value >>= 5;
                int red = (value & 31) << 3;
                Store(gray, histogram, y * width + x, Lightness(blue, green, red));
            }
        }
    }

    /// <summary>
    /// Reads the 16-bit value at x &lt;&lt; 1 and splits it into 5-bit fields. The second field is
    /// shifted by 2 and the others by 3 before Lightness.
    /// </summary>
    private static void Convert16bppRgb565(byte[] gray, byte[] pixels, int stride, int width, int height, long[] histogram)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                int value = System.BitConverter.ToUInt16(pixels, y * stride + (x << 1));
                int blue = (value & 31) << 3;
                value >>= 5;
                int green = (value & 31) << 2;
                value >>= 5;
                int red = (value & 31) << 3;
                Store(gray, histogram, y * width + x, Lightness(blue, green, red));
            }
        }
    }

    /// <summary>
    /// Treats each 16-bit value the same way as the 565 path: it splits it into three fields and
    /// takes their lightness.
    /// </summary>
    private static void Convert16bppGrayScale(byte[] gray, byte[] pixels, int stride, int width, int height, long[] histogram)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                int value = System.BitConverter.ToUInt16(pixels, y * stride + (x << 1));
                int blue = (value & 31) << 3;
                value >>= 5;
                int green = (value & 31) << 2;
                value >>= 5;
                int red = (value & 31) << 3;
                Store(gray, histogram, y * width + x, Lightness(blue, green, red));
            }
        }
    }

    private static void Convert24bppRgb(byte[] gray, byte[] pixels, int stride, int width, int height, long[] histogram)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // Three bytes per pixel, stored blue, green, red. For example, x = 2 starts 6
                // bytes into the row.
                int offset = y * stride + (x + x + x);
                int blue = pixels[offset++];
                int green = pixels[offset++];
                int red = pixels[offset];
                Store(gray, histogram, y * width + x, Lightness(blue, green, red));
            }
        }
    }

    private static void Convert32bppRgb(byte[] gray, byte[] pixels, int stride, int width, int height, long[] histogram)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // Four bytes per pixel. The fourth byte is not read.
                int offset = y * stride + x * 4;
                int blue = pixels[offset];
                int green = pixels[++offset];
                int red = pixels[++offset];
                Store(gray, histogram, y * width + x, Lightness(red, green, blue));
            }
        }
    }

    /// <summary>
    /// Uses the plain mean of the three color channels rather than Lightness, and ignores alpha.
    /// For example, (200, 100, 50) gives 116.
    /// </summary>
    private static void Convert32bppArgb(byte[] gray, byte[] pixels, int stride, int width, int height, long[] histogram)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                int offset = y * stride + x * 4;
                int blue = pixels[offset];
                int green = pixels[++offset];
                int red = pixels[++offset];
                Store(gray, histogram, y * width + x, (red + green + blue) / 3);
            }
        }
    }

    /// <summary>
    /// Each channel is a 16-bit value, 6 bytes per pixel. Lightness works on the full 16-bit range
    /// and Store clamps the result. For example, channels 1000, 500 and 200 give 600, which is
    /// stored as 255.
    /// </summary>
    private static void Convert48bppRgb(byte[] gray, byte[] pixels, int stride, int width, int height, long[] histogram)
    {
        int size = Marshal.SizeOf(typeof(ushort));
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                int offset = y * stride + x * 6;
                int blue = System.BitConverter.ToUInt16(pixels, offset);
                offset += size;
                int green = System.BitConverter.ToUInt16(pixels, offset);
                offset += size;
                int red = System.BitConverter.ToUInt16(pixels, offset);
                Store(gray, histogram, y * width + x, Lightness(blue, green, red));
            }
        }
    }

    /// <summary>
    /// Eight bytes per pixel: three 16-bit color channels are read and the fourth is skipped. As in
    /// the 48bpp path, Store clamps the lightness to 255.
    /// </summary>
    private static void Convert64bppArgb(byte[] gray, byte[] pixels, int stride, int width, int height, long[] histogram)
    {
        int size = Marshal.SizeOf(typeof(ushort));
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                int offset = y * stride + x * 8;
                int blue = System.BitConverter.ToUInt16(pixels, offset);
                offset += size;
                int green = System.BitConverter.ToUInt16(pixels, offset);
                offset += size;
                int red = System.BitConverter.ToUInt16(pixels, offset);
                Store(gray, histogram, y * width + x, Lightness(blue, green, red));
            }
        }
    }
}
