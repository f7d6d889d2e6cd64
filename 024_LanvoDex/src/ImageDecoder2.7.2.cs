/*
 * Turns image data into a `PixelCanvas` by sending each pixel through a `PDFColorSpace` to get
 * RGB, and returns the `MemoryStream` from `canvas.xqc()`. `ConvertImageBytes` decodes encoded
 * bytes itself and reads packed 1-bit, 8-bit or 24-bit rows. `ConvertBitmap` reads an existing
 * `Bitmap` as 32bpp ARGB. Both scale channels with `NormalizeByte` and write opaque pixels.
 * `LoadImage` separately decodes `ImageData()` into an `Image`, or yields null.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.General.Render.ColorSpace;

internal partial class ImageDecoder2
{
    private MemoryStream ConvertImageBytes(PDFColorSpace colorSpace, int width, int height, byte[] data)
    {
        byte[] rgb = new byte[3];
        MemoryStream imageStream = new MemoryStream(data);
        Bitmap bitmap = Image.FromStream(imageStream) as Bitmap;
        // The lock rectangle is sized from `Width()` and `Opacity()`, not from the `width` and
        // `height` parameters, which size the canvas and the loops.
        BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)Width(), (int)Opacity()), ImageLockMode.ReadWrite, bitmap.PixelFormat);
        Opacity();
        int stride = bitmapData.Stride;
        IntPtr scan = bitmapData.Scan0;
        int pixelFormatSize = Image.GetPixelFormatSize(bitmap.PixelFormat);
        int bytesPerPixel = pixelFormatSize / 8;
        int rowLength = bytesPerPixel * (int)Width();
        // `bytesPerPixel` is 0 for formats under 8 bits. Any size other than 0, 1 or 3 keeps the
        // default row length, and the pixel switch below has no case for it, so nothing is written
        // to the canvas.
        switch (bytesPerPixel)
        {
            case 3:
                rowLength = Math.Abs(stride);
                break;
            case 0:
                // Packed rows round up to whole bytes: a width of 10 at 1 bit gives 10/8 = 1, and
                // the remainder of 2 adds one byte, making 2.
                rowLength = (int)Width() * pixelFormatSize / 8;
                if ((int)Width() * pixelFormatSize % 8 != 0)
                {
                    rowLength++;
                }
                break;
            case 1:
                rowLength = bitmap.Width;
                if (stride != rowLength)
                {
                    rowLength = stride;
                }
                break;
        }
        byte[] pixels = new byte[rowLength * height];
        int available = Math.Abs(stride) * bitmapData.Height;
        // Copying the smaller of the buffer and the locked data keeps the copy inside both when
        // the two row lengths differ.
        Marshal.Copy(scan, pixels, 0, Math.Min(pixels.Length, available));
        bitmap.UnlockBits(bitmapData);
        bitmap.Dispose();
        imageStream.Dispose();
        PixelCanvas canvas = new PixelCanvas(width, height);
        for (int y = 0; y < height; y++)
        {
            // For packed data, one outer step covers a byte of 8 pixels, and the inner bit loop
            // handles each of them.
            for (int x = 0; x < width; x += bytesPerPixel == 0 ? 8 : 1)
            {
                int index = y * rowLength + (bytesPerPixel == 0 ? x / 8 : x * bytesPerPixel);
                byte value = pixels[index];
                float[] color;
                switch (bytesPerPixel)
                {
                    case 0:
                    {
                        for (int bit = 0; bit < 8; bit++)
                        {
                            if (x + bit >= width)
                            {
                                break;
                            }
                            // Bit 0 is the most significant: for 0xA0 (10100000), bit 0 yields 1
                            // and bit 1 yields 0. The break above stops at the row's end.
                            byte bitValue = (byte)((value >> 7 - bit) & 0x1);
                            color = colorSpace.ToRGB(new float[] { NormalizeByte(bitValue) });
                            // The colour space returns components in 0 to 1; multiplying by 255
                            // and casting truncates, so 0.999 becomes 254.
                            rgb[0] = (byte)(color[0] * 255f);
                            rgb[1] = (byte)(color[1] * 255f);
                            rgb[2] = (byte)(color[2] * 255f);
                            canvas.xqb(x + bit, y, rgb[0], rgb[1], rgb[2], byte.MaxValue);
                        }
                        break;
                    }
                    case 1:
                    {
                        color = colorSpace.ToRGB(new float[] { NormalizeByte(value) });
                        rgb[0] = (byte)(color[0] * 255f);
                        rgb[1] = (byte)(color[1] * 255f);
                        rgb[2] = (byte)(color[2] * 255f);
                        canvas.xqb(x, y, rgb[0], rgb[1], rgb[2], byte.MaxValue);
                        break;
                    }
                    case 3:
                    {
                        // 24-bit pixels are stored B, G, R, so the bytes are read in reverse to
                        // pass R, G, B in order.
                        color = colorSpace.ToRGB(new float[] { NormalizeByte(pixels[index + 2]), NormalizeByte(pixels[index + 1]), NormalizeByte(value) });
                        rgb[0] = (byte)(color[0] * 255f);
                        rgb[1] = (byte)(color[1] * 255f);
                        rgb[2] = (byte)(color[2] * 255f);
                        canvas.xqb(x, y, rgb[0], rgb[1], rgb[2], byte.MaxValue);
                        break;
                    }
                }
            }
        }
        return canvas.xqc();
    }

    private MemoryStream ConvertBitmap(PDFColorSpace colorSpace, int width, int height, Bitmap bitmap)
    {
        byte[] rgb = new byte[3];
        // Locking as 32bpp ARGB makes every pixel 4 bytes, stored B, G, R, A in memory. The first
        // three bytes go to the colour space as R, G, B.
        BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)Width(), (int)Opacity()), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        Opacity();
        int stride = bitmapData.Stride;
        // The buffer holds `Opacity()` rows of `stride` bytes each, matching the locked area.
        byte[] pixels = new byte[bitmapData.Stride * (int)Opacity()];
        Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);
        bitmap.UnlockBits(bitmapData);
        PixelCanvas canvas = new PixelCanvas(width, height);
        int y = 0;
        while (true)
        {
            if (y >= height)
            {
                return canvas.xqc();
            }
            int x = 0;
            while (x < width)
            {
                int index = 0;
                // If reading or converting a pixel throws, that pixel is skipped and the scan
                // continues with the next one.
                try
                {
                    index = y * stride + x * 4;
                    float[] color = colorSpace.ToRGB(new float[] { NormalizeByte(pixels[index + 2]), NormalizeByte(pixels[index + 1]), NormalizeByte(pixels[index]) });
                    rgb[0] = (byte)(color[0] * 255f);
                    rgb[1] = (byte)(color[1] * 255f);
                    rgb[2] = (byte)(color[2] * 255f);
                    canvas.xqb(x, y, rgb[0], rgb[1], rgb[2], byte.MaxValue);
                }
                catch (Exception)
                {
                }
                x++;
            }
            y++;
        }
    }

    /// <summary>
    /// Maps 0–255 onto 0–1, so 128 becomes about 0.502 and 255 becomes exactly 1.
    /// </summary>
    private float NormalizeByte(byte value)
    {
        return value / 255f;
    }

    public Image LoadImage()
    {
        Image result = null;
        try
        {
            // If the stream cannot be decoded, the exception is swallowed and null is returned.
            result = Image.FromStream(ImageData());
        }
        catch (Exception)
        {
        }
        return result;
    }
}
