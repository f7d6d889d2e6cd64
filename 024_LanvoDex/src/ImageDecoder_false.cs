internal partial class ImageDecoder
{
    /// <summary>
    /// Decodes data as an image with System.Drawing, locks a region Resolution wide and Scale high
    /// in the bitmap's own pixel format, and copies its raw rows into a managed buffer. It then
    /// optionally inverts every byte, maps each sample through colorSpace.ToRGB into a PixelCanvas
    /// of width by height, and returns the canvas as a stream.
    /// </summary>
    private System.IO.MemoryStream ConvertBytesToStream(LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace, int width, int height, byte[] data)
    {
        byte[] color = new byte[3];
        System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(new System.IO.MemoryStream(data)) as System.Drawing.Bitmap;
        System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, (int)this.Resolution, (int)this.Scale), System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
        int stride = bitmapData.Stride;
        System.IntPtr scan = bitmapData.Scan0;
        int pixelFormatSize = System.Drawing.Image.GetPixelFormatSize(bitmap.PixelFormat);
        int bytesPerPixel = pixelFormatSize / 8;
        int rowLength = bytesPerPixel * (int)this.Resolution;
        // A size of zero bytes per pixel means the format packs several pixels per byte. The row
        // length is then the bit count rounded up to whole bytes: Resolution 10 at 1 bit gives 10
        // / 8 = 1 with remainder 2, so 2 bytes.
        if (bytesPerPixel == 0)
        {
            rowLength = (int)this.Resolution * pixelFormatSize / 8;
            if ((int)this.Resolution * pixelFormatSize % 8 != 0)
            {
                rowLength++;
            }
        }
        else if (bytesPerPixel == 1)
        {
            // GDI+ may pad each row, so when the stride differs from the width the stride is used
            // as the row length. For example, width 10 with stride 12 gives 12.
            rowLength = bitmap.Width;
            if (stride != rowLength)
            {
                rowLength = stride;
            }
        }
        byte[] pixels = new byte[rowLength * height];
        // Stride is negative for bottom-up bitmaps, hence Abs. The copy is capped at the smaller
        // of the buffer and the locked bytes, so Marshal.Copy neither reads past the locked memory
        // nor overruns pixels.
        long lockedLength = (long)System.Math.Abs(stride) * bitmapData.Height;
        int copyLength = (int)System.Math.Min((long)pixels.Length, lockedLength);
        System.Runtime.InteropServices.Marshal.Copy(scan, pixels, 0, copyLength);
        // After unlocking, only the managed copy in pixels is used.
        bitmap.UnlockBits(bitmapData);
        PixelCanvas canvas = new PixelCanvas(width, height);
        string decodeKey = LanvoDex.Actions.PdfNamedAction.b("", 19);
        // When asfd holds this key with the two-element array [1 0], every byte is inverted, so 0
        // becomes 255 and 200 becomes 55. This runs on the whole buffer before bits are unpacked,
        // so the one-bit path sees inverted bits too.
        if (this.asfd.HasKey(decodeKey))
        {
            PdfArray decode = this.asfd.GetValue(decodeKey) as PdfArray;
            if (decode.GetCount() == 2
                && (decode.GetElements()[0] as PdfNumber).GetIntValue() == 1
                && (decode.GetElements()[1] as PdfNumber).GetIntValue() == 0)
            {
                for (int o = 0; o < pixels.Length; o++)
                {
                    pixels[o] = (byte)(255 - pixels[o]);
                }
            }
        }
        for (int j = 0;
        j < height;
        j++)
        {
            for (int k = 0;
            k < width; k++)
            {
                // Rows are stepped by rowLength, not by width, so padding bytes at the end of each
                // row are skipped.
                int index = k + j * rowLength;
                byte b = pixels[index];
                switch (bytesPerPixel)
                {
                    case 0:
                        {
                            // Bits are read most significant first, so bit 0 is b >> 7. The k +
                            // bit < width check stops writes past the row's right edge.
                            for (int bit = 0; bit < 8; bit++)
                            {
                                if (k + bit < width)
                                {
                                    byte value = (byte)(b >> 7 - bit & 1);
                                    float[] rgb = colorSpace.ToRGB(new float[1]
                                    {
                                        this.NormalizeComponent(value)
                                    });
                                    // ToRGB results are scaled to 0–255 and truncated by the cast;
                                    // 0.5 becomes 127.
                                    color[0] = (byte)(rgb[0] * 255f);
                                    color[1] = (byte)(rgb[1] * 255f);
                                    color[2] = (byte)(rgb[2] * 255f);
                                    canvas.SetPixel(k + bit, j, color[0], color[1], color[2], 255);
                                }
                            }
                            break;
                        }
                    case 1:
                        {
                            float[] rgb = colorSpace.ToRGB(new float[1]
                            {
                                this.NormalizeComponent(b)
                            });
                            color[0] = (byte)(rgb[0] * 255f);
                            color[1] = (byte)(rgb[1] * 255f);
                            color[2] = (byte)(rgb[2] * 255f);
                            canvas.SetPixel(k, j, color[0], color[1], color[2], 255);
                            break;
                        }
                    case 3:
                        {
                            float[] rgb = colorSpace.ToRGB(new float[3]
                            {
                                this.NormalizeComponent(b),
                                this.NormalizeComponent(pixels[index++]),
                                this.NormalizeComponent(pixels[index++])
                            });
                            color[0] = (byte)(rgb[0] * 255f);
                            color[1] = (byte)(rgb[1] * 255f);
                            color[2] = (byte)(rgb[2] * 255f);
                            canvas.SetPixel(k, j, color[0], color[1], color[2], 255);
                            break;
                        }
                }
            }
        }
        return canvas.ToStream();
    }

    /// <summary>
    /// Locks the bitmap as 32bppArgb, whose bytes lie in memory as blue, green, red, alpha. The
    /// first three bytes of each 4-byte pixel go to colorSpace.ToRGB and are written fully opaque
    /// into a PixelCanvas, which is returned as a stream.
    /// </summary>
    private System.IO.MemoryStream ConvertBitmapToStream(LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace, int width, int height, System.Drawing.Bitmap bitmap)
    {
        byte[] color = new byte[3]
        {
            0,
            0,
            0
        };
        System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, (int)this.Resolution, (int)this.Scale), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        int stride = bitmapData.Stride;
        // The buffer holds stride bytes for each of the Scale locked rows.
        byte[] pixels = new byte[bitmapData.Stride * (int)this.Scale];
        System.Runtime.InteropServices.Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);
        bitmap.UnlockBits(bitmapData);
        PixelCanvas canvas = new PixelCanvas(width, height);
        for (int i = 0;
        i < height;
        i++)
        {
            for (int j = 0;
            j < width; j++)
            {
                // Any exception for one pixel, such as an index beyond the locked rows or a ToRGB
                // failure, skips only that pixel and leaves it unset.
                try
                {
                    int index = i * stride + j * 4;
                    float[] rgb = colorSpace.ToRGB(new float[3]
                    {
                        this.NormalizeComponent(pixels[index]),
                        this.NormalizeComponent(pixels[index + 1]),
                        this.NormalizeComponent(pixels[index + 2])
                    });
                    color[0] = (byte)(rgb[0] * 255f);
                    color[1] = (byte)(rgb[1] * 255f);
                    color[2] = (byte)(rgb[2] * 255f);
                    canvas.SetPixel(j, i, color[0], color[1], color[2], 255);
                }
                catch (System.Exception)
                {
                }
            }
        }
        return canvas.ToStream();
    }

    /// <summary>
    /// Maps 0–255 to 0–1; 255 gives 1 and 128 gives about 0.502.
    /// </summary>
    private float NormalizeComponent(byte value)
    {
        return (float)value / 255f;
    }

    /// <summary>
    /// Returns null instead of throwing when ImageStream cannot be decoded as an image, so callers
    /// must check for null.
    /// </summary>
    public System.Drawing.Image LoadImage()
    {
        System.Drawing.Image result = null;
        try
        {
            result = System.Drawing.Image.FromStream(this.ImageStream);
        }
        catch (System.Exception)
        {
        }
        return result;
    }
}
