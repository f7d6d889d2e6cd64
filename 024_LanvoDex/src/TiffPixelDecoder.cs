internal partial class TiffPixelDecoder {
    /// <summary>
    /// Per-pixel stride read by most unpack methods, used both to step through the source and to
    /// turn a pixel skew into an index skew.
    /// </summary>
    private short bytesPerPixel;
    /// <summary>
    /// Lookup table indexed directly by one source byte; UnpackPalette4Bit reads entries 0 and 1 of
    /// each row, so each entry expands one byte into two output pixels.
    /// </summary>
    private int[][] palettes;
    /// <summary>
    /// Used only by ConvertYcbcrToRgb, which chains its LabToXyz and XyzToRgb calls for every
    /// pixel.
    /// </summary>
    private ColorConverter colorConverter;

    /// <summary>
    /// Every source byte selects one palette entry that yields two pixels, so a row of width 5
    /// reads 3 bytes: two full pairs, then entry[0] alone. The x and y parameters go unused here;
    /// all the methods share one parameter list.
    /// </summary>
    private static void UnpackPalette4Bit(TiffPixelDecoder decoder, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew) {
        int[][] table = decoder.palettes;
        // The skew comes in pixels and two pixels share a byte, so a skew of 6 becomes 3 bytes; an
        // odd skew of 5 truncates to 2.
        sourceSkew /= 2;
        while (height-- > 0) {
            int remaining = width;
            while (remaining >= 2) {
                int[] entry = table[source[sourceIndex++]];
                for (int i = 0; i < 2; i++) {
                    dest[destIndex++] = entry[i];
                }
                remaining -= 2;
            }
            // An odd width still uses up a whole byte for its last pixel, but only the first
            // colour of that entry is written.
            if (remaining != 0) {
                int[] entry = table[source[sourceIndex++]];
                dest[destIndex++] = entry[0];
            }
            // Both skews are added after each row to jump over the padding, or the columns outside
            // the region, before the next row starts.
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Reads three consecutive bytes per pixel but advances by bytesPerPixel, so any extra channel
    /// bytes are skipped. The loop is unrolled by eight, and a tail loop covers the rest: width 19
    /// gives two blocks of eight, then three single pixels.
    /// </summary>
    private static void UnpackRgb24Bit(TiffPixelDecoder decoder, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew) {
        int step = decoder.bytesPerPixel;
        // Turns the pixel skew into a byte skew using the same stride as the pixel step.
        sourceSkew *= step;
        while (height-- > 0) {
            int remaining = width;
            for (; remaining >= 8; remaining -= 8) {
                for (int i = 0; i < 8; i++) {
                    dest[destIndex++] = PackRgb(source[sourceIndex], source[sourceIndex + 1], source[sourceIndex + 2]);
                    sourceIndex += step;
                }
            }
            for (; remaining > 0; remaining--) {
                dest[destIndex++] = PackRgb(source[sourceIndex], source[sourceIndex + 1], source[sourceIndex + 2]);
                sourceIndex += step;
            }
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Same walk as UnpackRgb24Bit, but four bytes are handed to PackRgba for each pixel.
    /// </summary>
    private static void UnpackRgb32Bit(TiffPixelDecoder decoder, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew) {
        int step = decoder.bytesPerPixel;
        sourceSkew *= step;
        while (height-- > 0) {
            int remaining = width;
            for (; remaining >= 8; remaining -= 8) {
                for (int i = 0; i < 8; i++) {
                    dest[destIndex++] = PackRgba(source[sourceIndex], source[sourceIndex + 1], source[sourceIndex + 2], source[sourceIndex + 3]);
                    sourceIndex += step;
                }
            }
            for (; remaining > 0; remaining--) {
                dest[destIndex++] = PackRgba(source[sourceIndex], source[sourceIndex + 1], source[sourceIndex + 2], source[sourceIndex + 3]);
                sourceIndex += step;
            }
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Multiplies each colour byte by alpha / 255, rounded to nearest by the +127 before the
    /// division. For example, red 200 with alpha 128 gives (25600 + 127) / 255 = 100. Alpha itself
    /// is written unchanged. The x parameter is reused here as the column counter.
    /// </summary>
    private static void UnpremultiplyArgb32(TiffPixelDecoder decoder, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew) {
        int step = decoder.bytesPerPixel;
        sourceSkew *= step;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                int alpha = source[sourceIndex + 3];
                // The product is at most 255 * 255 + 127, so int arithmetic cannot overflow and
                // the result stays in 0..255.
                int red = (source[sourceIndex] * alpha + 127) / 255;
                int green = (source[sourceIndex + 1] * alpha + 127) / 255;
                int blue = (source[sourceIndex + 2] * alpha + 127) / 255;
                dest[destIndex++] = PackRgba(red, green, blue, alpha);
                sourceIndex += step;
            }
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Walks a short array built by TiffTagReader.ToShortArray rather than the bytes, taking three
    /// samples per pixel.
    /// </summary>
    private static void UnpackRgb48Bit(TiffPixelDecoder decoder, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew) {
        int step = decoder.bytesPerPixel;
        sourceSkew *= step;
        short[] samples = TiffTagReader.ToShortArray(source, sourceIndex, source.Length);
        // The index starts at 0 rather than sourceIndex, because the start offset is passed to
        // ToShortArray instead.
        int index = 0;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                dest[destIndex++] = PackRgb16(samples[index], samples[index + 1], samples[index + 2]);
                // Advances by bytesPerPixel entries of the short array per pixel, and the skew
                // after each row uses that same factor.
                index += step;
            }
            destIndex += destSkew;
            index += sourceSkew;
        }
    }

    /// <summary>
    /// Same traversal as UnpackRgb48Bit, with four 16-bit samples per pixel passed to PackRgba16.
    /// </summary>
    private static void UnpackRgba64Bit(TiffPixelDecoder decoder, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew) {
        int step = decoder.bytesPerPixel;
        short[] samples = TiffTagReader.ToShortArray(source, sourceIndex, source.Length);
        int index = 0;
        sourceSkew *= step;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                dest[destIndex++] = PackRgba16(samples[index], samples[index + 1], samples[index + 2], samples[index + 3]);
                index += step;
            }
            destIndex += destSkew;
            index += sourceSkew;
        }
    }

    /// <summary>
    /// Brings each 16-bit sample down to 8 bits with Scale16To8 first, then applies the same
    /// rounded multiply by alpha as UnpremultiplyArgb32, and packs the result with the 8-bit
    /// PackRgba.
    /// </summary>
    private static void UnpremultiplyRgba64(TiffPixelDecoder decoder, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew) {
        int step = decoder.bytesPerPixel;
        sourceSkew *= step;
        short[] samples = TiffTagReader.ToShortArray(source, sourceIndex, source.Length);
        int index = 0;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                int alpha = Scale16To8(samples[index + 3]);
                int red = (Scale16To8(samples[index]) * alpha + 127) / 255;
                int green = (Scale16To8(samples[index + 1]) * alpha + 127) / 255;
                int blue = (Scale16To8(samples[index + 2]) * alpha + 127) / 255;
                dest[destIndex++] = PackRgba(red, green, blue, alpha);
                index += step;
            }
            destIndex += destSkew;
            index += sourceSkew;
        }
    }

    /// <summary>
    /// Each channel is (255 − K) * (255 − C) / 255, truncated. For example, C = 128 and K = 51 give
    /// 204 * 127 / 255 = 101. When C and K are both 0 the channel is 255. Like the RGB paths, the
    /// row is unrolled in blocks of eight with a scalar tail.
    /// </summary>
    private static void ConvertCmykToRgb(TiffPixelDecoder decoder, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew) {
        int step = decoder.bytesPerPixel;
        sourceSkew *= step;
        while (height-- > 0) {
            int remaining = width;
            for (; remaining >= 8; remaining -= 8) {
                for (int i = 0; i < 8; i++) {
                    // Inverting K first lets a single product combine the ink and black
                    // inversions; the result stays within 0..255, so the short casts lose nothing.
                    short black = (short)(255 - source[sourceIndex + 3]);
                    short red = (short)(black * (255 - source[sourceIndex]) / 255);
                    short green = (short)(black * (255 - source[sourceIndex + 1]) / 255);
                    short blue = (short)(black * (255 - source[sourceIndex + 2]) / 255);
                    dest[destIndex++] = PackRgb(red, green, blue);
                    sourceIndex += step;
                }
            }
            for (; remaining > 0; remaining--) {
                short black = (short)(255 - source[sourceIndex + 3]);
                short red = (short)(black * (255 - source[sourceIndex]) / 255);
                short green = (short)(black * (255 - source[sourceIndex + 1]) / 255);
                short blue = (short)(black * (255 - source[sourceIndex + 2]) / 255);
                dest[destIndex++] = PackRgb(red, green, blue);
                sourceIndex += step;
            }
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Takes three bytes per pixel: the first is read unsigned and the next two are reinterpreted
    /// as signed, so 200 becomes −56. The values pass through colorConverter in two stages before
    /// being packed.
    /// </summary>
    private static void ConvertYcbcrToRgb(TiffPixelDecoder decoder, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew) {
        // The stride here is fixed at 3 and does not use bytesPerPixel, so the skew is scaled by 3
        // as well.
        sourceSkew *= 3;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                float cieX, cieY, cieZ;
                int red, green, blue;
                decoder.colorConverter.LabToXyz(source[sourceIndex], (sbyte)source[sourceIndex + 1], (sbyte)source[sourceIndex + 2], out cieX, out cieY, out cieZ);
                decoder.colorConverter.XyzToRgb(cieX, cieY, cieZ, out red, out green, out blue);
                dest[destIndex++] = PackRgb(red, green, blue);
                sourceIndex += 3;
            }
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        }
    }

    /// <summary>
    /// Decodes groups of six bytes that cover a 2×2 block: bytes 0 and 1 are the top-row Y values,
    /// bytes 2 and 3 the bottom-row Y values, and bytes 4 and 5 are Cb and Cr, shared by all four
    /// pixels. Two output rows are filled per pass.
    /// </summary>
    private static void UnpackPlanarRows(TiffPixelDecoder decoder, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew) {
        // The pixel skew is halved into blocks, then multiplied by six bytes, so 4 becomes 12; an
        // odd skew of 5 also gives 12, because the division truncates.
        sourceSkew = sourceSkew / 2 * 6;
        // Points at the same column one destination row down, which is where the bottom half of
        // each block goes.
        int belowIndex = destIndex + width + destSkew;
        while (height >= 2) {
            x = width;
            while (x >= 2) {
                int cb = source[sourceIndex + 4];
                int cr = source[sourceIndex + 5];
                decoder.ConvertYcbcrPixel(out dest[destIndex], source[sourceIndex], cb, cr);
                decoder.ConvertYcbcrPixel(out dest[destIndex + 1], source[sourceIndex + 1], cb, cr);
                decoder.ConvertYcbcrPixel(out dest[belowIndex], source[sourceIndex + 2], cb, cr);
                decoder.ConvertYcbcrPixel(out dest[belowIndex + 1], source[sourceIndex + 3], cb, cr);
                destIndex += 2;
                belowIndex += 2;
                sourceIndex += 6;
                x -= 2;
            }
            // An odd width still uses up the full six-byte block for the last column, taking only
            // Y0 and Y2 from it.
            if (x == 1) {
                int cb = source[sourceIndex + 4];
                int cr = source[sourceIndex + 5];
                decoder.ConvertYcbcrPixel(out dest[destIndex], source[sourceIndex], cb, cr);
                decoder.ConvertYcbcrPixel(out dest[belowIndex], source[sourceIndex + 2], cb, cr);
                destIndex++;
                belowIndex++;
                sourceIndex += 6;
            }
            // The inner loop already advanced by width, so adding width plus two skews skips the
            // row that belowIndex filled and lands at the start of the next pair.
            destIndex += destSkew * 2 + width;
            belowIndex += destSkew * 2 + width;
            sourceIndex += sourceSkew;
            height -= 2;
        }
        // A leftover single row writes only the top-row Y values of each block but still steps six
        // bytes per block.
        if (height == 1) {
            x = width;
            while (x >= 2) {
                int cb = source[sourceIndex + 4];
                int cr = source[sourceIndex + 5];
                decoder.ConvertYcbcrPixel(out dest[destIndex], source[sourceIndex], cb, cr);
                decoder.ConvertYcbcrPixel(out dest[destIndex + 1], source[sourceIndex + 1], cb, cr);
                destIndex += 2;
                belowIndex += 2;
                sourceIndex += 6;
                x -= 2;
            }
            if (x == 1) {
                int cb = source[sourceIndex + 4];
                int cr = source[sourceIndex + 5];
                decoder.ConvertYcbcrPixel(out dest[destIndex], source[sourceIndex], cb, cr);
            }
        }
    }

    /// <summary>
    /// Decodes four-byte groups covering two horizontal pixels: Y0 and Y1, then the shared Cb and
    /// Cr.
    /// </summary>
    private static void UnpackFourBitRows(TiffPixelDecoder decoder, int[] dest, int destIndex, int destSkew, int x, int y, int width, int height, byte[] source, int sourceIndex, int sourceSkew) {
        // The pixel skew becomes a byte skew at four bytes per two pixels, so 6 becomes 12.
        sourceSkew = sourceSkew * 4 / 2;
        // The do-while runs its body before testing the count, so at least one row is always
        // processed.
        do {
            x = width >> 1;
            while (x > 0) {
                int cb = source[sourceIndex + 2];
                int cr = source[sourceIndex + 3];
                decoder.ConvertYcbcrPixel(out dest[destIndex], source[sourceIndex], cb, cr);
                decoder.ConvertYcbcrPixel(out dest[destIndex + 1], source[sourceIndex + 1], cb, cr);
                destIndex += 2;
                sourceIndex += 4;
                x--;
            }
            // An odd last pixel consumes a full four-byte group but uses only Y0 from it.
            if ((width & 1) != 0) {
                int cb = source[sourceIndex + 2];
                int cr = source[sourceIndex + 3];
                decoder.ConvertYcbcrPixel(out dest[destIndex], source[sourceIndex], cb, cr);
                destIndex++;
                sourceIndex += 4;
            }
            destIndex += destSkew;
            sourceIndex += sourceSkew;
        } while (--height != 0);
    }
}
