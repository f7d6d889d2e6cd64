/*
 * Converts decoded image data into an RGB PixelBuffer. It reads the locked bitmap memory, scales
 * each component to 0..1 with NormalizeComponent, maps it through the given PDFColorSpace's ToRGB,
 * and writes opaque pixels with hib before returning hic's stream. ConvertRawImage works from the
 * source pixel format, handles sub-byte, 8-bit and 24-bit layouts, and may invert samples first.
 * ConvertBitmap locks the bitmap as 32bpp ARGB. TryLoadImage decodes the stream from arng and
 * returns null if decoding throws.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class ImageDecoder
{
    private MemoryStream ConvertRawImage(PDFColorSpace colorSpace, int width, int height, byte[] imageData)
    {
        byte[] rgb = new byte[3];
        Bitmap bitmap = Image.FromStream(new MemoryStream(imageData)) as Bitmap;
        BitmapData data = bitmap.LockBits(new Rectangle(0, 0, (int)this.arnh(), (int)this.army()), ImageLockMode.ReadWrite, bitmap.PixelFormat);
        int stride = data.Stride;
        IntPtr scan = data.Scan0;
        int pixelFormatSize = Image.GetPixelFormatSize(bitmap.PixelFormat);
        int bytesPerPixel = pixelFormatSize / 8;
        // For 24-bit pixels the row length is the absolute stride, because rows are padded to four
        // bytes; for example, width 5 gives 15 data bytes but a stride of 16.
        int rowSize = bytesPerPixel == 3 ? Math.Abs(stride) : bytesPerPixel * (int)this.arnh();
        if (bytesPerPixel != 3)
        {
            if (bytesPerPixel == 0)
            {
                // Sub-byte formats round the row's bit count up to whole bytes; for example, width
                // 10 at 1 bit per pixel gives 10/8 = 1 with a remainder, so rowSize is 2.
                rowSize = (int)this.arnh() * pixelFormatSize / 8;
                if ((int)this.arnh() * pixelFormatSize % 8 != 0)
                {
                    rowSize++;
                }
            }
            else if (bytesPerPixel == 1)
            {
                rowSize = bitmap.Width;
                // The stride pads 8-bit rows as well, for example width 10 with stride 12, so
                // rowSize follows the stride to keep row offsets aligned with memory.
                if (stride != rowSize)
                {
                    rowSize = stride;
                }
            }
        }

        byte[] pixels = new byte[rowSize * height];
        // Copies no more than the buffer holds or the locked rows span, and never a negative
        // count.
        int available = (int)Math.Max(0L, Math.Min((long)pixels.Length, (long)stride * data.Height));
        Marshal.Copy(scan, pixels, 0, available);
        // The bitmap is released once its bytes are copied; all later work reads only from pixels.
        bitmap.UnlockBits(data);
        bitmap.Dispose();
        int index = 0;
        PixelBuffer buffer = new PixelBuffer(width, height);

        if (this.resources.jqw(PdfNamedAction.b("", 0)))
        {
            PdfArray decode = this.resources.jql(PdfNamedAction.b("", 0)) as PdfArray;
            // A two-entry array of 1 then 0 inverts every sample to 255 minus itself; for example,
            // 0x30 becomes 0xCF.
            if (decode.aovw() == 2
                && (decode.aovx()[0] as PdfNumber).IntValue == 1
                && (decode.aovx()[1] as PdfNumber).IntValue == 0)
            {
                for (int z = 0; z < pixels.Length; z++)
                {
                    pixels[z] = (byte)(-(pixels[z] - 0xff));
                }
            }
        }

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // For sub-byte formats, x/8 picks the byte that holds eight pixels; for example,
                // x=13, y=2 and rowSize 2 give index 1+4=5.
                index = (bytesPerPixel == 0 ? x / 8 : x * bytesPerPixel) + y * rowSize;
                byte value = pixels[index];
                float[] color;
                switch (bytesPerPixel)
                {
                    case 0:
                        // Only the first x of each byte unpacks all eight bits, writing pixels x
                        // to x+7, so the other seven x values are skipped.
                        if (x % 8 != 0)
                        {
                            break;
                        }
                        for (int bit = 0; bit < 8; bit++)
                        {
                            if (x + bit < width)
                            {
                                // Bits are read most significant first, so the leftmost pixel
                                // comes from bit 7.
                                byte component = (byte)(value >> 7 - bit & 1);
                                color = colorSpace.ToRGB(new float[] { this.NormalizeComponent(component) });
                                // The cast to byte truncates; for example, 0.5 times 255 gives
                                // 127.
                                rgb[0] = (byte)(color[0] * 255f);
                                rgb[1] = (byte)(color[1] * 255f);
                                rgb[2] = (byte)(color[2] * 255f);
                                buffer.hib(x + bit, y, rgb[0], rgb[1], rgb[2], (byte)255);
                            }
                        }
                        break;
                    case 1:
                        color = colorSpace.ToRGB(new float[] { this.NormalizeComponent(value) });
                        rgb[0] = (byte)(color[0] * 255f);
                        rgb[1] = (byte)(color[1] * 255f);
                        rgb[2] = (byte)(color[2] * 255f);
                        buffer.hib(x, y, rgb[0], rgb[1], rgb[2], (byte)255);
                        break;
                    case 3:
                        // GDI+ stores 24-bit pixels as blue, green, red, so index+2 is passed
                        // first as red.
                        color = colorSpace.ToRGB(new float[] { this.NormalizeComponent(pixels[index + 2]), this.NormalizeComponent(pixels[index + 1]), this.NormalizeComponent(value) });
                        rgb[0] = (byte)(color[0] * 255f);
                        rgb[1] = (byte)(color[1] * 255f);
                        rgb[2] = (byte)(color[2] * 255f);
                        buffer.hib(x, y, rgb[0], rgb[1], rgb[2], (byte)255);
                        break;
                }
            }
        }
        return buffer.hic();
    }

    private MemoryStream ConvertBitmap(PDFColorSpace colorSpace, int width, int height, Bitmap bitmap)
    {
        byte[] rgb = new byte[3];
        // Locking as 32bpp ARGB gives four bytes per pixel in blue, green, red, alpha order; alpha
        // is ignored and output is always opaque.
        BitmapData data = bitmap.LockBits(new Rectangle(0, 0, (int)this.arnh(), (int)this.army()), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        int stride = data.Stride;
        byte[] destination = new byte[data.Stride * ((int)this.army())];
        Marshal.Copy(data.Scan0, destination, 0, destination.Length);
        bitmap.UnlockBits(data);
        PixelBuffer buffer = new PixelBuffer(width, height);
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // If any step for one pixel throws, that pixel is left unwritten and the loop
                // continues.
                try
                {
                    int index = y * stride + x * 4;
                    float[] color = colorSpace.ToRGB(new float[] { this.NormalizeComponent(destination[index + 2]), this.NormalizeComponent(destination[index + 1]), this.NormalizeComponent(destination[index]) });
                    rgb[0] = (byte)(color[0] * 255f);
                    rgb[1] = (byte)(color[1] * 255f);
                    rgb[2] = (byte)(color[2] * 255f);
                    buffer.hib(x, y, rgb[0], rgb[1], rgb[2], (byte)255);
                }
                catch (Exception)
                {
                }
            }
        }
        return buffer.hic();
    }

    private float NormalizeComponent(byte value)
    {
        // Maps 0..255 to 0..1; for example, 128 gives about 0.502.
        return value / 255f;
    }

    public Image TryLoadImage()
    {
        Image image = null;
        try
        {
            // Any decoding exception leaves image null, which is what callers receive.
            image = Image.FromStream(this.arng());
        }
        catch (Exception)
        {
        }
        return image;
    }
}
