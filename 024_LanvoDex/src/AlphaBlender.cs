/*
 * Composites two images pixel by pixel using fixed-point formulas, each of which multiplies 0..255
 * values and scales the product back to 0..255. The Bitmap methods take their size from dest. Each
 * reads one row of src and one row of overlay into R, G, B, A int arrays, computes the result in
 * place in the overlay row array, and writes that array to the same row of dest, so src and
 * overlay must be at least as large as dest. The Row methods do the same work on packed ARGB ints,
 * processing width pixels per row and skipping a gap between rows in each array. The fields k1 to
 * k4 feed ApplyLookupTable and BlendLuminosityRow, lookupTable feeds ApplyLookupTableRow, and mode
 * only decides what GetCoefficients returns.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class AlphaBlender
{
    /// <summary>
    /// Factor and Half are always used as UnsignedShift(x * Factor + Half, 24), which brings a
    /// product x of two 0..255 values back to 0..255. Worked: x = 255 * 255 = 65025 gives 65025 *
    /// 65793 + 8388608 = 4286578433, and shifting that right by 24 gives 255; x = 128 * 255 = 32640
    /// gives 2155872128, which shifts to 128. Both sums exceed int range, so the int arithmetic
    /// wraps negative, and the result comes out right only because UnsignedShift reads the bits
    /// back as uint.
    /// </summary>
    private const int Factor = 65793;
    private const int Half = 8388608;

    /// <summary>
    /// In this class mode is read only by GetMode and GetCoefficients.
    /// </summary>
    private int mode;
    /// <summary>
    /// k1 to k4 weight the per-channel combination k1 * s * d / 255 + k2 * s + k3 * d + k4 * 255,
    /// where s and d are the source and overlay values of one channel.
    /// </summary>
    private float k1;
    private float k2;
    private float k3;
    private float k4;
    /// <summary>
    /// ApplyLookupTableRow indexes this table as sourceByte * 256 + destByte, so it needs at least
    /// 65536 entries, and the byte found there becomes the output channel.
    /// </summary>
    internal byte[] lookupTable;

    public int GetMode()
    {
        return mode;
    }

    /// <summary>
    /// Returns the coefficients only in mode 6, as a new array in the order k1, k2, k3, k4; any
    /// other mode gives null, so callers must check. Changing the returned array leaves the fields
    /// as they were.
    /// </summary>
    public float[] GetCoefficients()
    {
        if (mode != 6)
            return null;
        return new float[] { k1, k2, k3, k4 };
    }

    /// <summary>
    /// Reinterprets value as uint before shifting, so zeros fill in from the left instead of copies
    /// of the sign bit. Example: a packed ARGB int with alpha 0x80 is negative; &gt;&gt; 24 would
    /// give -128, while this gives 128.
    /// </summary>
    private static int UnsignedShift(int value, int shift)
    {
        return (int)((uint)value >> shift);
    }

    /// <summary>
    /// The uint cast keeps only the low 32 bits of value. Callers pass sums masked with
    /// 0xFF000000L, so the result byte sits in those bits and a shift of 8, 16 or 24 moves it to
    /// the red, green or blue position.
    /// </summary>
    private static int UnsignedShift(long value, int shift)
    {
        return (int)((uint)value >> shift);
    }

    /// <summary>
    /// (value &amp; ~255) != 0 is true exactly when value lies outside 0..255. Negatives become 0
    /// and larger values become 255, so -3 gives 0, 300 gives 255 and 77 stays 77.
    /// </summary>
    private static int ClampToByte(int value)
    {
        if ((value & ~255) != 0)
            value = value < 0 ? 0 : 255;
        return value;
    }

    private int[] ReadRow(Bitmap bitmap, int x, int y, int width)
    {
        // Each pixel takes four ints in R, G, B, A order, each in 0..255, and width 0 gives an
        // empty array. GetPixel throws when a column or y falls outside the bitmap.
        int[] pixels = new int[width * 4];
        for (int index = 0; index < width * 4; index += 4)
        {
            Color color = bitmap.GetPixel(x + index / 4, y);
            pixels[index] = color.R;
            pixels[index + 1] = color.G;
            pixels[index + 2] = color.B;
            pixels[index + 3] = color.A;
        }
        return pixels;
    }

    /// <summary>
    /// Expects the layout ReadRow produces. Color.FromArgb takes alpha first, so slot 3 goes first,
    /// followed by slots 0..2 as red, green and blue. Color.FromArgb throws ArgumentException if
    /// any value lies outside 0..255, so each blend must leave every slot in that range before this
    /// call.
    /// </summary>
    private void WriteRow(ref Bitmap bitmap, int x, int y, int width, int[] pixels)
    {
        for (int index = 0; index < width * 4; index += 4)
        {
            Color color = Color.FromArgb(pixels[index + 3], pixels[index], pixels[index + 1], pixels[index + 2]);
            bitmap.SetPixel(x + index / 4, y, color);
        }
    }

    public void BlendNormal(Bitmap src, Bitmap overlay, Bitmap dest)
    {
        // Each Bitmap method sizes its loops from dest alone, so ReadRow throws if src or overlay
        // is smaller. The blended values overwrite destPix, the array read from overlay, and only
        // dest is written to, so src and overlay are only read unless the same Bitmap is also
        // passed as dest.
        int width = dest.Width;
        int height = dest.Height;
        for (int y = 0; y < height; y++)
        {
            int[] srcPix = ReadRow(src, 0, y, width);
            int[] destPix = ReadRow(overlay, 0, y, width);
            int length = width * 4;
            int index = 0;
            while (index < length)
            {
                // Both transparencies are captured before the channel loop. The loop writes only
                // slots 0..2, so slot index + 3 still holds the overlay alpha when the alpha line
                // reads it afterwards.
                int overlayTransparency = 255 - destPix[index + 3];
                int srcTransparency = 255 - srcPix[index + 3];
                for (int channel = 0; channel < 3; channel++, index++)
                {
                    // Each color channel is s * (255 - da) + d * (255 - sa) + s * d, scaled back
                    // by Factor and Half. Worked: s = 200, sa = 255, d = 100, da = 128 gives 200 *
                    // 127 + 0 + 200 * 100 = 45400, which scales to 178.
                    destPix[index] = UnsignedShift((srcPix[index] * overlayTransparency + destPix[index] * srcTransparency + srcPix[index] * destPix[index]) * Factor + Half, 24);
                }
                // Alpha is sa + da - sa * da / 255; with sa = 255 and da = 128 that is 255 + 128 -
                // 128 = 255. The increment that follows moves index past the alpha slot to the
                // next pixel.
                destPix[index] = srcPix[index] + destPix[index] - UnsignedShift(destPix[index] * srcPix[index] * Factor + Half, 24);
                index++;
            }
            WriteRow(ref dest, 0, y, width, destPix);
        }
    }

    public void BlendScreen(Bitmap src, Bitmap overlay, Bitmap dest)
    {
        int width = dest.Width;
        int height = dest.Height;
        for (int y = 0; y < height; y++)
        {
            int[] srcPix = ReadRow(src, 0, y, width);
            int[] destPix = ReadRow(overlay, 0, y, width);
            int length = width * 4;
            int index = 0;
            while (index < length)
            {
                // All four slots, alpha included, use s + d - s * d / 255. Each slot reads only
                // its own two values, so writing in place disturbs nothing. Example: s = d = 128
                // gives 16384 scaled to 64, so the result is 256 - 64 = 192.
                for (int channel = 0; channel < 4; channel++, index++)
                {
                    int srcValue = srcPix[index];
                    int overlayValue = destPix[index];
                    destPix[index] = srcValue + overlayValue - UnsignedShift(overlayValue * srcValue * Factor + Half, 24);
                }
            }
            WriteRow(ref dest, 0, y, width, destPix);
        }
    }

    public void BlendDifference(Bitmap src, Bitmap overlay, Bitmap dest)
    {
        int width = dest.Width;
        int height = dest.Height;
        for (int y = 0; y < height; y++)
        {
            int[] srcPix = ReadRow(src, 0, y, width);
            int[] destPix = ReadRow(overlay, 0, y, width);
            int length = width * 4;
            int index = 0;
            while (index < length)
            {
                // coverage is read from the overlay alpha before the loop because the fourth pass
                // overwrites that slot. Every slot, alpha included, becomes s * da / 255; for
                // example s = 200 with da = 128 scales 25600 down to 100.
                int coverage = destPix[index + 3] * Factor;
                for (int channel = 0; channel < 4; channel++, index++)
                {
                    destPix[index] = UnsignedShift(srcPix[index] * coverage + Half, 24);
                }
            }
            WriteRow(ref dest, 0, y, width, destPix);
        }
    }

    public void BlendOverlay(Bitmap src, Bitmap overlay, Bitmap dest)
    {
        int width = dest.Width;
        int height = dest.Height;
        for (int y = 0; y < height; y++)
        {
            int[] srcPix = ReadRow(src, 0, y, width);
            int[] destPix = ReadRow(overlay, 0, y, width);
            int length = width * 4;
            int index = 0;
            while (index < length)
            {
                int overlayTransparency = 255 - destPix[index + 3];
                int srcTransparency = 255 - srcPix[index + 3];
                for (int channel = 0; channel < 3; channel++, index++)
                {
                    // fromSrc is s * (255 - da) / 255 + d and fromOverlay is d * (255 - sa) / 255
                    // + s; the smaller one is kept and capped at 255. Worked with both alphas 255:
                    // s = 200 and d = 100 give fromSrc = 100 and fromOverlay = 200, so the channel
                    // becomes 100.
                    int fromSrc = UnsignedShift(overlayTransparency * srcPix[index] * Factor + Half, 24) + destPix[index];
                    int fromOverlay = UnsignedShift(srcTransparency * destPix[index] * Factor + Half, 24) + srcPix[index];
                    destPix[index] = Math.Min(fromSrc <= fromOverlay ? fromSrc : fromOverlay, 255);
                }
                // Alpha uses the same rule as in BlendNormal, and the increment after it moves on
                // to the next pixel.
                destPix[index] = srcPix[index] + destPix[index] - UnsignedShift(destPix[index] * srcPix[index] * Factor + Half, 24);
                index++;
            }
            WriteRow(ref dest, 0, y, width, destPix);
        }
    }

    public void BlendHardLight(Bitmap src, Bitmap overlay, Bitmap dest)
    {
        int width = dest.Width;
        int height = dest.Height;
        for (int y = 0; y < height; y++)
        {
            int[] srcPix = ReadRow(src, 0, y, width);
            int[] destPix = ReadRow(overlay, 0, y, width);
            int length = width * 4;
            int index = 0;
            while (index < length)
            {
                int overlayTransparency = 255 - destPix[index + 3];
                int srcTransparency = 255 - srcPix[index + 3];
                for (int channel = 0; channel < 3; channel++, index++)
                {
                    int fromSrc = UnsignedShift(overlayTransparency * srcPix[index] * Factor + Half, 24) + destPix[index];
                    int fromOverlay = UnsignedShift(srcTransparency * destPix[index] * Factor + Half, 24) + srcPix[index];
                    // Uses the same two candidates as BlendOverlay but keeps the larger before the
                    // cap, so the same example gives 200.
                    destPix[index] = Math.Min(fromSrc <= fromOverlay ? fromOverlay : fromSrc, 255);
                }
                destPix[index] = srcPix[index] + destPix[index] - UnsignedShift(destPix[index] * srcPix[index] * Factor + Half, 24);
                index++;
            }
            WriteRow(ref dest, 0, y, width, destPix);
        }
    }

    public void BlendDarken(Bitmap src, Bitmap overlay, Bitmap dest)
    {
        int width = dest.Width;
        int height = dest.Height;
        for (int y = 0; y < height; y++)
        {
            int[] srcPix = ReadRow(src, 0, y, width);
            int[] destPix = ReadRow(overlay, 0, y, width);
            int length = width * 4;
            int index = 0;
            while (index < length)
            {
                // coverage comes from the source alpha, which the loop never writes. Every slot,
                // alpha included, becomes s + d * (255 - sa) / 255. Worked: sa = 128, s = 100, d =
                // 200 gives 200 * 127 = 25400, which scales to 100, so the slot becomes 200; with
                // sa = 255 the result is just s.
                int coverage = (255 - srcPix[index + 3]) * Factor;
                for (int channel = 0; channel < 4; channel++, index++)
                {
                    destPix[index] = srcPix[index] + UnsignedShift(destPix[index] * coverage + Half, 24);
                }
            }
            WriteRow(ref dest, 0, y, width, destPix);
        }
    }

    public void BlendLighten(Bitmap src, Bitmap overlay, Bitmap dest)
    {
        int width = dest.Width;
        int height = dest.Height;
        for (int y = 0; y < height; y++)
        {
            int[] srcPix = ReadRow(src, 0, y, width);
            int[] destPix = ReadRow(overlay, 0, y, width);
            // The two indexes always move together. Only the three color slots are written; the
            // extra step past slot 3 leaves the overlay alpha in place as the output alpha.
            int srcIndex = 0;
            int destIndex = 0;
            int length = width * 4;
            while (srcIndex < length)
            {
                // The colors use BlendDarken's formula, s + d * (255 - sa) / 255.
                int coverage = (255 - srcPix[srcIndex + 3]) * Factor;
                for (int channel = 0; channel < 3; channel++)
                {
                    destPix[destIndex] = srcPix[srcIndex] + UnsignedShift(destPix[destIndex] * coverage + Half, 24);
                    srcIndex++;
                    destIndex++;
                }
                srcIndex++;
                destIndex++;
            }
            WriteRow(ref dest, 0, y, width, destPix);
        }
    }

    public void BlendAlphaMask(Bitmap src, Bitmap overlay, Bitmap dest)
    {
        int width = dest.Width;
        int height = dest.Height;
        for (int y = 0; y < height; y++)
        {
            int[] srcPix = ReadRow(src, 0, y, width);
            int[] destPix = ReadRow(overlay, 0, y, width);
            int length = width * 4;
            int index = 0;
            while (index < length)
            {
                // coverage is the overlay transparency, read before the fourth pass overwrites
                // that alpha slot. Every slot becomes s * (255 - da) / 255, so an opaque overlay
                // pixel gives 0 in all four slots and a fully transparent one gives s.
                int coverage = (255 - destPix[index + 3]) * Factor;
                for (int channel = 0; channel < 4; channel++, index++)
                {
                    destPix[index] = UnsignedShift(srcPix[index] * coverage + Half, 24);
                }
            }
            WriteRow(ref dest, 0, y, width, destPix);
        }
    }

    public void BlendColorDodge(Bitmap src, Bitmap overlay, Bitmap dest)
    {
        int width = dest.Width;
        int height = dest.Height;
        for (int y = 0; y < height; y++)
        {
            int[] srcPix = ReadRow(src, 0, y, width);
            int[] destPix = ReadRow(overlay, 0, y, width);
            int length = width * 4;
            int index = 0;
            while (index < length)
            {
                // srcWeight holds the overlay alpha and overlayWeight the source transparency. The
                // colors become (s * da + d * (255 - sa)) / 255; for example, with both alphas 255
                // the result is s.
                int srcWeight = destPix[index + 3] * Factor;
                int overlayWeight = (255 - srcPix[index + 3]) * Factor;
                for (int channel = 0; channel < 3; channel++, index++)
                {
                    destPix[index] = UnsignedShift(srcPix[index] * srcWeight + destPix[index] * overlayWeight + Half, 24);
                }
                // The alpha slot is skipped, so the overlay alpha passes unchanged to dest.
                index++;
            }
            WriteRow(ref dest, 0, y, width, destPix);
        }
    }

    public void BlendXor(Bitmap src, Bitmap overlay, Bitmap dest)
    {
        int width = dest.Width;
        int height = dest.Height;
        for (int y = 0; y < height; y++)
        {
            int[] srcPix = ReadRow(src, 0, y, width);
            int[] destPix = ReadRow(overlay, 0, y, width);
            int length = width * 4;
            int index = 0;
            while (index < length)
            {
                // Both weights are fixed before the loop because the fourth pass overwrites the
                // overlay alpha slot. Every slot becomes (s * (255 - da) + d * (255 - sa)) / 255,
                // so two opaque pixels give 0 in all four slots.
                int srcWeight = (255 - destPix[index + 3]) * Factor;
                int overlayWeight = (255 - srcPix[index + 3]) * Factor;
                for (int channel = 0; channel < 4; channel++, index++)
                {
                    destPix[index] = UnsignedShift(srcPix[index] * srcWeight + destPix[index] * overlayWeight + Half, 24);
                }
            }
            WriteRow(ref dest, 0, y, width, destPix);
        }
    }

    public void ApplyLookupTable(Bitmap src, Bitmap overlay, Bitmap dest)
    {
        int width = dest.Width;
        int height = dest.Height;
        // scale and offset fold the constant parts of the k1 to k4 combination once per call. The
        // extra 0.5 makes the truncating int cast round non-negative sums to the nearest integer.
        float scale = k1 / 255f;
        float offset = k4 * 255f + 0.5f;
        for (int y = 0; y < height; y++)
        {
            int[] srcPix = ReadRow(src, 0, y, width);
            int[] destPix = ReadRow(overlay, 0, y, width);
            // Every slot, alpha included, is combined and then clamped by ClampToByte; lookupTable
            // is not read here. Worked: k1 = 1 with the rest 0 and s = d = 255 gives 255 * 255 /
            // 255 + 0.5 = 255.5, which truncates to 255; k2 = 1 alone returns s.
            for (int index = 0; index < srcPix.Length; index++)
            {
                int value = (int)(scale * srcPix[index] * destPix[index] + k2 * srcPix[index] + k3 * destPix[index] + offset);
                destPix[index] = ClampToByte(value);
            }
            WriteRow(ref dest, 0, y, width, destPix);
        }
    }

    /// <summary>
    /// All Row methods share one layout. src, dst and output hold packed ARGB ints with alpha in
    /// bits 24..31, red in 16..23, green in 8..15 and blue in 0..7. width pixels are processed per
    /// row for height rows, and after each row every offset moves on by its skip, the gap to the
    /// next row's first pixel. Worked: width 4, srcOffset 0, srcSkip 6 reads src[0..3], then
    /// src[10..13]. The offsets are value parameters, so the caller's copies are not changed.
    /// </summary>
    public void BlendAddRow(int width, int height, int[] src, int srcSkip, int srcOffset,
            int[] dst, int dstSkip, int dstOffset, int[] output, int outputSkip, int outputOffset)
    {
        for (int row = 0; row < height; row++)
        {
            // end is fixed from outputOffset, and srcOffset and dstOffset advance one element per
            // pixel in step with it.
            int end = outputOffset + width;
            while (outputOffset < end)
            {
                int s = src[srcOffset++];
                int d = dst[dstOffset++];
                // srcWeight is the source alpha and dstWeight its complement, each multiplied by
                // Factor once per pixel.
                int srcWeight = UnsignedShift(s, 24) * Factor;
                int dstWeight = (255 - UnsignedShift(s, 24)) * Factor;
                // Each color byte is (s * sa + d * (255 - sa)) / 255. The sum is masked to its top
                // byte, and the long UnsignedShift by 8, 16 or 24 moves it down to the red, green
                // or blue position. The alpha term adds the source alpha, already in the top byte,
                // to the scaled destination alpha before masking.
                output[outputOffset++] = (int)((s & 0xFF000000L) + UnsignedShift(d, 24) * dstWeight + Half & 0xFF000000L)
                        | UnsignedShift((s >> 16 & 255) * srcWeight + (d >> 16 & 255) * dstWeight + Half & 0xFF000000L, 8)
                        | UnsignedShift((s >> 8 & 255) * srcWeight + (d >> 8 & 255) * dstWeight + Half & 0xFF000000L, 16)
                        | UnsignedShift((s & 255) * srcWeight + (d & 255) * dstWeight + Half, 24);
            }
            srcOffset += srcSkip;
            dstOffset += dstSkip;
            outputOffset += outputSkip;
        }
    }

    public void BlendNormalRow(int width, int height, int[] src, int srcSkip, int srcOffset,
            int[] dst, int dstSkip, int dstOffset, int[] output, int outputSkip, int outputOffset)
    {
        for (int row = 0; row < height; row++)
        {
            int end = outputOffset + width;
            while (outputOffset < end)
            {
                int s = src[srcOffset++];
                int d = dst[dstOffset++];
                // The alphas use UnsignedShift so that values of 128 and above come out positive.
                // The other channels use >> followed by a mask of 255, which drops any sign
                // copies.
                int sa = UnsignedShift(s, 24);
                int da = UnsignedShift(d, 24);
                int sr = s >> 16 & 255;
                int dr = d >> 16 & 255;
                int sg = s >> 8 & 255;
                int dg = d >> 8 & 255;
                int sb = s & 255;
                int db = d & 255;
                int dstTransparency = 255 - da;
                int srcTransparency = 255 - sa;
                // Applies BlendNormal's formulas to packed values. Each color is masked to the top
                // byte and shifted into place, and the alpha sa + da - sa * da / 255 is shifted up
                // by 24 last.
                output[outputOffset++] = UnsignedShift((sr * dstTransparency + dr * srcTransparency + sr * dr) * Factor + Half & 0xFF000000L, 8)
                        | UnsignedShift((sg * dstTransparency + dg * srcTransparency + sg * dg) * Factor + Half & 0xFF000000L, 16)
                        | UnsignedShift((sb * dstTransparency + db * srcTransparency + sb * db) * Factor + Half, 24)
                        | (sa + da - UnsignedShift(sa * da * Factor + Half, 24)) << 24;
            }
            srcOffset += srcSkip;
            dstOffset += dstSkip;
            outputOffset += outputSkip;
        }
    }

    public void BlendColorBurnRow(int width, int height, int[] src, int srcSkip, int srcOffset,
            int[] dst, int dstSkip, int dstOffset, int[] output, int outputSkip, int outputOffset)
    {
        for (int row = 0; row < height; row++)
        {
            int end = outputOffset + width;
            while (outputOffset < end)
            {
                int s = src[srcOffset++];
                int d = dst[dstOffset++];
                // The output keeps dst's alpha byte unchanged. The colors are (s * da + d * (255 -
                // sa)) / 255, the BlendColorDodge formula; with da = 255 and sa = 255 the result
                // is s.
                int srcWeight = UnsignedShift(d, 24) * Factor;
                int dstWeight = (255 - UnsignedShift(s, 24)) * Factor;
                output[outputOffset++] = (int)(d & 0xFF000000L)
                        | UnsignedShift((s >> 16 & 255) * srcWeight + (d >> 16 & 255) * dstWeight + Half & 0xFF000000L, 8)
                        | UnsignedShift((s >> 8 & 255) * srcWeight + (d >> 8 & 255) * dstWeight + Half & 0xFF000000L, 16)
                        | UnsignedShift((s & 255) * srcWeight + (d & 255) * dstWeight + Half, 24);
            }
            srcOffset += srcSkip;
            dstOffset += dstSkip;
            outputOffset += outputSkip;
        }
    }

    public void BlendScreenRow(int width, int height, int[] src, int srcSkip, int srcOffset,
            int[] dst, int dstSkip, int dstOffset, int[] output, int outputSkip, int outputOffset)
    {
        for (int row = 0; row < height; row++)
        {
            int end = outputOffset + width;
            while (outputOffset < end)
            {
                int s = src[srcOffset++];
                int d = dst[dstOffset++];
                int sa = UnsignedShift(s, 24);
                int da = UnsignedShift(d, 24);
                int sr = s >> 16 & 255;
                int dr = d >> 16 & 255;
                int sg = s >> 8 & 255;
                int dg = d >> 8 & 255;
                int sb = s & 255;
                int db = d & 255;
                // Applies the BlendScreen formula s + d - s * d / 255 to all four channels,
                // shifting each into place without a mask. For example, s = d = 128 gives 192 in
                // that byte.
                output[outputOffset++] = (sr + dr - UnsignedShift(sr * dr * Factor + Half, 24)) << 16
                        | (sg + dg - UnsignedShift(sg * dg * Factor + Half, 24)) << 8
                        | (sb + db - UnsignedShift(sb * db * Factor + Half, 24))
                        | (sa + da - UnsignedShift(sa * da * Factor + Half, 24)) << 24;
            }
            srcOffset += srcSkip;
            dstOffset += dstSkip;
            outputOffset += outputSkip;
        }
    }

    public void BlendMultiplyRow(int width, int height, int[] src, int srcSkip, int srcOffset,
            int[] dst, int dstSkip, int dstOffset, int[] output, int outputSkip, int outputOffset)
    {
        for (int row = 0; row < height; row++)
        {
            int end = outputOffset + width;
            while (outputOffset < end)
            {
                // Only dst's alpha is read. Every channel of s, alpha included, becomes s * (255 -
                // da) / 255, as in BlendAlphaMask, so da = 0 leaves s unchanged and da = 255 gives
                // 0.
                int coverage = (255 - UnsignedShift(dst[dstOffset++], 24)) * Factor;
                int s = src[srcOffset++];
                output[outputOffset++] = (int)(UnsignedShift(s, 24) * coverage + Half & 0xFF000000L)
                        | UnsignedShift((s >> 16 & 255) * coverage + Half & 0xFF000000L, 8)
                        | UnsignedShift((s >> 8 & 255) * coverage + Half & 0xFF000000L, 16)
                        | UnsignedShift((s & 255) * coverage + Half, 24);
            }
            srcOffset += srcSkip;
            dstOffset += dstSkip;
            outputOffset += outputSkip;
        }
    }

    public void BlendOverlayRow(int width, int height, int[] src, int srcSkip, int srcOffset,
            int[] dst, int dstSkip, int dstOffset, int[] output, int outputSkip, int outputOffset)
    {
        for (int row = 0; row < height; row++)
        {
            int end = outputOffset + width;
            while (outputOffset < end)
            {
                int s = src[srcOffset++];
                int d = dst[dstOffset++];
                int sa = UnsignedShift(s, 24);
                int da = UnsignedShift(d, 24);
                // The transparency weights are multiplied by Factor once per pixel and reused for
                // all three colors; alpha is sa + da - sa * da / 255.
                int dstTransparency = (255 - da) * Factor;
                int srcTransparency = (255 - sa) * Factor;
                int alpha = sa + da - UnsignedShift(sa * da * Factor + Half, 24);

                int sc = s >> 16 & 255;
                int dc = d >> 16 & 255;
                // For each color the two candidates are d + s * (255 - da) / 255 and s + d * (255
                // - sa) / 255, and the if keeps the smaller. Worked with both alphas 255: s = 200
                // and d = 100 give red = 100 and other = 200, so red stays 100.
                int red = UnsignedShift(dstTransparency * sc + Half, 24) + dc;
                int other = UnsignedShift(srcTransparency * dc + Half, 24) + sc;
                if (red > other)
                    red = other;

                sc = s >> 8 & 255;
                dc = d >> 8 & 255;
                int green = UnsignedShift(dstTransparency * sc + Half, 24) + dc;
                other = UnsignedShift(srcTransparency * dc + Half, 24) + sc;
                if (green > other)
                    green = other;

                sc = s & 255;
                dc = d & 255;
                int blue = UnsignedShift(dstTransparency * sc + Half, 24) + dc;
                other = UnsignedShift(srcTransparency * dc + Half, 24) + sc;
                if (blue > other)
                    blue = other;

                // Each value keeps only its low 8 bits before packing, so no value spills into a
                // neighbouring byte.
                alpha &= 255;
                red &= 255;
                green &= 255;
                blue &= 255;
                output[outputOffset++] = alpha << 24 | red << 16 | green << 8 | blue;
            }
            srcOffset += srcSkip;
            dstOffset += dstSkip;
            outputOffset += outputSkip;
        }
    }

    public void BlendHardLightRow(int width, int height, int[] src, int srcSkip, int srcOffset,
            int[] dst, int dstSkip, int dstOffset, int[] output, int outputSkip, int outputOffset)
    {
        for (int row = 0; row < height; row++)
        {
            int end = outputOffset + width;
            while (outputOffset < end)
            {
                int s = src[srcOffset++];
                int d = dst[dstOffset++];
                int sa = UnsignedShift(s, 24);
                int da = UnsignedShift(d, 24);
                int dstTransparency = (255 - da) * Factor;
                int srcTransparency = (255 - sa) * Factor;
                int alpha = sa + da - UnsignedShift(sa * da * Factor + Half, 24);

                int sc = s >> 16 & 255;
                int dc = d >> 16 & 255;
                int red = UnsignedShift(dstTransparency * sc + Half, 24) + dc;
                int other = UnsignedShift(srcTransparency * dc + Half, 24) + sc;
                // Uses the same candidates as BlendOverlayRow, but each if keeps the larger, so
                // the same example gives red = 200.
                if (red < other)
                    red = other;

                sc = s >> 8 & 255;
                dc = d >> 8 & 255;
                int green = UnsignedShift(dstTransparency * sc + Half, 24) + dc;
                other = UnsignedShift(srcTransparency * dc + Half, 24) + sc;
                if (green < other)
                    green = other;

                sc = s & 255;
                dc = d & 255;
                int blue = UnsignedShift(dstTransparency * sc + Half, 24) + dc;
                other = UnsignedShift(srcTransparency * dc + Half, 24) + sc;
                if (blue < other)
                    blue = other;

                alpha &= 255;
                red &= 255;
                green &= 255;
                blue &= 255;
                output[outputOffset++] = alpha << 24 | red << 16 | green << 8 | blue;
            }
            srcOffset += srcSkip;
            dstOffset += dstSkip;
            outputOffset += outputSkip;
        }
    }

    public void BlendSoftLightRow(int width, int height, int[] src, int srcSkip, int srcOffset,
            int[] dst, int dstSkip, int dstOffset, int[] output, int outputSkip, int outputOffset)
    {
        for (int row = 0; row < height; row++)
        {
            int end = outputOffset + width;
            while (outputOffset < end)
            {
                int s = src[srcOffset++];
                int d = dst[dstOffset++];
                // srcWeight is dst's transparency and dstWeight is s's transparency. All four
                // channels, alpha included, become (s * (255 - da) + d * (255 - sa)) / 255, the
                // BlendXor formula, so two opaque pixels give 0 everywhere.
                int srcWeight = (255 - UnsignedShift(d, 24)) * Factor;
                int dstWeight = (255 - UnsignedShift(s, 24)) * Factor;
                output[outputOffset++] = (int)(UnsignedShift(s, 24) * srcWeight + UnsignedShift(d, 24) * dstWeight + Half & 0xFF000000L)
                        | UnsignedShift((s >> 16 & 255) * srcWeight + (d >> 16 & 255) * dstWeight + Half & 0xFF000000L, 8)
                        | UnsignedShift((s >> 8 & 255) * srcWeight + (d >> 8 & 255) * dstWeight + Half & 0xFF000000L, 16)
                        | UnsignedShift((s & 255) * srcWeight + (d & 255) * dstWeight + Half, 24);
            }
            srcOffset += srcSkip;
            dstOffset += dstSkip;
            outputOffset += outputSkip;
        }
    }

    public void BlendDifferenceRow(int width, int height, int[] src, int srcSkip, int srcOffset,
            int[] dst, int dstSkip, int dstOffset, int[] output, int outputSkip, int outputOffset)
    {
        for (int row = 0; row < height; row++)
        {
            int end = outputOffset + width;
            while (outputOffset < end)
            {
                // Only dst's alpha is read. Every channel of s, alpha included, becomes s * da /
                // 255, the BlendDifference formula.
                int coverage = UnsignedShift(dst[dstOffset++], 24) * Factor;
                int s = src[srcOffset++];
                output[outputOffset++] = (int)(UnsignedShift(s, 24) * coverage + Half & 0xFF000000L)
                        | UnsignedShift((s >> 16 & 255) * coverage + Half & 0xFF000000L, 8)
                        | UnsignedShift((s >> 8 & 255) * coverage + Half & 0xFF000000L, 16)
                        | UnsignedShift((s & 255) * coverage + Half, 24);
            }
            srcOffset += srcSkip;
            dstOffset += dstSkip;
            outputOffset += outputSkip;
        }
    }

    public void BlendLightenRow(int width, int height, int[] src, int srcSkip, int srcOffset,
            int[] dst, int dstSkip, int dstOffset, int[] output, int outputSkip, int outputOffset)
    {
        for (int row = 0; row < height; row++)
        {
            int end = outputOffset + width;
            while (outputOffset < end)
            {
                int s = src[srcOffset++];
                int d = dst[dstOffset++];
                // The colors are s + d * (255 - sa) / 255, the BlendLighten formula, and the three
                // sums are OR-ed together with no alpha term. With sa = 255 the result holds s's
                // colors.
                int coverage = (255 - UnsignedShift(s, 24)) * Factor;
                output[outputOffset++] = ((s & 0xFF0000) + UnsignedShift((d >> 16 & 255) * coverage + Half & 0xFF000000L, 8))
                        | ((s & 0xFF00) + UnsignedShift((d >> 8 & 255) * coverage + Half & 0xFF000000L, 16))
                        | ((s & 255) + UnsignedShift((d & 255) * coverage + Half, 24));
            }
            srcOffset += srcSkip;
            dstOffset += dstSkip;
            outputOffset += outputSkip;
        }
    }

    public void BlendExclusionRow(int width, int height, int[] src, int srcSkip, int srcOffset,
            int[] dst, int dstSkip, int dstOffset, int[] output, int outputSkip, int outputOffset)
    {
        for (int row = 0; row < height; row++)
        {
            int end = outputOffset + width;
            while (outputOffset < end)
            {
                int s = src[srcOffset++];
                int d = dst[dstOffset++];
                // Computes the same colors as BlendLightenRow plus an alpha that adds the source
                // alpha byte to dst's alpha scaled by the source transparency. This gives
                // BlendDarken's s + d * (255 - sa) / 255 on all four channels. Each part is held
                // as long and cast to int before the OR.
                int coverage = (255 - UnsignedShift(s, 24)) * Factor;
                long alpha = (s & 0xFF000000L) + (UnsignedShift(d, 24) * coverage + Half & 0xFF000000L);
                long red = (s & 0xFF0000) + UnsignedShift((d >> 16 & 255) * coverage + Half & 0xFF000000L, 8);
                long green = (s & 0xFF00) + UnsignedShift((d >> 8 & 255) * coverage + Half & 0xFF000000L, 16);
                long blue = (s & 255) + UnsignedShift((d & 255) * coverage + Half, 24);
                output[outputOffset++] = (int)alpha | (int)red | (int)green | (int)blue;
            }
            srcOffset += srcSkip;
            dstOffset += dstSkip;
            outputOffset += outputSkip;
        }
    }

    public void BlendLuminosityRow(int width, int height, int[] src, int srcSkip, int srcOffset,
            int[] dst, int dstSkip, int dstOffset, int[] output, int outputSkip, int outputOffset)
    {
        float scale = k1 / 255f;
        float offset = k4 * 255f + 0.5f;
        for (int row = 0; row < height; row++)
        {
            int end = outputOffset + width;
            while (outputOffset < end)
            {
                int s = src[srcOffset++];
                int d = dst[dstOffset++];
                // The combination k1 * s * d + k2 * s + k3 * d + k4 on 0..255 values, scaled as in
                // ApplyLookupTable: k1 divided by 255, k4 multiplied by 255, plus a rounding offset.
                int alpha = ClampToByte((int)(UnsignedShift(s, 24) * UnsignedShift(d, 24) * scale + UnsignedShift(s, 24) * k2 + UnsignedShift(d, 24) * k3 + offset));
                int red = ClampToByte((int)((s >> 16 & 255) * (d >> 16 & 255) * scale + (s >> 16 & 255) * k2 + (d >> 16 & 255) * k3 + offset));
                // Alpha is raised to the largest of its own value and the three colors, so the
                // output alpha is never below any color byte; for example, alpha 100 with red 150
                // becomes 150.
                if (alpha < red)
                    alpha = red;
                int green = ClampToByte((int)((s >> 8 & 255) * (d >> 8 & 255) * scale + (s >> 8 & 255) * k2 + (d >> 8 & 255) * k3 + offset));
                if (alpha < green)
                    alpha = green;
                int blue = ClampToByte((int)((s & 255) * (d & 255) * scale + (s & 255) * k2 + (d & 255) * k3 + offset));
                if (alpha < blue)
                    alpha = blue;
                output[outputOffset++] = alpha << 24 | red << 16 | green << 8 | blue;
            }
            srcOffset += srcSkip;
            dstOffset += dstSkip;
            outputOffset += outputSkip;
        }
    }

    public void ApplyLookupTableRow(int width, int height, int[] src, int srcSkip, int srcOffset,
            int[] dst, int dstSkip, int dstOffset, int[] output, int outputSkip, int outputOffset)
    {
        byte[] table = lookupTable;
        for (int row = 0; row < height; row++)
        {
            int end = outputOffset + width;
            while (outputOffset < end)
            {
                int s = src[srcOffset++];
                int d = dst[dstOffset++];
                // Each lookup index puts the source byte of one channel in bits 8..15 and the dst
                // byte in bits 0..7. s >> 16 & 0xFF00 brings the source alpha down to bits 8..15,
                // and s >> 8, s and s << 8 do the same for red, green and blue. Worked: source red
                // 2 and dst red 3 read table[2 * 256 + 3], which is table[515].
                int alpha = 255 & table[s >> 16 & 0xFF00 | UnsignedShift(d, 24)];
                int red = 255 & table[s >> 8 & 0xFF00 | d >> 16 & 255];
                int green = 255 & table[s & 0xFF00 | d >> 8 & 255];
                int blue = 255 & table[s << 8 & 0xFF00 | d & 255];
                // As in BlendLuminosityRow, alpha is raised to the largest of the four looked-up
                // values before packing.
                if (alpha < red)
                    alpha = red;
                if (alpha < green)
                    alpha = green;
                if (alpha < blue)
                    alpha = blue;
                output[outputOffset++] = alpha << 24 | red << 16 | green << 8 | blue;
            }
            srcOffset += srcSkip;
            dstOffset += dstSkip;
            outputOffset += outputSkip;
        }
    }
}
