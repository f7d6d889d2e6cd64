internal partial class BlockDecoder
{
    /// <summary>
    /// Number of source bytes from one pixel to the next in ConvertPaletteAlphaRow; that method
    /// also multiplies its row skip by this value.
    /// </summary>
    private short pixelStride;
    /// <summary>
    /// Lookup table read by ConvertPaletteAlphaRow at indexes it computes in the range 0 to 255, so
    /// it needs at least 256 entries whenever that method runs.
    /// </summary>
    private byte[] palette;
    /// <summary>
    /// Read only by ConvertColorTransformRow, which calls into it for every pixel, so it must be
    /// set before that converter runs.
    /// </summary>
    private ColorTransform colorTransform;
    /// <summary>
    /// Assigned once in the static constructor below and shared by every instance.
    /// </summary>
    private static readonly ColorProfile defaultProfile;
    /// <summary>
    /// Converts a rectangle of height rows by width pixels whose red, green and blue samples sit at
    /// three independent byte offsets. Each offset moves one byte per pixel, then srcSkip bytes at
    /// row end, while destOffset moves one int per pixel and destSkip at row end; each output int
    /// comes from kdl on the three samples.
    /// </summary>
    private static void ConvertRgbRow(BlockDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        int remaining;
        int i;
        int rest;
        // Post-decrement runs the body exactly height times; a height of zero or less writes
        // nothing.
        while (height-- > 0)
        {
            remaining = width;
            // Pixels go in unrolled groups of eight, then the tail loop takes the rest: width 13
            // gives one group of 8 and a tail of 5.
            while (remaining > 7)
            {
                for (i = 0; i < 8; i++)
                {
                    dest[destOffset] = kdl((int)src[redOffset], (int)src[greenOffset], (int)src[blueOffset]);
                    destOffset++;
                    redOffset++;
                    greenOffset++;
                    blueOffset++;
                }
                remaining -= 8;
            }
            for (rest = remaining; rest > 0; rest--)
            {
                dest[destOffset] = kdl((int)src[redOffset], (int)src[greenOffset], (int)src[blueOffset]);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
            }
            // Offsets have already advanced width bytes along the row, so srcSkip is only the gap
            // to the next row: width 10 with srcSkip 6 makes a 16-byte source row.
            redOffset += srcSkip;
            greenOffset += srcSkip;
            blueOffset += srcSkip;
            destOffset += destSkip;
        }
    }
    /// <summary>
    /// Same walk as ConvertRgbRow, with a fourth alpha sample stepping in step with the colour
    /// samples and handed to kdl as the fourth value.
    /// </summary>
    private static void ConvertRgbaRow(BlockDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        int remaining;
        int i;
        int rest;
        while (height-- > 0)
        {
            remaining = width;
            while (remaining > 7)
            {
                for (i = 0; i < 8; i++)
                {
                    dest[destOffset] = kdl((int)src[redOffset], (int)src[greenOffset], (int)src[blueOffset], (int)src[alphaOffset]);
                    destOffset++;
                    redOffset++;
                    greenOffset++;
                    blueOffset++;
                    alphaOffset++;
                }
                remaining -= 8;
            }
            for (rest = remaining; rest > 0; rest--)
            {
                dest[destOffset] = kdl((int)src[redOffset], (int)src[greenOffset], (int)src[blueOffset], (int)src[alphaOffset]);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                alphaOffset++;
            }
            redOffset += srcSkip;
            greenOffset += srcSkip;
            blueOffset += srcSkip;
            alphaOffset += srcSkip;
            destOffset += destSkip;
        }
    }
    /// <summary>
    /// Premultiplies each colour byte by its alpha before building the pixel; the x argument is
    /// reused as the per-row countdown.
    /// </summary>
    private static void BlendAlphaRow(BlockDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        int alpha;
        int red;
        int green;
        int blue;
        while (height-- > 0)
        {
            x = width;
            while (x-- > 0)
            {
                alpha = src[alphaOffset];
                // Adding 127 before dividing by 255 rounds to nearest: colour 200 at alpha 128
                // gives 25727 / 255 = 100, alpha 255 returns the colour unchanged and alpha 0
                // gives 0.
                red = (src[redOffset] * alpha + 127) / 255;
                green = (src[greenOffset] * alpha + 127) / 255;
                blue = (src[blueOffset] * alpha + 127) / 255;
                dest[destOffset] = kdl(red, green, blue, alpha);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                alphaOffset++;
            }
            redOffset += srcSkip;
            greenOffset += srcSkip;
            blueOffset += srcSkip;
            alphaOffset += srcSkip;
            destOffset += destSkip;
        }
    }
    /// <summary>
    /// Works on 16-bit samples: the whole source buffer is turned into a short array by
    /// HexHelper.hgr, and byte offsets are halved into sample indexes, so byte offset 6 becomes
    /// index 3. srcSkip is added to those indexes unchanged, so here it counts samples.
    /// </summary>
    private static void ConvertShortRgbRow(BlockDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        // The entire buffer is converted on every call, not only the rows this rectangle reads.
        short[] samples = HexHelper.hgr(src, 0, src.Length);
        redOffset /= 2;
        greenOffset /= 2;
        blueOffset /= 2;
        while (height-- > 0)
        {
            x = 0;
            while (x < width)
            {
                dest[destOffset] = kdl(samples[redOffset], samples[greenOffset], samples[blueOffset]);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                x++;
            }
            redOffset += srcSkip;
            greenOffset += srcSkip;
            blueOffset += srcSkip;
            destOffset += destSkip;
        }
    }
    /// <summary>
    /// Short-sample version of ConvertRgbaRow, with the alpha offset halved the same way as the
    /// colour offsets.
    /// </summary>
    private static void ConvertShortRgbaRow(BlockDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        short[] samples = HexHelper.hgr(src, 0, src.Length);
        redOffset /= 2;
        greenOffset /= 2;
        blueOffset /= 2;
        alphaOffset /= 2;
        while (height-- > 0)
        {
            x = 0;
            while (x < width)
            {
                dest[destOffset] = kdl(samples[redOffset], samples[greenOffset], samples[blueOffset], samples[alphaOffset]);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                alphaOffset++;
                x++;
            }
            redOffset += srcSkip;
            greenOffset += srcSkip;
            blueOffset += srcSkip;
            alphaOffset += srcSkip;
            destOffset += destSkip;
        }
    }
    /// <summary>
    /// Passes each 16-bit sample through the one-argument kdl first, then premultiplies the three
    /// colours by the alpha result with the same round-to-nearest division as BlendAlphaRow.
    /// </summary>
    private static void ConvertShortAlphaRow(BlockDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        short[] samples = HexHelper.hgr(src, 0, src.Length);
        redOffset /= 2;
        greenOffset /= 2;
        blueOffset /= 2;
        alphaOffset /= 2;
        while (height-- > 0)
        {
            x = width;
            while (x-- > 0)
            {
                int alpha = kdl(samples[alphaOffset]);
                int red = (kdl(samples[redOffset]) * alpha + 127) / 255;
                int green = (kdl(samples[greenOffset]) * alpha + 127) / 255;
                int blue = (kdl(samples[blueOffset]) * alpha + 127) / 255;
                dest[destOffset] = kdl(red, green, blue, alpha);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                alphaOffset++;
            }
            redOffset += srcSkip;
            greenOffset += srcSkip;
            blueOffset += srcSkip;
            alphaOffset += srcSkip;
            destOffset += destSkip;
        }
    }
    /// <summary>
    /// Sends each pixel's three bytes through decoder.colorTransform.arpu and builds the output
    /// from its three out values.
    /// </summary>
    private static void ConvertColorTransformRow(BlockDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        int red;
        int green;
        int blue;
        while (height-- > 0)
        {
            x = width;
            // The body runs before the counter is tested, so each row handles width pixels when
            // width is positive.
            do
            {
                decoder.colorTransform.arpu((int)src[redOffset], (int)src[greenOffset], (int)src[blueOffset], out red, out green, out blue);
                dest[destOffset] = kdl(red, green, blue);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
            }
            while ((x = x - 1) != 0);
            redOffset += srcSkip;
            greenOffset += srcSkip;
            blueOffset += srcSkip;
            destOffset += destSkip;
        }
    }
    /// <summary>
    /// Reads four consecutive bytes per pixel from one offset, inverts the fourth and scales the
    /// inverted first three by it, then maps each result through the palette. The source advances
    /// pixelStride bytes per pixel.
    /// </summary>
    private static void ConvertPaletteAlphaRow(BlockDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int srcOffset, int srcSkip)
    {
        int stride = decoder.pixelStride;
        byte[] lookup = decoder.palette;
        short inverse;
        short red;
        short green;
        short blue;
        // The row skip arrives in pixels and becomes bytes here: stride 4 with srcSkip 2 skips 8
        // bytes.
        srcSkip *= stride;
        while (height-- > 0)
        {
            x = width;
            while (x-- > 0)
            {
                // Every product is at most 255 * 255 = 65025 before dividing by 255, so each
                // channel lands in 0 to 255 and fits the short and the palette index.
                inverse = (short)(255 - src[srcOffset + 3]);
                // Example: fourth byte 55 gives inverse 200, and a first byte of 100 gives 200 *
                // 155 / 255 = 121 after truncation, so lookup[121] is used.
                red = (short)(inverse * (255 - src[srcOffset]) / 255);
                green = (short)(inverse * (255 - src[srcOffset + 1]) / 255);
                blue = (short)(inverse * (255 - src[srcOffset + 2]) / 255);
                dest[destOffset] = kdl((int)lookup[(int)red], (int)lookup[(int)green], (int)lookup[(int)blue]);
                destOffset++;
                srcOffset += stride;
            }
            srcOffset += srcSkip;
            destOffset += destSkip;
        }
    }
    /// <summary>
    /// Builds defaultProfile once, before the type is first used: three rows of three floats
    /// followed by three triples of scalars.
    /// </summary>
    static BlockDecoder()
    {
        defaultProfile = new ColorProfile(new float[3]
        {
            3.241f,
            -1.5374f,
            -0.4986f
        }, new float[3]
        {
            -0.9692f,
            1.876f,
            0.0416f
        }, new float[3]
        {
            0.0556f,
            -0.204f,
            1.057f
        }, 100f, 100f, 100f, 255, 255, 255, 1f, 1f, 1f, 2.4f, 2.4f, 2.4f);
    }
    /// <summary>
    /// Signature shared by the seven row converters above, so any of them can be picked and stored
    /// as one handler.
    /// </summary>
    public delegate void RowConvertHandler(BlockDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip);
    public delegate bool RowCheckHandler(BlockDecoder decoder, int[] dest, int destOffset, int destSkip, int x);
    /// <summary>
    /// Signature of ConvertPaletteAlphaRow, which takes a single source offset instead of
    /// per-channel offsets.
    /// </summary>
    public delegate void PaletteRowHandler(BlockDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int srcOffset, int srcSkip);
}
