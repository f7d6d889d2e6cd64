/*
 * Decodes a rectangle of pixels from a byte buffer into an int array of packed colours, with one
 * static routine per source layout, all sharing one parameter list. Each routine walks the rows in
 * order. Target rows lie width plus targetSkip entries apart. The source moves by a per-pixel step
 * plus a row skip, and each routine first converts that skip from pixels into its own units. Most
 * routines take their per-pixel step from the decoder's pixelStride, while the others read
 * fixed-size byte groups. The colour math itself happens in PackColor, ScaleComponent,
 * ConvertYCbCr or the decoder's converter.
 */
using System;

internal partial class BlockDecoder
{
    /// <summary>
    /// Packs the first three bytes of each pixel into one colour; pixels lie pixelStride bytes
    /// apart, so any bytes past the third are passed over. Each row runs as blocks of 8 pixels plus
    /// a tail: a width of 19 gives two blocks of 8, then 3 single pixels, and a width of 0 writes
    /// nothing but still applies both row skips.
    /// </summary>
    private static void DecodeRgb24Rows(BlockDecoder decoder, int[] target, int targetIndex, int targetSkip, int column, int unused, int width, int rows, byte[] source, int sourceIndex, int sourceSkip)
    {
        int stride = decoder.pixelStride;
        // sourceSkip arrives in pixels and becomes bytes here; with a stride of 4, a skip of 10
        // pixels becomes 40 bytes.
        sourceSkip *= stride;
        // The post-decrement runs the body exactly rows times, and a count of zero or less decodes
        // nothing.
        while (rows-- > 0)
        {
            int remaining = width;
            while (remaining >= 8)
            {
                int count = 0;
                while (count < 8)
                {
                    target[targetIndex] = PackColor(source[sourceIndex], source[sourceIndex + 1], source[sourceIndex + 2]);
                    targetIndex++;
                    sourceIndex += stride;
                    count++;
                }
                remaining -= 8;
            }

            int rest = remaining;
            while (rest > 0)
            {
                target[targetIndex] = PackColor(source[sourceIndex], source[sourceIndex + 1], source[sourceIndex + 2]);
                targetIndex++;
                sourceIndex += stride;
                rest--;
            }

            // targetIndex counts ints and sourceIndex counts bytes, so each moves past its own gap
            // before the next row.
            targetIndex += targetSkip;
            sourceIndex += sourceSkip;
        }
    }

    /// <summary>
    /// Same loop shape as the three-byte routine, but it passes the fourth byte to PackColor as a
    /// fourth component, so the stride must be at least 4 for pixels not to overlap.
    /// </summary>
    private static void DecodeRgba32Rows(BlockDecoder decoder, int[] target, int targetIndex, int targetSkip, int column, int unused, int width, int rows, byte[] source, int sourceIndex, int sourceSkip)
    {
        int stride = decoder.pixelStride;
        sourceSkip *= stride;
        while (rows-- > 0)
        {
            int remaining = width;
            while (remaining >= 8)
            {
                int count = 0;
                while (count < 8)
                {
                    target[targetIndex] = PackColor(source[sourceIndex], source[sourceIndex + 1], source[sourceIndex + 2], source[sourceIndex + 3]);
                    targetIndex++;
                    sourceIndex += stride;
                    count++;
                }
                remaining -= 8;
            }

            int rest = remaining;
            while (rest > 0)
            {
                target[targetIndex] = PackColor(source[sourceIndex], source[sourceIndex + 1], source[sourceIndex + 2], source[sourceIndex + 3]);
                targetIndex++;
                sourceIndex += stride;
                rest--;
            }

            targetIndex += targetSkip;
            sourceIndex += sourceSkip;
        }
    }

    /// <summary>
    /// Scales the first three bytes by the fourth and rounds to the nearest value. Adding 127
    /// before dividing by 255 makes 200 with alpha 128 give 25727 / 255 = 100. A full alpha of 255
    /// leaves each value unchanged, and alpha 0 zeroes all three.
    /// </summary>
    private static void DecodePremultipliedRows(BlockDecoder decoder, int[] target, int targetIndex, int targetSkip, int column, int unused, int width, int rows, byte[] source, int sourceIndex, int sourceSkip)
    {
        int stride = decoder.pixelStride;
        sourceSkip *= stride;
        while (rows-- > 0)
        {
            // The column parameter is reused as the per-row counter, so its incoming value is
            // overwritten before it is read.
            column = width;
            while (column-- > 0)
            {
                int alpha = source[sourceIndex + 3];
                int red = (source[sourceIndex] * alpha + 127) / 255;
                int green = (source[sourceIndex + 1] * alpha + 127) / 255;
                int blue = (source[sourceIndex + 2] * alpha + 127) / 255;
                target[targetIndex] = PackColor(red, green, blue, alpha);
                targetIndex++;
                sourceIndex += stride;
            }

            targetIndex += targetSkip;
            sourceIndex += sourceSkip;
        }
    }

    private static void DecodeRgb24CompressedRows(BlockDecoder decoder, int[] target, int targetIndex, int targetSkip, int column, int unused, int width, int rows, byte[] source, int sourceIndex, int sourceSkip)
    {
        int stride = decoder.pixelStride;
        sourceSkip *= stride;
        // The sample array is built from source at sourceIndex. From here on only sampleIndex,
        // starting at 0, is read, so stride and the row skip count 16-bit samples rather than
        // bytes.
        short[] samples = HexHelper.ToInt16Array(source, sourceIndex, source.Length);
        int sampleIndex = 0;
        while (rows-- > 0)
        {
            column = width;
            while (column-- > 0)
            {
                // Unlike the alpha routine further down, these samples reach PackColor without
                // going through ScaleComponent.
                target[targetIndex] = PackColor(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2]);
                targetIndex++;
                sampleIndex += stride;
            }

            targetIndex += targetSkip;
            sampleIndex += sourceSkip;
        }
    }

    /// <summary>
    /// Four-sample counterpart of the routine above. Scaling sourceSkip after the array is built
    /// changes nothing, since that call does not use it.
    /// </summary>
    private static void DecodeRgba32CompressedRows(BlockDecoder decoder, int[] target, int targetIndex, int targetSkip, int column, int unused, int width, int rows, byte[] source, int sourceIndex, int sourceSkip)
    {
        int stride = decoder.pixelStride;
        short[] samples = HexHelper.ToInt16Array(source, sourceIndex, source.Length);
        int sampleIndex = 0;
        sourceSkip *= stride;
        while (rows-- > 0)
        {
            column = width;
            while (column-- > 0)
            {
                target[targetIndex] = PackColor(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2], samples[sampleIndex + 3]);
                targetIndex++;
                sampleIndex += stride;
            }

            targetIndex += targetSkip;
            sampleIndex += sourceSkip;
        }
    }

    /// <summary>
    /// Each sample first passes through ScaleComponent, and the fourth scaled sample then serves
    /// both as the multiplier for the other three and as the stored fourth component. The rounding
    /// keeps results in 0..255 when ScaleComponent returns values in that range.
    /// </summary>
    private static void DecodeAlphaCompressedRows(BlockDecoder decoder, int[] target, int targetIndex, int targetSkip, int column, int unused, int width, int rows, byte[] source, int sourceIndex, int sourceSkip)
    {
        int stride = decoder.pixelStride;
        sourceSkip *= stride;
        short[] samples = HexHelper.ToInt16Array(source, sourceIndex, source.Length);
        int sampleIndex = 0;
        while (rows-- > 0)
        {
            column = width;
            while (column-- > 0)
            {
                int alpha = ScaleComponent(samples[sampleIndex + 3]);
                int red = (ScaleComponent(samples[sampleIndex]) * alpha + 127) / 255;
                int green = (ScaleComponent(samples[sampleIndex + 1]) * alpha + 127) / 255;
                int blue = (ScaleComponent(samples[sampleIndex + 2]) * alpha + 127) / 255;
                target[targetIndex] = PackColor(red, green, blue, alpha);
                targetIndex++;
                sampleIndex += stride;
            }

            targetIndex += targetSkip;
            sampleIndex += sourceSkip;
        }
    }

    /// <summary>
    /// Builds three components from four bytes: each of the first three is inverted, multiplied by
    /// the inverted fourth, and divided by 255 with truncation. With a fourth byte of 0 and a first
    /// byte of 55, red is 255 * 200 / 255 = 200. A fourth byte of 155 gives a level of 100, so red
    /// becomes 100 * 200 / 255 = 78. A fourth byte of 255 yields 0 for all three.
    /// </summary>
    private static void DecodeInvertedAlphaRows(BlockDecoder decoder, int[] target, int targetIndex, int targetSkip, int column, int unused, int width, int rows, byte[] source, int sourceIndex, int sourceSkip)
    {
        int stride = decoder.pixelStride;
        sourceSkip *= stride;
        while (rows-- > 0)
        {
            int remaining = width;
            while (remaining >= 8)
            {
                int count = 0;
                while (count < 8)
                {
                    // A fourth byte of 0 gives full strength, 255.
                    int level = 255 - source[sourceIndex + 3];
                    int red = level * (255 - source[sourceIndex]) / 255;
                    int green = level * (255 - source[sourceIndex + 1]) / 255;
                    int blue = level * (255 - source[sourceIndex + 2]) / 255;
                    target[targetIndex] = PackColor(red, green, blue);
                    targetIndex++;
                    sourceIndex += stride;
                    count++;
                }
                remaining -= 8;
            }

            int rest = remaining;
            while (rest > 0)
            {
                int level = 255 - source[sourceIndex + 3];
                int red = level * (255 - source[sourceIndex]) / 255;
                int green = level * (255 - source[sourceIndex + 1]) / 255;
                int blue = level * (255 - source[sourceIndex + 2]) / 255;
                target[targetIndex] = PackColor(red, green, blue);
                targetIndex++;
                sourceIndex += stride;
                rest--;
            }

            targetIndex += targetSkip;
            sourceIndex += sourceSkip;
        }
    }

    /// <summary>
    /// Ignores pixelStride and always reads 3 bytes per pixel, so the row skip is scaled by 3 as
    /// well. The first byte is read unsigned, while the next two are cast through sbyte, so 0xF0
    /// becomes -16 rather than 240. The converter maps these three values to floats x, y and z, and
    /// a second overload turns those into the integer red, green and blue that get packed.
    /// </summary>
    private static void DecodeConvertedRows(BlockDecoder decoder, int[] target, int targetIndex, int targetSkip, int column, int unused, int width, int rows, byte[] source, int sourceIndex, int sourceSkip)
    {
        float x;
        float y;
        float z;
        int red;
        int green;
        int blue;
        sourceSkip *= 3;
        while (rows-- > 0)
        {
            column = width;
            while (column-- > 0)
            {
                decoder.converter.Convert((int)source[sourceIndex], (int)(sbyte)source[sourceIndex + 1], (int)(sbyte)source[sourceIndex + 2], out x, out y, out z);
                decoder.converter.Convert(x, y, z, out red, out green, out blue);
                target[targetIndex] = PackColor(red, green, blue);
                targetIndex++;
                sourceIndex += 3;
            }

            targetIndex += targetSkip;
            sourceIndex += sourceSkip;
        }
    }

    /// <summary>
    /// Reads 6-byte blocks that each cover a 2x2 square of pixels. Bytes 0 and 1 are the upper
    /// row's Y values, bytes 2 and 3 the lower row's, and bytes 4 and 5 the cb and cr shared by all
    /// four pixels.
    /// </summary>
    private static void DecodeRowPairs(BlockDecoder decoder, int[] target, int targetIndex, int targetSkip, int column, int unused, int width, int rows, byte[] source, int sourceIndex, int sourceSkip)
    {
        int cb;
        int cr;
        // Halves the pixel skip to whole blocks, then converts it to bytes: a skip of 4 gives 12,
        // and so does an odd skip of 5, because integer division drops the half. The result is
        // added once per pair of rows.
        sourceSkip = sourceSkip / 2 * 6;
        // Points lowerIndex at the same column one target row down, since each row spans width
        // plus targetSkip entries.
        int lowerIndex = targetIndex + width + targetSkip;
        while (rows >= 2)
        {
            column = width;
            while (column >= 2)
            {
                cb = source[sourceIndex + 4];
                cr = source[sourceIndex + 5];
                decoder.ConvertYCbCr(out target[targetIndex], source[sourceIndex], cb, cr);
                decoder.ConvertYCbCr(out target[targetIndex + 1], source[sourceIndex + 1], cb, cr);
                decoder.ConvertYCbCr(out target[lowerIndex], source[sourceIndex + 2], cb, cr);
                decoder.ConvertYCbCr(out target[lowerIndex + 1], source[sourceIndex + 3], cb, cr);
                targetIndex += 2;
                lowerIndex += 2;
                sourceIndex += 6;
                column -= 2;
            }

            // An odd width ends on a half-used block: only the left column's Y values, bytes 0 and
            // 2, are read, yet the full 6 bytes are consumed.
            if (column == 1)
            {
                cb = source[sourceIndex + 4];
                cr = source[sourceIndex + 5];
                decoder.ConvertYCbCr(out target[targetIndex], source[sourceIndex], cb, cr);
                decoder.ConvertYCbCr(out target[lowerIndex], source[sourceIndex + 2], cb, cr);
                targetIndex++;
                lowerIndex++;
                sourceIndex += 6;
            }

            // At this point targetIndex sits at the end of the upper row. Adding targetSkip
            // reaches the lower row, and adding width plus targetSkip more passes over that row,
            // which is already filled. With a width of 10 and a skip of 2, the step is 2 * 2 + 10
            // = 14.
            targetIndex += targetSkip * 2 + width;
            lowerIndex += targetSkip * 2 + width;
            sourceIndex += sourceSkip;
            rows -= 2;
        }

        // An odd row count leaves one last row, which reads the same blocks but uses only their
        // upper Y values, bytes 0 and 1.
        if (rows == 1)
        {
            column = width;
            while (column >= 2)
            {
                cb = source[sourceIndex + 4];
                cr = source[sourceIndex + 5];
                decoder.ConvertYCbCr(out target[targetIndex], source[sourceIndex], cb, cr);
                decoder.ConvertYCbCr(out target[targetIndex + 1], source[sourceIndex + 1], cb, cr);
                targetIndex += 2;
                lowerIndex += 2;
                sourceIndex += 6;
                column -= 2;
            }

            if (column == 1)
            {
                cb = source[sourceIndex + 4];
                cr = source[sourceIndex + 5];
                decoder.ConvertYCbCr(out target[targetIndex], source[sourceIndex], cb, cr);
            }
        }
    }

    /// <summary>
    /// Reads 4-byte blocks that each cover two side-by-side pixels: bytes 0 and 1 are their Y
    /// values, and bytes 2 and 3 the shared cb and cr. The row count is decremented before the loop
    /// test, so a count of n decodes n rows.
    /// </summary>
    private static void DecodeInterlacedRows(BlockDecoder decoder, int[] target, int targetIndex, int targetSkip, int column, int unused, int width, int rows, byte[] source, int sourceIndex, int sourceSkip)
    {
        // Converts the pixel skip to bytes at 2 bytes per pixel, so a skip of 6 gives 6 * 4 / 2 =
        // 12. Multiplying first keeps an odd skip exact, so 5 gives 10.
        sourceSkip = sourceSkip * 4 / 2;
        // The outer loop is do-while, so its body runs at least once before the row count is
        // tested; a width of 1 decodes no whole pair, only the odd trailing pixel.
        do
        {
            column = width >> 1;
            while (column-- > 0)
            {
                int cb = source[sourceIndex + 2];
                int cr = source[sourceIndex + 3];
                decoder.ConvertYCbCr(out target[targetIndex], source[sourceIndex], cb, cr);
                decoder.ConvertYCbCr(out target[targetIndex + 1], source[sourceIndex + 1], cb, cr);
                targetIndex += 2;
                sourceIndex += 4;
            }

            // The odd last pixel consumes a whole 4-byte block but uses only its first Y value.
            if ((width & 1) != 0)
            {
                int cb = source[sourceIndex + 2];
                int cr = source[sourceIndex + 3];
                decoder.ConvertYCbCr(out target[targetIndex], source[sourceIndex], cb, cr);
                targetIndex++;
                sourceIndex += 4;
            }

            targetIndex += targetSkip;
            sourceIndex += sourceSkip;
        } while ((rows = rows - 1) != 0);
    }
}
