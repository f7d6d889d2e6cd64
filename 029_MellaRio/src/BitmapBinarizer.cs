/*
 * Turns any bitmap into a 1-bit indexed bitmap by comparing each pixel's brightness with the
 * average brightness of the 4x4 block it falls in, so the cut-off adapts to local light and dark
 * areas. ConvertToBilevel first brings the source to 32bpp ARGB and reads its bytes through
 * BitmapPixelCodec.ExtractPixels. It then makes three passes: summing block brightness, turning
 * the sums into clamped averages, and packing one bit per pixel into the locked output.
 * DefaultOptions is an options type whose constructors set format to TokenKind4.Default.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class DefaultOptions : ConverterOptionsBase
{
    public DefaultOptions() : base()
    {
        this.format = TokenKind4.Default;
    }

    public DefaultOptions(TokenKind4 kind) : base()
    {
        this.format = TokenKind4.Default;
    }

    /// <summary>
    /// Chaining to this() sets format before CopyFrom copies the settings of options onto the base.
    /// </summary>
    internal DefaultOptions(ConverterOptionsBase options) : this()
    {
        base.CopyFrom(options);
    }
}

internal class BitmapBinarizer
{
    /// <summary>
    /// The caller keeps ownership of source; only a temporary ARGB copy made here is disposed.
    /// </summary>
    internal static Bitmap ConvertToBilevel(Bitmap source)
    {
        Bitmap argbBitmap;
        if (source.PixelFormat == PixelFormat.Format32bppArgb)
        {
            argbBitmap = source;
        }
        else
        {
            // Drawing onto a 32bpp ARGB copy at the source's resolution gives the loops below a
            // fixed 4 bytes per pixel.
            argbBitmap = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
            argbBitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            using (Graphics graphics = Graphics.FromImage(argbBitmap))
            {
                graphics.DrawImageUnscaled(source, 0, 0);
            }
        }

        int stride;
        byte[] pixels;
        BitmapPixelCodec.ExtractPixels(argbBitmap, out pixels, out stride);

        // Width and height are rounded up to even: width 5 gives (int)6.99 = 6, then 6 / 2 * 2 =
        // 6, while width 4 gives (int)5.99 = 5, then 5 / 2 * 2 = 4. An added column or row is
        // never written and stays 0 from the fresh bits array.
        Bitmap result = new Bitmap((int)(argbBitmap.Width + 1.99f) / 2 * 2, (int)(argbBitmap.Height + 1.99f) / 2 * 2, PixelFormat.Format1bppIndexed);
        result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        BitmapData data = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
        int length = data.Stride * data.Height;
        byte[] bits = new byte[length];
        int height = argbBitmap.Height;
        int width = argbBitmap.Width;
        // One accumulator per 4x4 block, rounded up, so a 10-pixel width gives (10 + 3) / 4 = 3
        // block columns.
        float[,] thresholds = new float[(width + 3) / 4, (height + 3) / 4];

        for (int row = 0; row < height; row++)
        {
            int offset = row * stride;
            for (int column = 0; column < width; column++)
            {
                // Brightness is the sum of bytes 1 to 3 of the pixel, from 0 to 765; a full block
                // sums to at most 16 * 765 = 12240, which a float holds exactly.
                int brightness = pixels[offset + 1] + pixels[offset + 2] + pixels[offset + 3];
                thresholds[column / 4, row / 4] += brightness;
                offset += 4;
            }
        }

        for (int blockRow = 0; blockRow < (height + 3) / 4; blockRow++)
        {
            // Only the last, partial block row or column covers height % 4 or width % 4 pixels;
            // for width 10, block column 2 meets 2 >= 10 / 4 and averages over 10 % 4 = 2 columns.
            int blockHeight = 4;
            if (blockRow >= height / 4)
            {
                blockHeight = height % 4;
            }
            for (int blockColumn = 0; blockColumn < (width + 3) / 4; blockColumn++)
            {
                int blockWidth = 4;
                if (blockColumn >= width / 4)
                {
                    blockWidth = width % 4;
                }
                int threshold = (int)thresholds[blockColumn, blockRow] / (blockHeight * blockWidth);
                // Clamping into 1..764 means a block whose pixels all reach 765 still yields set
                // bits under the strict greater-than test below.
                if (threshold == 0)
                {
                    threshold = 1;
                }
                if (threshold == 765)
                {
                    threshold = 764;
                }
                // The average overwrites the sum in place, so the same array is the threshold
                // table for the last pass.
                thresholds[blockColumn, blockRow] = threshold;
            }
        }

        for (int row = 0; row < height; row++)
        {
            int offset = row * stride;
            int index = row * data.Stride;
            byte value = 0;
            // Bits are packed most significant first: each full byte is stored when mask reaches
            // 1, and a leftover partial byte is stored after the row. Rows start at row *
            // data.Stride because the locked stride can include padding.
            int mask = 128;
            for (int column = 0; column < width; column++)
            {
                int brightness = pixels[offset + 1] + pixels[offset + 2] + pixels[offset + 3];
                int threshold = (int)thresholds[column / 4, row / 4];
                if (brightness > threshold)
                {
                    value += (byte)mask;
                }
                if (mask == 1)
                {
                    bits[index] = value;
                    index++;
                    value = 0;
                    mask = 128;
                }
                else
                {
                    mask >>= 1;
                }
                offset += 4;
            }
            if (mask != 128)
            {
                bits[index] = value;
            }
        }

        // One copy moves the whole buffer, padding included, into the locked memory before
        // UnlockBits commits it.
        Marshal.Copy(bits, 0, data.Scan0, length);
        result.UnlockBits(data);
        if (argbBitmap != source)
        {
            argbBitmap.Dispose();
        }
        return result;
    }
}
