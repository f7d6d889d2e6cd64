/*
 * Converts encoded image data into an RGB image stream through a PDF color space, and loads the
 * DCT image itself. The first ConvertToRgb decodes the bytes into a bitmap, copies its locked
 * pixel rows into a managed array, and inverts every byte when a resource entry holds exactly the
 * numbers 1 and 0. It then maps each pixel through colorSpace.ToRGB into an ImageBuffer with full
 * alpha. The second overload reads an existing bitmap locked as 32bpp ARGB. Both lock a rectangle
 * sized by GetWidth and GetHeight but loop over the width and height parameters.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal partial class DCTParse
{
    /// <summary>
    /// Convert encoded image bytes to an RGB image stream
    /// </summary>
    /// <param name="colorSpace">colorSpace</param>
    /// <param name="width">width</param>
    /// <param name="height">height</param>
    /// <param name="bytes">bytes</param>
    /// <returns>the converted image stream</returns>
    private MemoryStream ConvertToRgb(LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace, int width, int height, byte[] bytes)
    {
        // Holds one converted RGB triple and is reused for every pixel.
        byte[] numArray1 = new byte[3];
        Bitmap bitmap = Image.FromStream(new MemoryStream(bytes)) as Bitmap;
        // Locks in the bitmap's own pixel format, so the copied bytes keep their native layout.
        BitmapData bitmapdata = bitmap.LockBits(new Rectangle(0, 0, (int)this.GetWidth(), (int)this.GetHeight()), ImageLockMode.ReadWrite, bitmap.PixelFormat);
        int num5 = bitmapdata.Stride;
        IntPtr ptr = bitmapdata.Scan0;
        int num6 = Image.GetPixelFormatSize(bitmap.PixelFormat);
        // num7 is whole bytes per pixel and num8 is the row length in bytes; for example, 24 bits
        // at width 100 gives num7 = 3 and num8 = 300.
        int num7 = num6 / 8;
        int num8 = num7 * (int)this.GetWidth();
        // Below 8 bits per pixel, num7 is 0, so the row length is rounded up to whole bytes. For
        // example, width 10 at 1 bit gives 10 / 8 = 1, and the remainder of 2 adds one byte, for 2
        // bytes.
        if (num7 == 0)
        {
            num8 = (int)this.GetWidth() * num6 / 8;
            if ((int)this.GetWidth() * num6 % 8 != 0)
            {
                ++num8;
            }
        }
        else if (num7 == 1)
        {
            // With one byte per pixel, the row length switches to the stride whenever they differ,
            // so rows padded by GDI+ are indexed at their real offsets.
            num8 = bitmap.Width;
            if (num5 != num8)
            {
                num8 = num5;
            }
        }
        byte[] numArray2 = new byte[num8 * height];
        // The copy is clamped to both the array size and stride times the locked height, and a
        // negative stride counts as zero rows.
        int copyLength = Math.Min(numArray2.Length, Math.Max(0, num5) * bitmapdata.Height);
        Marshal.Copy(ptr, numArray2, 0, copyLength);
        // After unlocking, all further work reads only the managed copy.
        bitmap.UnlockBits(bitmapdata);
        ImageBuffer buffer = new ImageBuffer(width, height);
        string entryKey = LanvoDex.Actions.PdfNamedAction.b("", 18);
        if (this.resources.ContainsKey(entryKey))
        {
            PdfArray array = this.resources.GetItem(entryKey) as PdfArray;
            // Inversion needs a two-element array holding exactly 1 then 0. Each byte becomes 255
            // minus itself, so 30 becomes 225, and padding bytes are inverted too.
            if (array.Count() == 2
                && (array.GetElements()[0] as PdfNumber).IntValue() == 1
                && (array.GetElements()[1] as PdfNumber).IntValue() == 0)
            {
                int num13 = 0;
                while (num13 < numArray2.Length)
                {
                    numArray2[num13] = (byte)(255 - numArray2[num13]);
                    ++num13;
                }
            }
        }
        int index4 = 0;
        while (index4 < height)
        {
            int index5 = 0;
            while (index5 < width)
            {
                // The byte offset is the column plus the row times the row length from above.
                int index6 = index5 + index4 * num8;
                byte num9 = numArray2[index6];
                switch (num7)
                {
                    // Takes bits from the most significant bit down, using a shift of 7 minus the
                    // bit index. The loop stops at 8 bits or at the image width, whichever comes
                    // first.
                    case 0:
                        int num10 = 0;
                        while (num10 < 8 && index5 + num10 < width)
                        {
                            byte num11 = (byte) (num9 >> 7 - num10 & 1);
                            float[] numlist = colorSpace.ToRGB(new float[1]
                            {
              this.ToUnit(num11)
                            });
                            // ToRGB results are expected in 0 to 1, then scaled by 255 and
                            // truncated, so 0.5 becomes 127.
                            numArray1[0] = (byte) (numlist[0] * byte.MaxValue);
                            numArray1[1] = (byte) (numlist[1] * byte.MaxValue);
                            numArray1[2] = (byte) (numlist[2] * byte.MaxValue);
                            buffer.SetPixel(index5 + num10, index4, numArray1[0], numArray1[1], numArray1[2], byte.MaxValue);
                            ++num10;
                        }
                        break;
                    case 1:
                        float[] numlist1 = colorSpace.ToRGB(new float[1]
                        {
          this.ToUnit(num9)
                        });
                        numArray1[0] = (byte) (numlist1[0] * byte.MaxValue);
                        numArray1[1] = (byte) (numlist1[1] * byte.MaxValue);
                        numArray1[2] = (byte) (numlist1[2] * byte.MaxValue);
                        buffer.SetPixel(index5, index4, numArray1[0], numArray1[1], numArray1[2], byte.MaxValue);
                        break;
                    // Three values read from the row array go to ToRGB as three components. Pixel
                    // sizes with no matching case leave that pixel unwritten.
                    case 3:
                        float[] numlist2 = colorSpace.ToRGB(new float[3]
                        {
          this.ToUnit(num9),
          this.ToUnit(numArray2[index6++]),
          this.ToUnit(numArray2[index6++])
                        });
                        numArray1[0] = (byte) (numlist2[0] * byte.MaxValue);
                        numArray1[1] = (byte) (numlist2[1] * byte.MaxValue);
                        numArray1[2] = (byte) (numlist2[2] * byte.MaxValue);
                        buffer.SetPixel(index5, index4, numArray1[0], numArray1[1], numArray1[2], byte.MaxValue);
                        break;
                }
                ++index5;
            }
            ++index4;
        }
        return buffer.ToStream();
    }
    /// <summary>
    /// Maps a byte to the 0 to 1 range, so 51 becomes 0.2.
    /// </summary>
    private float ToUnit(byte value)
    {
        return (float) value / (float) byte.MaxValue;
    }
    private MemoryStream ConvertToRgb(LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace, int width, int height, Bitmap bitmap)
    {
        byte[] numArray1 = new byte[3];
        // Requesting 32bpp ARGB makes GDI+ hand back 4 bytes per pixel whatever the source format
        // is, which lets the fixed stride arithmetic below work.
        BitmapData bitmapdata = bitmap.LockBits(new Rectangle(0, 0, (int)this.GetWidth(), (int)this.GetHeight()), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        int stride = bitmapdata.Stride;
        byte[] numArray2 = new byte[bitmapdata.Stride * (int)this.GetHeight()];
        Marshal.Copy(bitmapdata.Scan0, numArray2, 0, numArray2.Length);
        bitmap.UnlockBits(bitmapdata);
        ImageBuffer buffer = new ImageBuffer(width, height);
        int index = 0;
        while (index < height)
        {
            int index1 = 0;
            while (index1 < width)
            {
                // A pixel whose indexing or conversion throws is skipped and stays unset in the
                // buffer, while the loop goes on.
                try
                {
                    // The offset is the row times the stride plus the column times 4, and only the
                    // first three of the four bytes are used.
                    int index2 = index * stride + index1 * 4;
                    float[] numlist = colorSpace.ToRGB(new float[3]
                    {
          this.ToUnit(numArray2[index2]),
          this.ToUnit(numArray2[index2 + 1]),
          this.ToUnit(numArray2[index2 + 2])
                    });
                    numArray1[0] = (byte) (numlist[0] * byte.MaxValue);
                    numArray1[1] = (byte) (numlist[1] * byte.MaxValue);
                    numArray1[2] = (byte) (numlist[2] * byte.MaxValue);
                    buffer.SetPixel(index1, index, numArray1[0], numArray1[1], numArray1[2], byte.MaxValue);
                }
                catch (Exception)
                {
                }
                ++index1;
            }
            ++index;
        }
        return buffer.ToStream();
    }

    /// <summary>
    /// Get Image from DCT
    /// </summary>
    /// <returns>the image, or null when it cannot be loaded</returns>
    public Image GetImage()
    {
        // Any failure to build or decode the stream makes GetImage return null instead of
        // throwing.
        Image image = null;
        try
        {
            image = Image.FromStream((Stream)this.GetImageStream());
        }
        catch (Exception)
        {
        }
        return image;
    }
}
