internal partial class BlockTransformer
{
    /// <summary>
    /// Signature shared by the per-row pixel writers below. Each one fills `height` rows of `width`
    /// entries in `destination`, starting at `destOffset`, and reads one sample per channel from
    /// `source` at the four channel offsets. After each row it adds `destSkip` and `sourceSkip` to
    /// its offsets.
    /// </summary>
    public delegate void RowProcessor(BlockTransformer transformer, int[] destination, int destOffset, int destSkip, int x, int y, int width, int height, byte[] source, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip);
    /// <summary>
    /// Signature for a check over a block of `destination` that answers true or false.
    /// </summary>
    public delegate bool RowPredicate(BlockTransformer transformer, int[] destination, int destOffset, int width, int height);
    /// <summary>
    /// Variant of RowProcessor with a single `sourceOffset` in place of per-channel offsets, for
    /// pixels whose channels sit next to each other in `source`. TransformCmyk matches it.
    /// </summary>
    public delegate void BlendRowProcessor(BlockTransformer transformer, int[] destination, int destOffset, int destSkip, int x, int y, int width, int height, byte[] source, int sourceOffset, int sourceSkip);

    /// <summary>
    /// Each channel offset moves forward by one per pixel, so the three channels are read as
    /// separate runs of bytes. Only red, green and blue are read; `alphaOffset` is ignored.
    /// </summary>
    private static void DecodePackedRow(BlockTransformer transformer, int[] destination, int destOffset, int destSkip, int x, int y, int width, int height, byte[] source, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        int remaining;
        int i;
        while (height-- > 0)
        {
            remaining = width;
            // The row is done in blocks of eight, then the tail. For width 19 that is two blocks
            // of eight and a tail of three.
            while (remaining >= 8)
            {
                for (i = 0; i < 8; i++)
                {
                    destination[destOffset] = kcj((int)source[redOffset], (int)source[greenOffset], (int)source[blueOffset]);
                    destOffset++;
                    redOffset++;
                    greenOffset++;
                    blueOffset++;
                }
                remaining -= 8;
            }
            for (; remaining > 0; remaining--)
            {
                destination[destOffset] = kcj((int)source[redOffset], (int)source[greenOffset], (int)source[blueOffset]);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
            }
            // These are skips, not strides: they are added after `width` pixels have already
            // advanced each offset, so they only cover the gap to the next row.
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            destOffset += destSkip;
        }
    }

    /// <summary>
    /// Same walk as DecodePackedRow, but alpha is also read and advanced, and kcj gets four values
    /// per pixel.
    /// </summary>
    private static void TransformFirstPass(BlockTransformer transformer, int[] destination, int destOffset, int destSkip, int x, int y, int width, int height, byte[] source, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        int remaining;
        int i;
        while (height-- > 0)
        {
            remaining = width;
            while (remaining >= 8)
            {
                for (i = 0; i < 8; i++)
                {
                    destination[destOffset] = kcj((int)source[redOffset], (int)source[greenOffset], (int)source[blueOffset], (int)source[alphaOffset]);
                    destOffset++;
                    redOffset++;
                    greenOffset++;
                    blueOffset++;
                    alphaOffset++;
                }
                remaining -= 8;
            }
            for (; remaining > 0; remaining--)
            {
                destination[destOffset] = kcj((int)source[redOffset], (int)source[greenOffset], (int)source[blueOffset], (int)source[alphaOffset]);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                alphaOffset++;
            }
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            alphaOffset += sourceSkip;
            destOffset += destSkip;
        }
    }

    /// <summary>
    /// Scales each colour channel by alpha with rounding before the four values go to kcj. With red
    /// 200 and alpha 128, (200*128+127)/255 = 25727/255 = 100. Alpha 255 leaves a channel
    /// unchanged, and alpha 0 gives 0.
    /// </summary>
    private static void TransformSecondPass(BlockTransformer transformer, int[] destination, int destOffset, int destSkip, int x, int y, int width, int height, byte[] source, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        int alpha;
        int red;
        int green;
        int blue;
        while (height-- > 0)
        {
            // The `x` argument is overwritten and reused as the per-row pixel counter.
            x = width;
            while (x-- > 0)
            {
                alpha = source[alphaOffset];
                red = (source[redOffset] * alpha + 127) / 255;
                green = (source[greenOffset] * alpha + 127) / 255;
                blue = (source[blueOffset] * alpha + 127) / 255;
                destination[destOffset] = kcj(red, green, blue, alpha);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                alphaOffset++;
            }
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            alphaOffset += sourceSkip;
            destOffset += destSkip;
        }
    }

    /// <summary>
    /// Reads 16-bit samples instead of bytes: the whole of `source` is turned into a short array by
    /// PdfByteHelper.hft, and each offset indexes that array.
    /// </summary>
    private static void TransformThirdPass(BlockTransformer transformer, int[] destination, int destOffset, int destSkip, int x, int y, int width, int height, byte[] source, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        short[] samples;
        samples = PdfByteHelper.hft(source, 0, source.Length);
        // Offsets arrive counted in bytes and are halved to index `samples`, so byte offset 6
        // becomes sample index 3. The skips are not halved and are added as sample counts.
        redOffset /= 2;
        greenOffset /= 2;
        blueOffset /= 2;
        while (height-- > 0)
        {
            x = 0;
            while (x < width)
            {
                destination[destOffset] = kcj(samples[redOffset], samples[greenOffset], samples[blueOffset]);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                x++;
            }
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            destOffset += destSkip;
        }
    }

    /// <summary>
    /// Four-channel version of TransformThirdPass: alpha is also taken from `samples`, and its
    /// offset is halved and advanced the same way.
    /// </summary>
    private static void TransformFourthPass(BlockTransformer transformer, int[] destination, int destOffset, int destSkip, int x, int y, int width, int height, byte[] source, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        short[] samples;
        samples = PdfByteHelper.hft(source, 0, source.Length);
        redOffset /= 2;
        greenOffset /= 2;
        blueOffset /= 2;
        alphaOffset /= 2;
        while (height-- > 0)
        {
            x = 0;
            while (x < width)
            {
                destination[destOffset] = kcj(samples[redOffset], samples[greenOffset], samples[blueOffset], samples[alphaOffset]);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                alphaOffset++;
                x++;
            }
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            alphaOffset += sourceSkip;
            destOffset += destSkip;
        }
    }

    /// <summary>
    /// Combines the 16-bit reading of TransformFourthPass with the rounded alpha scaling of
    /// TransformSecondPass. Each sample goes through the one-argument kcj before the multiply.
    /// </summary>
    private static void TransformFifthPass(BlockTransformer transformer, int[] destination, int destOffset, int destSkip, int x, int y, int width, int height, byte[] source, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        short[] samples;
        int alpha;
        int red;
        int green;
        int blue;
        samples = PdfByteHelper.hft(source, 0, source.Length);
        redOffset /= 2;
        greenOffset /= 2;
        blueOffset /= 2;
        alphaOffset /= 2;
        while (height-- > 0)
        {
            x = width;
            while (x-- > 0)
            {
                // Alpha is read first because all three colour channels are scaled by it.
                alpha = kcj(samples[alphaOffset]);
                red = (kcj(samples[redOffset]) * alpha + 127) / 255;
                green = (kcj(samples[greenOffset]) * alpha + 127) / 255;
                blue = (kcj(samples[blueOffset]) * alpha + 127) / 255;
                destination[destOffset] = kcj(red, green, blue, alpha);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                alphaOffset++;
            }
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            alphaOffset += sourceSkip;
            destOffset += destSkip;
        }
    }

    /// <summary>
    /// Passes each byte triple through `transformer.converter.aros` and gives the three values it
    /// returns to kcj. This is the only pass here that uses instance state, so `transformer` must
    /// have `converter` set.
    /// </summary>
    private static void TransformWithConverter(BlockTransformer transformer, int[] destination, int destOffset, int destSkip, int x, int y, int width, int height, byte[] source, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int sourceSkip)
    {
        int red;
        int green;
        int blue;
        while (height-- > 0)
        {
            x = width;
            // The body runs before the count is tested, so this loop assumes `width` is at least
            // one.
            do
            {
                transformer.converter.aros((int)source[redOffset], (int)source[greenOffset], (int)source[blueOffset], out red, out green, out blue);
                destination[destOffset] = kcj(red, green, blue);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
            }
            while ((x = x - 1) != 0);
            redOffset += sourceSkip;
            greenOffset += sourceSkip;
            blueOffset += sourceSkip;
            destOffset += destSkip;
        }
    }

    /// <summary>
    /// Reads interleaved four-byte C, M, Y, K pixels at `sourceOffset`+0..3 and turns them into
    /// red, green and blue. Each colour is the inverse of its ink scaled by the inverse of black,
    /// then mapped through `lookupTable`.
    /// </summary>
    private static void TransformCmyk(BlockTransformer transformer, int[] destination, int destOffset, int destSkip, int x, int y, int width, int height, byte[] source, int sourceOffset, int sourceSkip)
    {
        int bytesPerPixel;
        byte[] table;
        short inverseBlack;
        short red;
        short green;
        short blue;
        bytesPerPixel = transformer.BytesPerPixel;
        table = transformer.lookupTable;
        // The caller's skip counts pixels, so it is turned into bytes here. The per-pixel step
        // below also uses `BytesPerPixel` rather than a fixed 4.
        sourceSkip *= bytesPerPixel;
        while (height-- > 0)
        {
            x = width;
            while (x-- > 0)
            {
                // With K = 128, inverseBlack is 127. Cyan 0 then gives red 127*255/255 = 127, and
                // cyan 255 gives red 0.
                inverseBlack = (short)(255 - source[sourceOffset + 3]);
                red = (short)(inverseBlack * (255 - source[sourceOffset]) / 255);
                green = (short)(inverseBlack * (255 - source[sourceOffset + 1]) / 255);
                blue = (short)(inverseBlack * (255 - source[sourceOffset + 2]) / 255);
                // Each computed value lies in 0..255, so `lookupTable` must hold at least 256
                // entries.
                destination[destOffset] = kcj((int)table[red], (int)table[green], (int)table[blue]);
                destOffset++;
                sourceOffset += bytesPerPixel;
            }
            sourceOffset += sourceSkip;
            destOffset += destSkip;
        }
    }

    /// <summary>
    /// Runs once for the type. The three rows match the well-known matrix from CIE XYZ to linear
    /// sRGB, and 2.4 is the sRGB transfer exponent. The constructor's other arguments are passed as
    /// given.
    /// </summary>
    static BlockTransformer()
    {
        srgbColorSpace = new ColorSpace2(new float[] { 3.241f, -1.5374f, -0.4986f }, new float[] { -0.9692f, 1.876f, 0.0416f }, new float[] { 0.0556f, -0.204f, 1.057f }, 100f, 100f, 100f, 255, 255, 255, 1f, 1f, 1f, 2.4f, 2.4f, 2.4f);
    }
}
