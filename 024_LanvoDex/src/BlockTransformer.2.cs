/*
 * Expands packed blocks of bytes into an int array, with one pass per block shape: 4x4 blocks of
 * 18 bytes, 4x2 of 10, 4x1 of 6, 1x1 of 3 and 1x2 of 4. In each block the sample bytes come first
 * in row-major order, and the last two bytes are shared by every sample in it. Each sample and
 * that pair go to transformer.kcj, which writes one dest element through its out parameter.
 * Destination rows are width + destSkew elements apart, and each pass scales sourceSkew to bytes
 * by its own block ratio.
 */
using System.Drawing.Imaging;
using System.Drawing.Text;

internal partial class BlockTransformer
{
    private static void TransformFirstPass(BlockTransformer transformer, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        // row1 to row3 point at the second to fourth rows of the current group, so one 18-byte
        // block fills a 4x4 square at once; for width 8 and destSkew 2, each row starts 10
        // elements after the one above.
        int row1 = destIndex + width + destSkew;
        int row2 = row1 + width + destSkew;
        int row3 = row2 + width + destSkew;
        // After a row group, destIndex has already moved by width. Adding destSkew finishes that
        // row, and 3 * (width + destSkew) skips the three rows written through row1 to row3; for
        // width 8 and destSkew 2 that adds 32, reaching 40 = 4 * 10.
        int rowIncrement = 3 * width + 4 * destSkew;
        // Converts the skew from columns to bytes at 18 bytes per four columns; integer division
        // truncates, so a skew of 8 gives 36 bytes but a skew of 2 gives 9.
        sourceSkew = sourceSkew * 18 / 4;

        // The unrolled path needs both dimensions to be multiples of four so that every block is
        // whole; anything else, such as width 6, falls to the clipped loop below.
        if ((height & 3) == 0 && (width & 3) == 0)
        {
            while (height >= 4)
            {
                // x is reused as the count of blocks in the row, and the do-while always runs its
                // body at least once.
                x = width >> 2;
                do
                {
                    // The two bytes after the 16 samples are read once and shared by all sixteen
                    // calls.
                    int cb = source[sourceIndex + 16];
                    int cr = source[sourceIndex + 17];
                    transformer.kcj(out dest[destIndex], source[sourceIndex], cb, cr);
                    transformer.kcj(out dest[destIndex + 1], source[sourceIndex + 1], cb, cr);
                    transformer.kcj(out dest[destIndex + 2], source[sourceIndex + 2], cb, cr);
                    transformer.kcj(out dest[destIndex + 3], source[sourceIndex + 3], cb, cr);
                    transformer.kcj(out dest[row1], source[sourceIndex + 4], cb, cr);
                    transformer.kcj(out dest[row1 + 1], source[sourceIndex + 5], cb, cr);
                    transformer.kcj(out dest[row1 + 2], source[sourceIndex + 6], cb, cr);
                    transformer.kcj(out dest[row1 + 3], source[sourceIndex + 7], cb, cr);
                    transformer.kcj(out dest[row2], source[sourceIndex + 8], cb, cr);
                    transformer.kcj(out dest[row2 + 1], source[sourceIndex + 9], cb, cr);
                    transformer.kcj(out dest[row2 + 2], source[sourceIndex + 10], cb, cr);
                    transformer.kcj(out dest[row2 + 3], source[sourceIndex + 11], cb, cr);
                    transformer.kcj(out dest[row3], source[sourceIndex + 12], cb, cr);
                    transformer.kcj(out dest[row3 + 1], source[sourceIndex + 13], cb, cr);
                    transformer.kcj(out dest[row3 + 2], source[sourceIndex + 14], cb, cr);
                    transformer.kcj(out dest[row3 + 3], source[sourceIndex + 15], cb, cr);
                    destIndex += 4;
                    row1 += 4;
                    row2 += 4;
                    row3 += 4;
                    sourceIndex += 18;
                } while (--x != 0);

                destIndex += rowIncrement;
                row1 += rowIncrement;
                row2 += rowIncrement;
                row3 += rowIncrement;
                sourceIndex += sourceSkew;
                height -= 4;
            }
            return;
        }

        // In the clipped path each block writes only the columns (x) and rows (height) still left,
        // but it reads the full 18-byte layout, so a partial edge block still occupies 18 source
        // bytes.
        while (height > 0)
        {
            x = width;
            while (x > 0)
            {
                int cb = source[sourceIndex + 16];
                int cr = source[sourceIndex + 17];

                // Columns are written from the right inward, and each guard adds one column; x = 2
                // writes only columns 0 and 1.
                if (x >= 4)
                {
                    if (height >= 4)
                        transformer.kcj(out dest[row3 + 3], source[sourceIndex + 15], cb, cr);
                    if (height >= 3)
                        transformer.kcj(out dest[row2 + 3], source[sourceIndex + 11], cb, cr);
                    if (height >= 2)
                        transformer.kcj(out dest[row1 + 3], source[sourceIndex + 7], cb, cr);
                    transformer.kcj(out dest[destIndex + 3], source[sourceIndex + 3], cb, cr);
                }
                if (x >= 3)
                {
                    if (height >= 4)
                        transformer.kcj(out dest[row3 + 2], source[sourceIndex + 14], cb, cr);
                    if (height >= 3)
                        transformer.kcj(out dest[row2 + 2], source[sourceIndex + 10], cb, cr);
                    if (height >= 2)
                        transformer.kcj(out dest[row1 + 2], source[sourceIndex + 6], cb, cr);
                    transformer.kcj(out dest[destIndex + 2], source[sourceIndex + 2], cb, cr);
                }
                if (x >= 2)
                {
                    if (height >= 4)
                        transformer.kcj(out dest[row3 + 1], source[sourceIndex + 13], cb, cr);
                    if (height >= 3)
                        transformer.kcj(out dest[row2 + 1], source[sourceIndex + 9], cb, cr);
                    if (height >= 2)
                        transformer.kcj(out dest[row1 + 1], source[sourceIndex + 5], cb, cr);
                    transformer.kcj(out dest[destIndex + 1], source[sourceIndex + 1], cb, cr);
                }
                if (height >= 4)
                    transformer.kcj(out dest[row3], source[sourceIndex + 12], cb, cr);
                if (height >= 3)
                    transformer.kcj(out dest[row2], source[sourceIndex + 8], cb, cr);
                if (height >= 2)
                    transformer.kcj(out dest[row1], source[sourceIndex + 4], cb, cr);
                transformer.kcj(out dest[destIndex], source[sourceIndex], cb, cr);

                // destIndex advances by exactly the columns written, so each row group moves width
                // in total and rowIncrement still lands on the next group; width 6 moves 4, then
                // 2.
                if (x >= 4)
                {
                    destIndex += 4;
                    row1 += 4;
                    row2 += 4;
                    row3 += 4;
                    x -= 4;
                }
                else
                {
                    destIndex += x;
                    row1 += x;
                    row2 += x;
                    row3 += x;
                    x = 0;
                }
                sourceIndex += 18;
            }

            // A group holding four or fewer remaining rows is the last one; otherwise four rows
            // are consumed and the next group begins.
            if (height <= 4)
                return;

            height -= 4;
            destIndex += rowIncrement;
            row1 += rowIncrement;
            row2 += rowIncrement;
            row3 += rowIncrement;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Uses the same scheme with 4x2 blocks: 8 samples in two rows of four, then the shared pair at
    /// offsets 8 and 9, with row1 as the second destination row.
    /// </summary>
    private static void TransformSecondPass(BlockTransformer transformer, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        int row1 = destIndex + width + destSkew;
        // With two rows per group, the width already moved plus 2 * destSkew + width skips row1;
        // for width 8 and destSkew 2 this adds 12, reaching 20 = 2 * 10.
        int rowIncrement = 2 * destSkew + width;
        // Ten bytes per four columns, truncated, so a skew of 4 gives 10 bytes.
        sourceSkew = sourceSkew * 10 / 4;

        // The test still requires a height divisible by four, so a height such as 6 goes through
        // the clipped loop even though the blocks are only two rows tall.
        if ((height & 3) == 0 && (width & 3) == 0)
        {
            while (height >= 2)
            {
                x = width >> 2;
                do
                {
                    int cb = source[sourceIndex + 8];
                    int cr = source[sourceIndex + 9];
                    transformer.kcj(out dest[destIndex], source[sourceIndex], cb, cr);
                    transformer.kcj(out dest[destIndex + 1], source[sourceIndex + 1], cb, cr);
                    transformer.kcj(out dest[destIndex + 2], source[sourceIndex + 2], cb, cr);
                    transformer.kcj(out dest[destIndex + 3], source[sourceIndex + 3], cb, cr);
                    transformer.kcj(out dest[row1], source[sourceIndex + 4], cb, cr);
                    transformer.kcj(out dest[row1 + 1], source[sourceIndex + 5], cb, cr);
                    transformer.kcj(out dest[row1 + 2], source[sourceIndex + 6], cb, cr);
                    transformer.kcj(out dest[row1 + 3], source[sourceIndex + 7], cb, cr);
                    destIndex += 4;
                    row1 += 4;
                    sourceIndex += 10;
                } while (--x != 0);

                destIndex += rowIncrement;
                row1 += rowIncrement;
                sourceIndex += sourceSkew;
                height -= 2;
            }
            return;
        }

        while (height > 0)
        {
            x = width;
            while (x > 0)
            {
                int cb = source[sourceIndex + 8];
                int cr = source[sourceIndex + 9];

                if (x >= 4)
                {
                    // height > 1 decides whether the second row exists, and a partial block still
                    // consumes its 10 bytes.
                    if (height > 1)
                        transformer.kcj(out dest[row1 + 3], source[sourceIndex + 7], cb, cr);
                    transformer.kcj(out dest[destIndex + 3], source[sourceIndex + 3], cb, cr);
                }
                if (x >= 3)
                {
                    if (height > 1)
                        transformer.kcj(out dest[row1 + 2], source[sourceIndex + 6], cb, cr);
                    transformer.kcj(out dest[destIndex + 2], source[sourceIndex + 2], cb, cr);
                }
                if (x >= 2)
                {
                    if (height > 1)
                        transformer.kcj(out dest[row1 + 1], source[sourceIndex + 5], cb, cr);
                    transformer.kcj(out dest[destIndex + 1], source[sourceIndex + 1], cb, cr);
                }
                if (height > 1)
                    transformer.kcj(out dest[row1], source[sourceIndex + 4], cb, cr);
                transformer.kcj(out dest[destIndex], source[sourceIndex], cb, cr);

                if (x >= 4)
                {
                    destIndex += 4;
                    row1 += 4;
                    x -= 4;
                }
                else
                {
                    destIndex += x;
                    row1 += x;
                    x = 0;
                }
                sourceIndex += 10;
            }

            // Stops after the last pair of rows, or after a lone final row.
            if (height <= 2)
                return;

            height -= 2;
            destIndex += rowIncrement;
            row1 += rowIncrement;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Handles one-row blocks of four samples plus the shared pair at offsets 4 and 5, one row per
    /// iteration; the do-while on height always runs at least once.
    /// </summary>
    private static void TransformThirdPass(BlockTransformer transformer, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        do
        {
            x = width >> 2;
            do
            {
                int cb = source[sourceIndex + 4];
                int cr = source[sourceIndex + 5];
                transformer.kcj(out dest[destIndex], source[sourceIndex], cb, cr);
                transformer.kcj(out dest[destIndex + 1], source[sourceIndex + 1], cb, cr);
                transformer.kcj(out dest[destIndex + 2], source[sourceIndex + 2], cb, cr);
                transformer.kcj(out dest[destIndex + 3], source[sourceIndex + 3], cb, cr);
                destIndex += 4;
                sourceIndex += 6;
            } while (--x != 0);

            // A trailing partial block still holds 6 bytes. For width 7, the loop covers columns 0
            // to 3 and this step writes columns 4 to 6 from the block's first three samples.
            if ((width & 3) != 0)
            {
                int cb = source[sourceIndex + 4];
                int cr = source[sourceIndex + 5];
                int remainder = width & 3;
                if (remainder == 3)
                    transformer.kcj(out dest[destIndex + 2], source[sourceIndex + 2], cb, cr);
                if (remainder >= 2)
                    transformer.kcj(out dest[destIndex + 1], source[sourceIndex + 1], cb, cr);
                transformer.kcj(out dest[destIndex], source[sourceIndex], cb, cr);
                destIndex += remainder;
                sourceIndex += 6;
            }

            // The leftover step kept the row total at width, so destSkew alone reaches the next
            // row; the skew bytes use 6 per four columns, truncated, so a skew of 8 gives 12.
            destIndex += destSkew;
            sourceIndex += sourceSkew * 6 / 4;
        } while (--height != 0);
    }

    private static void TransformFourthPass(BlockTransformer transformer, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        // Each element has its own sample followed by its own pair, so every column takes 3 bytes
        // and the skew is tripled.
        sourceSkew *= 3;
        do
        {
            x = width;
            do
            {
                int cb = source[sourceIndex + 1];
                int cr = source[sourceIndex + 2];
                transformer.kcj(out dest[destIndex], source[sourceIndex], cb, cr);
                destIndex++;
                sourceIndex += 3;
            } while (--x != 0);

            destIndex += destSkew;
            sourceIndex += sourceSkew;
        } while (--height != 0);
    }

    private static void TransformFifthPass(BlockTransformer transformer, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        // Two rows share one source row of 4 bytes per column, so a skew of 6 columns gives 24
        // bytes.
        sourceSkew = sourceSkew * 4;
        // The first sample of each 4-byte block goes to the upper row and the second to the same
        // column of the row below, with the pair at offsets 2 and 3.
        int row1 = destIndex + width + destSkew;

        while (height >= 2)
        {
            x = width;
            do
            {
                int cb = source[sourceIndex + 2];
                int cr = source[sourceIndex + 3];
                transformer.kcj(out dest[destIndex], source[sourceIndex], cb, cr);
                transformer.kcj(out dest[row1], source[sourceIndex + 1], cb, cr);
                destIndex++;
                row1++;
                sourceIndex += 4;
            } while (--x != 0);

            // destIndex has moved by width. destSkew ends its row, and width + destSkew skips the
            // row row1 filled; for width 5 and destSkew 1 that adds 7, reaching 12 = 2 * 6.
            destIndex += destSkew * 2 + width;
            row1 += destSkew * 2 + width;
            sourceIndex += sourceSkew;
            height -= 2;
        }

        // An odd height leaves one last row, which reads the same 4-byte blocks and skips the
        // second sample of each block.
        if (height == 1)
        {
            x = width;
            do
            {
                int cb = source[sourceIndex + 2];
                int cr = source[sourceIndex + 3];
                transformer.kcj(out dest[destIndex], source[sourceIndex], cb, cr);
                destIndex++;
                sourceIndex += 4;
            } while (--x != 0);
        }
    }
}
