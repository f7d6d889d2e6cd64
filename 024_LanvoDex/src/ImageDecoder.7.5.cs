/*
 * Decodes image data into rows of pixels, runs each pixel's channel values through a
 * PDFColorSpace's ToRGB, and writes the resulting 0–255 colour into a PixelCanvas that is returned
 * as a stream. Both converters lock a rectangle sized by ImageDpi() and Scale(), copy the locked
 * memory into a managed array, unlock the bitmap, and then walk A_2 rows by A_1 columns.
 * ConvertBytesToStream first decodes A_3 and chooses its row length from the pixel depth.
 * ConvertBitmapToStream reads A_3 in 32bpp ARGB layout. TryLoadImage returns null when decoding
 * fails.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Render.ColorSpace;

partial class ImageDecoder
{
    MemoryStream ConvertBytesToStream(PDFColorSpace A_0, int A_1, int A_2, byte[] A_3)
    {
        byte[] array1 = new byte[3];
        System.Drawing.Image image = ((System.Drawing.Image.FromStream(new MemoryStream(A_3))) as Bitmap);
        // The bitmap is locked in its own pixel format, so the bytes in each row keep their native
        // packing.
        BitmapData bitmapData = ((Bitmap)image).LockBits(new Rectangle(0,0, (int)ImageDpi(), (int)Scale()), ImageLockMode.ReadWrite, ((Bitmap)image).PixelFormat);
        int height = (int)Scale();
        int Stride = bitmapData.Stride;
        IntPtr Scan0 = bitmapData.Scan0;
        int bitsPerPixel = Image.GetPixelFormatSize(((Bitmap)image).PixelFormat);
        // Integer division gives 0 for formats below 8 bits per pixel, so depths of 1 and 4 bits
        // both reach the case 0 branches.
        int countBytePerPixel = bitsPerPixel / 8;
        int countBytePerLine = countBytePerPixel * (int)ImageDpi();

        int ite;

        if (countBytePerPixel == 3)
        {
            countBytePerLine = countBytePerPixel * (int)ImageDpi();
        }
        else if (countBytePerPixel == 0)
        {
            // Rounds a partial byte up: a width of 10 at 1 bit per pixel gives 10/8 = 1, and the
            // remainder 2 adds one, for 2 bytes per row.
            countBytePerLine = (int)ImageDpi() * bitsPerPixel / 8;
            if (((int)ImageDpi() * bitsPerPixel) % 8 != 0)
                ++countBytePerLine;
        }
        else if (countBytePerPixel == 1)
        {
            countBytePerLine = ((Bitmap)image).Width;
            // Rows are padded to the stride, so a width of 10 with a stride of 12 must step 12
            // bytes per row.
            if (countBytePerLine != Stride)
            {
                countBytePerLine = Stride;
            }
        }

        byte[] array = new byte[countBytePerLine * A_2];
        int lockedBytes = Math.Abs(Stride) * bitmapData.Height;
        // Copying the smaller of the buffer size and the locked size keeps the copy within both
        // the managed array and the locked memory.
        System.Runtime.InteropServices.Marshal.Copy(Scan0, array, 0, Math.Min(array.Length, lockedBytes));
        ((Bitmap)image).UnlockBits(bitmapData);
        PixelCanvas pixelCanvas = new PixelCanvas(A_1, A_2);
        for (int j = 0; j < A_2; j++)
        {
            for (int k = 0; k < A_1; k++)
            {
                ite = (int)(k + (j * countBytePerLine));
                byte b = (byte)array[ite];
                float[] scale;
                switch (countBytePerPixel)
                {
                    case 0:
                        for (int bit = 0; bit < 8; bit++)
                        {
                            // Bits beyond the last column of the row are skipped.
                            if (k + bit >= A_1)
                            {
                                continue;
                            }
                            // Bit 0 is the most significant bit, so the leftmost pixel comes from
                            // the top bit of the byte.
                            byte value = (byte)((b >> (7 - bit)) & 1);
                            scale = A_0.ToRGB(new float[]
                            {
                                (float)this.NormalizeByte(value)
                            });
                            // The product is truncated, not rounded: a channel of 0.5 gives 127.
                            array1[0] = (byte)(scale[0] * 255f);
                            array1[1] = (byte)(scale[1] * 255f);
                            array1[2] = (byte)(scale[2] * 255f);
                            pixelCanvas.SetPixel(k + bit, j, array1[0], array1[1], array1[2], 255);
                        }
                        break;
                    case 1:
                        scale = A_0.ToRGB(new float[]
                        {
                            (float)this.NormalizeByte(b)
                        });
                        array1[0] = (byte)(scale[0] * 255f);
                        array1[1] = (byte)(scale[1] * 255f);
                        array1[2] = (byte)(scale[2] * 255f);
                        pixelCanvas.SetPixel(k, j, array1[0], array1[1], array1[2], 255);
                        break;
                    case 3:
                        scale = A_0.ToRGB(new float[]
                        {
                            (float)this.NormalizeByte(b),
                            (float)this.NormalizeByte(array[ite++]),
                            (float)this.NormalizeByte(array[ite++])
                        });
                        array1[0] = (byte)(scale[0] * 255f);
                        array1[1] = (byte)(scale[1] * 255f);
                        array1[2] = (byte)(scale[2] * 255f);
                        pixelCanvas.SetPixel(k, j, array1[0], array1[1], array1[2], 255);
                        break;
                }
            }
        }
        return pixelCanvas.ToStream();
    }

    MemoryStream ConvertBitmapToStream(PDFColorSpace A_0, int A_1, int A_2, Bitmap A_3)
    {
        byte[] array2 = new byte[3];
        // The pixel data is requested as 32bpp ARGB, so each pixel takes four bytes, stored in
        // memory as blue, green, red, alpha.
        BitmapData bitmapData = A_3.LockBits(new Rectangle(0, 0, (int)ImageDpi(), (int)Scale()), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        int height = (int)Scale();
        int Stride = bitmapData.Stride;
        IntPtr Scan0 = bitmapData.Scan0;
        byte[] array = new byte[(bitmapData.Stride * (int)Scale())];
        System.Runtime.InteropServices.Marshal.Copy(bitmapData.Scan0, array, 0, array.Length);
        A_3.UnlockBits(bitmapData);
        PixelCanvas pixelCanvas = new PixelCanvas(A_1, A_2);
        for (int j = 0; j < A_2; j++)
        {
            for (int k = 0; k < A_1; k++)
            {
                try
                {
                    {
                        // Gives the offset of the pixel's first byte, for example row 2, column 3
                        // with a stride of 40 gives 80 + 12 = 92.
                        int num = j * Stride + k * 4;
                        float[] array3 = A_0.ToRGB(new float[3]
                        {
                       (float)NormalizeByte(array[num]),
                       (float)NormalizeByte(array[num + 1]),
                       (float)NormalizeByte(array[num + 2])
                        }
                        );
                        array2[0] = (byte)(array3[0] * 255f);
                        array2[1] = (byte)(array3[1] * 255f);
                        array2[2] = (byte)(array3[2] * 255f);
                        pixelCanvas.SetPixel(k, j, array2[0], array2[1], array2[2], 255);

                    }
                }
                catch (Exception)
                {
                }

            }
        }
        return pixelCanvas.ToStream();
    }

    /// <summary>
    /// Maps a byte to the range 0 to 1: 255 gives 1.0 and 128 gives about 0.502.
    /// </summary>
    float NormalizeByte(byte A_0)
    {
        return (float)A_0 / 255f;
    }
    public Image TryLoadImage()
    {
        Image result = null;
        try
        {
            result = Image.FromStream(ImageStream());
        }
        catch (Exception)
        {
        }
        return result;
    }
}
