/*
 * Turns image data into colour-converted bitmaps. EncodeImage decodes raw bytes into a Bitmap,
 * copies its locked pixel memory into a byte array and maps each sample through a PDFColorSpace.
 * EncodeBitmap does the same for an already loaded bitmap. Both write opaque pixels one by one
 * into a BitmapBuilder and return the stream it produces. NormalizeComponent scales each byte to
 * the 0..1 range the colour space receives, and Zoom() and Scale() give the width and height of
 * the locked pixel region.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal partial class ImageDecoder2
{
    /// <summary>
    /// A_1 and A_2 are the output width and height, and A_3 holds the encoded image bytes; each
    /// output pixel is converted through A_0.
    /// </summary>
    private MemoryStream EncodeImage(PDFColorSpace A_0, int A_1, int A_2, byte[] A_3)
    {
        byte[] BGRValues = new byte[3];
        Bitmap bitmap = Image.FromStream(new MemoryStream(A_3)) as Bitmap;
        BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)Zoom(), (int)Scale()), ImageLockMode.ReadWrite, bitmap.PixelFormat);
        Scale();
        int stride = bitmapData.Stride;
        IntPtr scan0 = bitmapData.Scan0;
        int BitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
        // Formats under 8 bits per pixel, such as 1-bit images, give 0 here, which selects the
        // packed-bit branch below.
        int BytesPerPixel = BitsPerPixel / 8;
        int size1 = BytesPerPixel * (int)Zoom();

        if (BytesPerPixel == 3)
        {
            size1 = BytesPerPixel * (int)Zoom();
        }
        else if (BytesPerPixel == 0)
        {
            // Packed rows round up to whole bytes: a width of 10 at 1 bit per pixel gives 10*1/8 =
            // 1, plus one for the remainder, so 2 bytes.
            size1 = (int)Zoom() * BitsPerPixel / 8;
            if ((int)Zoom() * BitsPerPixel % 8 != 0)
            {
                size1++;
            }
        }
        else if (BytesPerPixel == 1)
        {
            // For 8-bit formats the row length becomes the stride when the two differ, so the
            // index below skips each row's padding.
            size1 = bitmap.Width;
            if (stride != size1)
            {
                size1 = stride;
            }
        }

        byte[] RawPixels = new byte[size1 * A_2];
        // Capping the copy by both the buffer length and the locked region's size keeps
        // Marshal.Copy inside RawPixels.
        int copyLength = Math.Min(RawPixels.Length, Math.Abs(stride) * bitmapData.Height);
        Marshal.Copy(scan0, RawPixels, 0, copyLength);
        bitmap.UnlockBits(bitmapData);
        BitmapBuilder instance = new BitmapBuilder(A_1, A_2);

        // When the entry under this key is a two-number array of exactly 1 then 0, every sample is
        // inverted, so 200 becomes 55.
        if (imageDic.jrx(PdfNamedAction.b("你疰吁拴忻你联栒冐軞_vyw", 3))
            && (imageDic.jrm(PdfNamedAction.b("你疰吁拴忻你联栒冐軞_vyw", 3)) as PdfArray).Count == 2
            && ((imageDic.jrm(PdfNamedAction.b("你疰吁拴忻你联栒冐軞_vyw", 3)) as PdfArray)[0] as PdfNumber).admf() == 1
            && ((imageDic.jrm(PdfNamedAction.b("你疰吁拴忻你联栒冐軞_vyw", 3)) as PdfArray)[1] as PdfNumber).admf() == 0)
        {
            for (int x = 0; x < RawPixels.Length; x++)
            {
                RawPixels[x] = (byte)(255 - RawPixels[x]);
            }
        }

        for (int k = 0; k < A_2; k++)
        {
            for (int j = 0; j < A_1; j++)
            {
                // Byte offset of column j in row k, with size1 as the row length.
                int l = j + k * size1;
                byte pixel = RawPixels[l];
                float[] array;
                switch (BytesPerPixel)
                {
                    case 0:
                        // Bits are read from the most significant down, and any bit whose column
                        // j+i would pass the width is skipped.
                        for (int i = 0; i < 8; i++)
                        {
                            if (j + i >= A_1)
                            {
                                continue;
                            }
                            // Extracts bit i counted from the top: for a byte of 0b10100000 and i
                            // = 2 this gives 1.
                            byte b = (byte)(pixel >> 7 - i & 1);
                            array = A_0.ToRGB(new float[]
                            {
                                NormalizeComponent(b)
                            });
                            // Channels in 0..1 are scaled back to 0..255 by truncation, so 0.999
                            // becomes 254.
                            BGRValues[0] = (byte)(array[0] * 255f);
                            BGRValues[1] = (byte)(array[1] * 255f);
                            BGRValues[2] = (byte)(array[2] * 255f);
                            instance.hiy(j + i, k, BGRValues[0], BGRValues[1], BGRValues[2], byte.MaxValue);
                        }
                        break;
                    case 1:
                        array = A_0.ToRGB(new float[]
                        {
                            NormalizeComponent(pixel)
                        });
                        BGRValues[0] = (byte)(array[0] * 255f);
                        BGRValues[1] = (byte)(array[1] * 255f);
                        BGRValues[2] = (byte)(array[2] * 255f);
                        instance.hiy(j, k, BGRValues[0], BGRValues[1], BGRValues[2], byte.MaxValue);
                        break;
                    case 3:
                        // The first component is the byte already read at l; the next two are read
                        // at l and then l+1, as the post-increments advance l.
                        array = A_0.ToRGB(new float[]
                        {
                            NormalizeComponent(pixel),
                            NormalizeComponent(RawPixels[l++]),
                            NormalizeComponent(RawPixels[l++])
                        });
                        BGRValues[0] = (byte)(array[0] * 255f);
                        BGRValues[1] = (byte)(array[1] * 255f);
                        BGRValues[2] = (byte)(array[2] * 255f);
                        instance.hiy(j, k, BGRValues[0], BGRValues[1], BGRValues[2], byte.MaxValue);
                        break;
                }
            }
        }
        return instance.hiz();
    }

    private MemoryStream EncodeBitmap(PDFColorSpace A_0, int A_1, int A_2, Bitmap A_3)
    {
        byte[] bGRValues = new byte[3];
        // Locking as 32-bit ARGB gives four bytes per pixel, stored in memory as blue, green, red
        // and alpha.
        BitmapData bitmapData = A_3.LockBits(new Rectangle(0, 0, (int)Zoom(), (int)Scale()), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        Scale();
        int stride = bitmapData.Stride;
        // The buffer covers Stride times Scale() rows, matching the locked region.
        byte[] array = new byte[bitmapData.Stride * (int)Scale()];
        Marshal.Copy(bitmapData.Scan0, array, 0, array.Length);
        A_3.UnlockBits(bitmapData);
        BitmapBuilder builder = new BitmapBuilder(A_1, A_2);
        for (int j = 0; j < A_2; j++)
        {
            for (int i = 0; i < A_1; i++)
            {
                // Any exception for a single pixel, such as an index past the buffer, is swallowed
                // and that pixel's hiy call is skipped.
                try
                {
                    int k = j * stride + i * 4;
                    float[] array2 = A_0.ToRGB(new float[]
                    {
                        NormalizeComponent(array[k]),
                        NormalizeComponent(array[k + 1]),
                        NormalizeComponent(array[k + 2])
                    });
                    bGRValues[0] = (byte)(array2[0] * 255f);
                    bGRValues[1] = (byte)(array2[1] * 255f);
                    bGRValues[2] = (byte)(array2[2] * 255f);
                    builder.hiy(i, j, bGRValues[0], bGRValues[1], bGRValues[2], byte.MaxValue);
                }
                catch (Exception)
                {
                }
            }
        }
        return builder.hiz();
    }

    private float NormalizeComponent(byte A_0)
    {
        // Maps 0..255 onto 0..1, so 128 gives about 0.502.
        float result = A_0 / 255f;
        return result;
    }

    public Image LoadImage()
    {
        Image result = null;
        try
        {
            // Decoding failures are swallowed, so callers receive null instead of an exception.
            result = Image.FromStream(Data());
        }
        catch (Exception)
        {
        }
        return result;
    }
}
