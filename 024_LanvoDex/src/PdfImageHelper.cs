using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class PdfImageHelper
{
    /// <summary>
    /// Create Image from pixel ([y,x] representing a pixel) and store to stream.
    /// </summary>
    /// <param name="colorSpace">Colorspace</param>
    /// <param name="w">Width of the image</param>
    /// <param name="h">Height of the image</param>
    /// <param name="image">The encoded image data</param>
    /// <returns>Return Stream object storing the image</returns>
    private MemoryStream DecodeImageData(PDFColorSpace colorSpace,
      int w, int h, byte[] image)
    {
        byte[] palette = new byte[3];

        System.Drawing.Bitmap bmp = System.Drawing.Image.FromStream(new MemoryStream(image)) as System.Drawing.Bitmap;
        System.Drawing.Imaging.BitmapData bmd = bmp.LockBits(
            new System.Drawing.Rectangle(0, 0, (int)GetWidth(), (int)GetHeight()),
            ImageLockMode.ReadWrite, bmp.PixelFormat);

        int stride = bmd.Stride;
        IntPtr scan0 = bmd.Scan0;

        int nBitsPerPixel = System.Drawing.Image.GetPixelFormatSize(bmp.PixelFormat);
        int nBytesPerPixel = nBitsPerPixel / 8;

        int sizeOfARow = nBytesPerPixel * (int)GetWidth();   //Bitmap width may not be the real image
        if (nBytesPerPixel == 0)
        {
            //Less than one byte per pixel: round the row up to whole bytes.
            sizeOfARow = (int)GetWidth() * nBitsPerPixel / 8;
            if ((int)GetWidth() * nBitsPerPixel % 8 != 0)
            {
                sizeOfARow++;
            }
        }
        else if (nBytesPerPixel == 1)
        {
            sizeOfARow = bmp.Width;
            if (stride != sizeOfARow)
            {
                sizeOfARow = stride;
            }
        }

        byte[] pixels = new byte[sizeOfARow * h];
        int lockedBytes = Math.Abs(stride) * bmd.Height;
        Marshal.Copy(scan0, pixels, 0, Math.Min(pixels.Length, lockedBytes));
        bmp.UnlockBits(bmd);

        ImageCanvas stream = new ImageCanvas(w, h);

        //A decode array of [1 0] inverts the samples.
        if (resources.ContainsKey(PdfNamedAction.DecryptString("", 8)))
        {
            PdfArray decode = resources.GetValue(PdfNamedAction.DecryptString("", 8)) as PdfArray;
            if (decode.GetCount() == 2
                && (decode.GetElements()[0] as NumericPrimitive).IntValue() == 1
                && (decode.GetElements()[1] as NumericPrimitive).IntValue() == 0)
            {
                for (int i = 0; i < pixels.Length; i++)
                {
                    pixels[i] = (byte)(255 - pixels[i]);
                }
            }
        }

        for (int r = 0; r < h; r++)
        {
            for (int c = 0; c < w; c++)
            {
                int offset = c + r * sizeOfARow;
                byte b = pixels[offset];
                float[] valueRGB;

                switch (nBytesPerPixel)
                {
                    case 0:
                        int num = 0;

                        while (num < 8 && c + num < w)
                        {
                            //Take one bit of the byte as the sample.
                            byte b2 = (byte)(b >> 7 - num & 1);
                            valueRGB = colorSpace.ToRGB(new float[] { NormalizeByte(b2) });
                            palette[0] = (byte)(valueRGB[0] * 255);
                            palette[1] = (byte)(valueRGB[1] * 255);
                            palette[2] = (byte)(valueRGB[2] * 255);
                            stream.SetPixel(c + num, r, palette[0], palette[1], palette[2], 255);

                            num++;
                        }
                        break;
                    case 1:
                        valueRGB = colorSpace.ToRGB(new float[] { NormalizeByte(b) });
                        palette[0] = (byte)(valueRGB[0] * 255);
                        palette[1] = (byte)(valueRGB[1] * 255);
                        palette[2] = (byte)(valueRGB[2] * 255);

                        //Painting the image bitmap.
                        stream.SetPixel(c, r, palette[0], palette[1], palette[2], 255);
                        break;
                    case 2:
                        break;
                    case 3:
                        //Read three bytes as the color components.
                        int offset1 = c * 3 + r * sizeOfARow;
                        valueRGB = colorSpace.ToRGB(new float[]{
                            this.NormalizeByte(pixels[offset1]),
                            this.NormalizeByte(pixels[offset1 + 1]),
                            this.NormalizeByte(pixels[offset1 + 2])});
                        palette[0] = (byte)(valueRGB[0] * 255);
                        palette[1] = (byte)(valueRGB[1] * 255);
                        palette[2] = (byte)(valueRGB[2] * 255);
                        //Paint the bit map.
                        stream.SetPixel(c, r, palette[0], palette[1], palette[2], 255);
                        break;
                    default:
                        break;
                }
            }
        }
        return stream.ConvertToMemoryStream(); //Storing data stream.
    }

    /// <summary>
    /// Convert the pixels of a bitmap through the colorspace and store to stream.
    /// </summary>
    /// <param name="colorSpace">Colorspace</param>
    /// <param name="w">Width of the image</param>
    /// <param name="h">Height of the image</param>
    /// <param name="bitmap">The source bitmap</param>
    /// <returns>Return Stream object storing the image</returns>
    private MemoryStream ConvertBitmapToRaster(PDFColorSpace colorSpace,
      int w, int h, System.Drawing.Bitmap bitmap)
    {
        byte[] palette = new byte[3];

        System.Drawing.Imaging.BitmapData bmd = bitmap.LockBits(
            new System.Drawing.Rectangle(0, 0, (int)GetWidth(), (int)GetHeight()),
            ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

        int stride = bmd.Stride;
        byte[] pixels = new byte[bmd.Stride * (int)GetHeight()];
        Marshal.Copy(bmd.Scan0, pixels, 0, pixels.Length);
        bitmap.UnlockBits(bmd);

        ImageCanvas stream = new ImageCanvas(w, h);

        for (int r = 0; r < h; r++)
        {
            for (int c = 0; c < w; c++)
            {
                try
                {
                    int offset = r * stride + c * 4;
                    float[] valueRGB = colorSpace.ToRGB(new float[]{
                        this.NormalizeByte(pixels[offset]),
                        this.NormalizeByte(pixels[offset + 1]),
                        this.NormalizeByte(pixels[offset + 2])});
                    palette[0] = (byte)(valueRGB[0] * 255);
                    palette[1] = (byte)(valueRGB[1] * 255);
                    palette[2] = (byte)(valueRGB[2] * 255);
                    stream.SetPixel(c, r, palette[0], palette[1], palette[2], 255);
                }
                catch (Exception)
                {
                }
            }
        }
        return stream.ConvertToMemoryStream();
    }

    /// <summary>
    /// Convert byte to float.
    /// </summary>
    /// <param name="b"></param>
    /// <returns></returns>
    private float NormalizeByte(byte b)
    {
        float result = (float)(b / 255f);
        return result;
    }

    /// <summary>
    /// The image converted from Pdf stream data.
    /// </summary>
    public System.Drawing.Image ToImage()
    {
        System.Drawing.Image image = null;
        try
        {
            image = System.Drawing.Image.FromStream(GetImageStream());
        }
        catch (Exception)
        {
        }
        return image;
    }
}
