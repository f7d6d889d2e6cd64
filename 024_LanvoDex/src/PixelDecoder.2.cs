internal partial class PixelDecoder
{
    /// <summary>
    /// Shape of a row handler that reads one source buffer from a single offset. After each row,
    /// srcSkip is added to the source position and destSkip to the destination position.
    /// ConvertCmyk8 below has this exact parameter list.
    /// </summary>
    public delegate void BlendRowHandler( PixelDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int srcOffset, int srcSkip );
    /// <summary>
    /// Shape of a bool test over the decoder, a destination position and a column x.
    /// </summary>
    public delegate bool RowCondition( PixelDecoder decoder, int[] dest, int destOffset, int destSkip, int x );
    /// <summary>
    /// Shape of a row handler that takes a separate source offset for each channel of the same
    /// buffer. The per-channel converters below share this parameter list.
    /// </summary>
    public delegate void XyzRowHandler( PixelDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip );

    static PixelDecoder()
    {
        // Runs once, before the type is first used, and gives the static kuy its fixed
        // coefficients: three rows of three, then three groups of three per-channel values.
        kuy = new ColorSpace3(new float[3]{3.241F, -1.5374F, -0.4986F}, new float[3]{-0.9692F, 1.876F, 0.0416F}, new float[3]{0.0556F, -0.204F, 1.057F}, 100f, 100f, 100f, 255, 255, 255, 1.0F, 1.0F, 1.0F, 2.4F, 2.4F, 2.4F);
    }

    /// <summary>
    /// Packs one int per pixel from one byte per channel through kvb. Each channel offset moves on
    /// by one per pixel, so a row's red, green and blue samples each sit in consecutive bytes.
    /// </summary>
    private static void ConvertRgb8(PixelDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        while (height-- > 0)
        {
            int left = width;
            // Handles pixels in blocks of eight, and the loop below handles the remainder. For
            // width 13, one block of 8 is followed by 5 single pixels. The output is the same as a
            // plain per-pixel loop.
            while (left >= 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    dest[destOffset] = kvb(src[redOffset], src[greenOffset], src[blueOffset]);
                    destOffset++;
                    redOffset++;
                    greenOffset++;
                    blueOffset++;
                }
                left -= 8;
            }
            while (left > 0)
            {
                dest[destOffset] = kvb(src[redOffset], src[greenOffset], src[blueOffset]);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                left--;
            }
            // After width pixels each offset has already advanced by width, so a source row spans
            // width + srcSkip samples per channel. The destination likewise spans width +
            // destSkip.
            redOffset += srcSkip;
            greenOffset += srcSkip;
            blueOffset += srcSkip;
            destOffset += destSkip;
        }
    }

    /// <summary>
    /// Same row walk as ConvertRgb8, with a fourth offset so alpha is read and advanced alongside
    /// the colour channels.
    /// </summary>
    private static void ConvertRgba8(PixelDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        while (height-- > 0)
        {
            int left = width;
            while (left >= 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    dest[destOffset] = kvb(src[redOffset], src[greenOffset], src[blueOffset], src[alphaOffset]);
                    destOffset++;
                    redOffset++;
                    greenOffset++;
                    blueOffset++;
                    alphaOffset++;
                }
                left -= 8;
            }
            while (left > 0)
            {
                dest[destOffset] = kvb(src[redOffset], src[greenOffset], src[blueOffset], src[alphaOffset]);
                destOffset++;
                redOffset++;
                greenOffset++;
                blueOffset++;
                alphaOffset++;
                left--;
            }
            redOffset += srcSkip;
            greenOffset += srcSkip;
            blueOffset += srcSkip;
            alphaOffset += srcSkip;
            destOffset += destSkip;
        }
    }

    /// <summary>
    /// Scales each colour byte by alpha with rounding: (c * a + 127) / 255. For c = 200 and a =
    /// 128, this gives 25727 / 255 = 100. With a = 255 the colour is unchanged, and with a = 0 it
    /// becomes 0. Alpha is stored as read.
    /// </summary>
    private static void ConvertPremultipliedRgba8(PixelDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        while (height-- > 0)
        {
            // x is reused as the column countdown, so the caller's x is not read.
            x = width;
            while (x-- > 0)
            {
                int alpha = src[alphaOffset];
                int red = (src[redOffset] * alpha + 127) / 255;
                int green = (src[greenOffset] * alpha + 127) / 255;
                int blue = (src[blueOffset] * alpha + 127) / 255;
                dest[destOffset] = kvb(red, green, blue, alpha);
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

    private static void ConvertRgb16(PixelDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        // Turns the whole byte buffer into shorts through Dispatcher.hyk. The incoming channel
        // offsets are byte positions, so halving them gives short indices. srcSkip is not halved,
        // so it is added in samples.
        short[] samples = Dispatcher.hyk(src, 0, src.Length);
        redOffset /= 2;
        greenOffset /= 2;
        blueOffset /= 2;
        while (height-- > 0)
        {
            x = 0;
            while (x < width)
            {
                // Each 16-bit sample is handed to kvb as a short, and there is no byte lookup
                // here.
                dest[destOffset] = kvb(samples[redOffset], samples[greenOffset], samples[blueOffset]);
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

    private static void ConvertRgba16(PixelDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        // Like ConvertRgb16, all four offsets are halved from bytes to short indices, while
        // srcSkip stays a sample count.
        short[] samples = Dispatcher.hyk(src, 0, src.Length);
        redOffset /= 2;
        greenOffset /= 2;
        blueOffset /= 2;
        alphaOffset /= 2;
        while (height-- > 0)
        {
            x = 0;
            while (x < width)
            {
                dest[destOffset] = kvb(samples[redOffset], samples[greenOffset], samples[blueOffset], samples[alphaOffset]);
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
    /// Each short first goes through the one-argument kvb to give an int. The colours are then
    /// scaled by alpha with the same rounding as the 8-bit premultiplied path.
    /// </summary>
    private static void ConvertPremultipliedRgba16(PixelDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        short[] samples = Dispatcher.hyk(src, 0, src.Length);
        redOffset /= 2;
        greenOffset /= 2;
        blueOffset /= 2;
        alphaOffset /= 2;
        while (height-- > 0)
        {
            // x counts down from width, so the caller's x is overwritten.
            x = width;
            while (x-- > 0)
            {
                int alpha = kvb(samples[alphaOffset]);
                int red = (kvb(samples[redOffset]) * alpha + 127) / 255;
                int green = (kvb(samples[greenOffset]) * alpha + 127) / 255;
                int blue = (kvb(samples[blueOffset]) * alpha + 127) / 255;
                dest[destOffset] = kvb(red, green, blue, alpha);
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
    /// Each pixel's three bytes pass through decoder.kuw.asih, which returns the red, green and
    /// blue values that kvb then packs.
    /// </summary>
    private static void ConvertTransformedRgb8(PixelDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int redOffset, int greenOffset, int blueOffset, int alphaOffset, int srcSkip)
    {
        int red;
        int green;
        int blue;
        while (height-- > 0)
        {
            x = width;
            // The body runs before the test, and x is decremented to zero, so each row converts
            // width pixels when width is at least one.
            do
            {
                decoder.kuw.asih(src[redOffset], src[greenOffset], src[blueOffset], out red, out green, out blue);
                dest[destOffset] = kvb(red, green, blue);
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
    /// Reads interleaved four-byte groups as C, M, Y, K at srcOffset, advancing by decoder.kuj
    /// bytes per pixel. It computes white = 255 - K, then each channel as white * (255 - ink) / 255
    /// with truncation. For K = 51 and C = 0, white is 204 and red is 204.
    /// </summary>
    private static void ConvertCmyk8(PixelDecoder decoder, int[] dest, int destOffset, int destSkip, int x, int y, int width, int height, byte[] src, int srcOffset, int srcSkip)
    {
        int bytesPerPixel = decoder.kuj;
        byte[] table = decoder.kut;
        // srcSkip arrives as a pixel count and becomes a byte count here, because srcOffset moves
        // in bytes.
        srcSkip *= bytesPerPixel;
        while (height-- > 0)
        {
            x = width;
            while (x-- > 0)
            {
                int white = 255 - src[srcOffset + 3];
                int red = white * (255 - src[srcOffset]) / 255;
                int green = white * (255 - src[srcOffset + 1]) / 255;
                int blue = white * (255 - src[srcOffset + 2]) / 255;
                // Each channel value lies in 0..255 and is used as an index into decoder.kut, so
                // that table needs at least 256 entries.
                dest[destOffset] = kvb(table[red], table[green], table[blue]);
                destOffset++;
                srcOffset += bytesPerPixel;
            }
            srcOffset += srcSkip;
            destOffset += destSkip;
        }
    }
}
