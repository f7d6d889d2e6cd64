/*
 * Converts YCbCr samples packed in subsampled blocks into RGBA raster values, with one routine for
 * each block shape: 4x4, 4x2, 4x1, 1x1 and 1x2 pixels. In each block the luma bytes come first in
 * row order, followed by one Cb and one Cr byte that every pixel of the block shares. Each pixel
 * is converted by image.YCbCrToRgb, which writes straight into the raster through an out argument.
 * Raster positions advance by width plus toSkew per row, while the buffer skew arrives in pixels
 * and is scaled to bytes by the block size. Each routine reuses x as its column counter.
 */
using System;

internal partial class TiffRgbaImage
{
    /// <summary>
    /// Each 4x4 block takes 18 bytes: 16 luma samples for four rows of four pixels, then Cb and Cr.
    /// </summary>
    private static void PutYCbCr44Tile(TiffRgbaImage image, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew)
    {
        // row1 to row3 track the raster positions of the three rows below offset, so one pass over
        // the blocks fills a band of four rows.
        int row1 = offset + width + toSkew;
        int row2 = row1 + width + toSkew;
        int row3 = row2 + width + toSkew;
        // After a band, offset sits width pixels into its first row. Adding toSkew for that row,
        // plus width and toSkew for each of the other three rows, reaches the next band. With
        // width 8 and toSkew 2, offset goes from 8 to 40, which is 4 rows of 10.
        int increment = 3 * width + 4 * toSkew;
        // Four pixel columns share one 18-byte block, so a skew of 8 pixels becomes 36 bytes.
        // Multiplying before dividing turns a skew of 2 pixels into 9 bytes rather than 0.
        fromSkew = fromSkew * 18 / 4;

        // The fast path is taken when both sizes are multiples of 4, so every block is whole and
        // the do-while runs width/4 times per band.
        if ((height & 3) == 0 && (width & 3) == 0)
        {
            for (; height >= 4; height -= 4)
            {
                x = width >> 2;
                do
                {
                    int cb = buffer[bufferOffset + 16];
                    int cr = buffer[bufferOffset + 17];
                    image.YCbCrToRgb(out raster[offset], buffer[bufferOffset], cb, cr);
                    image.YCbCrToRgb(out raster[offset + 1], buffer[bufferOffset + 1], cb, cr);
                    image.YCbCrToRgb(out raster[offset + 2], buffer[bufferOffset + 2], cb, cr);
                    image.YCbCrToRgb(out raster[offset + 3], buffer[bufferOffset + 3], cb, cr);
                    image.YCbCrToRgb(out raster[row1], buffer[bufferOffset + 4], cb, cr);
                    image.YCbCrToRgb(out raster[row1 + 1], buffer[bufferOffset + 5], cb, cr);
                    image.YCbCrToRgb(out raster[row1 + 2], buffer[bufferOffset + 6], cb, cr);
                    image.YCbCrToRgb(out raster[row1 + 3], buffer[bufferOffset + 7], cb, cr);
                    image.YCbCrToRgb(out raster[row2], buffer[bufferOffset + 8], cb, cr);
                    image.YCbCrToRgb(out raster[row2 + 1], buffer[bufferOffset + 9], cb, cr);
                    image.YCbCrToRgb(out raster[row2 + 2], buffer[bufferOffset + 10], cb, cr);
                    image.YCbCrToRgb(out raster[row2 + 3], buffer[bufferOffset + 11], cb, cr);
                    image.YCbCrToRgb(out raster[row3], buffer[bufferOffset + 12], cb, cr);
                    image.YCbCrToRgb(out raster[row3 + 1], buffer[bufferOffset + 13], cb, cr);
                    image.YCbCrToRgb(out raster[row3 + 2], buffer[bufferOffset + 14], cb, cr);
                    image.YCbCrToRgb(out raster[row3 + 3], buffer[bufferOffset + 15], cb, cr);
                    offset += 4;
                    row1 += 4;
                    row2 += 4;
                    row3 += 4;
                    bufferOffset += 18;
                }
                while (--x != 0);

                offset += increment;
                row1 += increment;
                row2 += increment;
                row3 += increment;
                bufferOffset += fromSkew;
            }

            return;
        }

        // On the edge path, blocks past the right or bottom border are only partly written but
        // still consume all 18 bytes. With width 6, the second block writes 2 columns; with height
        // 6, the last band writes only the offset and row1 rows.
        while (height > 0)
        {
            for (x = width; x > 0; )
            {
                int cb = buffer[bufferOffset + 16];
                int cr = buffer[bufferOffset + 17];
                int step = Math.Min(x, 4);
                for (int column = step - 1; column >= 0; column--)
                {
                    if (height >= 4)
                        image.YCbCrToRgb(out raster[row3 + column], buffer[bufferOffset + 12 + column], cb, cr);
                    if (height >= 3)
                        image.YCbCrToRgb(out raster[row2 + column], buffer[bufferOffset + 8 + column], cb, cr);
                    if (height >= 2)
                        image.YCbCrToRgb(out raster[row1 + column], buffer[bufferOffset + 4 + column], cb, cr);
                    image.YCbCrToRgb(out raster[offset + column], buffer[bufferOffset + column], cb, cr);
                }

                offset += step;
                row1 += step;
                row2 += step;
                row3 += step;
                x -= step;
                bufferOffset += 18;
            }

            // Stopping on the last band keeps the increment from being applied past the final
            // rows.
            if (height <= 4)
                break;

            height -= 4;
            offset += increment;
            row1 += increment;
            row2 += increment;
            row3 += increment;
            bufferOffset += fromSkew;
        }
    }

    /// <summary>
    /// Each 4x2 block takes 10 bytes: 8 luma samples for two rows of four pixels, then Cb and Cr.
    /// </summary>
    private static void PutYCbCr42Tile(TiffRgbaImage image, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew)
    {
        int row1 = offset + width + toSkew;
        // This skips toSkew on the first row plus width and toSkew on the second, landing at the
        // start of the next pair of rows.
        int increment = 2 * toSkew + width;
        // Four pixel columns share one 10-byte block, so a skew of 4 pixels becomes 10 bytes.
        fromSkew = fromSkew * 10 / 4;

        // The whole-block path is taken only when both sizes are multiples of 4, and it fills two
        // rows per band.
        if ((height & 3) == 0 && (width & 3) == 0)
        {
            for (; height >= 2; height -= 2)
            {
                x = width >> 2;
                do
                {
                    int cb = buffer[bufferOffset + 8];
                    int cr = buffer[bufferOffset + 9];
                    image.YCbCrToRgb(out raster[offset], buffer[bufferOffset], cb, cr);
                    image.YCbCrToRgb(out raster[offset + 1], buffer[bufferOffset + 1], cb, cr);
                    image.YCbCrToRgb(out raster[offset + 2], buffer[bufferOffset + 2], cb, cr);
                    image.YCbCrToRgb(out raster[offset + 3], buffer[bufferOffset + 3], cb, cr);
                    image.YCbCrToRgb(out raster[row1], buffer[bufferOffset + 4], cb, cr);
                    image.YCbCrToRgb(out raster[row1 + 1], buffer[bufferOffset + 5], cb, cr);
                    image.YCbCrToRgb(out raster[row1 + 2], buffer[bufferOffset + 6], cb, cr);
                    image.YCbCrToRgb(out raster[row1 + 3], buffer[bufferOffset + 7], cb, cr);
                    offset += 4;
                    row1 += 4;
                    bufferOffset += 10;
                }
                while (--x != 0);

                offset += increment;
                row1 += increment;
                bufferOffset += fromSkew;
            }

            return;
        }

        while (height > 0)
        {
            for (x = width; x > 0; )
            {
                int cb = buffer[bufferOffset + 8];
                int cr = buffer[bufferOffset + 9];
                int step = Math.Min(x, 4);
                for (int column = step - 1; column >= 0; column--)
                {
                    // With an odd height the last band has one row, so only the upper half of each
                    // block is written.
                    if (height != 1)
                        image.YCbCrToRgb(out raster[row1 + column], buffer[bufferOffset + 4 + column], cb, cr);
                    image.YCbCrToRgb(out raster[offset + column], buffer[bufferOffset + column], cb, cr);
                }

                offset += step;
                row1 += step;
                x -= step;
                bufferOffset += 10;
            }

            // Stopping on the last band keeps the row increment from being applied past the final
            // rows.
            if (height <= 2)
                break;

            height -= 2;
            offset += increment;
            row1 += increment;
            bufferOffset += fromSkew;
        }
    }

    /// <summary>
    /// Each 4x1 block takes 6 bytes: four luma samples from one row, then Cb and Cr. The do-while
    /// over rows expects a height of at least 1.
    /// </summary>
    private static void PutYCbCr41Tile(TiffRgbaImage image, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew)
    {
        do
        {
            for (x = width >> 2; x > 0; x--)
            {
                int cb = buffer[bufferOffset + 4];
                int cr = buffer[bufferOffset + 5];
                image.YCbCrToRgb(out raster[offset], buffer[bufferOffset], cb, cr);
                image.YCbCrToRgb(out raster[offset + 1], buffer[bufferOffset + 1], cb, cr);
                image.YCbCrToRgb(out raster[offset + 2], buffer[bufferOffset + 2], cb, cr);
                image.YCbCrToRgb(out raster[offset + 3], buffer[bufferOffset + 3], cb, cr);
                offset += 4;
                bufferOffset += 6;
            }

            // A width not divisible by 4 leaves a partial block at the end of the row, and it
            // still takes 6 bytes. With width 10, two full blocks cover 8 pixels and this block
            // writes the last 2.
            int remainder = width & 3;
            if (remainder != 0)
            {
                int cb = buffer[bufferOffset + 4];
                int cr = buffer[bufferOffset + 5];
                for (int column = remainder - 1; column >= 0; column--)
                    image.YCbCrToRgb(out raster[offset + column], buffer[bufferOffset + column], cb, cr);

                offset += remainder;
                bufferOffset += 6;
            }

            offset += toSkew;
            // Six bytes cover four pixel columns, so a skew of 8 pixels becomes 12 bytes.
            bufferOffset += fromSkew * 6 / 4;
        }
        while (--height != 0);
    }

    /// <summary>
    /// Each pixel is its own 3-byte block of Y, Cb and Cr, so the pixel skew is tripled.
    /// </summary>
    private static void PutYCbCr11Tile(TiffRgbaImage image, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew)
    {
        fromSkew *= 3;
        do
        {
            x = width;
            do
            {
                int cb = buffer[bufferOffset + 1];
                int cr = buffer[bufferOffset + 2];
                image.YCbCrToRgb(out raster[offset], buffer[bufferOffset], cb, cr);
                offset++;
                bufferOffset += 3;
            }
            while (--x != 0);

            offset += toSkew;
            bufferOffset += fromSkew;
        }
        while (--height != 0);
    }

    /// <summary>
    /// Each 1x2 block takes 4 bytes: the upper luma, the lower luma, then Cb and Cr, covering one
    /// column across two rows.
    /// </summary>
    private static void PutYCbCr12Tile(TiffRgbaImage image, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew)
    {
        // A skew counted in pixels becomes 4 bytes per pixel column, since each column is one
        // block. For example, 6 becomes 24.
        fromSkew = fromSkew * 4;
        int row1 = offset + width + toSkew;

        while (height >= 2)
        {
            x = width;
            do
            {
                int cb = buffer[bufferOffset + 2];
                int cr = buffer[bufferOffset + 3];
                image.YCbCrToRgb(out raster[offset], buffer[bufferOffset], cb, cr);
                image.YCbCrToRgb(out raster[row1], buffer[bufferOffset + 1], cb, cr);
                offset++;
                row1++;
                bufferOffset += 4;
            }
            while (--x != 0);

            // Offset has moved width pixels across its row. Adding toSkew for that row, plus width
            // and toSkew for the row1 row, reaches the next pair. With width 5 and toSkew 1,
            // offset goes from 5 to 12, which is two rows of 6.
            offset += toSkew * 2 + width;
            row1 += toSkew * 2 + width;
            bufferOffset += fromSkew;
            height -= 2;
        }

        // An odd height leaves one row, which is filled from the upper luma of each block; the
        // lower luma is skipped.
        if (height == 1)
        {
            x = width;
            do
            {
                int cb = buffer[bufferOffset + 2];
                int cr = buffer[bufferOffset + 3];
                image.YCbCrToRgb(out raster[offset], buffer[bufferOffset], cb, cr);
                offset++;
                bufferOffset += 4;
            }
            while (--x != 0);
        }
    }
}
