internal partial class ImageDecoder
{
    /// <summary>
    /// Runs once before the type is first used, so the single static ColorProfile assigned here is
    /// shared by every ImageDecoder instance.
    /// </summary>
    static ImageDecoder()
    {
        xyzColorSpace = new ColorProfile(new float[] { 3.241f, -1.5374f, -0.4986f }, new float[] { -0.9692f, 1.876f, 0.0416f }, new float[] { 0.0556f, -0.204f, 1.057f }, 100f, 100f, 100f, 255, 255, 255, 1f, 1f, 1f, 2.4f, 2.4f, 2.4f);
    }

    public delegate bool RowPredicate(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int width);

    /// <summary>
    /// Matches the planar routines BlendRgbRows through ConvertRows: each channel has its own start
    /// index into data, each index moves by one per pixel, and dataSkip is added to every index
    /// after each row.
    /// </summary>
    public delegate void RowBlendAction(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int counter, int reserved, int width, int height, byte[] data, int firstIndex, int secondIndex, int thirdIndex, int fourthIndex, int dataSkip);

    /// <summary>
    /// Matches WriteRgbRows, WriteGrayRows, WriteCmykRows and ApplyLookupRows, which walk one
    /// interleaved index into data; each of them converts dataSkip from pixels to bytes at its own
    /// bytes per pixel.
    /// </summary>
    public delegate void RowWriteAction(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int counter, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip);

    /// <summary>
    /// Reads rows packed in 6-byte groups: four per-pixel samples followed by a Cb/Cr pair shared
    /// by those four horizontally adjacent pixels. Both loops are do-while, so width must be at
    /// least 4 and height at least 1. Example: width 10 gives two full groups plus one tail group
    /// for the last 2 pixels, 18 bytes per row.
    /// </summary>
    private static void WriteRgbRows(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int counter, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        do
        {
            counter = width >> 2;
            do
            {
                int blockCb = data[dataIndex + 4];
                int blockCr = data[dataIndex + 5];
                decoder.ConvertPixel(out pixels[pixelIndex], data[dataIndex], blockCb, blockCr);
                decoder.ConvertPixel(out pixels[pixelIndex + 1], data[dataIndex + 1], blockCb, blockCr);
                decoder.ConvertPixel(out pixels[pixelIndex + 2], data[dataIndex + 2], blockCb, blockCr);
                decoder.ConvertPixel(out pixels[pixelIndex + 3], data[dataIndex + 3], blockCb, blockCr);
                pixelIndex += 4;
                dataIndex += 6;
            }
            while (--counter != 0);

            // A tail of 1 to 3 pixels still occupies a whole 6-byte group and takes its chroma
            // from bytes +4 and +5 of that group; the unused sample slots are stepped over.
            if ((width & 3) != 0)
            {
                int restCb = data[dataIndex + 4];
                int restCr = data[dataIndex + 5];
                int rest = width & 3;
                if (rest == 3)
                {
                    decoder.ConvertPixel(out pixels[pixelIndex + 2], data[dataIndex + 2], restCb, restCr);
                }
                if (rest >= 2)
                {
                    decoder.ConvertPixel(out pixels[pixelIndex + 1], data[dataIndex + 1], restCb, restCr);
                }
                decoder.ConvertPixel(out pixels[pixelIndex], data[dataIndex], restCb, restCr);
                pixelIndex += rest;
                dataIndex += 6;
            }

            pixelIndex += pixelSkip;
            // dataSkip counts pixels, so it becomes bytes at 6 bytes per 4 pixels with integer
            // truncation; a skip of 8 pixels becomes 12 bytes and a skip of 2 becomes 3.
            dataIndex += dataSkip * 6 / 4;
        }
        while (--height != 0);
    }

    /// <summary>
    /// Reads full-resolution triples of sample, Cb and Cr, one triple per output pixel; width and
    /// height must be at least 1 because both loops test only after decrementing.
    /// </summary>
    private static void WriteGrayRows(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int counter, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        // Converts the pixel skip to bytes once, at 3 bytes per pixel, before any row is read.
        dataSkip *= 3;
        do
        {
            counter = width;
            do
            {
                int cb = data[dataIndex + 1];
                int cr = data[dataIndex + 2];
                decoder.ConvertPixel(out pixels[pixelIndex], data[dataIndex], cb, cr);
                pixelIndex++;
                dataIndex += 3;
            }
            while (--counter != 0);

            pixelIndex += pixelSkip;
            dataIndex += dataSkip;
        }
        while (--height != 0);
    }

    /// <summary>
    /// Fills two output rows per pass from 4-byte groups: byte 0 is the pixel in the upper row,
    /// byte 1 the pixel directly below it, and bytes 2 and 3 are the Cb/Cr pair both of them share.
    /// </summary>
    private static void WriteCmykRows(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int counter, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        dataSkip = dataSkip * 4;
        // Start of the row below, one full output stride of width plus pixelSkip past pixelIndex.
        int nextRowIndex = pixelIndex + width + pixelSkip;

        while (height >= 2)
        {
            counter = width;
            do
            {
                int pairCb = data[dataIndex + 2];
                int pairCr = data[dataIndex + 3];
                decoder.ConvertPixel(out pixels[pixelIndex], data[dataIndex], pairCb, pairCr);
                decoder.ConvertPixel(out pixels[nextRowIndex], data[dataIndex + 1], pairCb, pairCr);
                pixelIndex++;
                nextRowIndex++;
                dataIndex += 4;
            }
            while (--counter != 0);

            // Each index has already moved width pixels, so adding width plus two skips lands
            // exactly two rows down; with width 5 and pixelSkip 3, pixelIndex goes 0, then 5, then
            // 16, the start of row 2 at stride 8.
            pixelIndex += pixelSkip * 2 + width;
            nextRowIndex += pixelSkip * 2 + width;
            dataIndex += dataSkip;
            height -= 2;
        }

        // An odd final row keeps the same 4-byte layout and ignores byte 1, the sample that would
        // belong to the absent row below.
        if (height == 1)
        {
            counter = width;
            do
            {
                int cb = data[dataIndex + 2];
                int cr = data[dataIndex + 3];
                decoder.ConvertPixel(out pixels[pixelIndex], data[dataIndex], cb, cr);
                pixelIndex++;
                dataIndex += 4;
            }
            while (--counter != 0);
        }
    }

    /// <summary>
    /// Packs three separate 8-bit planes, one start index each, into RGB pixels. The inner loop
    /// handles runs of 8 and the tail loop the remaining 0 to 7 pixels, which gives the same result
    /// as a plain per-pixel loop; zero width or height writes nothing.
    /// </summary>
    private static void BlendRgbRows(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int counter, int reserved, int width, int height, byte[] data, int firstIndex, int secondIndex, int thirdIndex, int fourthIndex, int dataSkip)
    {
        while (height-- > 0)
        {
            int left = width;
            while (left >= 8)
            {
                for (int done = 0; done < 8; done++)
                {
                    pixels[pixelIndex] = PackRgb(data[firstIndex], data[secondIndex], data[thirdIndex]);
                    pixelIndex++;
                    firstIndex++;
                    secondIndex++;
                    thirdIndex++;
                }
                left -= 8;
            }

            for (int tail = left; tail > 0; tail--)
            {
                pixels[pixelIndex] = PackRgb(data[firstIndex], data[secondIndex], data[thirdIndex]);
                pixelIndex++;
                firstIndex++;
                secondIndex++;
                thirdIndex++;
            }

            // Row padding in data is the same for every plane, so one dataSkip advances all three
            // channel indexes.
            firstIndex += dataSkip;
            secondIndex += dataSkip;
            thirdIndex += dataSkip;
            pixelIndex += pixelSkip;
        }
    }

    /// <summary>
    /// Same traversal as BlendRgbRows with a fourth plane passed straight to PackRgba, so colour
    /// values are stored without being multiplied by alpha.
    /// </summary>
    private static void BlendRgbaRows(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int counter, int reserved, int width, int height, byte[] data, int firstIndex, int secondIndex, int thirdIndex, int fourthIndex, int dataSkip)
    {
        while (height-- > 0)
        {
            int left = width;
            while (left >= 8)
            {
                for (int done = 0; done < 8; done++)
                {
                    pixels[pixelIndex] = PackRgba(data[firstIndex], data[secondIndex], data[thirdIndex], data[fourthIndex]);
                    pixelIndex++;
                    firstIndex++;
                    secondIndex++;
                    thirdIndex++;
                    fourthIndex++;
                }
                left -= 8;
            }

            for (int tail = left; tail > 0; tail--)
            {
                pixels[pixelIndex] = PackRgba(data[firstIndex], data[secondIndex], data[thirdIndex], data[fourthIndex]);
                pixelIndex++;
                firstIndex++;
                secondIndex++;
                thirdIndex++;
                fourthIndex++;
            }

            firstIndex += dataSkip;
            secondIndex += dataSkip;
            thirdIndex += dataSkip;
            fourthIndex += dataSkip;
            pixelIndex += pixelSkip;
        }
    }

    /// <summary>
    /// Packs four 8-bit planes as RGBA with each colour premultiplied by alpha, rounded to nearest
    /// by adding 127 before the division by 255.
    /// </summary>
    private static void AlphaBlendRows(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int counter, int reserved, int width, int height, byte[] data, int firstIndex, int secondIndex, int thirdIndex, int fourthIndex, int dataSkip)
    {
        while (height-- > 0)
        {
            counter = width;
            while (counter-- > 0)
            {
                int alpha = data[fourthIndex];
                // Example: colour 200 with alpha 128 gives (25600 + 127) / 255 = 100; alpha 255
                // leaves any colour unchanged and alpha 0 gives 0.
                int red = (data[firstIndex] * alpha + 127) / 255;
                int green = (data[secondIndex] * alpha + 127) / 255;
                int blue = (data[thirdIndex] * alpha + 127) / 255;
                pixels[pixelIndex] = PackRgba(red, green, blue, alpha);
                pixelIndex++;
                firstIndex++;
                secondIndex++;
                thirdIndex++;
                fourthIndex++;
            }

            firstIndex += dataSkip;
            secondIndex += dataSkip;
            thirdIndex += dataSkip;
            fourthIndex += dataSkip;
            pixelIndex += pixelSkip;
        }
    }

    /// <summary>
    /// Treats data as 16-bit samples and packs three sample planes into each pixel with PackRgb16.
    /// </summary>
    private static void WriteIndexedRows(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int counter, int reserved, int width, int height, byte[] data, int firstIndex, int secondIndex, int thirdIndex, int fourthIndex, int dataSkip)
    {
        short[] samples = BufferDecoder.ReadInt16Array(data, 0, data.Length);
        // Channel start indexes arrive as byte offsets and are halved into sample indexes, so they
        // must be even; byte offset 6 becomes sample 3. dataSkip is not halved and is therefore
        // applied in samples.
        firstIndex /= 2;
        secondIndex /= 2;
        thirdIndex /= 2;

        while (height-- > 0)
        {
            for (counter = 0; counter < width; counter++)
            {
                pixels[pixelIndex] = PackRgb16(samples[firstIndex], samples[secondIndex], samples[thirdIndex]);
                pixelIndex++;
                firstIndex++;
                secondIndex++;
                thirdIndex++;
            }

            firstIndex += dataSkip;
            secondIndex += dataSkip;
            thirdIndex += dataSkip;
            pixelIndex += pixelSkip;
        }
    }

    /// <summary>
    /// 16-bit counterpart of BlendRgbaRows: four sample planes go to PackRgba16, with the same
    /// halving of byte offsets and a dataSkip counted in samples.
    /// </summary>
    private static void WriteGrayRowsAlpha(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int counter, int reserved, int width, int height, byte[] data, int firstIndex, int secondIndex, int thirdIndex, int fourthIndex, int dataSkip)
    {
        short[] samples = BufferDecoder.ReadInt16Array(data, 0, data.Length);
        firstIndex /= 2;
        secondIndex /= 2;
        thirdIndex /= 2;
        fourthIndex /= 2;

        while (height-- > 0)
        {
            for (counter = 0; counter < width; counter++)
            {
                pixels[pixelIndex] = PackRgba16(samples[firstIndex], samples[secondIndex], samples[thirdIndex], samples[fourthIndex]);
                pixelIndex++;
                firstIndex++;
                secondIndex++;
                thirdIndex++;
                fourthIndex++;
            }

            firstIndex += dataSkip;
            secondIndex += dataSkip;
            thirdIndex += dataSkip;
            fourthIndex += dataSkip;
            pixelIndex += pixelSkip;
        }
    }

    /// <summary>
    /// 16-bit counterpart of AlphaBlendRows: each sample is first reduced with Scale16To8, then the
    /// colours are premultiplied by the reduced alpha with the same rounding and packed as 8-bit
    /// RGBA.
    /// </summary>
    private static void WriteCmykRowsAlpha(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int counter, int reserved, int width, int height, byte[] data, int firstIndex, int secondIndex, int thirdIndex, int fourthIndex, int dataSkip)
    {
        short[] samples = BufferDecoder.ReadInt16Array(data, 0, data.Length);
        firstIndex /= 2;
        secondIndex /= 2;
        thirdIndex /= 2;
        fourthIndex /= 2;

        while (height-- > 0)
        {
            counter = width;
            while (counter-- > 0)
            {
                int alpha = Scale16To8(samples[fourthIndex]);
                int red = (Scale16To8(samples[firstIndex]) * alpha + 127) / 255;
                int green = (Scale16To8(samples[secondIndex]) * alpha + 127) / 255;
                int blue = (Scale16To8(samples[thirdIndex]) * alpha + 127) / 255;
                pixels[pixelIndex] = PackRgba(red, green, blue, alpha);
                pixelIndex++;
                firstIndex++;
                secondIndex++;
                thirdIndex++;
                fourthIndex++;
            }

            firstIndex += dataSkip;
            secondIndex += dataSkip;
            thirdIndex += dataSkip;
            fourthIndex += dataSkip;
            pixelIndex += pixelSkip;
        }
    }

    /// <summary>
    /// Passes one byte from each of three planes through the decoder's colorConverter and packs its
    /// three outputs as RGB; the inner do-while needs a width of at least 1.
    /// </summary>
    private static void ConvertRows(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int counter, int reserved, int width, int height, byte[] data, int firstIndex, int secondIndex, int thirdIndex, int fourthIndex, int dataSkip)
    {
        while (height-- > 0)
        {
            counter = width;
            do
            {
                int red;
                int green;
                int blue;
                decoder.colorConverter.Convert(data[firstIndex], data[secondIndex], data[thirdIndex], out red, out green, out blue);
                pixels[pixelIndex] = PackRgb(red, green, blue);
                pixelIndex++;
                firstIndex++;
                secondIndex++;
                thirdIndex++;
            }
            while (--counter != 0);

            firstIndex += dataSkip;
            secondIndex += dataSkip;
            thirdIndex += dataSkip;
            pixelIndex += pixelSkip;
        }
    }

    /// <summary>
    /// Reads four bytes per pixel while stepping pixelSize bytes, so bytes past the fourth are
    /// skipped. Each of the first three bytes is inverted and scaled by the inverted fourth byte,
    /// then mapped through lookupTable.
    /// </summary>
    private static void ApplyLookupRows(ImageDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int counter, int reserved, int width, int height, byte[] data, int dataIndex, int dataSkip)
    {
        int pixelSize = decoder.PixelSize;
        byte[] table = decoder.lookupTable;
        // Converts the pixel skip to bytes at pixelSize bytes per pixel, once before the rows.
        dataSkip *= pixelSize;

        while (height-- > 0)
        {
            counter = width;
            while (counter-- > 0)
            {
                // Example: bytes 100 and 51 give black 204 and 204 * 155 / 255 = 124, truncated;
                // results always stay between 0 and 255, so lookupTable needs 256 entries.
                int black = 255 - data[dataIndex + 3];
                int red = black * (255 - data[dataIndex]) / 255;
                int green = black * (255 - data[dataIndex + 1]) / 255;
                int blue = black * (255 - data[dataIndex + 2]) / 255;
                pixels[pixelIndex] = PackRgb(table[red], table[green], table[blue]);
                pixelIndex++;
                dataIndex += pixelSize;
            }

            dataIndex += dataSkip;
            pixelIndex += pixelSkip;
        }
    }
}
