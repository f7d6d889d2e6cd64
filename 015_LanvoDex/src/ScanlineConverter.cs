internal partial class ScanlineConverter
{
    /// <summary>
    /// Converts rows of 8-bit RGB pixels into the int destination, one jlw result per pixel. The
    /// source stride per pixel comes from converter.jle, so extra bytes after the third are
    /// skipped. Each row is processed eight pixels at a time, then the remaining zero to seven
    /// pixels one by one.
    /// </summary>
    private static void ConvertRgb8(ScanlineConverter converter, int[] dest, int destOffset, int destGap, int count, int unused, int width, int height, byte[] src, int srcOffset, int srcGap)
    {
        int bytesPerPixel = converter.jle;
        // srcGap arrives in pixels and is turned into bytes here. For example, a gap of 2 with jle
        // 4 skips 8 bytes at each row end.
        srcGap *= bytesPerPixel;
        while (height-- > 0)
        {
            int remaining = width;
            while (remaining >= 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    dest[destOffset] = jlw((int)src[srcOffset], (int)src[srcOffset + 1], (int)src[srcOffset + 2]);
                    destOffset++;
                    srcOffset += bytesPerPixel;
                }
                remaining -= 8;
            }
            // Handles the width modulo 8 tail. For width 19, the unrolled loop runs twice and this
            // loop three times.
            for (int left = remaining; left > 0; left--)
            {
                dest[destOffset] = jlw((int)src[srcOffset], (int)src[srcOffset + 1], (int)src[srcOffset + 2]);
                destOffset++;
                srcOffset += bytesPerPixel;
            }
            // The gaps are added only after a full row, so the offsets jump from the end of one
            // row to the start of the next in both buffers.
            destOffset += destGap;
            srcOffset += srcGap;
        }
    }

    /// <summary>
    /// Works like the RGB version but passes a fourth byte to jlw, so jle must be at least 4 or
    /// reads will overlap the next pixel.
    /// </summary>
    private static void ConvertRgba8(ScanlineConverter converter, int[] dest, int destOffset, int destGap, int count, int unused, int width, int height, byte[] src, int srcOffset, int srcGap)
    {
        int bytesPerPixel = converter.jle;
        srcGap *= bytesPerPixel;
        while (height-- > 0)
        {
            int remaining = width;
            while (remaining >= 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    dest[destOffset] = jlw((int)src[srcOffset], (int)src[srcOffset + 1], (int)src[srcOffset + 2], (int)src[srcOffset + 3]);
                    destOffset++;
                    srcOffset += bytesPerPixel;
                }
                remaining -= 8;
            }
            for (int left = remaining; left > 0; left--)
            {
                dest[destOffset] = jlw((int)src[srcOffset], (int)src[srcOffset + 1], (int)src[srcOffset + 2], (int)src[srcOffset + 3]);
                destOffset++;
                srcOffset += bytesPerPixel;
            }
            destOffset += destGap;
            srcOffset += srcGap;
        }
    }

    /// <summary>
    /// Scales each colour byte by its own alpha byte before passing the result to jlw. There is no
    /// eight-pixel unrolling here.
    /// </summary>
    private static void ConvertRgbaPremultiplied8(ScanlineConverter converter, int[] dest, int destOffset, int destGap, int count, int unused, int width, int height, byte[] src, int srcOffset, int srcGap)
    {
        int bytesPerPixel = converter.jle;
        srcGap *= bytesPerPixel;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                int alpha = src[srcOffset + 3];
                // Adding 127 before dividing by 255 rounds to the nearest value. For red 200 and
                // alpha 128, (25600 + 127) / 255 gives 100. An alpha of 255 leaves the colour
                // unchanged, and an alpha of 0 gives 0.
                int red = (src[srcOffset] * alpha + 127) / 255;
                int green = (src[srcOffset + 1] * alpha + 127) / 255;
                int blue = (src[srcOffset + 2] * alpha + 127) / 255;
                dest[destOffset] = jlw(red, green, blue, alpha);
                destOffset++;
                srcOffset += bytesPerPixel;
            }
            destOffset += destGap;
            srcOffset += srcGap;
        }
    }

    /// <summary>
    /// The 16-bit paths first get a short array from PdfByteHelper.gxe, starting at srcOffset. They
    /// then walk it with an index that starts at 0, so strides and gaps are counted in samples, not
    /// bytes.
    /// </summary>
    private static void ConvertRgb16(ScanlineConverter converter, int[] dest, int destOffset, int destGap, int count, int unused, int width, int height, byte[] src, int srcOffset, int srcGap)
    {
        int samplesPerPixel = converter.jle;
        // The gap is scaled by samples per pixel, matching the index step used inside the loop.
        srcGap *= samplesPerPixel;
        short[] samples = PdfByteHelper.gxe(src, srcOffset, src.Length);
        int index = 0;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                dest[destOffset] = jlw(samples[index], samples[index + 1], samples[index + 2]);
                destOffset++;
                index += samplesPerPixel;
            }
            destOffset += destGap;
            index += srcGap;
        }
    }

    /// <summary>
    /// Here srcGap is scaled after gxe is called rather than before, but it is applied the same way
    /// as in the RGB 16-bit path.
    /// </summary>
    private static void ConvertRgba16(ScanlineConverter converter, int[] dest, int destOffset, int destGap, int count, int unused, int width, int height, byte[] src, int srcOffset, int srcGap)
    {
        int samplesPerPixel = converter.jle;
        short[] samples = PdfByteHelper.gxe(src, srcOffset, src.Length);
        int index = 0;
        srcGap *= samplesPerPixel;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                dest[destOffset] = jlw(samples[index], samples[index + 1], samples[index + 2], samples[index + 3]);
                destOffset++;
                index += samplesPerPixel;
            }
            destOffset += destGap;
            index += srcGap;
        }
    }

    private static void ConvertRgbaPremultiplied16(ScanlineConverter converter, int[] dest, int destOffset, int destGap, int count, int unused, int width, int height, byte[] src, int srcOffset, int srcGap)
    {
        int samplesPerPixel = converter.jle;
        srcGap *= samplesPerPixel;
        short[] samples = PdfByteHelper.gxe(src, srcOffset, src.Length);
        int index = 0;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                // Every sample goes through the one-argument jlw first, and the premultiply
                // arithmetic then uses those results. The rounding is the same as in the 8-bit
                // premultiplied path.
                int alpha = jlw(samples[index + 3]);
                int red = (jlw(samples[index]) * alpha + 127) / 255;
                int green = (jlw(samples[index + 1]) * alpha + 127) / 255;
                int blue = (jlw(samples[index + 2]) * alpha + 127) / 255;
                dest[destOffset] = jlw(red, green, blue, alpha);
                destOffset++;
                index += samplesPerPixel;
            }
            destOffset += destGap;
            index += srcGap;
        }
    }

    /// <summary>
    /// Converts four-component CMYK bytes to RGB with no colour management. Each channel is the
    /// product of (255 - ink) and (255 - K), divided by 255.
    /// </summary>
    private static void ConvertCmyk8(ScanlineConverter converter, int[] dest, int destOffset, int destGap, int count, int unused, int width, int height, byte[] src, int srcOffset, int srcGap)
    {
        int bytesPerPixel = converter.jle;
        srcGap *= bytesPerPixel;
        while (height-- > 0)
        {
            int remaining = width;
            while (remaining >= 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    // For K 51 and C 102, white is 204 and red is 204 * 153 / 255 = 122,
                    // truncated. All-zero inks give 255 in every channel.
                    int white = 255 - src[srcOffset + 3];
                    int red = white * (255 - src[srcOffset]) / 255;
                    int green = white * (255 - src[srcOffset + 1]) / 255;
                    int blue = white * (255 - src[srcOffset + 2]) / 255;
                    dest[destOffset] = jlw(red, green, blue);
                    destOffset++;
                    srcOffset += bytesPerPixel;
                }
                remaining -= 8;
            }
            for (int left = remaining; left > 0; left--)
            {
                int white = 255 - src[srcOffset + 3];
                int red = white * (255 - src[srcOffset]) / 255;
                int green = white * (255 - src[srcOffset + 1]) / 255;
                int blue = white * (255 - src[srcOffset + 2]) / 255;
                dest[destOffset] = jlw(red, green, blue);
                destOffset++;
                srcOffset += bytesPerPixel;
            }
            destOffset += destGap;
            srcOffset += srcGap;
        }
    }

    /// <summary>
    /// The stride is fixed at three bytes here, and converter.jle is not read.
    /// </summary>
    private static void ConvertLab8(ScanlineConverter converter, int[] dest, int destOffset, int destGap, int count, int unused, int width, int height, byte[] src, int srcOffset, int srcGap)
    {
        srcGap *= 3;
        while (height-- > 0)
        {
            count = width;
            while (count-- > 0)
            {
                float x;
                float y;
                float z;
                int red;
                int green;
                int blue;
                // L is read unsigned, while a and b are reinterpreted through sbyte as signed
                // values from -128 to 127, so byte 200 becomes -56. The result goes through
                // LabToXyz and then XyzToIndices before jlw.
                converter.jls.LabToXyz((int)src[srcOffset], (int)(sbyte)src[srcOffset + 1], (int)(sbyte)src[srcOffset + 2], out x, out y, out z);
                converter.jls.XyzToIndices(x, y, z, out red, out green, out blue);
                dest[destOffset] = jlw(red, green, blue);
                destOffset++;
                srcOffset += 3;
            }
            destOffset += destGap;
            srcOffset += srcGap;
        }
    }

    /// <summary>
    /// Reads 4:2:0 data as 6-byte blocks. Each block holds two top luma samples, two bottom luma
    /// samples, then Cb and Cr, which all four pixels share. Two destination rows are filled per
    /// pass.
    /// </summary>
    private static void ConvertYCbCr420(ScanlineConverter converter, int[] dest, int destOffset, int destGap, int count, int unused, int width, int height, byte[] src, int srcOffset, int srcGap)
    {
        // srcGap is halved in integer arithmetic and then counted in blocks of six bytes. A gap of
        // 5 gives 12 bytes.
        srcGap = srcGap / 2 * 6;
        // nextRow points at the pixel directly below destOffset, one row width plus destGap
        // further on.
        int nextRow = destOffset + width + destGap;
        while (height >= 2)
        {
            count = width;
            while (count >= 2)
            {
                int cb = src[srcOffset + 4];
                int cr = src[srcOffset + 5];
                converter.jlw(out dest[destOffset], (int)src[srcOffset], cb, cr);
                converter.jlw(out dest[destOffset + 1], (int)src[srcOffset + 1], cb, cr);
                converter.jlw(out dest[nextRow], (int)src[srcOffset + 2], cb, cr);
                converter.jlw(out dest[nextRow + 1], (int)src[srcOffset + 3], cb, cr);
                destOffset += 2;
                nextRow += 2;
                srcOffset += 6;
                count -= 2;
            }
            // With an odd width, the last block still uses 6 bytes but only its first top and
            // first bottom luma samples are written.
            if (count == 1)
            {
                int cb = src[srcOffset + 4];
                int cr = src[srcOffset + 5];
                converter.jlw(out dest[destOffset], (int)src[srcOffset], cb, cr);
                converter.jlw(out dest[nextRow], (int)src[srcOffset + 2], cb, cr);
                destOffset++;
                nextRow++;
                srcOffset += 6;
            }
            // At this point destOffset sits at the end of the top row. Adding destGap reaches the
            // bottom row, width skips that row, and a second destGap reaches the next top row;
            // nextRow moves the same way.
            destOffset += destGap * 2 + width;
            nextRow += destGap * 2 + width;
            srcOffset += srcGap;
            height -= 2;
        }
        // When the height is odd, the final single row uses only the top luma samples of each
        // block. The bottom samples and nextRow are ignored.
        if (height == 1)
        {
            count = width;
            while (count >= 2)
            {
                int cb = src[srcOffset + 4];
                int cr = src[srcOffset + 5];
                converter.jlw(out dest[destOffset], (int)src[srcOffset], cb, cr);
                converter.jlw(out dest[destOffset + 1], (int)src[srcOffset + 1], cb, cr);
                destOffset += 2;
                nextRow += 2;
                srcOffset += 6;
                count -= 2;
            }
            if (count == 1)
            {
                int cb = src[srcOffset + 4];
                int cr = src[srcOffset + 5];
                converter.jlw(out dest[destOffset], (int)src[srcOffset], cb, cr);
            }
        }
    }

    /// <summary>
    /// Reads 4:2:2 data as 4-byte blocks made of two luma samples followed by the Cb and Cr they
    /// share.
    /// </summary>
    private static void ConvertYCbCr422(ScanlineConverter converter, int[] dest, int destOffset, int destGap, int count, int unused, int width, int height, byte[] src, int srcOffset, int srcGap)
    {
        // The gap, given in pixels, becomes bytes at two bytes per pixel. A gap of 3 gives 6.
        srcGap = srcGap * 4 / 2;
        while (height-- > 0)
        {
            // width >> 1 counts the full pixel pairs. For width 7, there are three pairs plus one
            // leftover pixel.
            count = width >> 1;
            while (count-- > 0)
            {
                int cb = src[srcOffset + 2];
                int cr = src[srcOffset + 3];
                converter.jlw(out dest[destOffset], (int)src[srcOffset], cb, cr);
                converter.jlw(out dest[destOffset + 1], (int)src[srcOffset + 1], cb, cr);
                destOffset += 2;
                srcOffset += 4;
            }
            // The leftover pixel of an odd width still uses a whole 4-byte block, keeping the
            // source aligned for the next row.
            if ((width & 1) != 0)
            {
                int cb = src[srcOffset + 2];
                int cr = src[srcOffset + 3];
                converter.jlw(out dest[destOffset], (int)src[srcOffset], cb, cr);
                destOffset++;
                srcOffset += 4;
            }
            destOffset += destGap;
            srcOffset += srcGap;
        }
    }
}
