internal partial class PixelDecoder
{
    /// <summary>
    /// Walks height rows of width pixels, reading three bytes at each source pixel and storing
    /// kut's result in pixels. After each row it skips pixelSkip output slots and dataSkip source
    /// pixels.
    /// </summary>
    private static void CopyRgb(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int step = decoder.kub;
        // dataSkip arrives in pixels and is scaled into bytes by the per-pixel stride decoder.kub.
        // For example, a stride of 4 and a skip of 2 move dataIndex 8 bytes between rows.
        dataSkip *= step;
        while (height-- > 0)
        {
            int remaining = width;
            // The row is handled in blocks of eight, then one pixel at a time. A width of 19 gives
            // two blocks and three single pixels, with the same result as a plain loop.
            while (remaining >= 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Only the first three bytes of each stride are read, so any extra bytes per
                    // pixel are stepped over. The last pixel needs data up to dataIndex + 2.
                    pixels[pixelIndex] = kut((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2]);
                    pixelIndex++;
                    dataIndex += step;
                }
                remaining -= 8;
            }
            while (remaining > 0)
            {
                pixels[pixelIndex] = kut((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2]);
                pixelIndex++;
                dataIndex += step;
                remaining--;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    /// <summary>
    /// Follows the same walk as CopyRgb, but passes four bytes per pixel to the four-argument kut,
    /// so the last pixel needs data up to dataIndex + 3.
    /// </summary>
    private static void CopyRgba(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int step = decoder.kub;
        dataSkip *= step;
        while (height-- > 0)
        {
            int remaining = width;
            while (remaining >= 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    pixels[pixelIndex] = kut((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2], (int)data[dataIndex + 3]);
                    pixelIndex++;
                    dataIndex += step;
                }
                remaining -= 8;
            }
            while (remaining > 0)
            {
                pixels[pixelIndex] = kut((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2], (int)data[dataIndex + 3]);
                pixelIndex++;
                dataIndex += step;
                remaining--;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    private static void CopyPremultipliedRgba(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int step = decoder.kub;
        dataSkip *= step;
        while (height-- > 0)
        {
            // The incoming count is overwritten with width on every row, so only width decides how
            // many pixels a row has.
            count = width;
            while (count-- > 0)
            {
                int alpha = data[dataIndex + 3];
                // Each color byte is scaled by alpha, rounding to nearest: (c * a + 127) / 255.
                // For c = 200 and a = 128 this gives 25727 / 255 = 100. Alpha 255 returns c
                // unchanged, and alpha 0 gives 0.
                int red = (data[dataIndex] * alpha + 127) / 255;
                int green = (data[dataIndex + 1] * alpha + 127) / 255;
                int blue = (data[dataIndex + 2] * alpha + 127) / 255;
                pixels[pixelIndex] = kut(red, green, blue, alpha);
                pixelIndex++;
                dataIndex += step;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    private static void CopyRgb16(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int step = decoder.kub;
        dataSkip *= step;
        // hye is given the bytes from dataIndex on, so sampleIndex counts short samples starting
        // at zero rather than bytes. step and dataSkip are applied in those sample units.
        short[] samples = BinaryHelpers.hye(data, dataIndex, data.Length);
        int sampleIndex = 0;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                pixels[pixelIndex] = kut(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2]);
                pixelIndex++;
                sampleIndex += step;
            }
            pixelIndex += pixelSkip;
            sampleIndex += dataSkip;
        }
    }

    private static void CopyRgba16(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int step = decoder.kub;
        // Works as in CopyRgb16 with four samples per pixel. Scaling dataSkip after the hye call
        // changes nothing, because hye is not passed dataSkip.
        short[] samples = BinaryHelpers.hye(data, dataIndex, data.Length);
        int sampleIndex = 0;
        dataSkip *= step;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                pixels[pixelIndex] = kut(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2], samples[sampleIndex + 3]);
                pixelIndex++;
                sampleIndex += step;
            }
            pixelIndex += pixelSkip;
            sampleIndex += dataSkip;
        }
    }

    private static void CopyPremultipliedRgba16(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int step = decoder.kub;
        dataSkip *= step;
        short[] samples = BinaryHelpers.hye(data, dataIndex, data.Length);
        int sampleIndex = 0;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                // Each sample first passes through the one-argument kut. The results then get the
                // same rounded alpha scaling as in CopyPremultipliedRgba.
                int alpha = kut(samples[sampleIndex + 3]);
                int red = (kut(samples[sampleIndex]) * alpha + 127) / 255;
                int green = (kut(samples[sampleIndex + 1]) * alpha + 127) / 255;
                int blue = (kut(samples[sampleIndex + 2]) * alpha + 127) / 255;
                pixels[pixelIndex] = kut(red, green, blue, alpha);
                pixelIndex++;
                sampleIndex += step;
            }
            pixelIndex += pixelSkip;
            sampleIndex += dataSkip;
        }
    }

    private static void CopyCmyk(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int step = decoder.kub;
        dataSkip *= step;
        while (height-- > 0)
        {
            int remaining = width;
            while (remaining >= 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Each channel is (255 - K) * (255 - C) / 255, truncated. With C = 128 and K =
                    // 64, black is 191 and red is 191 * 127 / 255 = 95, while C = 0 and K = 0 give
                    // 255. Results stay within 0..255, so the short casts lose nothing.
                    short black = (short)(255 - data[dataIndex + 3]);
                    short red = (short)(black * (255 - data[dataIndex]) / 255);
                    short green = (short)(black * (255 - data[dataIndex + 1]) / 255);
                    short blue = (short)(black * (255 - data[dataIndex + 2]) / 255);
                    pixels[pixelIndex] = kut((int)red, (int)green, (int)blue);
                    pixelIndex++;
                    dataIndex += step;
                }
                remaining -= 8;
            }
            while (remaining > 0)
            {
                short black = (short)(255 - data[dataIndex + 3]);
                short red = (short)(black * (255 - data[dataIndex]) / 255);
                short green = (short)(black * (255 - data[dataIndex + 1]) / 255);
                short blue = (short)(black * (255 - data[dataIndex + 2]) / 255);
                pixels[pixelIndex] = kut((int)red, (int)green, (int)blue);
                pixelIndex++;
                dataIndex += step;
                remaining--;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    private static void CopyLab(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        // This routine ignores decoder.kub and always steps three bytes per pixel, so dataSkip is
        // turned into bytes with a factor of 3.
        dataSkip *= 3;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                float x, y, z;
                // The first byte is read as unsigned and the next two as signed, so a byte of 0xF0
                // becomes -16. Two ajzi overloads on decoder.kup run in turn: the first turns the
                // three ints into the floats x, y, z, and the second turns those into red, green
                // and blue.
                decoder.kup.ajzi((int)data[dataIndex], (int)(sbyte)data[dataIndex + 1], (int)(sbyte)data[dataIndex + 2], out x, out y, out z);
                int red, green, blue;
                decoder.kup.ajzi(x, y, z, out red, out green, out blue);
                pixels[pixelIndex] = kut(red, green, blue);
                pixelIndex++;
                dataIndex += 3;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    /// <summary>
    /// Source data comes in six-byte blocks covering a 2x2 pixel square. Bytes 0 and 1 are the top
    /// pair, bytes 2 and 3 the pair below, and bytes 4 and 5 the cb and cr shared by all four.
    /// </summary>
    private static void CopyYCbCr420(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        // dataSkip is given in pixels and converted with integer division into six-byte blocks per
        // two pixels. A skip of 4 gives 12 bytes, while 3 gives only 6.
        dataSkip = dataSkip / 2 * 6;
        // nextRowIndex follows pixelIndex one output row lower, where a row is width pixels plus
        // pixelSkip.
        int nextRowIndex = pixelIndex + width + pixelSkip;
        while (height >= 2)
        {
            count = width;
            while (count >= 2)
            {
                int cb = data[dataIndex + 4];
                int cr = data[dataIndex + 5];
                decoder.kut(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                decoder.kut(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], cb, cr);
                decoder.kut(out pixels[nextRowIndex], (int)data[dataIndex + 2], cb, cr);
                decoder.kut(out pixels[nextRowIndex + 1], (int)data[dataIndex + 3], cb, cr);
                pixelIndex += 2;
                nextRowIndex += 2;
                dataIndex += 6;
                count -= 2;
            }
            // For an odd width the last block is still consumed in full, but only its left column,
            // bytes 0 and 2, is written.
            if (count == 1)
            {
                int cb = data[dataIndex + 4];
                int cr = data[dataIndex + 5];
                decoder.kut(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                decoder.kut(out pixels[nextRowIndex], (int)data[dataIndex + 2], cb, cr);
                pixelIndex++;
                nextRowIndex++;
                dataIndex += 6;
            }
            // Each index has covered width pixels, and adding width plus two skips moves it past
            // the rest of its own row and the whole other row of the pair. With width 4 and
            // pixelSkip 1, pixelIndex goes from 4 to 10, the start of the third row.
            pixelIndex += pixelSkip * 2 + width;
            nextRowIndex += pixelSkip * 2 + width;
            dataIndex += dataSkip;
            height -= 2;
        }
        // With an odd height the last row still reads whole six-byte blocks but uses only the top
        // luma bytes 0 and 1. nextRowIndex is advanced here but never written.
        if (height == 1)
        {
            count = width;
            while (count >= 2)
            {
                int cb = data[dataIndex + 4];
                int cr = data[dataIndex + 5];
                decoder.kut(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                decoder.kut(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], cb, cr);
                pixelIndex += 2;
                nextRowIndex += 2;
                dataIndex += 6;
                count -= 2;
            }
            if (count == 1)
            {
                int cb = data[dataIndex + 4];
                int cr = data[dataIndex + 5];
                decoder.kut(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
            }
        }
    }

    /// <summary>
    /// Source data comes in four-byte blocks per pair of pixels: two luma bytes followed by the cb
    /// and cr they share. Each result of decoder.kut is written straight into its pixel slot.
    /// </summary>
    private static void CopyYCbCr422(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        // dataSkip is given in pixels and becomes bytes at two bytes per pixel, so a skip of 3
        // moves dataIndex 6 bytes.
        dataSkip = dataSkip * 4 / 2;
        // The outer loop runs its body before testing, so this relies on a height of at least 1; a
        // width of 1 decodes no whole pair, only the odd last pixel.
        do
        {
            count = width >> 1;
            while (count-- > 0)
            {
                int cb = data[dataIndex + 2];
                int cr = data[dataIndex + 3];
                decoder.kut(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                decoder.kut(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], cb, cr);
                pixelIndex += 2;
                dataIndex += 4;
            }
            // An odd last pixel uses only byte 0 of its block but still advances dataIndex by the
            // full four bytes.
            if ((width & 1) != 0)
            {
                int cb = data[dataIndex + 2];
                int cr = data[dataIndex + 3];
                decoder.kut(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                pixelIndex++;
                dataIndex += 4;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
        while (--height != 0);
    }
}
