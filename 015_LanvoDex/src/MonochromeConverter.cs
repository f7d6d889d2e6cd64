/*
 * Turns a bitmap into one bit per pixel by summing each pixel's first three channel bytes and
 * testing the sum against a fixed threshold. ReadPixels supplies 32bpp ARGB data, PackPixels
 * places rows at a given stride and PackRow sets bits through BitPacker; ToBytes returns rows
 * rounded up to whole bytes, while ToMonochrome fills a new 1bpp indexed bitmap.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

internal class MonochromeConverter
{
    /// <summary>
    /// A sum of three bytes, each 0 to 255, ranges 0 to 765; a pixel of 200, 200, 200 sums to 600,
    /// which is above 500.
    /// </summary>
    private const int IntensityThreshold = 500;
    /// <summary>
    /// ToMonochrome sets this to true and nothing resets it, so a later ToBytes call on the same
    /// instance uses the inverted test as well.
    /// </summary>
    bool invertThreshold;

    public byte[] ToBytes(System.Drawing.Bitmap zBitmap)
    {
        BitmapPixels source = ReadPixels(zBitmap);

        int pixelsPerLine = source.PixelWidth;

        // Rounds up to whole bytes: a width of 10 gives 1 + 1 = 2 bytes per row.
        int stride = (pixelsPerLine / 8) + ((pixelsPerLine % 8 > 0) ? 1 : 0);

        return this.PackPixels(source, stride);
    }

    public System.Drawing.Bitmap ToMonochrome(System.Drawing.Bitmap zBitmap)
    {
        invertThreshold = true;

        BitmapPixels source = ReadPixels(zBitmap);

        System.Drawing.Bitmap resultBitmap = new System.Drawing.Bitmap(zBitmap.Width, zBitmap.Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);

        resultBitmap.SetResolution((float)zBitmap.HorizontalResolution, (float)zBitmap.VerticalResolution);

        BitmapData resultData = resultBitmap.LockBits(new Rectangle(0, 0, resultBitmap.Width, resultBitmap.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);

        byte[] packedBitmap = this.PackPixels(source, resultData.Stride);

        Marshal.Copy(packedBitmap, 0, resultData.Scan0, packedBitmap.Length);

        resultBitmap.UnlockBits(resultData);

        return resultBitmap;
    }

    byte[] PackPixels(BitmapPixels zSource, int stride)
    {
        int requiredBufferSize = stride * zSource.PixelHeight;
        byte[] buffer = new byte[requiredBufferSize];

        BitPacker bufferWriter = new BitPacker(buffer);

        for (int y = 0; y < zSource.PixelHeight; y++)
        {
            int sourceIndex = y * zSource.PixelStride;
            // Each row is placed at y * stride in the output, independent of how many bits the
            // previous row used.
            bufferWriter.Position = y * stride;

            this.PackRow(zSource, bufferWriter, sourceIndex);
        }

        bufferWriter.Flush();

        return buffer;
    }

    void PackRow(BitmapPixels zSource, BitPacker writer, int pixelIndex)
    {
        for (int x = 0; x < zSource.PixelWidth; x++)
        {
            int intensity = zSource.PixelBuffer[pixelIndex] + zSource.PixelBuffer[pixelIndex + 1] + zSource.PixelBuffer[pixelIndex + 2];
            bool isLightColor;

            if (invertThreshold)
            {
                isLightColor = intensity < IntensityThreshold;
            }
            else
            {
                isLightColor = intensity > IntensityThreshold;
            }

            if (isLightColor)
            {
                // ShiftBit runs for every pixel and Accumulate only for passing ones, so each
                // pixel holds one bit position whether or not it is set.
                writer.Accumulate();
            }

            writer.ShiftBit();

            pixelIndex += 4;
        }
    }
    static BitmapPixels ReadPixels(System.Drawing.Bitmap bitmap)
    {
        System.Drawing.Bitmap bitmapCopy = null;

        try
        {
            // Other formats are drawn onto a 32bpp ARGB copy with the same resolution, so PackRow
            // can always step four bytes per pixel.
            if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                bitmapCopy = new System.Drawing.Bitmap(bitmap.Width, bitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                bitmapCopy.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);

                using (System.Drawing.Graphics zGraphics = ImageFormatHelper.CreateGraphics(bitmapCopy))
                {
                    zGraphics.DrawImageUnscaled(bitmap, 0, 0);
                }
            }
            else
            {
                bitmapCopy = bitmap;
            }

            BitmapData sourceData = bitmapCopy.LockBits(new Rectangle(0, 0, bitmapCopy.Width, bitmapCopy.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            BitmapPixels pixels = new BitmapPixels(sourceData);

            bitmapCopy.UnlockBits(sourceData);

            return pixels;
        }
        finally
        {
            // Only a copy made here is disposed; the caller's bitmap is left alone.
            if ((bitmapCopy != null) && (bitmapCopy != bitmap))
            {
                bitmapCopy.Dispose();
            }
        }
    }
}
