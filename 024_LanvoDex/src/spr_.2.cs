internal partial class sprḁ
{
    /// <summary>
    /// Writes pixels for an image split into 4x4 blocks. Each block is 18 source bytes: the 16
    /// samples in row order, then u at byte 16 and v at byte 17. Every pixel of the block goes to
    /// converter.ᜀ with the same u and v.
    /// </summary>
    private static void DecodeLumaBlocks(sprḁ converter, int[] pixels, int destOffset, int destSkip, int count, int reserved, int width, int height, byte[] source, int sourceOffset, int sourceSkip)
    {
        // row1, row2 and row3 point at the second, third and fourth rows of the current band. Each
        // lies one pitch of width + destSkip below the previous one.
        int row1 = destOffset + width + destSkip;
        int row2 = row1 + width + destSkip;
        int row3 = row2 + width + destSkip;
        // After a band the cursors have already moved width entries, so this completes a four-row
        // step. For width 8 and destSkip 2 the pitch is 10 and the band is 40, and 8 + 32 = 40.
        int rowAdvance = 3 * width + 4 * destSkip;
        // Scales a skip given in columns to source bytes, at 18 bytes per four columns, so a skip
        // of 8 becomes 36. Integer division drops any fraction, so a skip of 2 becomes 9.
        sourceSkip = sourceSkip * 18 / 4;
        // When both sizes are multiples of four, every block is whole and the unrolled path needs
        // no per-row checks.
        if ((height & 3) == 0 && (width & 3) == 0)
        {
            while (height >= 4)
            {
                count = width >> 2;
                do
                {
                    int u = source[sourceOffset + 16];
                    int v = source[sourceOffset + 17];
                    converter.ᜀ(out pixels[destOffset + 0], source[sourceOffset + 0], u, v);
                    converter.ᜀ(out pixels[destOffset + 1], source[sourceOffset + 1], u, v);
                    converter.ᜀ(out pixels[destOffset + 2], source[sourceOffset + 2], u, v);
                    converter.ᜀ(out pixels[destOffset + 3], source[sourceOffset + 3], u, v);
                    converter.ᜀ(out pixels[row1 + 0], source[sourceOffset + 4], u, v);
                    converter.ᜀ(out pixels[row1 + 1], source[sourceOffset + 5], u, v);
                    converter.ᜀ(out pixels[row1 + 2], source[sourceOffset + 6], u, v);
                    converter.ᜀ(out pixels[row1 + 3], source[sourceOffset + 7], u, v);
                    converter.ᜀ(out pixels[row2 + 0], source[sourceOffset + 8], u, v);
                    converter.ᜀ(out pixels[row2 + 1], source[sourceOffset + 9], u, v);
                    converter.ᜀ(out pixels[row2 + 2], source[sourceOffset + 10], u, v);
                    converter.ᜀ(out pixels[row2 + 3], source[sourceOffset + 11], u, v);
                    converter.ᜀ(out pixels[row3 + 0], source[sourceOffset + 12], u, v);
                    converter.ᜀ(out pixels[row3 + 1], source[sourceOffset + 13], u, v);
                    converter.ᜀ(out pixels[row3 + 2], source[sourceOffset + 14], u, v);
                    converter.ᜀ(out pixels[row3 + 3], source[sourceOffset + 15], u, v);
                    destOffset += 4;
                    row1 += 4;
                    row2 += 4;
                    row3 += 4;
                    sourceOffset += 18;
                }
                while (--count != 0);
                destOffset += rowAdvance;
                row1 += rowAdvance;
                row2 += rowAdvance;
                row3 += rowAdvance;
                sourceOffset += sourceSkip;
                height -= 4;
            }
            return;
        }
        // This general path lets the rightmost block be narrower than four columns and the last
        // band have fewer than four rows.
        while (height > 0)
        {
            count = width;
            while (count > 0)
            {
                int u = source[sourceOffset + 16];
                int v = source[sourceOffset + 17];
                // For width 6 each band has a block of 4 columns and then a block of 2.
                int columns = count < 4 ? count : 4;
                for (int column = columns - 1; column >= 0; column--)
                {
                    // Rows that fall below the image are skipped. With one row left, only the
                    // destOffset row is written.
                    if (height > 3)
                    {
                        converter.ᜀ(out pixels[row3 + column], source[sourceOffset + 12 + column], u, v);
                    }
                    if (height > 2)
                    {
                        converter.ᜀ(out pixels[row2 + column], source[sourceOffset + 8 + column], u, v);
                    }
                    if (height > 1)
                    {
                        converter.ᜀ(out pixels[row1 + column], source[sourceOffset + 4 + column], u, v);
                    }
                    converter.ᜀ(out pixels[destOffset + column], source[sourceOffset + column], u, v);
                }
                destOffset += columns;
                row1 += columns;
                row2 += columns;
                row3 += columns;
                count -= columns;
                // A partial block still takes a whole 18-byte step, so the source keeps full-size
                // blocks at the edges.
                sourceOffset += 18;
            }
            // Four or fewer rows left means this band was the last.
            if (height <= 4)
            {
                return;
            }
            height -= 4;
            destOffset += rowAdvance;
            row1 += rowAdvance;
            row2 += rowAdvance;
            row3 += rowAdvance;
            sourceOffset += sourceSkip;
        }
    }
    /// <summary>
    /// Works like DecodeLumaBlocks but with 4x2 blocks of 10 bytes: 8 samples in row order, then u
    /// at byte 8 and v at byte 9. It keeps two row cursors.
    /// </summary>
    private static void DecodeChromaBlocks(sprḁ converter, int[] pixels, int destOffset, int destSkip, int count, int reserved, int width, int height, byte[] source, int sourceOffset, int sourceSkip)
    {
        int nextRow = destOffset + width + destSkip;
        // Width of the two-pitch band step has already been covered. For width 8 and destSkip 2
        // this adds 12, which makes 20.
        int rowAdvance = 2 * destSkip + width;
        // At 10 bytes per four columns, a skip of 8 becomes 20 bytes.
        sourceSkip = sourceSkip * 10 / 4;
        // Although bands are two rows high, height must be a multiple of four here, so a height of
        // 6 takes the general path.
        if ((height & 3) == 0 && (width & 3) == 0)
        {
            while (height >= 2)
            {
                count = width >> 2;
                do
                {
                    int u = source[sourceOffset + 8];
                    int v = source[sourceOffset + 9];
                    converter.ᜀ(out pixels[destOffset + 0], source[sourceOffset + 0], u, v);
                    converter.ᜀ(out pixels[destOffset + 1], source[sourceOffset + 1], u, v);
                    converter.ᜀ(out pixels[destOffset + 2], source[sourceOffset + 2], u, v);
                    converter.ᜀ(out pixels[destOffset + 3], source[sourceOffset + 3], u, v);
                    converter.ᜀ(out pixels[nextRow + 0], source[sourceOffset + 4], u, v);
                    converter.ᜀ(out pixels[nextRow + 1], source[sourceOffset + 5], u, v);
                    converter.ᜀ(out pixels[nextRow + 2], source[sourceOffset + 6], u, v);
                    converter.ᜀ(out pixels[nextRow + 3], source[sourceOffset + 7], u, v);
                    destOffset += 4;
                    nextRow += 4;
                    sourceOffset += 10;
                }
                while (--count != 0);
                destOffset += rowAdvance;
                nextRow += rowAdvance;
                sourceOffset += sourceSkip;
                height -= 2;
            }
            return;
        }
        while (height > 0)
        {
            count = width;
            while (count > 0)
            {
                int u = source[sourceOffset + 8];
                int v = source[sourceOffset + 9];
                int columns = count < 4 ? count : 4;
                for (int column = columns - 1; column >= 0; column--)
                {
                    // Only when a single row is left is the lower line of the block dropped.
                    if (height != 1)
                    {
                        converter.ᜀ(out pixels[nextRow + column], source[sourceOffset + 4 + column], u, v);
                    }
                    converter.ᜀ(out pixels[destOffset + column], source[sourceOffset + column], u, v);
                }
                destOffset += columns;
                nextRow += columns;
                count -= columns;
                sourceOffset += 10;
            }
            if (height <= 2)
            {
                return;
            }
            height -= 2;
            destOffset += rowAdvance;
            nextRow += rowAdvance;
            sourceOffset += sourceSkip;
        }
    }
    /// <summary>
    /// Converts one row at a time from 6-byte groups: four samples, then u at byte 4 and v at byte
    /// 5. The body runs before height is tested, so each call converts at least one row.
    /// </summary>
    private static void DecodeQuadBlocks(sprḁ converter, int[] pixels, int destOffset, int destSkip, int count, int reserved, int width, int height, byte[] source, int sourceOffset, int sourceSkip)
    {
        do
        {
            count = width >> 2;
            do
            {
                int u = source[sourceOffset + 4];
                int v = source[sourceOffset + 5];
                converter.ᜀ(out pixels[destOffset], source[sourceOffset], u, v);
                converter.ᜀ(out pixels[destOffset + 1], source[sourceOffset + 1], u, v);
                converter.ᜀ(out pixels[destOffset + 2], source[sourceOffset + 2], u, v);
                converter.ᜀ(out pixels[destOffset + 3], source[sourceOffset + 3], u, v);
                destOffset += 4;
                sourceOffset += 6;
            }
            while (--count != 0);
            if ((width & 3) != 0)
            {
                int u = source[sourceOffset + 4];
                int v = source[sourceOffset + 5];
                // For width 7 the remainder is 3. One full group is converted, then columns 2, 1
                // and 0 of a second group, and the source moves 12 bytes in total.
                int remainder = width & 3;
                if (remainder == 3)
                {
                    converter.ᜀ(out pixels[destOffset + 2], source[sourceOffset + 2], u, v);
                }
                if (remainder >= 2)
                {
                    converter.ᜀ(out pixels[destOffset + 1], source[sourceOffset + 1], u, v);
                }
                converter.ᜀ(out pixels[destOffset], source[sourceOffset], u, v);
                destOffset += remainder;
                sourceOffset += 6;
            }
            // Each 6-byte block covers 4 pixels, so sourceSkip is scaled to bytes as in the other variants.
            destOffset += destSkip;
            sourceOffset += sourceSkip * 6 / 4;
        }
        while (--height != 0);
    }
    /// <summary>
    /// Converts one row at a time from 3-byte groups, so every pixel has its own sample, u and v.
    /// </summary>
    private static void DecodeRowPairs(sprḁ converter, int[] pixels, int destOffset, int destSkip, int count, int reserved, int width, int height, byte[] source, int sourceOffset, int sourceSkip)
    {
        // A skipped column is one 3-byte group, so a skip of 4 becomes 12 bytes.
        sourceSkip *= 3;
        do
        {
            count = width;
            do
            {
                int u = source[sourceOffset + 1];
                int v = source[sourceOffset + 2];
                converter.ᜀ(out pixels[destOffset], source[sourceOffset], u, v);
                destOffset++;
                sourceOffset += 3;
            }
            while (--count != 0);
            // Rows in pixels are width + destSkip apart.
            destOffset += destSkip;
            sourceOffset += sourceSkip;
        }
        while (--height != 0);
    }
    /// <summary>
    /// Converts pairs of rows from 4-byte groups. Byte 0 goes to the upper row and byte 1 to the
    /// pixel directly below it, and both share u at byte 2 and v at byte 3.
    /// </summary>
    private static void DecodeColumnStrip(sprḁ converter, int[] pixels, int destOffset, int destSkip, int count, int reserved, int width, int height, byte[] source, int sourceOffset, int sourceSkip)
    {
        // Each skipped column is one 4-byte group. For example, a skip of 5 becomes 20 bytes.
        sourceSkip = sourceSkip * 4;
        int nextRow = destOffset + width + destSkip;
        while (height >= 2)
        {
            count = width;
            do
            {
                int u = source[sourceOffset + 2];
                int v = source[sourceOffset + 3];
                converter.ᜀ(out pixels[destOffset], source[sourceOffset], u, v);
                converter.ᜀ(out pixels[nextRow], source[sourceOffset + 1], u, v);
                destOffset++;
                nextRow++;
                sourceOffset += 4;
            }
            while (--count != 0);
            // Each cursor has already moved width entries, so this moves it down two pitches, past
            // the row that nextRow just filled.
            destOffset += destSkip * 2 + width;
            nextRow += destSkip * 2 + width;
            sourceOffset += sourceSkip;
            height -= 2;
        }
        // With an odd height the last row has no partner. Each group still takes 4 bytes, but only
        // its byte 0 is written.
        if (height == 1)
        {
            count = width;
            do
            {
                int u = source[sourceOffset + 2];
                int v = source[sourceOffset + 3];
                converter.ᜀ(out pixels[destOffset], source[sourceOffset], u, v);
                destOffset++;
                sourceOffset += 4;
            }
            while (--count != 0);
        }
    }
}
