internal partial class spr᷿
{
    /// <summary>
    /// Expands one source byte into two output pixels by looking it up in decoder.hqk, whose
    /// entries must each hold at least two values. Rows are walked height times; after each row
    /// pixelIndex moves on by pixelSkip and dataIndex by the data skip.
    /// </summary>
    private static void ᜐ(spr᷿ decoder, int[] pixels, int pixelIndex, int pixelSkip, int columns, int extra, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int[][] pairTable = decoder.hqk;
        // The data skip arrives counted in pixels, and one byte covers two pixels, so it is halved
        // into bytes: a skip of 6 pixels becomes 3 bytes.
        dataSkip /= 2;
        while (height-- > 0)
        {
            int remaining = width;
            while (remaining >= 2)
            {
                int[] pair = pairTable[(int)data[dataIndex]];
                dataIndex++;
                int index = 0;
                while (index < 2)
                {
                    pixels[pixelIndex] = pair[index];
                    pixelIndex++;
                    index++;
                }
                remaining -= 2;
            }
            // An even width uses up every pair exactly; an odd width leaves one pixel that still
            // consumes a whole byte.
            if (remaining == 0)
            {
                pixelIndex += pixelSkip;
                dataIndex += dataSkip;
            }
            else
            {
                // Only the first value of the last pair is written, so the pixel row never runs
                // past width.
                int[] pair = pairTable[(int)data[dataIndex]];
                dataIndex++;
                pixels[pixelIndex] = pair[0];
                pixelIndex++;
                pixelIndex += pixelSkip;
                dataIndex += dataSkip;
            }
        }
    }

    /// <summary>
    /// Builds one pixel from three bytes per source pixel, passing them to ᜀ in order. Pixels are
    /// handled in unrolled groups of eight, then a tail.
    /// </summary>
    private static void ᜏ(spr᷿ decoder, int[] pixels, int pixelIndex, int pixelSkip, int columns, int extra, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int bytesPerPixel = decoder.hpz;
        // decoder.hpz is the byte stride between source pixels and may exceed three, so extra
        // bytes per pixel are stepped over. Scaling the skip by it turns a pixel count into bytes.
        dataSkip *= bytesPerPixel;
        while (height-- > 0)
        {
            int remaining;
            for (remaining = width; remaining > 7; remaining -= 8)
            {
                int column;
                for (column = 0; column < 8; column++)
                {
                    pixels[pixelIndex] = ᜀ((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2]);
                    pixelIndex++;
                    dataIndex += bytesPerPixel;
                }
            }
            // The tail loop stops when left reaches zero, so it writes exactly the leftover count.
            // For width 13, one group of eight runs and then this loop writes five pixels.
            if (remaining > 0)
            {
                int left = remaining;
                int column = 0;
                while (column < 8)
                {
                    pixels[pixelIndex] = ᜀ((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2]);
                    pixelIndex++;
                    dataIndex += bytesPerPixel;
                    column++;
                    if (--left == 0)
                    {
                        break;
                    }
                }
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    /// <summary>
    /// Same walk as the three-byte variant above, but four consecutive bytes per source pixel are
    /// passed to ᜀ, so the hpz stride must leave room for a fourth byte.
    /// </summary>
    private static void ᜎ(spr᷿ decoder, int[] pixels, int pixelIndex, int pixelSkip, int columns, int extra, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int bytesPerPixel = decoder.hpz;
        dataSkip *= bytesPerPixel;
        while (height-- > 0)
        {
            int remaining;
            for (remaining = width; remaining > 7; remaining -= 8)
            {
                int column;
                for (column = 0; column < 8; column++)
                {
                    pixels[pixelIndex] = ᜀ((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2], (int)data[dataIndex + 3]);
                    pixelIndex++;
                    dataIndex += bytesPerPixel;
                }
            }
            if (remaining > 0)
            {
                int left = remaining;
                int column = 0;
                while (column < 8)
                {
                    pixels[pixelIndex] = ᜀ((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2], (int)data[dataIndex + 3]);
                    pixelIndex++;
                    dataIndex += bytesPerPixel;
                    column++;
                    if (--left == 0)
                    {
                        break;
                    }
                }
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    /// <summary>
    /// Premultiplies the first three bytes of each pixel by the fourth byte before passing all four
    /// to ᜀ. There is no unrolling; each row is a plain count of width pixels.
    /// </summary>
    private static void ᜍ(spr᷿ decoder, int[] pixels, int pixelIndex, int pixelSkip, int columns, int extra, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int bytesPerPixel = decoder.hpz;
        dataSkip *= bytesPerPixel;
        while (height-- > 0)
        {
            int column = width;
            while (column-- > 0)
            {
                int alpha = data[dataIndex + 3];
                // Adding 127 before dividing by 255 rounds to the nearest value instead of
                // truncating: 200 with alpha 128 gives (25600 + 127) / 255 = 100. Alpha 0 gives 0
                // and alpha 255 keeps the byte unchanged.
                int red = (data[dataIndex] * alpha + 127) / 255;
                int green = (data[dataIndex + 1] * alpha + 127) / 255;
                int blue = (data[dataIndex + 2] * alpha + 127) / 255;
                pixels[pixelIndex] = ᜀ(red, green, blue, alpha);
                pixelIndex++;
                dataIndex += bytesPerPixel;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    /// <summary>
    /// Reads three values per pixel from a short array made from data by sprÅ.ᜂ. The pixel stride
    /// and row skip are counted in array elements rather than bytes.
    /// </summary>
    private static void ᜌ(spr᷿ decoder, int[] pixels, int pixelIndex, int pixelSkip, int columns, int extra, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int samplesPerPixel = decoder.hpz;
        dataSkip *= samplesPerPixel;
        short[] samples = sprÅ.ᜂ(data, dataIndex, data.Length);
        // The array is built starting at dataIndex, so indexing into it restarts at zero instead
        // of continuing from dataIndex.
        int sampleIndex = 0;
        while (height-- > 0)
        {
            int column = width;
            while (column-- > 0)
            {
                pixels[pixelIndex] = ᜀ(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2]);
                pixelIndex++;
                sampleIndex += samplesPerPixel;
            }
            pixelIndex += pixelSkip;
            sampleIndex += dataSkip;
        }
    }

    private static void ᜋ(spr᷿ decoder, int[] pixels, int pixelIndex, int pixelSkip, int columns, int extra, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int samplesPerPixel = decoder.hpz;
        short[] samples = sprÅ.ᜂ(data, dataIndex, data.Length);
        int sampleIndex = 0;
        dataSkip *= samplesPerPixel;
        while (height-- > 0)
        {
            int column = width;
            while (column-- > 0)
            {
                pixels[pixelIndex] = ᜀ(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2], samples[sampleIndex + 3]);
                pixelIndex++;
                sampleIndex += samplesPerPixel;
            }
            pixelIndex += pixelSkip;
            sampleIndex += dataSkip;
        }
    }

    /// <summary>
    /// Premultiplying version of the short-sample path: each of the four samples first goes through
    /// ᜀ, then the first three are scaled by the fourth.
    /// </summary>
    private static void ᜊ(spr᷿ decoder, int[] pixels, int pixelIndex, int pixelSkip, int columns, int extra, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int samplesPerPixel = decoder.hpz;
        short[] samples = sprÅ.ᜂ(data, dataIndex, data.Length);
        int sampleIndex = 0;
        dataSkip *= samplesPerPixel;
        while (height-- > 0)
        {
            int column = width;
            while (column-- > 0)
            {
                // Alpha is taken from the converted fourth sample, so the rounding formula below
                // works on ᜀ's results, not on the raw shorts.
                int alpha = ᜀ(samples[sampleIndex + 3]);
                int red = (ᜀ(samples[sampleIndex]) * alpha + 127) / 255;
                int green = (ᜀ(samples[sampleIndex + 1]) * alpha + 127) / 255;
                int blue = (ᜀ(samples[sampleIndex + 2]) * alpha + 127) / 255;
                pixels[pixelIndex] = ᜀ(red, green, blue, alpha);
                pixelIndex++;
                sampleIndex += samplesPerPixel;
            }
            pixelIndex += pixelSkip;
            sampleIndex += dataSkip;
        }
    }

    /// <summary>
    /// Builds a three-channel pixel from four bytes per source pixel. The inverted fourth byte
    /// scales the inverted first three.
    /// </summary>
    private static void ᜉ(spr᷿ decoder, int[] pixels, int pixelIndex, int pixelSkip, int columns, int extra, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int bytesPerPixel = decoder.hpz;
        dataSkip *= bytesPerPixel;
        while (height-- > 0)
        {
            int remaining;
            for (remaining = width; remaining > 7; remaining -= 8)
            {
                int column;
                for (column = 0; column < 8; column++)
                {
                    // With bytes (0, 128, 255, 0), white is 255, and the results are red 255,
                    // green 127 and blue 0. A fourth byte of 255 makes all three zero. The
                    // division truncates instead of rounding like the premultiplying paths.
                    short white = (short)(255 - data[dataIndex + 3]);
                    short red = (short)(white * (255 - data[dataIndex]) / 255);
                    short green = (short)(white * (255 - data[dataIndex + 1]) / 255);
                    short blue = (short)(white * (255 - data[dataIndex + 2]) / 255);
                    pixels[pixelIndex] = ᜀ((int)red, (int)green, (int)blue);
                    pixelIndex++;
                    dataIndex += bytesPerPixel;
                }
            }
            if (remaining > 0)
            {
                int left = remaining;
                int column = 0;
                while (column < 8)
                {
                    short white = (short)(255 - data[dataIndex + 3]);
                    short red = (short)(white * (255 - data[dataIndex]) / 255);
                    short green = (short)(white * (255 - data[dataIndex + 1]) / 255);
                    short blue = (short)(white * (255 - data[dataIndex + 2]) / 255);
                    pixels[pixelIndex] = ᜀ((int)red, (int)green, (int)blue);
                    pixelIndex++;
                    dataIndex += bytesPerPixel;
                    column++;
                    if (--left == 0)
                    {
                        break;
                    }
                }
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    /// <summary>
    /// Reads three bytes per pixel and converts them in two steps through decoder.hqn. The first
    /// call yields three floats, and the second turns those floats into the three ints handed to ᜀ.
    /// </summary>
    private static void ᜈ(spr᷿ decoder, int[] pixels, int pixelIndex, int pixelSkip, int columns, int extra, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        // The stride is fixed at three bytes here rather than taken from hpz.
        dataSkip *= 3;
        while (height-- > 0)
        {
            int column = width;
            while (column-- > 0)
            {
                float x;
                float y;
                float z;
                // The first byte is read as unsigned and the other two as signed, so a stored 200
                // arrives as -56.
                decoder.hqn.ᜀ((int)data[dataIndex], (int)((sbyte)data[dataIndex + 1]), (int)((sbyte)data[dataIndex + 2]), out x, out y, out z);
                int red;
                int green;
                int blue;
                decoder.hqn.ᜀ(x, y, z, out red, out green, out blue);
                pixels[pixelIndex] = ᜀ(red, green, blue);
                pixelIndex++;
                dataIndex += 3;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    /// <summary>
    /// Decodes blocks of 2×2 pixels, each stored in six bytes. Bytes 0 to 3 feed the top-left,
    /// top-right, bottom-left and bottom-right pixels, and bytes 4 and 5 are shared by all four.
    /// </summary>
    private static void ᜇ(spr᷿ decoder, int[] pixels, int pixelIndex, int pixelSkip, int columns, int extra, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        // The skip is in pixels, and every two pixels take one six-byte block, so a skip of 4
        // becomes 12 bytes.
        dataSkip = dataSkip / 2 * 6;
        // lowerIndex starts at the same column one output row down: pixelIndex plus the row width
        // plus the row's skip.
        int lowerIndex = pixelIndex + width + pixelSkip;
        while (height >= 2)
        {
            int column = width;
            while (column >= 2)
            {
                int cb = data[dataIndex + 4];
                int cr = data[dataIndex + 5];
                decoder.ᜀ(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                decoder.ᜀ(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], cb, cr);
                decoder.ᜀ(out pixels[lowerIndex], (int)data[dataIndex + 2], cb, cr);
                decoder.ᜀ(out pixels[lowerIndex + 1], (int)data[dataIndex + 3], cb, cr);
                pixelIndex += 2;
                lowerIndex += 2;
                dataIndex += 6;
                column -= 2;
            }
            // With an odd width, the last block still takes six bytes but only its left column,
            // from bytes 0 and 2, is written.
            if (column == 1)
            {
                int cb = data[dataIndex + 4];
                int cr = data[dataIndex + 5];
                decoder.ᜀ(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                decoder.ᜀ(out pixels[lowerIndex], (int)data[dataIndex + 2], cb, cr);
                pixelIndex++;
                lowerIndex++;
                dataIndex += 6;
            }
            // Each pointer has moved across its row by width, so adding width plus two skips lands
            // each one at the start of its row two lines further down.
            pixelIndex += pixelSkip * 2 + width;
            lowerIndex += pixelSkip * 2 + width;
            dataIndex += dataSkip;
            height -= 2;
        }
        // An odd height leaves one row, filled from the top pair of each block, bytes 0 and 1; the
        // bottom values are skipped.
        if (height == 1)
        {
            int column = width;
            while (column >= 2)
            {
                int cb = data[dataIndex + 4];
                int cr = data[dataIndex + 5];
                decoder.ᜀ(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                decoder.ᜀ(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], cb, cr);
                pixelIndex += 2;
                lowerIndex += 2;
                dataIndex += 6;
                column -= 2;
            }
            if (column == 1)
            {
                int cb = data[dataIndex + 4];
                int cr = data[dataIndex + 5];
                decoder.ᜀ(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
            }
        }
    }

    /// <summary>
    /// Decodes two horizontally adjacent pixels from each four-byte group. Bytes 0 and 1 give one
    /// value per pixel, and bytes 2 and 3 are shared by both pixels.
    /// </summary>
    private static void ᜆ(spr᷿ decoder, int[] pixels, int pixelIndex, int pixelSkip, int columns, int extra, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        // Two pixels take four bytes, so the pixel skip is doubled into bytes: a skip of 3 pixels
        // becomes 6 bytes.
        dataSkip = dataSkip * 4 / 2;
        while (height > 0)
        {
            int pairs = width >> 1;
            while (pairs > 0)
            {
                int cb = data[dataIndex + 2];
                int cr = data[dataIndex + 3];
                decoder.ᜀ(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                decoder.ᜀ(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], cb, cr);
                pixelIndex += 2;
                dataIndex += 4;
                pairs--;
            }
            // An odd width ends with a group that writes one pixel but still consumes all four
            // bytes, keeping dataIndex aligned for the next row.
            if ((width & 1) != 0)
            {
                int cb = data[dataIndex + 2];
                int cr = data[dataIndex + 3];
                decoder.ᜀ(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                pixelIndex++;
                dataIndex += 4;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
            height--;
        }
    }
}
