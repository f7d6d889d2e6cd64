/*
 * Converts decoded image pixels to RGB through a PDF color space and packs them into a BMP stream.
 * RenderRawImage first decodes an encoded byte buffer with GDI+ and reads the pixels in their
 * native format, while RenderBitmap takes an existing Bitmap and locks it as 32-bit ARGB. Both
 * pass each sample through SrgbToLinear and then colorSpace.ToRGB, scale the result to bytes and
 * write opaque pixels to a BitmapCanvas, whose ConvertToBmp produces the returned stream. The lock
 * rectangle's size comes from the Gamma and Scale fields, but the output size comes from
 * imageWidth and imageHeight. LoadImage separately decodes ImageStream and returns null on
 * failure.
 */
using System;
using System.Drawing;
using LanvoDex.General.Render.ColorSpace;
using System.IO;

internal partial class ImageDecoder
{
    /// <summary>
    /// The buffer must be in a format Image.FromStream can decode; the bitmap and stream are
    /// disposed once the pixel bytes are copied out, so all later reads use buf_bitmap.
    /// </summary>
    private MemoryStream RenderRawImage(PDFColorSpace colorSpace, int imageWidth,
        int imageHeight, byte[] buffer)
    {
        byte[] rgb = new byte[3];
        MemoryStream rawStream = new MemoryStream(buffer);
        Bitmap bitmap = Image.FromStream(rawStream) as Bitmap;
        System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)this.Gamma, (int)this.Scale), System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);

        IntPtr Iptr = bitmapData.Scan0;
        int bitDepth = Image.GetPixelFormatSize(bitmap.PixelFormat);
        // Integer division gives bytes per pixel: 1bpp gives 0, 8bpp gives 1 and 24bpp gives 3.
        // The switch below handles only these three values, so other formats leave pixels as the
        // canvas initialised them.
        int cNum = bitDepth / 8;

        int imageLen = cNum * (int)this.Gamma;
        if (cNum == 0)
        {
            imageLen = (int)this.Gamma * bitDepth / 8;
            if ((int)this.Gamma * bitDepth % 8 != 0)
            {
                imageLen++;
            }
        }
        else if (cNum == 1)
        {
            imageLen = bitmap.Width;
        }

        byte[] buf_bitmap = new byte[Math.Abs(bitmapData.Stride) * imageHeight];

        long lockedLength = (long)Math.Abs(bitmapData.Stride) * bitmapData.Height;
        // The copy is capped at the locked region's size, so if imageHeight exceeds the lock
        // height, only the locked rows are copied and the rest of buf_bitmap stays zero.
        int copyLength = (int)Math.Min(buf_bitmap.Length, lockedLength);

        System.Runtime.InteropServices.Marshal.Copy(Iptr, buf_bitmap, 0, copyLength);

        bitmap.UnlockBits(bitmapData);
        bitmap.Dispose();
        rawStream.Dispose();

        int buffIndex = 0;
        BitmapCanvas result = new BitmapCanvas(imageWidth, imageHeight);
        for (int y = 0; y < imageHeight; ++y)
        {
            // Each row restarts at its stride offset, which skips any row padding.
            buffIndex = y * Math.Abs(bitmapData.Stride);
            for (int x = 0; x < imageWidth; x++)
            {
                byte blockByte = buf_bitmap[buffIndex++];
                float[] ar;
                switch (cNum)
                {
                    case 0:
                        // One byte packs eight pixels, most significant bit first; each bit
                        // becomes 0 or 255 before conversion, and bits past imageWidth in the last
                        // byte are ignored.
                        for (int k = 0; k < 8; k++)
                        {
                            if (x + k < imageWidth)
                            {
                                byte v = (byte)(((blockByte >> (7 - k)) & 0x1) * 255);
                                ar = colorSpace.ToRGB(new float[] { this.SrgbToLinear(v) });
                                // The cast truncates, so a component of 0.5 becomes 127.
                                rgb[0] = (byte)(ar[0] * 255);
                                rgb[1] = (byte)(ar[1] * 255);
                                rgb[2] = (byte)(ar[2] * 255);
                                result.SetPixel(x + k, y, rgb[0], rgb[1], rgb[2], 255);
                            }
                        }
                        // Together with the loop's x++, this advances eight pixels per byte.
                        x += 7;
                        break;
                    case 1:
                        ar = colorSpace.ToRGB(new float[] { this.SrgbToLinear(blockByte) });
                        rgb[0] = (byte)(ar[0] * 255);
                        rgb[1] = (byte)(ar[1] * 255);
                        rgb[2] = (byte)(ar[2] * 255);
                        result.SetPixel(x, y, rgb[0], rgb[1], rgb[2], 255);
                        break;
                    case 3:
                        // GDI+ stores 24-bit pixels as blue, green, red: blockByte is blue at
                        // offset i, buf_bitmap[buffIndex] is green at i+1 and buffIndex+1 is red
                        // at i+2, so the color space receives R, G, B in that order; the += 2
                        // moves on to i+3.
                        ar = colorSpace.ToRGB(new float[] { this.SrgbToLinear(buf_bitmap[buffIndex + 1]),
                            this.SrgbToLinear(buf_bitmap[buffIndex]), this.SrgbToLinear(blockByte) });
                        buffIndex += 2;
                        rgb[0] = (byte)(ar[0] * 255);
                        rgb[1] = (byte)(ar[1] * 255);
                        rgb[2] = (byte)(ar[2] * 255);
                        result.SetPixel(x, y, rgb[0], rgb[1], rgb[2], 255);
                        break;
                }
            }
        }
        return result.ConvertToBmp();
    }

    private MemoryStream RenderBitmap(PDFColorSpace colorSpace, int imageWidth, int imageHeight, Bitmap bitmap)
    {
        byte[] rgb = new byte[3];
        // Locking as Format32bppArgb makes every pixel four bytes (blue, green, red, alpha),
        // whatever the source format.
        System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)this.Gamma, (int)this.Scale), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        int stride = bitmapData.Stride;
        byte[] buf_bitmap1 = new byte[bitmapData.Stride * (int)this.Scale];
        System.Runtime.InteropServices.Marshal.Copy(bitmapData.Scan0, buf_bitmap1, 0, buf_bitmap1.Length);
        bitmap.UnlockBits(bitmapData);

        BitmapCanvas result = new BitmapCanvas(imageWidth, imageHeight);
        for (int y = 0; y < imageHeight; ++y)
        {
            for (int x = 0; x < imageWidth; x++)
            {
                try
                {
                    // The alpha byte at index+3 is never read; every output pixel is written fully
                    // opaque.
                    int index = y * stride + x * 4;
                    float[] ar = colorSpace.ToRGB(new float[] { SrgbToLinear(buf_bitmap1[index + 2]),
                        SrgbToLinear(buf_bitmap1[index + 1]), SrgbToLinear(buf_bitmap1[index]) });
                    rgb[0] = (byte)(ar[0] * 255);
                    rgb[1] = (byte)(ar[1] * 255);
                    rgb[2] = (byte)(ar[2] * 255);
                    result.SetPixel(x, y, rgb[0], rgb[1], rgb[2],
                        255);
                }
                catch (Exception)
                {
                    // A pixel whose conversion throws is left as BitmapCanvas initialised it.
                    continue;
                }
            }

        }
        return result.ConvertToBmp();
    }

    /// <summary>
    /// Applies the sRGB decoding curve to a byte: values up to 0.04045 scale linearly and larger
    /// ones follow the power curve. For example, 10 gives 0.0392, which is under the threshold, so
    /// the result is 0.0392/12.92 ≈ 0.00304; 255 gives exactly 1.
    /// </summary>
    private float SrgbToLinear(byte value)
    {
        float v = value / 255.0f;
        if (v <= 0.04045)
            return v / 12.92f;
        else if (v < 1.0f)
            return (float)Math.Pow(((v + 0.055) / 1.055), 2.4);
        else if (v == 1.0)
            return 1.0f;

        return 0.0f;
    }

    /// <summary>
    /// Decoding failures are swallowed, so callers receive null instead of an exception.
    /// </summary>
    public Image LoadImage()
    {
        Image a = null;
        try
        {
            a = Image.FromStream(this.ImageStream);
        }
        catch (Exception)
        {
        }
        return a;
    }
}
