internal partial class BlockTransformer
{
    /// <summary>
    /// Decodes a block of height rows, width pixels each, into the int array. One kcj value is
    /// written per pixel, built from its first three bytes. After each row, pixelSkip and dataSkip
    /// move both cursors to the start of the next row. A height of 0 writes nothing.
    /// </summary>
    private static void DecodeRgb24Row(BlockTransformer owner, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int bytesPerPixel = owner.BytesPerPixel;
        // dataSkip arrives as a pixel count and becomes a byte count here. With 4 bytes per pixel,
        // a skip of 2 pixels becomes 8 bytes.
        dataSkip *= bytesPerPixel;
        while (height-- > 0)
        {
            int remaining = width;
            // The row is done eight pixels at a time, then the leftover pixels one by one. A width
            // of 19 runs two groups of eight, then 3 single pixels.
            while (remaining >= 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Only three bytes are read, but the cursor moves by BytesPerPixel. Any
                    // further bytes of each pixel are stepped over unread.
                    pixels[pixelIndex] = kcj((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2]);
                    pixelIndex++;
                    dataIndex += bytesPerPixel;
                }
                remaining -= 8;
            }
            for (int count = remaining; count > 0; count--)
            {
                pixels[pixelIndex] = kcj((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2]);
                pixelIndex++;
                dataIndex += bytesPerPixel;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    /// <summary>
    /// This follows the same row and stride scheme as DecodeRgb24Row, but passes four bytes per
    /// pixel to the four-argument kcj.
    /// </summary>
    private static void DecodeRgba32Row(BlockTransformer owner, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int bytesPerPixel = owner.BytesPerPixel;
        dataSkip *= bytesPerPixel;
        while (height-- > 0)
        {
            int remaining = width;
            while (remaining >= 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    pixels[pixelIndex] = kcj((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2], (int)data[dataIndex + 3]);
                    pixelIndex++;
                    dataIndex += bytesPerPixel;
                }
                remaining -= 8;
            }
            for (int count = remaining; count > 0; count--)
            {
                pixels[pixelIndex] = kcj((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2], (int)data[dataIndex + 3]);
                pixelIndex++;
                dataIndex += bytesPerPixel;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    /// <summary>
    /// Each colour byte is scaled by the pixel's fourth byte before the four values go to kcj. The
    /// stride and skip rules match the 8-bit decoders.
    /// </summary>
    private static void DecodePremultipliedRow(BlockTransformer owner, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int bytesPerPixel = owner.BytesPerPixel;
        dataSkip *= bytesPerPixel;
        while (height-- > 0)
        {
            x = width;
            while (x-- > 0)
            {
                int alpha = data[dataIndex + 3];
                // Adding 127 before dividing by 255 rounds to the nearest value. For a byte of 200
                // with alpha 128: (25600 + 127) / 255 = 100.
                int red = (data[dataIndex] * alpha + 127) / 255;
                int green = (data[dataIndex + 1] * alpha + 127) / 255;
                int blue = (data[dataIndex + 2] * alpha + 127) / 255;
                pixels[pixelIndex] = kcj(red, green, blue, alpha);
                pixelIndex++;
                dataIndex += bytesPerPixel;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    /// <summary>
    /// This is the 8-bit RGB path, but over short samples from PdfByteHelper.hft.
    /// </summary>
    private static void DecodeRgb16Row(BlockTransformer owner, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int bytesPerPixel = owner.BytesPerPixel;
        dataSkip *= bytesPerPixel;
        // The conversion starts at dataIndex, so samples are indexed from 0 rather than from
        // dataIndex.
        short[] samples = PdfByteHelper.hft(data, dataIndex, data.Length);
        int sampleIndex = 0;
        while (height-- > 0)
        {
            x = width;
            while (x-- > 0)
            {
                pixels[pixelIndex] = kcj(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2]);
                pixelIndex++;
                // The per-pixel step and the scaled dataSkip are both counted in sample positions,
                // using BytesPerPixel as the unit.
                sampleIndex += bytesPerPixel;
            }
            pixelIndex += pixelSkip;
            sampleIndex += dataSkip;
        }
    }

    private static void DecodeRgba16Row(BlockTransformer owner, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int bytesPerPixel = owner.BytesPerPixel;
        // The order of the conversion and the dataSkip scaling does not matter here, because
        // neither uses the other's result.
        short[] samples = PdfByteHelper.hft(data, dataIndex, data.Length);
        int sampleIndex = 0;
        dataSkip *= bytesPerPixel;
        while (height-- > 0)
        {
            x = width;
            while (x-- > 0)
            {
                pixels[pixelIndex] = kcj(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2], samples[sampleIndex + 3]);
                pixelIndex++;
                sampleIndex += bytesPerPixel;
            }
            pixelIndex += pixelSkip;
            sampleIndex += dataSkip;
        }
    }

    /// <summary>
    /// This combines the 16-bit sample path with the alpha weighting of DecodePremultipliedRow.
    /// Each sample first goes through the one-argument kcj.
    /// </summary>
    private static void DecodeUnpremultipliedRow(BlockTransformer owner, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int bytesPerPixel = owner.BytesPerPixel;
        dataSkip *= bytesPerPixel;
        short[] samples = PdfByteHelper.hft(data, dataIndex, data.Length);
        int sampleIndex = 0;
        while (height-- > 0)
        {
            x = width;
            while (x-- > 0)
            {
                // Alpha is converted first, because each colour channel below is multiplied by it
                // with the same +127 rounding.
                int alpha = kcj(samples[sampleIndex + 3]);
                int red = (kcj(samples[sampleIndex]) * alpha + 127) / 255;
                int green = (kcj(samples[sampleIndex + 1]) * alpha + 127) / 255;
                int blue = (kcj(samples[sampleIndex + 2]) * alpha + 127) / 255;
                pixels[pixelIndex] = kcj(red, green, blue, alpha);
                pixelIndex++;
                sampleIndex += bytesPerPixel;
            }
            pixelIndex += pixelSkip;
            sampleIndex += dataSkip;
        }
    }

    /// <summary>
    /// Each pixel's four bytes are read as C, M, Y, K and turned into three colour values. The
    /// division truncates, with no +127 rounding as in the alpha paths.
    /// </summary>
    private static void DecodeInvertedCmykRow(BlockTransformer owner, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int bytesPerPixel = owner.BytesPerPixel;
        dataSkip *= bytesPerPixel;
        while (height-- > 0)
        {
            int remaining = width;
            while (remaining >= 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    int key = 255 - data[dataIndex + 3];
                    // Each channel is (255 − K) × (255 − ink) / 255. With K = 128 and a byte of
                    // 55: 127 × 200 / 255 = 99. All-zero bytes give 255 on every channel.
                    int red = key * (255 - data[dataIndex]) / 255;
                    int green = key * (255 - data[dataIndex + 1]) / 255;
                    int blue = key * (255 - data[dataIndex + 2]) / 255;
                    pixels[pixelIndex] = kcj(red, green, blue);
                    pixelIndex++;
                    dataIndex += bytesPerPixel;
                }
                remaining -= 8;
            }
            for (int count = remaining; count > 0; count--)
            {
                int key = 255 - data[dataIndex + 3];
                int red = key * (255 - data[dataIndex]) / 255;
                int green = key * (255 - data[dataIndex + 1]) / 255;
                int blue = key * (255 - data[dataIndex + 2]) / 255;
                pixels[pixelIndex] = kcj(red, green, blue);
                pixelIndex++;
                dataIndex += bytesPerPixel;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    /// <summary>
    /// Each pixel takes exactly 3 bytes, whatever BytesPerPixel says. The row skip is scaled by 3
    /// for the same reason.
    /// </summary>
    private static void DecodeYCbCrRow(BlockTransformer owner, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        float first, second, third;
        int red, green, blue;
        dataSkip *= 3;
        while (height-- > 0)
        {
            x = width;
            while (x-- > 0)
            {
                // The first byte is read unsigned. The next two are cast through sbyte, so 200
                // becomes −56. The three values go to the ColorConverter in two steps.
                owner.ColorConverter.ajgk((int)data[dataIndex], (int)(sbyte)data[dataIndex + 1], (int)(sbyte)data[dataIndex + 2], out first, out second, out third);
                // The second ajgk call consumes the three floats from the first, so the two calls
                // must stay in this order.
                owner.ColorConverter.ajgk(first, second, third, out red, out green, out blue);
                pixels[pixelIndex] = kcj(red, green, blue);
                pixelIndex++;
                dataIndex += 3;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
    }

    /// <summary>
    /// Each 6-byte unit holds four luma bytes for a 2×2 pixel square, then a shared cb and cr. The
    /// top-left and top-right pixels use bytes 0 and 1; the lower pair uses bytes 2 and 3. Rows are
    /// decoded two at a time.
    /// </summary>
    private static void DecodeNibbleRow(BlockTransformer owner, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        // dataSkip is halved to whole units before being multiplied by 6. Halving first drops an
        // odd pixel, so 5 gives 12 bytes.
        dataSkip = dataSkip / 2 * 6;
        // lowerIndex points at the same column one row further down: a full width plus pixelSkip
        // past pixelIndex.
        int lowerIndex = pixelIndex + width + pixelSkip;
        while (height >= 2)
        {
            x = width;
            while (x >= 2)
            {
                int cb = data[dataIndex + 4];
                int cr = data[dataIndex + 5];
                owner.kcj(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                owner.kcj(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], cb, cr);
                owner.kcj(out pixels[lowerIndex], (int)data[dataIndex + 2], cb, cr);
                owner.kcj(out pixels[lowerIndex + 1], (int)data[dataIndex + 3], cb, cr);
                pixelIndex += 2;
                lowerIndex += 2;
                dataIndex += 6;
                x -= 2;
            }
            // With an odd width, the last unit fills only the left column, from bytes 0 and 2. It
            // still advances 6 bytes.
            if (x == 1)
            {
                int cb = data[dataIndex + 4];
                int cr = data[dataIndex + 5];
                owner.kcj(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                owner.kcj(out pixels[lowerIndex], (int)data[dataIndex + 2], cb, cr);
                pixelIndex++;
                lowerIndex++;
                dataIndex += 6;
            }
            // After the pair, pixelIndex sits width pixels past its row start. Adding width + 2 ×
            // pixelSkip jumps over the lower row, which was already written, to the next pair of
            // rows.
            pixelIndex += pixelSkip * 2 + width;
            lowerIndex += pixelSkip * 2 + width;
            dataIndex += dataSkip;
            height -= 2;
        }
        // With an odd height, the last row reads only the top luma bytes, 0 and 1, of each unit.
        // lowerIndex keeps advancing but is never written.
        if (height == 1)
        {
            x = width;
            while (x >= 2)
            {
                int cb = data[dataIndex + 4];
                int cr = data[dataIndex + 5];
                owner.kcj(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                owner.kcj(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], cb, cr);
                pixelIndex += 2;
                lowerIndex += 2;
                dataIndex += 6;
                x -= 2;
            }
            if (x == 1)
            {
                int cb = data[dataIndex + 4];
                int cr = data[dataIndex + 5];
                owner.kcj(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
            }
        }
    }

    /// <summary>
    /// The data holds pairs of pixels in 4 bytes: two luma bytes followed by a shared cb and cr.
    /// The outer loop is do-while, so its body runs before the row count is checked. This needs a
    /// height of at least 1; a width of 1 decodes no whole pair, only the odd last pixel.
    /// </summary>
    private static void DecodePackedRow(BlockTransformer owner, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        // The multiply runs before the halving, so an odd pixel skip is kept. A skip of 3 pixels
        // becomes 3 × 4 / 2 = 6 bytes, that is, 2 bytes per pixel.
        dataSkip = dataSkip * 4 / 2;
        do
        {
            x = width >> 1;
            while (x-- > 0)
            {
                int cb = data[dataIndex + 2];
                int cr = data[dataIndex + 3];
                owner.kcj(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                owner.kcj(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], cb, cr);
                pixelIndex += 2;
                dataIndex += 4;
            }
            // The leftover pixel uses the next unit's first luma byte and its cb and cr. The whole
            // 4-byte unit is consumed.
            if ((width & 1) != 0)
            {
                int cb = data[dataIndex + 2];
                int cr = data[dataIndex + 3];
                owner.kcj(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
                pixelIndex++;
                dataIndex += 4;
            }
            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
        while ((height = height - 1) != 0);
    }
}
