internal partial class ImageDecoder
{
    /// <summary>
    /// Copies one palette colour per pixel, using each source byte as the palette index and keeping
    /// only element 0 of that entry. Like every reader here, it walks `height` rows of `width`
    /// pixels. The source advances `pixelSize` bytes per pixel, so only the first byte of each
    /// pixel is read. After each row, `pixelPadding` is added to the output index and `dataPadding`
    /// to the source index, so both are already in their own units.
    /// </summary>
    static void ReadIndexedPixels(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width,
                    int height, byte[] data, int dataIndex, int dataPadding)
    {
        int pixelSize = decoder.PixelSize;
        int[][] palette = decoder.Palette;
        while (height-- > 0)
        {
            // The `count` argument is ignored and reset to the row width here, so each row
            // restarts the countdown.
            count = width;
            while (count-- > 0)
            {
                pixels[pixelIndex] = palette[data[dataIndex]][0];
                pixelIndex++;
                dataIndex += pixelSize;
            }

            pixelIndex += pixelPadding;
            dataIndex += dataPadding;
        }
    }

    /// <summary>
    /// Like `ReadIndexedPixels`, but each sample is 16 bits and only its high byte selects the
    /// palette entry.
    /// </summary>
    static void ReadIndexedShortPixels(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width,
                    int height, byte[] data, int dataIndex, int dataPadding)
    {
        int pixelSize = decoder.PixelSize;
        int[][] palette = decoder.Palette;
        while (height-- > 0)
        {
            // The 16-bit values are decoded afresh for each row, starting at the current
            // `dataIndex`, so `valueIndex` restarts at zero on every row.
            short[] values = BufferDecoder.ᜅ(data, dataIndex, data.Length - dataIndex);
            int valueIndex = 0;
            count = width;
            while (count-- > 0)
            {
                // Masking with 65535 clears the sign bits the short gains when widened to int,
                // before the shift. For example, 0x1234 gives palette index 0x12, and 0xFF00 gives
                // index 0xFF rather than a negative number.
                pixels[pixelIndex] = palette[(values[valueIndex] & 65535) >> 8][0];
                pixelIndex++;
                // `dataIndex` counts bytes, two per value, while `valueIndex` counts values. Both
                // must advance together so the next row's decode starts in the right place.
                dataIndex += 2 * pixelSize;
                valueIndex += pixelSize;
            }

            pixelIndex += pixelPadding;
            dataIndex += dataPadding;
        }
    }

    /// <summary>
    /// Each source byte holds eight pixels. The whole byte indexes the palette, whose entry holds
    /// eight ready-made colours in output order.
    /// </summary>
    static void Unpack1BitPixels(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width,
                    int height, byte[] data, int dataIndex, int dataPadding)
    {
        int[][] palette = decoder.Palette;
        // `dataPadding` arrives in pixels and is turned into bytes here. For example, 16 pixels of
        // padding skip 2 bytes, and any remainder under 8 is dropped.
        dataPadding /= 8;
        while (height-- > 0)
        {
            int left = width;
            int[] entry;
            while (left >= 8)
            {
                entry = palette[data[dataIndex]];
                dataIndex++;
                for (int i = 0; i < 8; i++)
                {
                    pixels[pixelIndex] = entry[i];
                    pixelIndex++;
                }

                left -= 8;
            }

            // A row whose width is not a multiple of 8 still uses a whole final byte, but copies
            // only the first `left` colours from its entry. For a width of 10, the row reads two
            // bytes and writes 8 + 2 pixels.
            if (left > 0)
            {
                entry = palette[data[dataIndex]];
                dataIndex++;
                for (int i = 0; i < left; i++)
                {
                    pixels[pixelIndex] = entry[i];
                    pixelIndex++;
                }
            }

            pixelIndex += pixelPadding;
            dataIndex += dataPadding;
        }
    }

    /// <summary>
    /// Same scheme as the 1-bit reader, with four pixels per byte and palette entries holding four
    /// colours each.
    /// </summary>
    static void Unpack2BitPixels(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width,
                  int height, byte[] data, int dataIndex, int dataPadding)
    {
        int[][] palette = decoder.Palette;
        // Padding is converted from pixels to bytes at four pixels per byte, so 8 pixels of
        // padding skip 2 bytes.
        dataPadding /= 4;
        while (height-- > 0)
        {
            int left = width;
            int[] entry;
            while (left >= 4)
            {
                entry = palette[data[dataIndex]];
                dataIndex++;
                for (int i = 0; i < 4; i++)
                {
                    pixels[pixelIndex] = entry[i];
                    pixelIndex++;
                }

                left -= 4;
            }

            if (left > 0)
            {
                entry = palette[data[dataIndex]];
                dataIndex++;
                for (int i = 0; i < left; i++)
                {
                    pixels[pixelIndex] = entry[i];
                    pixelIndex++;
                }
            }

            pixelIndex += pixelPadding;
            dataIndex += dataPadding;
        }
    }

    /// <summary>
    /// Same scheme again, with two pixels per byte and palette entries holding two colours each.
    /// </summary>
    static void Unpack4BitPixels(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width,
                  int height, byte[] data, int dataIndex, int dataPadding)
    {
        int[][] palette = decoder.Palette;
        dataPadding /= 2;
        while (height-- > 0)
        {
            int left = width;
            int[] entry;
            while (left >= 2)
            {
                entry = palette[data[dataIndex]];
                dataIndex++;
                for (int i = 0; i < 2; i++)
                {
                    pixels[pixelIndex] = entry[i];
                    pixelIndex++;
                }

                left -= 2;
            }

            // With an odd width, the last byte contributes only its first colour, entry[0].
            if (left != 0)
            {
                entry = palette[data[dataIndex]];
                dataIndex++;
                pixels[pixelIndex] = entry[0];
                pixelIndex++;
            }

            pixelIndex += pixelPadding;
            dataIndex += dataPadding;
        }
    }

    /// <summary>
    /// Reads three consecutive bytes per pixel as red, green and blue and passes them to ᜀ. When
    /// `pixelSize` is larger than 3, the extra bytes of each pixel are stepped over.
    /// </summary>
    static void Read24BitPixels(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width,
                  int height, byte[] data, int dataIndex, int dataPadding)
    {
        int pixelSize = decoder.PixelSize;
        // Here `dataPadding` is given in pixels and becomes bytes by multiplying with the pixel
        // size, unlike the bit-packed readers, which divide.
        dataPadding *= pixelSize;
        while (height-- > 0)
        {
            for (int column = 0; column < width; column++)
            {
                int red = data[dataIndex];
                int green = data[dataIndex + 1];
                int blue = data[dataIndex + 2];
                pixels[pixelIndex] = ᜀ(red, green, blue);
                pixelIndex++;
                dataIndex += pixelSize;
            }

            pixelIndex += pixelPadding;
            dataIndex += dataPadding;
        }
    }

    /// <summary>
    /// Like the 24-bit reader, but a fourth byte is read as alpha and passed to ᜀ as well.
    /// </summary>
    static void Read32BitPixels(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width,
                  int height, byte[] data, int dataIndex, int dataPadding)
    {
        int pixelSize = decoder.PixelSize;
        dataPadding *= pixelSize;
        while (height-- > 0)
        {
            for (int column = 0; column < width; column++)
            {
                int red = data[dataIndex];
                int green = data[dataIndex + 1];
                int blue = data[dataIndex + 2];
                int alpha = data[dataIndex + 3];
                pixels[pixelIndex] = ᜀ(red, green, blue, alpha);
                pixelIndex++;
                dataIndex += pixelSize;
            }

            pixelIndex += pixelPadding;
            dataIndex += dataPadding;
        }
    }

    /// <summary>
    /// Multiplies each colour byte by the pixel's alpha before packing. Adding 127 before dividing
    /// by 255 rounds to the nearest value. For example, red 200 with alpha 128 gives (25600 + 127)
    /// / 255 = 100.
    /// </summary>
    static void ReadPremultipliedRgbaPixels(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width,
                  int height, byte[] data, int dataIndex, int dataPadding)
    {
        int pixelSize = decoder.PixelSize;
        dataPadding *= pixelSize;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                int alpha = data[dataIndex + 3];
                int red = (data[dataIndex] * alpha + 127) / 255;
                int green = (data[dataIndex + 1] * alpha + 127) / 255;
                int blue = (data[dataIndex + 2] * alpha + 127) / 255;
                pixels[pixelIndex] = ᜀ(red, green, blue, alpha);
                pixelIndex++;
                dataIndex += pixelSize;
            }

            pixelIndex += pixelPadding;
            dataIndex += dataPadding;
        }
    }

    /// <summary>
    /// Decodes the source once into 16-bit values and then indexes them by `valueIndex`, so
    /// `dataIndex` is not advanced during the loop. The first three values of each pixel are passed
    /// to ᜀ as red, green and blue.
    /// </summary>
    static void ReadShortRgbPixels(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width,
                  int height, byte[] data, int dataIndex, int dataPadding)
    {
        int pixelSize = decoder.PixelSize;
        // Padding is scaled to 16-bit values, not bytes, because it is added to `valueIndex` after
        // each row.
        dataPadding *= pixelSize;
        short[] values = BufferDecoder.ᜅ(data, dataIndex, data.Length);
        int valueIndex = 0;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                pixels[pixelIndex] = ᜀ(values[valueIndex], values[valueIndex + 1], values[valueIndex + 2]);
                pixelIndex++;
                valueIndex += pixelSize;
            }

            pixelIndex += pixelPadding;
            valueIndex += dataPadding;
        }
    }

    /// <summary>
    /// Same layout as `ReadShortRgbPixels`, with a fourth 16-bit value passed as alpha.
    /// </summary>
    static void ReadShortRgbaPixels(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width,
                  int height, byte[] data, int dataIndex, int dataPadding)
    {
        int pixelSize = decoder.PixelSize;
        short[] values = BufferDecoder.ᜅ(data, dataIndex, data.Length);
        int valueIndex = 0;
        dataPadding *= pixelSize;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                pixels[pixelIndex] = ᜀ(values[valueIndex], values[valueIndex + 1], values[valueIndex + 2], values[valueIndex + 3]);
                pixelIndex++;
                valueIndex += pixelSize;
            }

            pixelIndex += pixelPadding;
            valueIndex += dataPadding;
        }
    }

    /// <summary>
    /// Each 16-bit sample goes through the one-argument ᜀ first. The resulting alpha then weights
    /// red, green and blue with the same round-to-nearest division by 255 as
    /// `ReadPremultipliedRgbaPixels`.
    /// </summary>
    static void ReadPremultipliedRgb16Pixels(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width,
                  int height, byte[] data, int dataIndex, int dataPadding)
    {
        int pixelSize = decoder.PixelSize;
        dataPadding *= pixelSize;
        short[] values = BufferDecoder.ᜅ(data, dataIndex, data.Length);
        int valueIndex = 0;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                // Alpha must be computed first because the three colour lines below depend on it.
                int alpha = ᜀ(values[valueIndex + 3]);
                int red = (ᜀ(values[valueIndex]) * alpha + 127) / 255;
                int green = (ᜀ(values[valueIndex + 1]) * alpha + 127) / 255;
                int blue = (ᜀ(values[valueIndex + 2]) * alpha + 127) / 255;
                pixels[pixelIndex] = ᜀ(red, green, blue, alpha);
                pixelIndex++;
                valueIndex += pixelSize;
            }

            pixelIndex += pixelPadding;
            valueIndex += dataPadding;
        }
    }

    /// <summary>
    /// Treats bytes 0 to 3 of each pixel as C, M, Y and K and produces RGB by subtracting each from
    /// 255, then scaling by the inverted K. For example, C = 0 and K = 0 give red = 255 * 255 / 255
    /// = 255. C = 255 or K = 255 gives red = 0. The division truncates.
    /// </summary>
    static void ReadInvertedCmykPixels(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width,
                  int height, byte[] data, int dataIndex, int dataPadding)
    {
        int pixelSize = decoder.PixelSize;
        dataPadding *= pixelSize;
        while (height-- > 0)
        {
            for (int column = 0; column < width; column++)
            {
                int black = 255 - data[dataIndex + 3];
                int red = black * (255 - data[dataIndex]) / 255;
                int green = black * (255 - data[dataIndex + 1]) / 255;
                int blue = black * (255 - data[dataIndex + 2]) / 255;
                pixels[pixelIndex] = ᜀ(red, green, blue);
                pixelIndex++;
                dataIndex += pixelSize;
            }

            pixelIndex += pixelPadding;
            dataIndex += dataPadding;
        }
    }

    /// <summary>
    /// Each pixel takes exactly three bytes: the first is read unsigned, and the next two are read
    /// as signed bytes in the range -128 to 127. They are converted by `decoder.converter`, first
    /// through `LabToXyz` and then `XyzToRgb`, before packing.
    /// </summary>
    static void ReadSignedYuvPixels(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width,
                  int height, byte[] data, int dataIndex, int dataPadding)
    {
        float x, y, z;
        int red, green, blue;
        // The stride is fixed at three bytes rather than taken from `PixelSize`, so padding in
        // pixels is multiplied by 3 to get bytes.
        dataPadding *= 3;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                // The casts to sbyte are what make the second and third components signed. Without
                // them, 200 would stay 200 instead of becoming -56.
                decoder.converter.LabToXyz(data[dataIndex], (sbyte)data[dataIndex + 1], (sbyte)data[dataIndex + 2], out x, out y, out z);
                decoder.converter.XyzToRgb(x, y, z, out red, out green, out blue);
                pixels[pixelIndex] = ᜀ(red, green, blue);
                pixelIndex++;
                dataIndex += 3;
            }

            pixelIndex += pixelPadding;
            dataIndex += dataPadding;
        }
    }
}
