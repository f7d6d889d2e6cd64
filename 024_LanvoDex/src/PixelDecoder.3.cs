internal partial class PixelDecoder {
    /// <summary>
    /// Copies a rectangle of 8-bit contiguous samples into the int raster, with one raster entry
    /// per pixel that kvb builds from the pixel's first three samples. decoder.kuj is the step in
    /// bytes between pixels, so multiplying fromSkew by it turns a source skew counted in pixels
    /// into bytes; for example, kuj 4 and fromSkew 10 skip 40 bytes. The x and y arguments are not
    /// read here.
    /// </summary>
    private static void PutRgbContig8(PixelDecoder decoder, int[] raster, int rasterOffset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew) {
        int num = decoder.kuj;
        fromSkew *= num;
        while (height-- > 0) {
            int remaining = width;
            // Each row is done in runs of eight, then the leftover pixels. Width 19 gives two runs
            // and then 3 single pixels, the same output as one plain loop.
            for (; remaining >= 8; remaining -= 8) {
                for (int j = 0; j < 8; j++) {
                    raster[rasterOffset] = kvb(buffer[bufferOffset], buffer[bufferOffset + 1], buffer[bufferOffset + 2]);
                    rasterOffset++;
                    bufferOffset += num;
                }
            }
            for (int k = remaining; k > 0; k--) {
                raster[rasterOffset] = kvb(buffer[bufferOffset], buffer[bufferOffset + 1], buffer[bufferOffset + 2]);
                rasterOffset++;
                bufferOffset += num;
            }
            // toSkew steps over raster entries outside the rectangle so the next row starts at its
            // own column.
            rasterOffset += toSkew;
            bufferOffset += fromSkew;
        }
    }
    /// <summary>
    /// Follows the same walk as the three-sample variant, but kvb also receives the fourth sample
    /// of each pixel, unchanged.
    /// </summary>
    private static void PutRgbaContig8(PixelDecoder decoder, int[] raster, int rasterOffset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew) {
        int num = decoder.kuj;
        fromSkew *= num;
        while (height-- > 0) {
            int remaining = width;
            for (; remaining >= 8; remaining -= 8) {
                for (int j = 0; j < 8; j++) {
                    raster[rasterOffset] = kvb(buffer[bufferOffset], buffer[bufferOffset + 1], buffer[bufferOffset + 2], buffer[bufferOffset + 3]);
                    rasterOffset++;
                    bufferOffset += num;
                }
            }
            for (int k = remaining; k > 0; k--) {
                raster[rasterOffset] = kvb(buffer[bufferOffset], buffer[bufferOffset + 1], buffer[bufferOffset + 2], buffer[bufferOffset + 3]);
                rasterOffset++;
                bufferOffset += num;
            }
            rasterOffset += toSkew;
            bufferOffset += fromSkew;
        }
    }
    /// <summary>
    /// x is reused as the column counter. The fourth sample scales the first three before kvb gets
    /// them.
    /// </summary>
    private static void PutRgbUnassocAlphaContig8(PixelDecoder decoder, int[] raster, int rasterOffset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew) {
        int num = decoder.kuj;
        fromSkew *= num;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                int a = buffer[bufferOffset + 3];
                // Multiplying by the fourth sample and dividing by 255 with +127 rounds to the
                // nearest value: r 200 and a 128 give (25600+127)/255 = 100, and a 255 leaves
                // every value unchanged.
                int r = (buffer[bufferOffset] * a + 127) / 255;
                int g = (buffer[bufferOffset + 1] * a + 127) / 255;
                int b = (buffer[bufferOffset + 2] * a + 127) / 255;
                raster[rasterOffset] = kvb(r, g, b, a);
                rasterOffset++;
                bufferOffset += num;
            }
            rasterOffset += toSkew;
            bufferOffset += fromSkew;
        }
    }
    /// <summary>
    /// Dispatcher.hyk turns the byte buffer into a short array starting at bufferOffset. The short
    /// index then starts at 0 and bufferOffset is not read again, so kuj and the skew count in
    /// shorts here.
    /// </summary>
    private static void PutRgbContig16(PixelDecoder decoder, int[] raster, int rasterOffset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew) {
        int num = decoder.kuj;
        fromSkew *= num;
        short[] array = Dispatcher.hyk(buffer, bufferOffset, buffer.Length);
        int num2 = 0;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                raster[rasterOffset] = kvb(array[num2], array[num2 + 1], array[num2 + 2]);
                rasterOffset++;
                num2 += num;
            }
            rasterOffset += toSkew;
            num2 += fromSkew;
        }
    }
    /// <summary>
    /// The short-array walk matches the three-sample 16-bit path. fromSkew is scaled after the
    /// array is obtained, which doesn't change the result.
    /// </summary>
    private static void PutRgbaContig16(PixelDecoder decoder, int[] raster, int rasterOffset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew) {
        int num = decoder.kuj;
        short[] array = Dispatcher.hyk(buffer, bufferOffset, buffer.Length);
        int num2 = 0;
        fromSkew *= num;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                raster[rasterOffset] = kvb(array[num2], array[num2 + 1], array[num2 + 2], array[num2 + 3]);
                rasterOffset++;
                num2 += num;
            }
            rasterOffset += toSkew;
            num2 += fromSkew;
        }
    }
    /// <summary>
    /// Each 16-bit sample goes through the single-argument kvb first, then gets the same
    /// round-to-nearest scaling by the fourth value as in the 8-bit unassociated path.
    /// </summary>
    private static void PutRgbUnassocAlphaContig16(PixelDecoder decoder, int[] raster, int rasterOffset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew) {
        int num = decoder.kuj;
        fromSkew *= num;
        short[] array = Dispatcher.hyk(buffer, bufferOffset, buffer.Length);
        int num2 = 0;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                int num3 = kvb(array[num2 + 3]);
                int num4 = (kvb(array[num2]) * num3 + 127) / 255;
                int num5 = (kvb(array[num2 + 1]) * num3 + 127) / 255;
                int num6 = (kvb(array[num2 + 2]) * num3 + 127) / 255;
                raster[rasterOffset] = kvb(num4, num5, num6, num3);
                rasterOffset++;
                num2 += num;
            }
            rasterOffset += toSkew;
            num2 += fromSkew;
        }
    }
    /// <summary>
    /// Sample 3 is subtracted from 255, and that factor scales the inverted other three. Samples
    /// 0,0,0,51 give a factor of 204 and each output is 204*255/255 = 204. Sample 0 at 255 makes
    /// the first output 0. Division truncates.
    /// </summary>
    private static void PutCmykContig8(PixelDecoder decoder, int[] raster, int rasterOffset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew) {
        int num = decoder.kuj;
        fromSkew *= num;
        while (height-- > 0) {
            int remaining = width;
            for (; remaining >= 8; remaining -= 8) {
                for (int j = 0; j < 8; j++) {
                    short num2 = (short)(255 - buffer[bufferOffset + 3]);
                    short num3 = (short)(num2 * (255 - buffer[bufferOffset]) / 255);
                    short num4 = (short)(num2 * (255 - buffer[bufferOffset + 1]) / 255);
                    short num5 = (short)(num2 * (255 - buffer[bufferOffset + 2]) / 255);
                    raster[rasterOffset] = kvb(num3, num4, num5);
                    rasterOffset++;
                    bufferOffset += num;
                }
            }
            for (int k = remaining; k > 0; k--) {
                short num2 = (short)(255 - buffer[bufferOffset + 3]);
                short num3 = (short)(num2 * (255 - buffer[bufferOffset]) / 255);
                short num4 = (short)(num2 * (255 - buffer[bufferOffset + 1]) / 255);
                short num5 = (short)(num2 * (255 - buffer[bufferOffset + 2]) / 255);
                raster[rasterOffset] = kvb(num3, num4, num5);
                rasterOffset++;
                bufferOffset += num;
            }
            rasterOffset += toSkew;
            bufferOffset += fromSkew;
        }
    }
    /// <summary>
    /// Pixels are a fixed 3 bytes apart here, so fromSkew is multiplied by 3 and kuj is not read.
    /// </summary>
    private static void PutCieLabContig8(PixelDecoder decoder, int[] raster, int rasterOffset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew) {
        fromSkew *= 3;
        while (height-- > 0) {
            x = width;
            while (x-- > 0) {
                float num;
                float num2;
                float num3;
                // The second and third bytes are cast to sbyte, so values 128 to 255 pass as
                // negative; for example, 0xF0 passes as -16. The first call's three floats feed
                // the second call, whose ints go to kvb.
                decoder.kux.ajzx(buffer[bufferOffset], (sbyte)buffer[bufferOffset + 1], (sbyte)buffer[bufferOffset + 2], out num, out num2, out num3);
                int num4;
                int num5;
                int num6;
                decoder.kux.ajzx(num, num2, num3, out num4, out num5, out num6);
                raster[rasterOffset] = kvb(num4, num5, num6);
                rasterOffset++;
                bufferOffset += 3;
            }
            rasterOffset += toSkew;
            bufferOffset += fromSkew;
        }
    }
    /// <summary>
    /// Reads 6-byte blocks that cover a 2x2 pixel tile: bytes 0 and 1 belong to the upper row,
    /// bytes 2 and 3 to the row beneath, and bytes 4 and 5 are shared by all four pixels. fromSkew
    /// is a pixel count, halved into blocks and multiplied by 6 bytes, so 4 gives 12 and 3 gives 6.
    /// </summary>
    private static void PutYCbCr22Contig8(PixelDecoder decoder, int[] raster, int rasterOffset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew) {
        fromSkew = fromSkew / 2 * 6;
        // num tracks the lower row of each pair, starting one full row width plus the skew past
        // rasterOffset.
        int num = rasterOffset + width + toSkew;
        while (height >= 2) {
            x = width;
            while (x >= 2) {
                byte b = buffer[bufferOffset + 4];
                byte b2 = buffer[bufferOffset + 5];
                // The out argument makes decoder.kvb write straight into the raster slot, so no
                // return value is stored.
                decoder.kvb(out raster[rasterOffset], buffer[bufferOffset], b, b2);
                decoder.kvb(out raster[rasterOffset + 1], buffer[bufferOffset + 1], b, b2);
                decoder.kvb(out raster[num], buffer[bufferOffset + 2], b, b2);
                decoder.kvb(out raster[num + 1], buffer[bufferOffset + 3], b, b2);
                rasterOffset += 2;
                num += 2;
                bufferOffset += 6;
                x -= 2;
            }
            // With an odd width the last block covers one column, so only bytes 0 and 2 are
            // written, but the whole 6-byte block is still consumed.
            if (x == 1) {
                byte b = buffer[bufferOffset + 4];
                byte b2 = buffer[bufferOffset + 5];
                decoder.kvb(out raster[rasterOffset], buffer[bufferOffset], b, b2);
                decoder.kvb(out raster[num], buffer[bufferOffset + 2], b, b2);
                rasterOffset++;
                num++;
                bufferOffset += 6;
            }
            // Both pointers jump past the row the other one already filled, plus two skews, so
            // rasterOffset lands on the upper row of the next pair.
            rasterOffset += toSkew * 2 + width;
            num += toSkew * 2 + width;
            bufferOffset += fromSkew;
            height -= 2;
        }
        // A lone final row uses only the upper-row bytes of each block. Bytes 2 and 3 are skipped,
        // and num is no longer read.
        if (height == 1) {
            x = width;
            while (x >= 2) {
                byte b = buffer[bufferOffset + 4];
                byte b2 = buffer[bufferOffset + 5];
                decoder.kvb(out raster[rasterOffset], buffer[bufferOffset], b, b2);
                decoder.kvb(out raster[rasterOffset + 1], buffer[bufferOffset + 1], b, b2);
                rasterOffset += 2;
                num += 2;
                bufferOffset += 6;
                x -= 2;
            }
            if (x == 1) {
                byte b = buffer[bufferOffset + 4];
                byte b2 = buffer[bufferOffset + 5];
                decoder.kvb(out raster[rasterOffset], buffer[bufferOffset], b, b2);
            }
        }
    }
    /// <summary>
    /// Reads 4-byte blocks for two horizontally adjacent pixels: two per-pixel bytes, then two
    /// bytes shared by both. fromSkew in pixels becomes 4 bytes per 2 pixels, so 6 gives 12.
    /// </summary>
    private static void PutYCbCr21Contig8(PixelDecoder decoder, int[] raster, int rasterOffset, int toSkew, int x, int y, int width, int height, byte[] buffer, int bufferOffset, int fromSkew) {
        fromSkew = fromSkew * 4 / 2;
        // The do-while handles a row before testing height, so rows are produced until height
        // counts down to zero.
        do {
            x = width >> 1;
            while (x > 0) {
                byte b = buffer[bufferOffset + 2];
                byte b2 = buffer[bufferOffset + 3];
                decoder.kvb(out raster[rasterOffset], buffer[bufferOffset], b, b2);
                decoder.kvb(out raster[rasterOffset + 1], buffer[bufferOffset + 1], b, b2);
                rasterOffset += 2;
                bufferOffset += 4;
                x--;
            }
            // For an odd width the final pixel uses byte 0 alone, yet the pointer still advances
            // by a full 4-byte block.
            if ((width & 1) != 0) {
                byte b3 = buffer[bufferOffset + 2];
                byte b4 = buffer[bufferOffset + 3];
                decoder.kvb(out raster[rasterOffset], buffer[bufferOffset], b3, b4);
                rasterOffset++;
                bufferOffset += 4;
            }
            rasterOffset += toSkew;
            bufferOffset += fromSkew;
        } while (--height != 0);
    }
}
