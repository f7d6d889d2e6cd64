internal partial class BlockDecoder {
    /// <summary>
    /// Converts a block of pixels into the int array, one row at a time, passing each pixel's first
    /// three bytes to jlp. bytesPerPixel is the stride between pixels, so any bytes past the third
    /// are stepped over. skip is the count of array slots left untouched after each row. sourceSkip
    /// arrives in pixels and is scaled to bytes here. For example, sourceSkip 2 with bytesPerPixel
    /// 4 becomes 8 bytes.
    /// </summary>
    private static void ReadRgbRows(BlockDecoder decoder, int[] pixels, int offset, int skip, int x, int y, int width, int height, byte[] source, int sourceOffset, int sourceSkip) {
        int remaining, count, left;
        int step = decoder.bytesPerPixel;
        sourceSkip *= step;
        while (height-- > 0) {
            remaining = width;
            // Runs of eight pixels followed by a tail loop together cover exactly width pixels. A
            // width of 19 gives two runs of eight, then 3 in the tail. A width under 8 uses only
            // the tail.
            while (remaining >= 8) {
                count = 0;
                while (count < 8) {
                    pixels[offset] = jlp((int)source[sourceOffset], (int)source[sourceOffset + 1], (int)source[sourceOffset + 2]);
                    offset++;
                    sourceOffset += step;
                    count++;
                }
                remaining -= 8;
            }
            left = remaining;
            while (left > 0) {
                pixels[offset] = jlp((int)source[sourceOffset], (int)source[sourceOffset + 1], (int)source[sourceOffset + 2]);
                offset++;
                sourceOffset += step;
                left--;
            }
            offset += skip;
            sourceOffset += sourceSkip;
        }
    }

    /// <summary>
    /// Same row walk as ReadRgbRows, but it hands jlp a fourth byte as well, so every pixel needs
    /// bytesPerPixel of at least 4 for the reads to stay inside its own pixel.
    /// </summary>
    private static void ReadRgbaRows(BlockDecoder decoder, int[] pixels, int offset, int skip, int x, int y, int width, int height, byte[] source, int sourceOffset, int sourceSkip) {
        int remaining, count, left;
        int step = decoder.bytesPerPixel;
        sourceSkip *= step;
        while (height-- > 0) {
            remaining = width;
            while (remaining >= 8) {
                count = 0;
                while (count < 8) {
                    pixels[offset] = jlp((int)source[sourceOffset], (int)source[sourceOffset + 1], (int)source[sourceOffset + 2], (int)source[sourceOffset + 3]);
                    offset++;
                    sourceOffset += step;
                    count++;
                }
                remaining -= 8;
            }
            left = remaining;
            while (left > 0) {
                pixels[offset] = jlp((int)source[sourceOffset], (int)source[sourceOffset + 1], (int)source[sourceOffset + 2], (int)source[sourceOffset + 3]);
                offset++;
                sourceOffset += step;
                left--;
            }
            offset += skip;
            sourceOffset += sourceSkip;
        }
    }

    /// <summary>
    /// Each color byte is scaled by the pixel's alpha (fourth byte) before it goes to jlp, rounding
    /// to nearest through the +127. With a color of 200 and alpha 128, (25600 + 127) / 255 gives
    /// 100. An alpha of 255 leaves the color unchanged, because the added 127 is below 255, and an
    /// alpha of 0 gives 0.
    /// </summary>
    private static void ReadUnpremultipliedRgbaRows(BlockDecoder decoder, int[] pixels, int offset, int skip, int x, int y, int width, int height, byte[] source, int sourceOffset, int sourceSkip) {
        int alpha, red, green, blue;
        int step = decoder.bytesPerPixel;
        sourceSkip *= step;
        while (height-- > 0) {
            // x is reused as this row's column countdown; it is reset from width on every row.
            x = width;
            while (x-- > 0) {
                alpha = source[sourceOffset + 3];
                red = (source[sourceOffset] * alpha + 127) / 255;
                green = (source[sourceOffset + 1] * alpha + 127) / 255;
                blue = (source[sourceOffset + 2] * alpha + 127) / 255;
                pixels[offset] = jlp(red, green, blue, alpha);
                offset++;
                sourceOffset += step;
            }
            offset += skip;
            sourceOffset += sourceSkip;
        }
    }

    /// <summary>
    /// gxb turns the bytes from sourceOffset to the end of source into short samples. From then on,
    /// positions are counted from zero in that sample array rather than in source, and they advance
    /// by bytesPerPixel samples per pixel.
    /// </summary>
    private static void ReadPackedRgbRows(BlockDecoder decoder, int[] pixels, int offset, int skip, int x, int y, int width, int height, byte[] source, int sourceOffset, int sourceSkip) {
        int step = decoder.bytesPerPixel;
        sourceSkip *= step;
        short[] samples = StreamHelper.gxb(source, sourceOffset, source.Length);
        int index = 0;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                pixels[offset] = jlp(samples[index], samples[index + 1], samples[index + 2]);
                offset++;
                index += step;
            }
            offset += skip;
            // After scaling, sourceSkip is applied in sample units, as the per-pixel step is.
            index += sourceSkip;
        }
    }

    /// <summary>
    /// Four-sample version of ReadPackedRgbRows. Scaling sourceSkip after the gxb call changes
    /// nothing, because it is only read inside the loop.
    /// </summary>
    private static void ReadPackedRgbaRows(BlockDecoder decoder, int[] pixels, int offset, int skip, int x, int y, int width, int height, byte[] source, int sourceOffset, int sourceSkip) {
        int step = decoder.bytesPerPixel;
        short[] samples = StreamHelper.gxb(source, sourceOffset, source.Length);
        int index = 0;
        sourceSkip *= step;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                pixels[offset] = jlp(samples[index], samples[index + 1], samples[index + 2], samples[index + 3]);
                offset++;
                index += step;
            }
            offset += skip;
            index += sourceSkip;
        }
    }

    /// <summary>
    /// Each sample first goes through the one-argument jlp. The alpha result then scales the three
    /// color results with the same rounding as ReadUnpremultipliedRgbaRows, and all four values are
    /// passed to jlp.
    /// </summary>
    private static void ReadPackedPremultipliedRows(BlockDecoder decoder, int[] pixels, int offset, int skip, int x, int y, int width, int height, byte[] source, int sourceOffset, int sourceSkip) {
        int step = decoder.bytesPerPixel;
        sourceSkip *= step;
        short[] samples = StreamHelper.gxb(source, sourceOffset, source.Length);
        int index = 0;
        int alpha, red, green, blue;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                alpha = jlp(samples[index + 3]);
                red = (jlp(samples[index]) * alpha + 127) / 255;
                green = (jlp(samples[index + 1]) * alpha + 127) / 255;
                blue = (jlp(samples[index + 2]) * alpha + 127) / 255;
                pixels[offset] = jlp(red, green, blue, alpha);
                offset++;
                index += step;
            }
            offset += skip;
            index += sourceSkip;
        }
    }

    /// <summary>
    /// Every byte is inverted (255 minus it). The inverted fourth byte then scales each inverted
    /// color byte, with the division truncating. A fourth byte of 0 and a color byte of 55 give 255
    /// * 200 / 255 = 200, while a fourth byte of 255 makes all three colors 0. Each product is at
    /// most 65025 and each result at most 255, so the short casts hold them.
    /// </summary>
    private static void ReadInvertedAlphaRows(BlockDecoder decoder, int[] pixels, int offset, int skip, int x, int y, int width, int height, byte[] source, int sourceOffset, int sourceSkip) {
        int remaining, count, left;
        int step = decoder.bytesPerPixel;
        short key, red, green, blue;
        sourceSkip *= step;
        while (height-- > 0) {
            remaining = width;
            while (remaining >= 8) {
                count = 0;
                while (count < 8) {
                    key = (short)(255 - source[sourceOffset + 3]);
                    red = (short)(key * (255 - source[sourceOffset]) / 255);
                    green = (short)(key * (255 - source[sourceOffset + 1]) / 255);
                    blue = (short)(key * (255 - source[sourceOffset + 2]) / 255);
                    pixels[offset] = jlp((int)red, (int)green, (int)blue);
                    offset++;
                    sourceOffset += step;
                    count++;
                }
                remaining -= 8;
            }
            left = remaining;
            while (left > 0) {
                key = (short)(255 - source[sourceOffset + 3]);
                red = (short)(key * (255 - source[sourceOffset]) / 255);
                green = (short)(key * (255 - source[sourceOffset + 1]) / 255);
                blue = (short)(key * (255 - source[sourceOffset + 2]) / 255);
                pixels[offset] = jlp((int)red, (int)green, (int)blue);
                offset++;
                sourceOffset += step;
                left--;
            }
            offset += skip;
            sourceOffset += sourceSkip;
        }
    }

    /// <summary>
    /// Reads a fixed 3 bytes per pixel, and sourceSkip is scaled by 3 to match; bytesPerPixel is
    /// not consulted.
    /// </summary>
    private static void ReadSignedRgbRows(BlockDecoder decoder, int[] pixels, int offset, int skip, int x, int y, int width, int height, byte[] source, int sourceOffset, int sourceSkip) {
        float first, second, third;
        int red, green, blue;
        sourceSkip *= 3;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                // The first byte is read unsigned and the other two are reinterpreted as signed,
                // so 0xF0 gives -16. The first afvt overload yields three floats, and the second
                // overload turns them into the three ints passed to jlp.
                decoder.colorConverter.afvt((int)source[sourceOffset], (int)(sbyte)source[sourceOffset + 1], (int)(sbyte)source[sourceOffset + 2], out first, out second, out third);
                decoder.colorConverter.afvt(first, second, third, out red, out green, out blue);
                pixels[offset] = jlp(red, green, blue);
                offset++;
                sourceOffset += 3;
            }
            offset += skip;
            sourceOffset += sourceSkip;
        }
    }

    /// <summary>
    /// Fills two destination rows per pass. Each 6-byte group covers a 2x2 block: bytes 0 and 1
    /// feed the top row, bytes 2 and 3 feed the one below, and bytes 4 and 5 are shared by all four
    /// pixels.
    /// </summary>
    private static void ReadInterleavedRows(BlockDecoder decoder, int[] pixels, int offset, int skip, int x, int y, int width, int height, byte[] source, int sourceOffset, int sourceSkip) {
        int nextRow, blue, red;
        // The division comes first, so an odd sourceSkip loses its remainder: 5 becomes 2 * 6 = 12
        // bytes.
        sourceSkip = sourceSkip / 2 * 6;
        // nextRow starts one destination row below offset, since width + skip is the distance from
        // one row start to the next.
        nextRow = offset + width + skip;
        while (height >= 2) {
            x = width;
            while (x >= 2) {
                blue = source[sourceOffset + 4];
                red = source[sourceOffset + 5];
                decoder.jlp(out pixels[offset], (int)source[sourceOffset], blue, red);
                decoder.jlp(out pixels[offset + 1], (int)source[sourceOffset + 1], blue, red);
                decoder.jlp(out pixels[nextRow], (int)source[sourceOffset + 2], blue, red);
                decoder.jlp(out pixels[nextRow + 1], (int)source[sourceOffset + 3], blue, red);
                offset += 2;
                nextRow += 2;
                sourceOffset += 6;
                x -= 2;
            }
            // An odd width ends with a half block that uses bytes 0 and 2 for the left column but
            // still consumes the whole 6-byte group.
            if (x == 1) {
                blue = source[sourceOffset + 4];
                red = source[sourceOffset + 5];
                decoder.jlp(out pixels[offset], (int)source[sourceOffset], blue, red);
                decoder.jlp(out pixels[nextRow], (int)source[sourceOffset + 2], blue, red);
                offset++;
                nextRow++;
                sourceOffset += 6;
            }
            // offset stands at the end of the top row. Adding skip reaches the lower row, width
            // passes over it, and the second skip lands on the next pair's top row. nextRow moves
            // the same distance.
            offset += skip * 2 + width;
            nextRow += skip * 2 + width;
            sourceOffset += sourceSkip;
            height -= 2;
        }
        // A height of 0 ends here. A height of 1, or the last row of an odd height, gets the
        // single-row pass below, which reads only the top-row bytes 0 and 1 of each group.
        if (height != 1) return;
        x = width;
        while (x >= 2) {
            blue = source[sourceOffset + 4];
            red = source[sourceOffset + 5];
            decoder.jlp(out pixels[offset], (int)source[sourceOffset], blue, red);
            decoder.jlp(out pixels[offset + 1], (int)source[sourceOffset + 1], blue, red);
            offset += 2;
            nextRow += 2;
            sourceOffset += 6;
            x -= 2;
        }
        if (x == 1) {
            blue = source[sourceOffset + 4];
            red = source[sourceOffset + 5];
            decoder.jlp(out pixels[offset], (int)source[sourceOffset], blue, red);
        }
    }

    /// <summary>
    /// Two horizontally adjacent pixels share one 4-byte group: bytes 0 and 1 are their own
    /// samples, and bytes 2 and 3 are shared by both when passed to jlp.
    /// </summary>
    private static void ReadHalfWidthRows(BlockDecoder decoder, int[] pixels, int offset, int skip, int x, int y, int width, int height, byte[] source, int sourceOffset, int sourceSkip) {
        int blue, red;
        // The multiplication comes first, so sourceSkip counts as 2 bytes per pixel: 3 becomes 6.
        sourceSkip = sourceSkip * 4 / 2;
        // The outer do-while loop runs its body before testing, so the method expects a height of
        // at least 1; a width of 1 decodes no whole pair, only the half pair.
        do {
            // width >> 1 is the count of whole pairs; a width of 7 gives 3 pairs plus the odd
            // pixel handled below.
            x = width >> 1;
            while (x-- > 0) {
                blue = source[sourceOffset + 2];
                red = source[sourceOffset + 3];
                decoder.jlp(out pixels[offset], (int)source[sourceOffset], blue, red);
                decoder.jlp(out pixels[offset + 1], (int)source[sourceOffset + 1], blue, red);
                offset += 2;
                sourceOffset += 4;
            }
            // The odd last pixel still consumes a full 4-byte group, keeping the next row aligned
            // to group boundaries.
            if ((width & 1) != 0) {
                blue = source[sourceOffset + 2];
                red = source[sourceOffset + 3];
                decoder.jlp(out pixels[offset], (int)source[sourceOffset], blue, red);
                offset++;
                sourceOffset += 4;
            }
            offset += skip;
            sourceOffset += sourceSkip;
        } while (--height != 0);
    }
}
