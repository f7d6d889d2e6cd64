using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

/// <summary>
/// The image masks the page renderer applies to a decoded image (024 ContentHelper.ApplyMask/ApplySoftMask call
/// them on PdfResolver, the alias of this helper): a soft mask (/SMask, grey = alpha, optionally with /Matte),
/// an explicit mask image (/Mask stream: mask sample 0 paints, 1 masks out, as a stencil mask), a colour-key
/// mask (/Mask array of min/max pairs per component) and the inversion a /Decode [1 0] asks for.
/// Each returns a new 32-bit ARGB bitmap; the arguments are left as they are.
/// </summary>
internal partial class MatrixHelper
{
    internal static Bitmap ApplySoftMask(Bitmap image, Bitmap mask)
    {
        return ApplySoftMask(image, mask, null);
    }

    // matte: the colour the image was pre-blended with (one byte per component), taken out again.
    internal static Bitmap ApplySoftMask(Bitmap image, Bitmap mask, byte[] matte)
    {
        if (image == null || mask == null)
        {
            return image == null ? null : ToArgb(image);
        }
        int[] pixels = ReadArgb(image);
        int[] alpha = ReadScaled(mask, image.Width, image.Height);
        for (int i = 0; i < pixels.Length; i++)
        {
            int a = Luminance(alpha[i]);
            Color c = Color.FromArgb(pixels[i]);
            int r = c.R, g = c.G, b = c.B;
            if (matte != null && matte.Length >= 3 && a > 0)
            {
                r = Unblend(r, matte[0], a);
                g = Unblend(g, matte[1], a);
                b = Unblend(b, matte[2], a);
            }
            pixels[i] = Color.FromArgb(a * c.A / 255, r, g, b).ToArgb();
        }
        return WriteArgb(pixels, image);
    }

    // A mask the image decoder has decoded into a pixel canvas (ReadPixels/DecodeMonochromeImage with asAlpha:
    // the mask value is the canvas alpha): the image keeps its colours and takes the mask's alpha, the mask
    // sampled at the image's size when the two differ.
    internal static Bitmap ApplyCanvasMask(Bitmap image, BitmapCanvas mask)
    {
        return ApplyCanvasMask(image, mask, null);
    }

    // A soft mask with /Matte that the decoder has decoded into a pixel canvas (024 ContentHelper.ApplySoftMask).
    internal static Bitmap ApplySoftMask(Bitmap image, BitmapCanvas mask, byte[] matte)
    {
        return ApplyCanvasMask(image, mask, matte);
    }

    // matte: as in ApplySoftMask.
    internal static Bitmap ApplyCanvasMask(Bitmap image, BitmapCanvas mask, byte[] matte)
    {
        if (image == null || mask == null || mask.Width == 0 || mask.Height == 0)
        {
            return image == null ? null : ToArgb(image);
        }
        int[] pixels = ReadArgb(image);
        for (int y = 0; y < image.Height; y++)
        {
            int my = (int)((long)y * mask.Height / image.Height);
            for (int x = 0; x < image.Width; x++)
            {
                int mx = (int)((long)x * mask.Width / image.Width);
                int i = y * image.Width + x;
                int alpha = mask.GetPixel(mx, my).A;
                if (matte != null && matte.Length >= 3 && alpha > 0)
                {
                    Color c = Color.FromArgb(pixels[i]);
                    pixels[i] = Color.FromArgb(Unblend(c.R, matte[0], alpha), Unblend(c.G, matte[1], alpha), Unblend(c.B, matte[2], alpha)).ToArgb();
                }
                pixels[i] = (pixels[i] & 0x00FFFFFF) | (alpha << 24);
            }
        }
        return WriteArgb(pixels, image);
    }

    internal static Bitmap ApplyStencilMask(Bitmap image, Bitmap mask)
    {
        if (image == null || mask == null)
        {
            return image == null ? null : ToArgb(image);
        }
        int[] pixels = ReadArgb(image);
        int[] stencil = ReadScaled(mask, image.Width, image.Height);
        for (int i = 0; i < pixels.Length; i++)
        {
            if (Luminance(stencil[i]) >= 128)
            {
                pixels[i] = pixels[i] & 0x00FFFFFF;
            }
        }
        return WriteArgb(pixels, image);
    }

    // ranges: min, max per colour component (sample values); a pixel inside every range is masked out.
    internal static Bitmap ApplyColorKeyMask(Bitmap image, PdfArray ranges)
    {
        if (image == null)
        {
            return null;
        }
        int count = ranges == null ? 0 : ranges.GetCount();
        int[] bounds = new int[count];
        for (int i = 0; i < count; i++)
        {
            PdfObject item = ranges.GetItem(i);
            if (item is PdfReference)
            {
                item = (item as PdfReference).Resolve();
            }
            NumericPrimitive number = item as NumericPrimitive;
            bounds[i] = number == null ? 0 : (int)number.Priority();
        }
        int[] pixels = ReadArgb(image);
        if (count == 2 || count == 6)
        {
            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = Color.FromArgb(pixels[i]);
                bool masked = count == 2
                    ? InRange(c.R, bounds, 0)
                    : InRange(c.R, bounds, 0) && InRange(c.G, bounds, 2) && InRange(c.B, bounds, 4);
                if (masked)
                {
                    pixels[i] = pixels[i] & 0x00FFFFFF;
                }
            }
        }
        return WriteArgb(pixels, image);
    }

    // The soft mask's /Matte entry (an array of colour components 0..1) as bytes; null when there is none.
    internal static byte[] GetMatte(PdfObject entry)
    {
        if (entry is PdfReference)
        {
            entry = (entry as PdfReference).Resolve();
        }
        PdfArray array = entry as PdfArray;
        if (array == null || array.GetCount() == 0)
        {
            return null;
        }
        byte[] matte = new byte[array.GetCount()];
        for (int i = 0; i < matte.Length; i++)
        {
            NumericPrimitive number = array.GetItem(i) as NumericPrimitive;
            float value = number == null ? 0f : number.Priority();
            matte[i] = (byte)Math.Max(0, Math.Min(255, (int)Math.Round(value * 255f)));
        }
        return matte;
    }

    internal static Bitmap InvertMask(Bitmap mask)
    {
        if (mask == null)
        {
            return null;
        }
        int[] pixels = ReadArgb(mask);
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = (pixels[i] & unchecked((int)0xFF000000)) | (~pixels[i] & 0x00FFFFFF);
        }
        return WriteArgb(pixels, mask);
    }

    private static bool InRange(int value, int[] bounds, int index)
    {
        return value >= bounds[index] && value <= bounds[index + 1];
    }

    private static int Luminance(int argb)
    {
        Color c = Color.FromArgb(argb);
        return (c.R * 299 + c.G * 587 + c.B * 114) / 1000;
    }

    private static int Unblend(int value, int matte, int alpha)
    {
        int result = matte + (value - matte) * 255 / alpha;
        return Math.Max(0, Math.Min(255, result));
    }

    // The mask's pixels at the image's size (a mask may come at another resolution).
    private static int[] ReadScaled(Bitmap bitmap, int width, int height)
    {
        if (bitmap.Width == width && bitmap.Height == height)
        {
            return ReadArgb(bitmap);
        }
        using (Bitmap scaled = new Bitmap(width, height, PixelFormat.Format32bppArgb))
        {
            using (Graphics graphics = Graphics.FromImage(scaled))
            {
                graphics.DrawImage(bitmap, new Rectangle(0, 0, width, height));
            }
            return ReadArgb(scaled);
        }
    }

    private static Bitmap ToArgb(Bitmap image)
    {
        return WriteArgb(ReadArgb(image), image);
    }

    private static int[] ReadArgb(Bitmap bitmap)
    {
        Bitmap source = bitmap;
        if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
        {
            source = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(source))
            {
                graphics.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            }
        }
        int[] pixels = new int[source.Width * source.Height];
        BitmapData data = source.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        for (int y = 0; y < source.Height; y++)
        {
            Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), pixels, y * source.Width, source.Width);
        }
        source.UnlockBits(data);
        if (source != bitmap)
        {
            source.Dispose();
        }
        return pixels;
    }

    private static Bitmap WriteArgb(int[] pixels, Bitmap like)
    {
        Bitmap result = new Bitmap(like.Width, like.Height, PixelFormat.Format32bppArgb);
        result.SetResolution(like.HorizontalResolution, like.VerticalResolution);
        BitmapData data = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        for (int y = 0; y < result.Height; y++)
        {
            Marshal.Copy(pixels, y * result.Width, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), result.Width);
        }
        result.UnlockBits(data);
        return result;
    }
}
