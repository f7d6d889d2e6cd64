internal partial class spr᷽
{
    /// <summary>
    /// Expands palette-indexed bytes into destination pixels, two pixels per source byte. Each byte
    /// selects a palette entry from converter.hsr, and the entry's first two ints are the two
    /// output pixels. After each row, destSkew moves the destination to the next row and sourceSkew
    /// to the next source row.
    /// </summary>
    private static void ᜐ(spr᷽ converter, int[] destination, int destIndex, int destSkew, int column, int row, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        int[][] palette = converter.hsr;
        // Source skew arrives counted in pixels and is halved to count bytes, since each byte
        // carries two pixels; an odd skew is rounded down.
        sourceSkew /= 2;
        while (height-- > 0)
        {
            int[] entry = null;
            int remaining = width;
            while (remaining >= 2)
            {
                entry = palette[source[sourceIndex]];
                sourceIndex++;
                int index = 0;
                while (index < 2)
                {
                    destination[destIndex] = entry[index];
                    destIndex++;
                    index++;
                }
                remaining -= 2;
            }
            // Odd width: one byte is still consumed for the last pixel, but only its entry[0] is
            // used. For example, width 5 reads three bytes and writes pixels 0,1 | 2,3 | 4.
            if (remaining != 0)
            {
                entry = palette[source[sourceIndex]];
                sourceIndex++;
                destination[destIndex] = entry[0];
                destIndex++;
            }
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Packs the first three bytes of each source pixel through the three-argument ᜀ into one
    /// destination int. Pixels are converter.hsg bytes apart, so any bytes after the third are
    /// skipped.
    /// </summary>
    private static void ᜏ(spr᷽ converter, int[] destination, int destIndex, int destSkew, int column, int row, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        int samplesPerPixel = converter.hsg;
        // Scaled by samplesPerPixel so the row-end skip counts bytes. For example, a skew of 2
        // pixels at 4 bytes per pixel skips 8 bytes.
        sourceSkew *= samplesPerPixel;
        while (height-- > 0)
        {
            int remaining = width;
            // The row is processed in runs of eight pixels, and the loop below finishes any
            // remaining 0 to 7 pixels one at a time. Both paths give the same output.
            while (remaining >= 8)
            {
                int index = 0;
                while (index < 8)
                {
                    destination[destIndex] = ᜀ((int)source[sourceIndex], (int)source[sourceIndex + 1], (int)source[sourceIndex + 2]);
                    destIndex++;
                    sourceIndex += samplesPerPixel;
                    index++;
                }
                remaining -= 8;
            }
            while (remaining > 0)
            {
                destination[destIndex] = ᜀ((int)source[sourceIndex], (int)source[sourceIndex + 1], (int)source[sourceIndex + 2]);
                destIndex++;
                sourceIndex += samplesPerPixel;
                remaining--;
            }
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Works like the three-sample version above, but passes four consecutive bytes per pixel to
    /// the four-argument ᜀ.
    /// </summary>
    private static void ᜎ(spr᷽ converter, int[] destination, int destIndex, int destSkew, int column, int row, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        int samplesPerPixel = converter.hsg;
        sourceSkew *= samplesPerPixel;
        while (height-- > 0)
        {
            int remaining = width;
            while (remaining >= 8)
            {
                int index = 0;
                while (index < 8)
                {
                    destination[destIndex] = ᜀ((int)source[sourceIndex], (int)source[sourceIndex + 1], (int)source[sourceIndex + 2], (int)source[sourceIndex + 3]);
                    destIndex++;
                    sourceIndex += samplesPerPixel;
                    index++;
                }
                remaining -= 8;
            }
            while (remaining > 0)
            {
                destination[destIndex] = ᜀ((int)source[sourceIndex], (int)source[sourceIndex + 1], (int)source[sourceIndex + 2], (int)source[sourceIndex + 3]);
                destIndex++;
                sourceIndex += samplesPerPixel;
                remaining--;
            }
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Reads four 8-bit samples per pixel, with the fourth taken as alpha, and premultiplies the
    /// first three by it before packing.
    /// </summary>
    private static void ᜍ(spr᷽ converter, int[] destination, int destIndex, int destSkew, int column, int row, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        int alpha;
        int red;
        int green;
        int blue;
        int samplesPerPixel = converter.hsg;
        sourceSkew *= samplesPerPixel;
        while (height-- > 0)
        {
            column = width;
            while (column-- > 0)
            {
                alpha = source[sourceIndex + 3];
                // (c*a + 127) / 255 rounds to nearest instead of truncating. For example, c=200
                // and a=128 gives 25727/255 = 100. With a=255, c is unchanged, and with a=0 the
                // result is 0.
                red = (source[sourceIndex] * alpha + 127) / 255;
                green = (source[sourceIndex + 1] * alpha + 127) / 255;
                blue = (source[sourceIndex + 2] * alpha + 127) / 255;
                destination[destIndex] = ᜀ(red, green, blue, alpha);
                destIndex++;
                sourceIndex += samplesPerPixel;
            }
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Same layout as the three-byte path, but the samples come from the short array built by
    /// sprK.ᜂ instead of from raw bytes.
    /// </summary>
    private static void ᜌ(spr᷽ converter, int[] destination, int destIndex, int destSkew, int column, int row, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        int samplesPerPixel = converter.hsg;
        sourceSkew *= samplesPerPixel;
        // sprK.ᜂ is given sourceIndex as its start, and indexing into the returned array begins at
        // 0. From here on, sampleIndex and the skew count array elements, not bytes.
        short[] samples = sprK.ᜂ(source, sourceIndex, source.Length);
        int sampleIndex = 0;
        while (height-- > 0)
        {
            column = width;
            while (column-- > 0)
            {
                destination[destIndex] = ᜀ(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2]);
                destIndex++;
                sampleIndex += samplesPerPixel;
            }
            destIndex += destSkew;
            sampleIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Four-sample counterpart of the short-sample path above, passing samples 0 to 3 of each pixel
    /// to the four-argument ᜀ.
    /// </summary>
    private static void ᜋ(spr᷽ converter, int[] destination, int destIndex, int destSkew, int column, int row, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        int samplesPerPixel = converter.hsg;
        short[] samples = sprK.ᜂ(source, sourceIndex, source.Length);
        int sampleIndex = 0;
        sourceSkew *= samplesPerPixel;
        while (height-- > 0)
        {
            column = width;
            while (column-- > 0)
            {
                destination[destIndex] = ᜀ(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2], samples[sampleIndex + 3]);
                destIndex++;
                sampleIndex += samplesPerPixel;
            }
            destIndex += destSkew;
            sampleIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Short-sample version of the premultiplying path. Each sample goes through the one-argument
    /// ᜀ, and the results are premultiplied by alpha with the same rounding /255 formula.
    /// </summary>
    private static void ᜊ(spr᷽ converter, int[] destination, int destIndex, int destSkew, int column, int row, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        int alpha;
        int red;
        int green;
        int blue;
        int samplesPerPixel = converter.hsg;
        sourceSkew *= samplesPerPixel;
        short[] samples = sprK.ᜂ(source, sourceIndex, source.Length);
        int sampleIndex = 0;
        while (height-- > 0)
        {
            column = width;
            while (column-- > 0)
            {
                alpha = ᜀ(samples[sampleIndex + 3]);
                red = (ᜀ(samples[sampleIndex]) * alpha + 127) / 255;
                green = (ᜀ(samples[sampleIndex + 1]) * alpha + 127) / 255;
                blue = (ᜀ(samples[sampleIndex + 2]) * alpha + 127) / 255;
                destination[destIndex] = ᜀ(red, green, blue, alpha);
                destIndex++;
                sampleIndex += samplesPerPixel;
            }
            destIndex += destSkew;
            sampleIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Turns four inverted 8-bit channels into three output channels. The fourth byte scales the
    /// other three, and each of the first three is inverted before scaling.
    /// </summary>
    private static void ᜉ(spr᷽ converter, int[] destination, int destIndex, int destSkew, int column, int row, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        short black;
        short red;
        short green;
        short blue;
        int samplesPerPixel = converter.hsg;
        sourceSkew *= samplesPerPixel;
        while (height-- > 0)
        {
            int remaining = width;
            while (remaining >= 8)
            {
                int index = 0;
                while (index < 8)
                {
                    // black = 255 - s3, then each channel = black*(255 - s)/255, truncated. For
                    // example, s3=128 and s0=0 give black=127 and red=127, while s0=255 gives
                    // red=0. The results fit in a short because neither factor exceeds 255.
                    black = (short)(255 - source[sourceIndex + 3]);
                    red = (short)(black * (255 - source[sourceIndex]) / 255);
                    green = (short)(black * (255 - source[sourceIndex + 1]) / 255);
                    blue = (short)(black * (255 - source[sourceIndex + 2]) / 255);
                    destination[destIndex] = ᜀ((int)red, (int)green, (int)blue);
                    destIndex++;
                    sourceIndex += samplesPerPixel;
                    index++;
                }
                remaining -= 8;
            }
            while (remaining > 0)
            {
                black = (short)(255 - source[sourceIndex + 3]);
                red = (short)(black * (255 - source[sourceIndex]) / 255);
                green = (short)(black * (255 - source[sourceIndex + 1]) / 255);
                blue = (short)(black * (255 - source[sourceIndex + 2]) / 255);
                destination[destIndex] = ᜀ((int)red, (int)green, (int)blue);
                destIndex++;
                sourceIndex += samplesPerPixel;
                remaining--;
            }
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Always steps three bytes per pixel and ignores converter.hsg. Each pixel is passed through
    /// converter.hsu twice: first to three floats, then to three ints packed by ᜀ.
    /// </summary>
    private static void ᜈ(spr᷽ converter, int[] destination, int destIndex, int destSkew, int column, int row, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        float x;
        float y;
        float z;
        int red;
        int green;
        int blue;
        // Row-end skew is converted from pixels to bytes using the fixed three-byte stride.
        sourceSkew *= 3;
        while (height-- > 0)
        {
            column = width;
            while (column-- > 0)
            {
                // The first byte is read unsigned (0 to 255), and the next two are reinterpreted
                // as signed (-128 to 127) before conversion.
                converter.hsu.ᜀ((int)source[sourceIndex], (int)(sbyte)source[sourceIndex + 1], (int)(sbyte)source[sourceIndex + 2], out x, out y, out z);
                converter.hsu.ᜀ(x, y, z, out red, out green, out blue);
                destination[destIndex] = ᜀ(red, green, blue);
                destIndex++;
                sourceIndex += 3;
            }
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Decodes 2x2 blocks of six bytes. The block holds four luma samples (top-left, top-right,
    /// bottom-left, bottom-right) followed by one shared cb and cr. Each pixel is written through
    /// converter.ᜀ, so two destination rows are filled per pass.
    /// </summary>
    private static void ᜇ(spr᷽ converter, int[] destination, int destIndex, int destSkew, int column, int row, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        int cb;
        int cr;
        // Skew in pixels becomes blocks (two pixels wide) times six bytes. For example, 4 becomes
        // 2 blocks, which is 12 bytes. Integer division runs first, so an odd skew loses one
        // pixel.
        sourceSkew = sourceSkew / 2 * 6;
        // The destination row stride is width + destSkew, so lowerIndex starts at the same column
        // one row below destIndex.
        int lowerIndex = destIndex + width + destSkew;
        while (height >= 2)
        {
            column = width;
            while (column >= 2)
            {
                cb = source[sourceIndex + 4];
                cr = source[sourceIndex + 5];
                converter.ᜀ(out destination[destIndex], (int)source[sourceIndex], cb, cr);
                converter.ᜀ(out destination[destIndex + 1], (int)source[sourceIndex + 1], cb, cr);
                converter.ᜀ(out destination[lowerIndex], (int)source[sourceIndex + 2], cb, cr);
                converter.ᜀ(out destination[lowerIndex + 1], (int)source[sourceIndex + 3], cb, cr);
                destIndex += 2;
                lowerIndex += 2;
                sourceIndex += 6;
                column -= 2;
            }
            // Odd width: the last block covers one column, so only its left samples (0 and 2) are
            // used, and the full six bytes are still consumed.
            if (column == 1)
            {
                cb = source[sourceIndex + 4];
                cr = source[sourceIndex + 5];
                converter.ᜀ(out destination[destIndex], (int)source[sourceIndex], cb, cr);
                converter.ᜀ(out destination[lowerIndex], (int)source[sourceIndex + 2], cb, cr);
                destIndex++;
                lowerIndex++;
                sourceIndex += 6;
            }
            // destIndex has already moved by width along its row. Adding width + 2*destSkew skips
            // the lower row as well, for a total step of two row strides. lowerIndex gets the same
            // step.
            destIndex += destSkew * 2 + width;
            lowerIndex += destSkew * 2 + width;
            sourceIndex += sourceSkew;
            height -= 2;
        }
        // Odd height: the final row uses only the top samples (0 and 1) of each block, and the
        // bottom luma values are read past.
        if (height == 1)
        {
            column = width;
            while (column >= 2)
            {
                cb = source[sourceIndex + 4];
                cr = source[sourceIndex + 5];
                converter.ᜀ(out destination[destIndex], (int)source[sourceIndex], cb, cr);
                converter.ᜀ(out destination[destIndex + 1], (int)source[sourceIndex + 1], cb, cr);
                destIndex += 2;
                sourceIndex += 6;
                column -= 2;
            }
            if (column == 1)
            {
                cb = source[sourceIndex + 4];
                cr = source[sourceIndex + 5];
                converter.ᜀ(out destination[destIndex], (int)source[sourceIndex], cb, cr);
            }
        }
    }

    /// <summary>
    /// Decodes horizontal pairs stored as four bytes: two luma samples followed by a shared cb and
    /// cr. Pixels are converted through converter.ᜀ, one destination row per source row.
    /// </summary>
    private static void ᜆ(spr᷽ converter, int[] destination, int destIndex, int destSkew, int column, int row, int width, int height, byte[] source, int sourceIndex, int sourceSkew)
    {
        int cb;
        int cr;
        // Skew in pixels becomes bytes at two bytes per pixel (four bytes per pair).
        sourceSkew = sourceSkew * 4 / 2;
        // The body runs before height is checked, so height must be at least 1.
        do
        {
            column = width >> 1;
            while (column-- > 0)
            {
                cb = source[sourceIndex + 2];
                cr = source[sourceIndex + 3];
                converter.ᜀ(out destination[destIndex], (int)source[sourceIndex], cb, cr);
                converter.ᜀ(out destination[destIndex + 1], (int)source[sourceIndex + 1], cb, cr);
                destIndex += 2;
                sourceIndex += 4;
            }
            // Odd width: the last pair supplies only its first luma sample, and all four bytes are
            // consumed so the next row stays aligned.
            if ((width & 1) != 0)
            {
                cb = source[sourceIndex + 2];
                cr = source[sourceIndex + 3];
                converter.ᜀ(out destination[destIndex], (int)source[sourceIndex], cb, cr);
                destIndex++;
                sourceIndex += 4;
            }
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        }
        while (--height != 0);
    }
}
