/*
 * Converts a bitmap to a 1-bit indexed bitmap by local thresholding. Each 4×4 pixel block's
 * average of a three-byte per-pixel sum becomes that block's threshold. A second pass sets each
 * output bit whose pixel sum exceeds its block threshold. The bits are packed into a buffer that
 * is copied into the locked output.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class BitmapDithering
{
    internal static Bitmap Dither(Bitmap source)
    {
        Bitmap argb = null;
        // A 32bpp ARGB source is used as is; any other format is drawn onto a new ARGB bitmap of
        // the same size, so every pixel takes four bytes.
        if (source.PixelFormat == PixelFormat.Format32bppArgb)
        {
            argb = source;
        }
        else
        {
            argb = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
            argb.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            using (Graphics graphics = Graphics.FromImage(argb))
            {
                graphics.DrawImageUnscaled(source, 0, 0);
            }
        }

        byte[] pixels;
        int stride = 0;
        BitmapPalette.ycz(argb, out pixels, out stride);

        // Output size is rounded up to even: width 5 gives (int)6.99 = 6, then 6/2*2 = 6, while
        // width 4 gives (int)5.99 = 5, then 5/2*2 = 4. Columns and rows beyond the source stay
        // zero bits.
        Bitmap image = new Bitmap((int) (argb.Width + 1.99f) / 2 * 2, (int) (argb.Height + 1.99f) / 2 * 2, PixelFormat.Format1bppIndexed);
        image.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        BitmapData bitmapData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
        int length = bitmapData.Stride * bitmapData.Height;
        byte[] destination = new byte[length];
        int height = argb.Height;
        int width = argb.Width;
        // One cell per 4×4 block, rounded up. It first holds the block's brightness total and
        // later its threshold.
        float[,] blocks = new float[(width + 3) / 4, (height + 3) / 4];

        for (int row = 0; row < height; row++)
        {
            int offset = row * stride;
            for (int col = 0; col < width; col++)
            {
                // Brightness is bytes 1 to 3 of the four-byte pixel summed, so 0 to 765; byte 0 is
                // skipped.
                int brightness = pixels[offset + 1] + pixels[offset + 2] + pixels[offset + 3];
                blocks[col / 4, row / 4] += brightness;
                offset += 4;
            }
        }

        for (int blockY = 0; blockY < (height + 3) / 4; blockY++)
        {
            for (int blockX = 0; blockX < (width + 3) / 4; blockX++)
            {
                // Edge blocks hold fewer pixels: for height 10, blockY 2 is not below 10/4 = 2, so
                // it averages over 10 % 4 = 2 rows.
                int rows = (blockY >= height / 4) ? (height % 4) : 4;
                int cols = (blockX >= width / 4) ? (width % 4) : 4;
                int threshold = (int) blocks[blockX, blockY] / (rows * cols);
                // The threshold is kept within 1 to 764, so a pixel summing to 765 always exceeds
                // it and sets its bit.
                if (threshold == 0)
                {
                    threshold = 1;
                }
                if (threshold == 765)
                {
                    threshold = 764;
                }
                blocks[blockX, blockY] = threshold;
            }
        }

        for (int row = 0; row < height; row++)
        {
            int offset = row * stride;
            int index = row * bitmapData.Stride;
            byte bits = 0;
            // Bits fill each byte from the most significant bit; a full byte is stored and the
            // mask restarts at 0x80.
            int mask = 0x80;
            for (int col = 0; col < width; col++)
            {
                int brightness = pixels[offset + 1] + pixels[offset + 2] + pixels[offset + 3];
                int threshold = (int) blocks[col / 4, row / 4];
                if (brightness > threshold)
                {
                    bits += (byte) mask;
                }
                if (mask != 1)
                {
                    mask >>= 1;
                }
                else
                {
                    destination[index] = bits;
                    index++;
                    bits = 0;
                    mask = 0x80;
                }
                offset += 4;
            }
            // Stores a partly filled last byte of the row.
            if (mask != 0x80)
            {
                destination[index] = bits;
            }
        }

        Marshal.Copy(destination, 0, bitmapData.Scan0, length);
        image.UnlockBits(bitmapData);
        // Only a converted copy is disposed; the caller's source bitmap stays open and the caller
        // owns the returned image.
        if (argb != source)
        {
            argb.Dispose();
        }
        return image;
    }
}
