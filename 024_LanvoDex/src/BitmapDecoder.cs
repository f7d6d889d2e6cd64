internal partial class BitmapDecoder {

    /// <summary>
    /// Copies a block of `height` rows by `width` pixels from `data` into `raster`, writing one int
    /// per pixel. Each source pixel is `decoder.scaleFactor` bytes apart, and its first three bytes
    /// are passed to `kwp`. After each row, `rasterSkew` ints are skipped in the raster and
    /// `dataSkew` pixels' worth of bytes are skipped in the source.
    /// </summary>
    private static void ReadRgb24Row(BitmapDecoder decoder, int[] raster, int rasterOffset, int rasterSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int dataSkew) {
        int samplesPerPixel = decoder.scaleFactor;
        // Turns the skew from pixels into bytes. For example, with a `scaleFactor` of 4 and a
        // `dataSkew` of 2, 8 bytes are skipped after each row.
        dataSkew *= samplesPerPixel;
        while (height-- > 0) {
            int remaining = width;
            // The inner loop is unrolled in groups of eight, and the tail loop below handles the
            // rest. A width of 10 runs one group of eight, then two single pixels.
            while (remaining >= 8) {
                for (int i = 0; i < 8; i++) {
                    raster[rasterOffset] = kwp((int)data[dataOffset], (int)data[dataOffset + 1], (int)data[dataOffset + 2]);
                    rasterOffset++;
                    dataOffset += samplesPerPixel;
                }
                remaining -= 8;
            }
            for (; remaining > 0; remaining--) {
                raster[rasterOffset] = kwp((int)data[dataOffset], (int)data[dataOffset + 1], (int)data[dataOffset + 2]);
                rasterOffset++;
                dataOffset += samplesPerPixel;
            }
            // The raster stride is therefore `width + rasterSkew` ints.
            rasterOffset += rasterSkew;
            dataOffset += dataSkew;
        }
    }

    /// <summary>
    /// Same row walk as `ReadRgb24Row`, but passes four bytes per pixel to `kwp`. With a
    /// `scaleFactor` of 4 the pixels are packed; a larger factor skips trailing bytes.
    /// </summary>
    private static void ReadRgba32Row(BitmapDecoder decoder, int[] raster, int rasterOffset, int rasterSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int dataSkew) {
        int samplesPerPixel = decoder.scaleFactor;
        dataSkew *= samplesPerPixel;
        while (height-- > 0) {
            int remaining = width;
            while (remaining >= 8) {
                for (int i = 0; i < 8; i++) {
                    raster[rasterOffset] = kwp((int)data[dataOffset], (int)data[dataOffset + 1], (int)data[dataOffset + 2], (int)data[dataOffset + 3]);
                    rasterOffset++;
                    dataOffset += samplesPerPixel;
                }
                remaining -= 8;
            }
            for (; remaining > 0; remaining--) {
                raster[rasterOffset] = kwp((int)data[dataOffset], (int)data[dataOffset + 1], (int)data[dataOffset + 2], (int)data[dataOffset + 3]);
                rasterOffset++;
                dataOffset += samplesPerPixel;
            }
            rasterOffset += rasterSkew;
            dataOffset += dataSkew;
        }
    }

    /// <summary>
    /// Scales the first three bytes of each pixel by its fourth byte before calling `kwp`.
    /// </summary>
    private static void ReadPremultipliedRow(BitmapDecoder decoder, int[] raster, int rasterOffset, int rasterSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int dataSkew) {
        int samplesPerPixel = decoder.scaleFactor;
        dataSkew *= samplesPerPixel;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                int alpha = data[dataOffset + 3];
                // Adding 127 before dividing by 255 rounds to the nearest value instead of
                // truncating. For example, 200 * 128 = 25600, plus 127 is 25727, and 25727 / 255
                // gives 100. An alpha of 255 leaves the channel unchanged, and an alpha of 0 gives
                // 0.
                int red = (data[dataOffset] * alpha + 127) / 255;
                int green = (data[dataOffset + 1] * alpha + 127) / 255;
                int blue = (data[dataOffset + 2] * alpha + 127) / 255;
                raster[rasterOffset] = kwp(red, green, blue, alpha);
                rasterOffset++;
                dataOffset += samplesPerPixel;
            }
            rasterOffset += rasterSkew;
            dataOffset += dataSkew;
        }
    }

    /// <summary>
    /// Reads `short` samples instead of bytes. `hzz` builds the sample array from `data` starting
    /// at `dataOffset`, so `sampleIndex` counts from 0 within that array, and `scaleFactor` and the
    /// skew are measured in samples.
    /// </summary>
    private static void ReadRgbFromSamplesRow(BitmapDecoder decoder, int[] raster, int rasterOffset, int rasterSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int dataSkew) {
        int samplesPerPixel = decoder.scaleFactor;
        dataSkew *= samplesPerPixel;
        short[] samples = ByteToShortConverter.hzz(data, dataOffset, data.Length);
        int sampleIndex = 0;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                raster[rasterOffset] = kwp(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2]);
                rasterOffset++;
                sampleIndex += samplesPerPixel;
            }
            rasterOffset += rasterSkew;
            // The skew was already multiplied by `samplesPerPixel`, so it is a sample count here.
            sampleIndex += dataSkew;
        }
    }

    /// <summary>
    /// Four-sample version of `ReadRgbFromSamplesRow`. Multiplying the skew after the conversion
    /// does not change the result, because `hzz` does not read it.
    /// </summary>
    private static void ReadRgba32FromSamplesRow(BitmapDecoder decoder, int[] raster, int rasterOffset, int rasterSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int dataSkew) {
        int samplesPerPixel = decoder.scaleFactor;
        short[] samples = ByteToShortConverter.hzz(data, dataOffset, data.Length);
        int sampleIndex = 0;
        dataSkew *= samplesPerPixel;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                raster[rasterOffset] = kwp(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2], samples[sampleIndex + 3]);
                rasterOffset++;
                sampleIndex += samplesPerPixel;
            }
            rasterOffset += rasterSkew;
            sampleIndex += dataSkew;
        }
    }

    /// <summary>
    /// Runs each sample through the one-argument `kwp`, then scales the first three results by the
    /// fourth using the same rounding as `ReadPremultipliedRow`.
    /// </summary>
    private static void ReadUnpremultipliedRow(BitmapDecoder decoder, int[] raster, int rasterOffset, int rasterSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int dataSkew) {
        int samplesPerPixel = decoder.scaleFactor;
        dataSkew *= samplesPerPixel;
        short[] samples = ByteToShortConverter.hzz(data, dataOffset, data.Length);
        int sampleIndex = 0;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                // `alpha` is computed first because all three colour channels below depend on it.
                int alpha = kwp(samples[sampleIndex + 3]);
                int red = (kwp(samples[sampleIndex]) * alpha + 127) / 255;
                int green = (kwp(samples[sampleIndex + 1]) * alpha + 127) / 255;
                int blue = (kwp(samples[sampleIndex + 2]) * alpha + 127) / 255;
                raster[rasterOffset] = kwp(red, green, blue, alpha);
                rasterOffset++;
                sampleIndex += samplesPerPixel;
            }
            rasterOffset += rasterSkew;
            sampleIndex += dataSkew;
        }
    }

    /// <summary>
    /// Converts four-byte inverted CMYK pixels to RGB, using the same eight-pixel unrolling as
    /// `ReadRgb24Row`.
    /// </summary>
    private static void ReadInvertedCmykRow(BitmapDecoder decoder, int[] raster, int rasterOffset, int rasterSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int dataSkew) {
        int samplesPerPixel = decoder.scaleFactor;
        dataSkew *= samplesPerPixel;
        while (height-- > 0) {
            int remaining = width;
            while (remaining >= 8) {
                for (int i = 0; i < 8; i++) {
                    // The fourth byte is subtracted from 255 to give the `black` factor, and each
                    // channel is `black * (255 - byte) / 255` with truncation. For example, C = 55
                    // and K = 55 give black = 200 and red = 40000 / 255 = 156. Bytes of 0 give
                    // 255.
                    short black = (short)(255 - data[dataOffset + 3]);
                    short red = (short)(black * (255 - data[dataOffset]) / 255);
                    short green = (short)(black * (255 - data[dataOffset + 1]) / 255);
                    short blue = (short)(black * (255 - data[dataOffset + 2]) / 255);
                    raster[rasterOffset] = kwp((int)red, (int)green, (int)blue);
                    rasterOffset++;
                    dataOffset += samplesPerPixel;
                }
                remaining -= 8;
            }
            // The tail loop must repeat the exact arithmetic of the unrolled block, or pixels
            // after the last full group of eight would decode differently.
            for (; remaining > 0; remaining--) {
                short black = (short)(255 - data[dataOffset + 3]);
                short red = (short)(black * (255 - data[dataOffset]) / 255);
                short green = (short)(black * (255 - data[dataOffset + 1]) / 255);
                short blue = (short)(black * (255 - data[dataOffset + 2]) / 255);
                raster[rasterOffset] = kwp((int)red, (int)green, (int)blue);
                rasterOffset++;
                dataOffset += samplesPerPixel;
            }
            rasterOffset += rasterSkew;
            dataOffset += dataSkew;
        }
    }

    /// <summary>
    /// Always reads 3 bytes per pixel and ignores `scaleFactor`, so `dataSkew` is scaled by 3. Each
    /// pixel goes through two `akaq` calls on `colorConverter`: three bytes to three floats, then
    /// floats to three ints.
    /// </summary>
    private static void ReadYccRow(BitmapDecoder decoder, int[] raster, int rasterOffset, int rasterSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int dataSkew) {
        dataSkew *= 3;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                float first;
                float second;
                float third;
                int red;
                int green;
                int blue;
                // The first byte is taken as unsigned. The second and third are cast through
                // `sbyte`, so the values 128 to 255 become -128 to -1.
                decoder.colorConverter.akaq((int)data[dataOffset], (int)(sbyte)data[dataOffset + 1], (int)(sbyte)data[dataOffset + 2], out first, out second, out third);
                decoder.colorConverter.akaq(first, second, third, out red, out green, out blue);
                raster[rasterOffset] = kwp(red, green, blue);
                rasterOffset++;
                dataOffset += 3;
            }
            rasterOffset += rasterSkew;
            dataOffset += dataSkew;
        }
    }

    /// <summary>
    /// Decodes 2x2 pixel blocks stored as 6 bytes: four luma bytes (top-left, top-right,
    /// bottom-left, bottom-right) followed by the shared `cb` and `cr`. Each output pixel comes
    /// from `decoder.kwp` with one luma byte and the block's chroma.
    /// </summary>
    private static void ReadSubsampledRow(BitmapDecoder decoder, int[] raster, int rasterOffset, int rasterSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int dataSkew) {
        // One 6-byte block spans two pixels of a row, so the pixel skew is halved before being
        // scaled. A `dataSkew` of 4 gives 12 bytes, and an odd 3 truncates to 6.
        dataSkew = dataSkew / 2 * 6;
        // `lowerOffset` points at the start of the next raster row, one stride below
        // `rasterOffset`.
        int lowerOffset = rasterOffset + width + rasterSkew;
        while (height >= 2) {
            x = width;
            while (x >= 2) {
                int cb = data[dataOffset + 4];
                int cr = data[dataOffset + 5];
                decoder.kwp(out raster[rasterOffset], (int)data[dataOffset], cb, cr);
                decoder.kwp(out raster[rasterOffset + 1], (int)data[dataOffset + 1], cb, cr);
                decoder.kwp(out raster[lowerOffset], (int)data[dataOffset + 2], cb, cr);
                decoder.kwp(out raster[lowerOffset + 1], (int)data[dataOffset + 3], cb, cr);
                rasterOffset += 2;
                lowerOffset += 2;
                dataOffset += 6;
                x -= 2;
            }
            // With an odd width, the last block still takes 6 bytes. Only its left luma bytes (0
            // and 2) are used.
            if (x == 1) {
                int cb = data[dataOffset + 4];
                int cr = data[dataOffset + 5];
                decoder.kwp(out raster[rasterOffset], (int)data[dataOffset], cb, cr);
                decoder.kwp(out raster[lowerOffset], (int)data[dataOffset + 2], cb, cr);
                rasterOffset++;
                lowerOffset++;
                dataOffset += 6;
            }
            // Both pointers have already moved across one row. Adding the skew, plus another skew
            // and width, jumps over the lower row so the next pair of rows starts correctly. For
            // example, with width 4 and skew 1, `rasterOffset` goes from 0 to 4, then to 4 + 2 + 4
            // = 10, which is two strides of 5.
            rasterOffset += rasterSkew * 2 + width;
            lowerOffset += rasterSkew * 2 + width;
            dataOffset += dataSkew;
            height -= 2;
        }
        // A leftover single row still reads full 6-byte blocks, but writes only the top luma bytes
        // 0 and 1.
        if (height == 1) {
            x = width;
            while (x >= 2) {
                int cb = data[dataOffset + 4];
                int cr = data[dataOffset + 5];
                decoder.kwp(out raster[rasterOffset], (int)data[dataOffset], cb, cr);
                decoder.kwp(out raster[rasterOffset + 1], (int)data[dataOffset + 1], cb, cr);
                rasterOffset += 2;
                lowerOffset += 2;
                dataOffset += 6;
                x -= 2;
            }
            // The final odd pixel of the last row uses only the block's first luma byte.
            if (x == 1) {
                int cb = data[dataOffset + 4];
                int cr = data[dataOffset + 5];
                decoder.kwp(out raster[rasterOffset], (int)data[dataOffset], cb, cr);
            }
        }
    }

    /// <summary>
    /// Decodes horizontally paired pixels stored as 4 bytes: two luma bytes followed by the shared
    /// `cb` and `cr`. Each row writes `width` pixels through `decoder.kwp`.
    /// </summary>
    private static void ReadInterlacedRow(BitmapDecoder decoder, int[] raster, int rasterOffset, int rasterSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int dataSkew) {
        // Each pixel accounts for 2 bytes of source, so a skew of 3 pixels becomes 6 bytes.
        dataSkew = dataSkew * 4 / 2;
        do {
            // Shifting right by one gives the number of full pairs. A width of 5 gives two pairs
            // plus the odd-width step below.
            x = width >> 1;
            while (x > 0) {
                int cb = data[dataOffset + 2];
                int cr = data[dataOffset + 3];
                decoder.kwp(out raster[rasterOffset], (int)data[dataOffset], cb, cr);
                decoder.kwp(out raster[rasterOffset + 1], (int)data[dataOffset + 1], cb, cr);
                rasterOffset += 2;
                dataOffset += 4;
                x--;
            }
            // An odd last pixel uses only the first luma byte but still consumes the whole 4-byte
            // group, so the next row stays aligned.
            if ((width & 1) != 0) {
                int cb = data[dataOffset + 2];
                int cr = data[dataOffset + 3];
                decoder.kwp(out raster[rasterOffset], (int)data[dataOffset], cb, cr);
                rasterOffset++;
                dataOffset += 4;
            }
            rasterOffset += rasterSkew;
            dataOffset += dataSkew;
        } while (--height != 0);
    }
}
