internal partial class PixelRowDecoder
{
    /// <summary>
    /// Converts rows of samples that are read from one interleaved
    /// offset into packed 32-bit pixels.
    /// </summary>
    public delegate void ConvertRowsCallback(PixelRowDecoder decoder, int[] pixels, int pixelOffset,
        int pixelSkip, int column, int startColumn, int width, int height, byte[] source,
        int sourceOffset, int sourceSkip);

    /// <summary>
    /// Converts rows of samples that are read from separate channel
    /// offsets into packed 32-bit pixels.
    /// </summary>
    public delegate void ConvertRowsWideCallback(PixelRowDecoder decoder, int[] pixels, int pixelOffset,
        int pixelSkip, int column, int startColumn, int width, int height, byte[] source,
        int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip);

    /// <summary>
    /// Unlike the two callbacks above, this one is given no source bytes, offsets or skips, only
    /// the target pixel array, a starting offset and the width and height, and it reports its
    /// outcome as a bool.
    /// </summary>
    public delegate bool TryConvertRowCallback(PixelRowDecoder decoder, int[] pixels, int pixelOffset,
        int width, int height);

    #region 8-bit samples

    /// <summary>
    /// Fits ConvertRowsWideCallback and reads red, green and blue from three separate offsets that
    /// advance together, one byte per pixel; decoder, column, startColumn and alphaOffset are not
    /// used. Each pixel stores what the three-argument fro returns for its samples.
    /// </summary>
    private static void DecodePackedRow(PixelRowDecoder decoder, int[] pixels, int pixelOffset,
        int pixelSkip, int column, int startColumn, int width, int height, byte[] source,
        int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        // The post-decrement test runs the body exactly height times, and not at all when height
        // is zero or negative.
        while (height-- > 0)
        {
            int remaining = width;
            // Whole groups of eight pixels go through the unrolled inner loop first. For width 13,
            // one group of eight runs and remaining drops to 5.
            while (remaining >= 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    pixels[pixelOffset] = fro((int)source[redOffset], (int)source[greenOffset], (int)source[blueOffset]);
                    pixelOffset++;
                    redOffset++;
                    greenOffset++;
                    blueOffset++;
                }
                remaining -= 8;
            }
            // Handles the leftover 0 to 7 pixels, so the row still ends after exactly width
            // pixels, such as the 5 left in the width-13 case.
            for (; remaining > 0; remaining--)
            {
                pixels[pixelOffset] = fro((int)source[redOffset], (int)source[greenOffset], (int)source[blueOffset]);
                pixelOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
            }
            // The inner loops already moved each offset past width samples, so sourceSkip is only
            // the gap between the end of one source row and the start of the next. Every channel
            // gets the same skip, so they stay in step. pixelSkip does the same for the output
            // array.
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            pixelOffset += pixelSkip;
        }
    }

    /// <summary>
    /// Matches the method above, but also reads alpha from its own offset and stores the
    /// four-argument fro of each pixel, with no premultiplication.
    /// </summary>
    private static void DecodeBlockRows(PixelRowDecoder decoder, int[] pixels, int pixelOffset,
        int pixelSkip, int column, int startColumn, int width, int height, byte[] source,
        int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        while (height-- > 0)
        {
            int remaining = width;
            while (remaining >= 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    pixels[pixelOffset] = fro((int)source[redOffset], (int)source[greenOffset], (int)source[blueOffset], (int)source[alphaOffset]);
                    pixelOffset++;
                    redOffset++;
                    greenOffset++;
                    blueOffset++;
                    alphaOffset++;
                }
                remaining -= 8;
            }
            for (; remaining > 0; remaining--)
            {
                pixels[pixelOffset] = fro((int)source[redOffset], (int)source[greenOffset], (int)source[blueOffset], (int)source[alphaOffset]);
                pixelOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                alphaOffset++;
            }
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            alphaOffset += sourceSkip;
            pixelOffset += pixelSkip;
        }
    }

    /// <summary>
    /// Premultiplies the colour samples with the alpha sample.
    /// </summary>
    private static void DecodeHalfBlockRows(PixelRowDecoder decoder, int[] pixels, int pixelOffset,
        int pixelSkip, int column, int startColumn, int width, int height, byte[] source,
        int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        while (height-- > 0)
        {
            // The incoming column argument is overwritten here and used only as a per-row
            // countdown.
            column = width;
            while (column-- > 0)
            {
                int alpha = source[alphaOffset];
                // Multiplying by alpha and then dividing by 255 with +127 rounds to the nearest
                // value. For sample 200 and alpha 128: (25600 + 127) / 255 = 100. Alpha 255
                // returns the sample unchanged, and alpha 0 gives 0.
                int red = (source[redOffset] * alpha + 127) / 255;
                int green = (source[greenOffset] * alpha + 127) / 255;
                int blue = (source[blueOffset] * alpha + 127) / 255;
                pixels[pixelOffset] = fro(red, green, blue, alpha);
                pixelOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                alphaOffset++;
            }
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            alphaOffset += sourceSkip;
            pixelOffset += pixelSkip;
        }
    }

    #endregion

    #region 16-bit samples

    private static void DecodeQuadRows(PixelRowDecoder decoder, int[] pixels, int pixelOffset,
        int pixelSkip, int column, int startColumn, int width, int height, byte[] source,
        int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        // The whole source array is turned into samples on every call, whatever part of it the
        // rows below will actually read.
        short[] samples = spr699.dyg(source, 0, source.Length);
        // Byte offsets become indices into the samples array (byte 6 becomes sample 3). sourceSkip
        // is not halved, so it is added in sample units.
        redOffset /= 2;
        greenOffset /= 2;
        blueOffset /= 2;
        while (height-- > 0)
        {
            // The loop resets column to 0, so the caller's column value has no effect here.
            for (column = 0; column < width; column++)
            {
                pixels[pixelOffset] = fro(samples[redOffset], samples[greenOffset], samples[blueOffset]);
                pixelOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
            }
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            pixelOffset += pixelSkip;
        }
    }

    private static void DecodeStripRows(PixelRowDecoder decoder, int[] pixels, int pixelOffset,
        int pixelSkip, int column, int startColumn, int width, int height, byte[] source,
        int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        // Same conversion and halving as the method above, with the alpha offset included, and
        // four samples passed to fro for each pixel.
        short[] samples = spr699.dyg(source, 0, source.Length);
        redOffset /= 2;
        greenOffset /= 2;
        blueOffset /= 2;
        alphaOffset /= 2;
        while (height-- > 0)
        {
            for (column = 0; column < width; column++)
            {
                pixels[pixelOffset] = fro(samples[redOffset], samples[greenOffset], samples[blueOffset], samples[alphaOffset]);
                pixelOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                alphaOffset++;
            }
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            alphaOffset += sourceSkip;
            pixelOffset += pixelSkip;
        }
    }

    /// <summary>
    /// Premultiplies the colour samples with the alpha sample.
    /// </summary>
    private static void DecodePairRows(PixelRowDecoder decoder, int[] pixels, int pixelOffset,
        int pixelSkip, int column, int startColumn, int width, int height, byte[] source,
        int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        short[] samples = spr699.dyg(source, 0, source.Length);
        redOffset /= 2;
        greenOffset /= 2;
        blueOffset /= 2;
        alphaOffset /= 2;
        while (height-- > 0)
        {
            column = width;
            while (column-- > 0)
            {
                // Each 16-bit sample first goes through the one-argument fro. The same (value *
                // alpha + 127) / 255 rounding as the 8-bit premultiply is then applied to those
                // results.
                int alpha = fro(samples[alphaOffset]);
                int red = (fro(samples[redOffset]) * alpha + 127) / 255;
                int green = (fro(samples[greenOffset]) * alpha + 127) / 255;
                int blue = (fro(samples[blueOffset]) * alpha + 127) / 255;
                pixels[pixelOffset] = fro(red, green, blue, alpha);
                pixelOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                alphaOffset++;
            }
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            alphaOffset += sourceSkip;
            pixelOffset += pixelSkip;
        }
    }

    #endregion

    #region Transformed samples

    /// <summary>
    /// Passes each pixel through the colour transform before packing it.
    /// </summary>
    private static void DecodeTransformedRows(PixelRowDecoder decoder, int[] pixels, int pixelOffset,
        int pixelSkip, int column, int startColumn, int width, int height, byte[] source,
        int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        int red, green, blue;
        while (height-- > 0)
        {
            // The body runs before the test, so this loop expects width of at least 1. For width
            // 3, it runs three times as column goes 3, 2, 1, 0.
            column = width;
            do
            {
                // decoder.frj.acyr receives the three source bytes and returns new red, green and
                // blue values through its out parameters. Only those outputs are packed.
                decoder.frj.acyr((int)source[redOffset], (int)source[greenOffset], (int)source[blueOffset], out red, out green, out blue);
                pixels[pixelOffset] = fro(red, green, blue);
                pixelOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
            }
            while ((column = column - 1) != 0);
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            pixelOffset += pixelSkip;
        }
    }

    /// <summary>
    /// Converts inverted CMYK samples to RGB through the lookup table.
    /// </summary>
    private static void DecodeInvertedCmykRows(PixelRowDecoder decoder, int[] pixels, int pixelOffset,
        int pixelSkip, int column, int startColumn, int width, int height, byte[] source,
        int sourceOffset, int sourceSkip)
    {
        // Fits ConvertRowsCallback, so all four samples sit at fixed steps from one offset.
        // decoder.fqw is how far sourceOffset moves per pixel, in bytes.
        int pixelSize = decoder.fqw;
        byte[] table = decoder.frg;
        // The skip comes in pixels and is scaled here to bytes. A pixel size of 4 and a skip of 2
        // move 8 bytes.
        sourceSkip *= pixelSize;
        while (height-- > 0)
        {
            column = width;
            while (column-- > 0)
            {
                // Each sample is inverted with 255 - x. The inverted fourth sample then scales the
                // other three with truncating division. With first sample 55 and fourth 0, black
                // is 255 and red is 255 * 200 / 255 = 200.
                int black = 255 - source[sourceOffset + 3];
                int red = black * (255 - source[sourceOffset]) / 255;
                int green = black * (255 - source[sourceOffset + 1]) / 255;
                int blue = black * (255 - source[sourceOffset + 2]) / 255;
                // Every index lies in 0..255, so decoder.frg must hold at least 256 entries. The
                // three looked-up values are what gets packed.
                pixels[pixelOffset] = fro((int)table[red], (int)table[green], (int)table[blue]);
                pixelOffset++;
                sourceOffset += pixelSize;
            }
            sourceOffset += sourceSkip;
            pixelOffset += pixelSkip;
        }
    }

    #endregion

    /// <summary>
    /// Runs once, before the type is first used, and assigns the static frl profile from three rows
    /// of three floats followed by four triples of scalars.
    /// </summary>
    static PixelRowDecoder()
    {
        frl = new ColorProfile(
            new float[] { 3.241f, -1.5374f, -0.4986f },
            new float[] { -0.9692f, 1.876f, 0.0416f },
            new float[] { 0.0556f, -0.204f, 1.057f },
            100f, 100f, 100f,
            255, 255, 255,
            1f, 1f, 1f,
            2.4f, 2.4f, 2.4f);
    }
}
