/*
 * Combines two images pixel by pixel with a set of blend formulas, most of them in two forms: one
 * over System.Drawing bitmaps and one over arrays of packed 32-bit ARGB ints. The bitmap forms
 * read matching rows of the backdrop and the source through GetByteArray, overwrite the source
 * row's values with the combined ones, and write that row into result through SetByteArray. The
 * array forms walk a unitx by unity rectangle in three arrays at once, each with its own start
 * index and row step. Most formulas divide the product of two 0..255 values by 255 in fixed point:
 * multiply by One, add Half, keep the top byte of the unsigned 32-bit result.
 * ApplyColorMatrixBitmaps and ApplyColorMatrixPixels instead use the float fields Kb, Ri, Ru and
 * Gu, and LookupPixels reads each output channel from LookupTable.
 */
using System;
using System.Drawing;

/// <summary>
/// In the array methods each int holds alpha in bits 24..31, red in 16..23, green in 8..15 and blue
/// in 0..7, and each call reads imgData and backData and writes only resultData.
/// </summary>
class AlphaBlender
{
    /// <summary>
    /// Returned by GetMode; GetCoefficients returns the four coefficients only while this equals 6.
    /// </summary>
    int mode;
    /// <summary>
    /// Kb, Ri, Ru and Gu are the coefficients of ApplyColorMatrixBitmaps and
    /// ApplyColorMatrixPixels: Kb scales the product of the two values, Ri and Ru scale each value
    /// alone, and Gu is a constant term.
    /// </summary>
    float Kb;
    float Ri;
    float Ru;
    float Gu;
    /// <summary>
    /// Indexed by (first channel * 256 + second channel) in LookupPixels, so any input can reach
    /// indexes 0..65535 and the table needs 65536 entries.
    /// </summary>
    internal byte[] LookupTable;

    public void ComposeOver(Bitmap backDrop, Bitmap source, Bitmap result)
    {
        // 255 * One is 0xFFFFFF, one less than 2^24, so (x * One + Half) >> 24 is x / 255 rounded
        // to nearest; for x = 255 * 255 the result is 255.
        const int One = 0x010101, Half = 0x800000;

        int[] pixFore, pixCol;
        int j, x1, x2, y, t1, maxJ, multFore, multCol;
        // The rectangle is always the whole of result, starting at column 0, so backDrop and
        // source must be at least as wide and tall as result.
        x1 = 0; x2 = result.Width; y = 0;

        t1 = y + result.Height;
        for (; y < t1; y++)
        {
            // Both rows come back as R, G, B, A groups; pixCol is then reused as the output row.
            pixFore = GetByteArray(backDrop, x1, y, x2);
            pixCol = GetByteArray(source, x1, y, x2);
            maxJ = x2 * 4;
            for (j = 0; j < maxJ; )
            {
                // Both weights are 255 minus an alpha, read before the inner loop moves j off the
                // group's first slot.
                multCol = 255 - pixCol[j + 3];
                multFore = 255 - pixFore[j + 3];
                for (int c = 0; c < 3; c++, j++)
                {
                    // Computes (b * (255 - as) + s * (255 - ab) + b * s) / 255 for R, G and B.
                    // With b = 200, ab = 255, s = 100, as = 128 the sum is 45400, giving 178. The
                    // sum stays within 255 * 255 when each color is no greater than its pixel's
                    // alpha.
                    pixCol[j] = UnsignedShift((pixFore[j] * multCol + pixCol[j] * multFore + pixFore[j] * pixCol[j]) * One + Half, 24);
                }
                // j now points at the alpha slot; the result alpha is ab + as - ab * as / 255, so
                // 255 and 128 give 255.
                pixCol[j] = pixFore[j] + pixCol[j] - UnsignedShift(pixCol[j] * pixFore[j] * One + Half, 24);
                j++;
            }
            SetByteArray(ref result, x1, y, x2, pixCol);
        }
    }

    /// <summary>
    /// Same formula as ComposeOver on packed ints, with imgData and backData in the two roles. Each
    /// row processes unitx pixels starting at the three Mod indexes, then each Step is added, so a
    /// Step is the gap between the end of one row and the start of the next.
    /// </summary>
    public void BlendPixelsOver(int unitx, int unity, int[] imgData, int imgStep, int imgMod, int[] backData, int backStep, int backMod, int[] resultData, int resultStep, int resultMod)
    {
        const int One = 0x010101, Half = 0x800000;

        int fore, col, end;
        int pixFore, pixCol, red, red2, green, green2, blue, blue2, multFore, multCol;

        for (int i = 0; i < unity; i++)
        {
            // end is fixed before the inner loop, which advances resultMod by exactly unitx.
            end = resultMod + unitx;
            while (resultMod < end)
            {
                fore = imgData[imgMod++];
                col = backData[backMod++];
                // Alpha is taken with an unsigned shift because a plain >> would sign-extend any
                // alpha of 128 or more.
                pixFore = UnsignedShift(fore, 24);
                pixCol = UnsignedShift(col, 24);
                red = fore >> 16 & 0xff;
                red2 = col >> 16 & 0xff;
                green = fore >> 8 & 0xff;
                green2 = col >> 8 & 0xff;
                blue = fore & 0xff;
                blue2 = col & 0xff;
                multCol = 255 - pixCol;
                multFore = 255 - pixFore;
                // & has lower precedence than +, so each rounded sum is masked to its top byte and
                // then shifted down 8, 16 or 24 bits into the red, green or blue position; alpha
                // is computed as a small number and shifted up 24.
                resultData[resultMod++] =
                    UnsignedShift((red * multCol + red2 * multFore + red * red2) * One + Half & 0xff000000L, 8) |
                    UnsignedShift((green * multCol + green2 * multFore + green * green2) * One + Half & 0xff000000L, 16) |
                    UnsignedShift((blue * multCol + blue2 * multFore + blue * blue2) * One + Half, 24) |
                    (pixFore + pixCol - UnsignedShift(pixFore * pixCol * One + Half, 24)) << 24;
            }
            // The Mod parameters are copies, so advancing them here does not affect the caller.
            imgMod += imgStep;
            backMod += backStep;
            resultMod += resultStep;
        }
    }

    /// <summary>
    /// Applies b + s - b * s / 255 to all four channels, alpha included, with no alpha weighting.
    /// </summary>
    public void MultiplyBitmaps(Bitmap backDrop, Bitmap source, Bitmap result)
    {
        const int One = 0x010101, Half = 0x800000;

        int[] pixFore, pixCol;
        int j, x1, x2, y, t1, maxJ;
        x1 = 0; x2 = result.Width; y = 0;

        t1 = y + result.Height;
        for (; y < t1; y++)
        {
            pixFore = GetByteArray(backDrop, x1, y, x2);
            pixCol = GetByteArray(source, x1, y, x2);
            maxJ = x2 * 4;
            for (j = 0; j < maxJ; j++)
            {
                // For b = s = 128 the product term rounds to 64, giving 192; two values of 255
                // give 255, so the result never leaves 0..255.
                pixCol[j] = pixFore[j] + pixCol[j] - UnsignedShift(pixCol[j] * pixFore[j] * One + Half, 24);
            }
            SetByteArray(ref result, x1, y, x2, pixCol);
        }
    }

    /// <summary>
    /// Packed form of MultiplyBitmaps: the same b + s - b * s / 255 on every channel, alpha
    /// included.
    /// </summary>
    public void AddPixels(int unitx, int unity, int[] imgData, int imgStep, int imgMod, int[] backData, int backStep, int backMod, int[] resultData, int resultStep, int resultMod)
    {
        const int One = 0x010101, Half = 0x800000;

        int fore, col, end;
        int pixFore, pixCol, red, red2, green, green2, blue, blue2;

        for (int i = 0; i < unity; i++)
        {
            end = resultMod + unitx;
            while (resultMod < end)
            {
                fore = imgData[imgMod++];
                col = backData[backMod++];
                pixFore = UnsignedShift(fore, 24);
                pixCol = UnsignedShift(col, 24);
                red = fore >> 16 & 0xff;
                red2 = col >> 16 & 0xff;
                green = fore >> 8 & 0xff;
                green2 = col >> 8 & 0xff;
                blue = fore & 0xff;
                blue2 = col & 0xff;
                // Each channel result is at most 255, so the shifted values do not overlap.
                resultData[resultMod++] =
                    (red + red2 - UnsignedShift(red * red2 * One + Half, 24)) << 16 |
                    (green + green2 - UnsignedShift(green * green2 * One + Half, 24)) << 8 |
                    (blue + blue2 - UnsignedShift(blue * blue2 * One + Half, 24)) |
                    (pixFore + pixCol - UnsignedShift(pixFore * pixCol * One + Half, 24)) << 24;
            }
            imgMod += imgStep;
            backMod += backStep;
            resultMod += resultStep;
        }
    }

    /// <summary>
    /// For R, G and B takes the smaller of two candidates, each being one pixel's color plus the
    /// other pixel's color weighted by one minus this pixel's alpha; alpha is combined as in
    /// ComposeOver.
    /// </summary>
    public void ScreenBitmaps(Bitmap backDrop, Bitmap source, Bitmap result)
    {
        const int One = 0x010101, Half = 0x800000;

        int[] pixFore, pixCol;
        int j, x1, x2, y, t1, maxJ, multFore, multCol, red, other;
        x1 = 0; x2 = result.Width; y = 0;

        t1 = y + result.Height;
        for (; y < t1; y++)
        {
            pixFore = GetByteArray(backDrop, x1, y, x2);
            pixCol = GetByteArray(source, x1, y, x2);
            maxJ = x2 * 4;
            for (j = 0; j < maxJ; )
            {
                multCol = 255 - pixCol[j + 3];
                multFore = 255 - pixFore[j + 3];
                for (int c = 0; c < 3; c++, j++)
                {
                    // With b = 200, ab = 200, s = 50, as = 100: this candidate is 122 + 50 = 172
                    // and the other is 11 + 200 = 211, so 172 is kept.
                    red = UnsignedShift(multCol * pixFore[j] * One + Half, 24) + pixCol[j];
                    other = UnsignedShift(multFore * pixCol[j] * One + Half, 24) + pixFore[j];
                    // The local named red holds whichever of the three channels c selects;
                    // Math.Min caps the chosen value at 255 before SetByteArray sees it.
                    pixCol[j] = Math.Min(red <= other ? red : other, 255);
                }
                pixCol[j] = pixFore[j] + pixCol[j] - UnsignedShift(pixCol[j] * pixFore[j] * One + Half, 24);
                j++;
            }
            SetByteArray(ref result, x1, y, x2, pixCol);
        }
    }

    /// <summary>
    /// Packed form of ScreenBitmaps: each color channel keeps the smaller candidate, alpha is
    /// combined as in BlendPixelsOver.
    /// </summary>
    public void ScreenPixels(int unitx, int unity, int[] imgData, int imgStep, int imgMod, int[] backData, int backStep, int backMod, int[] resultData, int resultStep, int resultMod)
    {
        const int One = 0x010101, Half = 0x800000;

        int fore, col, end;
        int pixFore, pixCol, multFore, multCol, alpha, red, green, blue, other;

        for (int i = 0; i < unity; i++)
        {
            end = resultMod + unitx;
            while (resultMod < end)
            {
                fore = imgData[imgMod++];
                col = backData[backMod++];
                pixFore = UnsignedShift(fore, 24);
                pixCol = UnsignedShift(col, 24);
                // multFore weights imgData's channels by one minus backData's alpha, and multCol
                // weights backData's channels by one minus imgData's alpha; both already include
                // One.
                multFore = (255 - pixCol) * One;
                multCol = (255 - pixFore) * One;
                alpha = pixFore + pixCol - UnsignedShift(pixFore * pixCol * One + Half, 24);

                red = UnsignedShift(multFore * (fore >> 16 & 0xff) + Half, 24) + (col >> 16 & 0xff);
                other = UnsignedShift(multCol * (col >> 16 & 0xff) + Half, 24) + (fore >> 16 & 0xff);
                // Keeps the smaller candidate, like Math.Min in ScreenBitmaps.
                if (red > other)
                {
                    red = other;
                }
                green = UnsignedShift(multFore * (fore >> 8 & 0xff) + Half, 24) + (col >> 8 & 0xff);
                other = UnsignedShift(multCol * (col >> 8 & 0xff) + Half, 24) + (fore >> 8 & 0xff);
                if (green > other)
                {
                    green = other;
                }
                blue = UnsignedShift(multFore * (fore & 0xff) + Half, 24) + (col & 0xff);
                other = UnsignedShift(multCol * (col & 0xff) + Half, 24) + (fore & 0xff);
                if (blue > other)
                {
                    blue = other;
                }

                // Masking keeps only the low 8 bits of each value so no channel spills into its
                // neighbour when packed.
                alpha &= 0xff;
                red &= 0xff;
                green &= 0xff;
                blue &= 0xff;
                resultData[resultMod++] = alpha << 24 | red << 16 | green << 8 | blue;
            }
            imgMod += imgStep;
            backMod += backStep;
            resultMod += resultStep;
        }
    }

    /// <summary>
    /// Same candidates as ScreenBitmaps but keeps the larger one; with the values from that example
    /// the result is 211 instead of 172.
    /// </summary>
    public void BlendBitmapsOver(Bitmap backDrop, Bitmap source, Bitmap result)
    {
        const int One = 0x010101, Half = 0x800000;

        int[] pixFore, pixCol;
        int j, x1, x2, y, t1, maxJ, multFore, multCol, red, other;
        x1 = 0; x2 = result.Width; y = 0;

        t1 = y + result.Height;
        for (; y < t1; y++)
        {
            pixFore = GetByteArray(backDrop, x1, y, x2);
            pixCol = GetByteArray(source, x1, y, x2);
            maxJ = x2 * 4;
            for (j = 0; j < maxJ; )
            {
                multCol = 255 - pixCol[j + 3];
                multFore = 255 - pixFore[j + 3];
                for (int c = 0; c < 3; c++, j++)
                {
                    red = UnsignedShift(multCol * pixFore[j] * One + Half, 24) + pixCol[j];
                    other = UnsignedShift(multFore * pixCol[j] * One + Half, 24) + pixFore[j];
                    // Picks the larger of red and other, then caps it at 255.
                    pixCol[j] = Math.Min(red <= other ? other : red, 255);
                }
                pixCol[j] = pixFore[j] + pixCol[j] - UnsignedShift(pixCol[j] * pixFore[j] * One + Half, 24);
                j++;
            }
            SetByteArray(ref result, x1, y, x2, pixCol);
        }
    }

    /// <summary>
    /// Packed form of BlendBitmapsOver: each color channel keeps the larger candidate.
    /// </summary>
    public void OverPixelsRows(int unitx, int unity, int[] imgData, int imgStep, int imgMod, int[] backData, int backStep, int backMod, int[] resultData, int resultStep, int resultMod)
    {
        const int One = 0x010101, Half = 0x800000;

        int fore, col, end;
        int pixFore, pixCol, multFore, multCol, alpha, red, green, blue, other;

        for (int i = 0; i < unity; i++)
        {
            end = resultMod + unitx;
            while (resultMod < end)
            {
                fore = imgData[imgMod++];
                col = backData[backMod++];
                pixFore = UnsignedShift(fore, 24);
                pixCol = UnsignedShift(col, 24);
                multFore = (255 - pixCol) * One;
                multCol = (255 - pixFore) * One;
                alpha = pixFore + pixCol - UnsignedShift(pixFore * pixCol * One + Half, 24);

                red = UnsignedShift(multFore * (fore >> 16 & 0xff) + Half, 24) + (col >> 16 & 0xff);
                other = UnsignedShift(multCol * (col >> 16 & 0xff) + Half, 24) + (fore >> 16 & 0xff);
                // Unlike ScreenPixels, the test here keeps the larger value.
                if (red < other)
                {
                    red = other;
                }
                green = UnsignedShift(multFore * (fore >> 8 & 0xff) + Half, 24) + (col >> 8 & 0xff);
                other = UnsignedShift(multCol * (col >> 8 & 0xff) + Half, 24) + (fore >> 8 & 0xff);
                if (green < other)
                {
                    green = other;
                }
                blue = UnsignedShift(multFore * (fore & 0xff) + Half, 24) + (col & 0xff);
                other = UnsignedShift(multCol * (col & 0xff) + Half, 24) + (fore & 0xff);
                if (blue < other)
                {
                    blue = other;
                }

                alpha &= 0xff;
                red &= 0xff;
                green &= 0xff;
                blue &= 0xff;
                resultData[resultMod++] = alpha << 24 | red << 16 | green << 8 | blue;
            }
            imgMod += imgStep;
            backMod += backStep;
            resultMod += resultStep;
        }
    }

    public int GetMode()
    {
        return mode;
    }

    public float[] GetCoefficients()
    {
        // The test against 6 is the only condition; any other mode gives null rather than an empty
        // array.
        if (mode != 6)
        {
            return null;
        }
        // A new array is built on each call, so changing it leaves the fields as they are.
        return new float[] { Kb, Ri, Ru, Gu };
    }

    /// <summary>
    /// In C#'s default unchecked context a product such as 255 * 255 * One, 4278189825, wraps to a
    /// negative int; reading the bits as uint restores the true value as long as it is below 2^32,
    /// and the unsigned shift then brings down the top bits without sign extension.
    /// </summary>
    private static int UnsignedShift(int value, int bits)
    {
        return (int)((uint)value >> bits);
    }

    /// <summary>
    /// Used with the long results of masking by 0xff000000L; the cast keeps only the low 32 bits
    /// before shifting.
    /// </summary>
    private static int UnsignedShift(long value, int bits)
    {
        return (int)((uint)value >> bits);
    }

    /// <summary>
    /// Returns w pixels of row y as 4 ints each, in the order R, G, B, A, each 0..255. The image
    /// must contain columns x to x + w - 1 and row y, or GetPixel throws.
    /// </summary>
    int[] GetByteArray(Bitmap img, int x, int y, int w)
    {
        int[] array = new int[w * 4];

        int i = 0;
        while (i < w * 4)
        {
            // i / 4 turns the slot index into a column offset from x.
            Color px = img.GetPixel(x + (i / 4), y);
            array[i + 0] = px.R;
            array[i + 1] = px.G;
            array[i + 2] = px.B;
            array[i + 3] = px.A;
            i += 4;
        }
        return array;
    }

    /// <summary>
    /// Writes groups of 4 ints back as R, G, B, A. Color.FromArgb throws if any value is outside
    /// 0..255, so each caller's arithmetic has to keep its results in that range.
    /// </summary>
    void SetByteArray(ref Bitmap img, int x, int y, int w, int[] array)
    {
        int i;

        i = 0;
        while (i < w * 4)
        {
            // Color.FromArgb takes alpha first, so the group's fourth value goes first and R, G, B
            // follow.
            Color px = Color.FromArgb(array[i + 3], array[i], array[i + 1], array[i + 2]);
            img.SetPixel(x + (i / 4), y, px);
            i += 4;
        }
    }

    /// <summary>
    /// Puts the backdrop over the source on all four channels: b + s * (255 - ab) / 255. With ab =
    /// 128, b = 100 and s = 200 the source term rounds to 100, giving 200. When b is no greater
    /// than ab the sum stays within 255.
    /// </summary>
    public void PremultipliedAddBitmaps(Bitmap backDrop, Bitmap source, Bitmap result)
    {
        const int One = 0x010101, Half = 0x800000;

        int[] pixFore, pixCol;
        int j, x1, x2, y, t1, maxJ, multFore;
        x1 = 0; x2 = result.Width; y = 0;

        t1 = y + result.Height;
        for (; y < t1; y++)
        {
            pixFore = GetByteArray(backDrop, x1, y, x2);
            pixCol = GetByteArray(source, x1, y, x2);
            maxJ = x2 * 4;
            for (j = 0; j < maxJ; )
            {
                // One weight per pixel, from the backdrop's alpha, used for all four of its
                // channels.
                multFore = (255 - pixFore[j + 3]) * One;
                for (int c = 0; c < 4; c++, j++)
                {
                    pixCol[j] = pixFore[j] + UnsignedShift(pixCol[j] * multFore + Half, 24);
                }
            }
            SetByteArray(ref result, x1, y, x2, pixCol);
        }
    }

    /// <summary>
    /// Same as PremultipliedAddBitmaps for R, G and B only; the source alpha passes through to
    /// result unchanged.
    /// </summary>
    public void ComposeSourceAdd(Bitmap backDrop, Bitmap source, Bitmap result)
    {
        const int One = 0x010101, Half = 0x800000;

        int[] pixFore, pixCol;
        int j, k, x1, x2, y, t1, maxJ, multFore;
        x1 = 0; x2 = result.Width; y = 0;

        t1 = y + result.Height;
        for (; y < t1; y++)
        {
            pixFore = GetByteArray(backDrop, x1, y, x2);
            pixCol = GetByteArray(source, x1, y, x2);
            maxJ = x2 * 4;
            // j indexes the back row and k indexes the source row. Each pass writes three source
            // values. j and k both move 4 per pass.
            for (j = 0, k = 0; j < maxJ; )
            {
                // The weight comes from the backdrop alpha at j + 3, read before j moves.
                multFore = (255 - pixFore[j + 3]) * One;
                pixCol[k] = pixFore[j] + UnsignedShift(pixCol[k] * multFore + Half, 24);
                j++;
                k++;
                pixCol[k] = pixFore[j] + UnsignedShift(pixCol[k] * multFore + Half, 24);
                j++;
                k++;
                pixCol[k] = pixFore[j] + UnsignedShift(pixCol[k] * multFore + Half, 24);
                // Advancing by 2 skips the alpha slot, so pixCol keeps the source alpha there.
                j += 2;
                k += 2;
            }
            SetByteArray(ref result, x1, y, x2, pixCol);
        }
    }

    /// <summary>
    /// Packed imgData over backData for all channels: each channel is the imgData value plus the
    /// backData value times (255 - imgData alpha) / 255.
    /// </summary>
    public void BlendChannelsSum(int unitx, int unity, int[] imgData, int imgStep, int imgMod, int[] backData, int backStep, int backMod, int[] resultData, int resultStep, int resultMod)
    {
        const int One = 0x010101, Half = 0x800000;

        int fore, col, end, multFore, red, green, blue;
        long alpha;

        for (int i = 0; i < unity; i++)
        {
            end = resultMod + unitx;
            while (resultMod < end)
            {
                fore = imgData[imgMod++];
                col = backData[backMod++];
                // One minus imgData's alpha, already multiplied by One.
                multFore = (255 - UnsignedShift(fore, 24)) * One;
                // Both alpha terms stay in the top byte, so they are added as longs and the sum is
                // cut to 32 bits by the cast at the end.
                alpha = (fore & 0xff000000L) + (UnsignedShift(col, 24) * multFore + Half & 0xff000000L);
                // The imgData channel is added at its own position; a sum above 255 would carry
                // into the next byte, which cannot happen when each color is no greater than its
                // alpha.
                red = (fore & 0xff0000) + UnsignedShift((col >> 16 & 0xff) * multFore + Half & 0xff000000L, 8);
                green = (fore & 0xff00) + UnsignedShift((col >> 8 & 0xff) * multFore + Half & 0xff000000L, 16);
                blue = (fore & 0xff) + UnsignedShift((col & 0xff) * multFore + Half, 24);
                resultData[resultMod++] = (int)alpha | red | green | blue;
            }
            imgMod += imgStep;
            backMod += backStep;
            resultMod += resultStep;
        }
    }

    /// <summary>
    /// Same color arithmetic as BlendChannelsSum, but no term targets the top byte, so the alpha
    /// bits are not set from either input.
    /// </summary>
    public void BlendChannelsRgb(int unitx, int unity, int[] imgData, int imgStep, int imgMod, int[] backData, int backStep, int backMod, int[] resultData, int resultStep, int resultMod)
    {
        const int One = 0x010101, Half = 0x800000;

        int fore, col, end, multFore;

        for (int i = 0; i < unity; i++)
        {
            end = resultMod + unitx;
            while (resultMod < end)
            {
                fore = imgData[imgMod++];
                col = backData[backMod++];
                multFore = (255 - UnsignedShift(fore, 24)) * One;
                resultData[resultMod++] =
                    (fore & 0xff0000) + UnsignedShift((col >> 16 & 0xff) * multFore + Half & 0xff000000L, 8) |
                    (fore & 0xff00) + UnsignedShift((col >> 8 & 0xff) * multFore + Half & 0xff000000L, 16) |
                    (fore & 0xff) + UnsignedShift((col & 0xff) * multFore + Half, 24);
            }
            imgMod += imgStep;
            backMod += backStep;
            resultMod += resultStep;
        }
    }

    /// <summary>
    /// Mixes the two pixels by imgData's alpha: each color is (f * fa + c * (255 - fa)) / 255, and
    /// alpha is fa + ca * (255 - fa) / 255.
    /// </summary>
    public void BlendChannelsArgb(int unitx, int unity, int[] imgData, int imgStep, int imgMod, int[] backData, int backStep, int backMod, int[] resultData, int resultStep, int resultMod)
    {
        const int One = 0x010101, Half = 0x800000;

        int fore, col, end, multFore, multCol;

        for (int i = 0; i < unity; i++)
        {
            end = resultMod + unitx;
            while (resultMod < end)
            {
                fore = imgData[imgMod++];
                col = backData[backMod++];
                // The two weights add up to 255 * One, so a channel is a weighted average of the
                // two inputs.
                multFore = UnsignedShift(fore, 24) * One;
                multCol = (255 - UnsignedShift(fore, 24)) * One;
                // With fa = 64, f = 255 and c = 0 the red byte is 64; with ca = 255 the alpha byte
                // is 64 + 191 = 255.
                resultData[resultMod++] =
                    (int)((fore & 0xff000000L) + UnsignedShift(col, 24) * multCol + Half & 0xff000000L) |
                    UnsignedShift((fore >> 16 & 0xff) * multFore + (col >> 16 & 0xff) * multCol + Half & 0xff000000L, 8) |
                    UnsignedShift((fore >> 8 & 0xff) * multFore + (col >> 8 & 0xff) * multCol + Half & 0xff000000L, 16) |
                    UnsignedShift((fore & 0xff) * multFore + (col & 0xff) * multCol + Half, 24);
            }
            imgMod += imgStep;
            backMod += backStep;
            resultMod += resultStep;
        }
    }

    /// <summary>
    /// Scales all four backdrop channels by the source alpha / 255; b = 200 with source alpha 128
    /// gives 100.
    /// </summary>
    public void ComposeMultiplyAlpha(Bitmap backDrop, Bitmap source, Bitmap result)
    {
        const int One = 0x010101, Half = 0x800000;

        int[] pixFore, pixCol;
        int j, x1, x2, y, t1, maxJ, multCol;
        x1 = 0; x2 = result.Width; y = 0;

        t1 = y + result.Height;
        for (; y < t1; y++)
        {
            pixFore = GetByteArray(backDrop, x1, y, x2);
            pixCol = GetByteArray(source, x1, y, x2);
            maxJ = x2 * 4;
            for (j = 0; j < maxJ; )
            {
                // The weight is taken from the source alpha before the inner loop overwrites that
                // slot in pixCol.
                multCol = pixCol[j + 3] * One;
                for (int c = 0; c < 4; c++, j++)
                {
                    pixCol[j] = UnsignedShift(pixFore[j] * multCol + Half, 24);
                }
            }
            SetByteArray(ref result, x1, y, x2, pixCol);
        }
    }

    /// <summary>
    /// Packed form of ComposeMultiplyAlpha: all four imgData channels are scaled by backData's
    /// alpha / 255.
    /// </summary>
    public void BlendSourceAlpha(int unitx, int unity, int[] imgData, int imgStep, int imgMod, int[] backData, int backStep, int backMod, int[] resultData, int resultStep, int resultMod)
    {
        const int One = 0x010101, Half = 0x800000;

        int fore, end, multCol;

        for (int i = 0; i < unity; i++)
        {
            end = resultMod + unitx;
            while (resultMod < end)
            {
                // backMod is advanced here, inside the weight, since backData supplies nothing
                // else.
                multCol = UnsignedShift(backData[backMod++], 24) * One;
                fore = imgData[imgMod++];
                resultData[resultMod++] =
                    (int)(UnsignedShift(fore, 24) * multCol + Half & 0xff000000L) |
                    UnsignedShift((fore >> 16 & 0xff) * multCol + Half & 0xff000000L, 8) |
                    UnsignedShift((fore >> 8 & 0xff) * multCol + Half & 0xff000000L, 16) |
                    UnsignedShift((fore & 0xff) * multCol + Half, 24);
            }
            imgMod += imgStep;
            backMod += backStep;
            resultMod += resultStep;
        }
    }

    /// <summary>
    /// Scales all four backdrop channels by (255 - source alpha) / 255; a fully opaque source gives
    /// 0 in every channel.
    /// </summary>
    public void ComposeMaskAlpha(Bitmap backDrop, Bitmap source, Bitmap result)
    {
        const int One = 0x010101, Half = 0x800000;

        int[] pixFore, pixCol;
        int j, x1, x2, y, t1, maxJ, multCol;
        x1 = 0; x2 = result.Width; y = 0;

        t1 = y + result.Height;
        for (; y < t1; y++)
        {
            pixFore = GetByteArray(backDrop, x1, y, x2);
            pixCol = GetByteArray(source, x1, y, x2);
            maxJ = x2 * 4;
            for (j = 0; j < maxJ; )
            {
                // Read before the loop replaces the source alpha in pixCol at j + 3.
                multCol = (255 - pixCol[j + 3]) * One;
                for (int c = 0; c < 4; c++, j++)
                {
                    pixCol[j] = UnsignedShift(pixFore[j] * multCol + Half, 24);
                }
            }
            SetByteArray(ref result, x1, y, x2, pixCol);
        }
    }

    /// <summary>
    /// Packed form of ComposeMaskAlpha: imgData's channels scaled by one minus backData's alpha.
    /// </summary>
    public void BlendDestAlpha(int unitx, int unity, int[] imgData, int imgStep, int imgMod, int[] backData, int backStep, int backMod, int[] resultData, int resultStep, int resultMod)
    {
        const int One = 0x010101, Half = 0x800000;

        int fore, end, multCol;

        for (int i = 0; i < unity; i++)
        {
            end = resultMod + unitx;
            while (resultMod < end)
            {
                multCol = (255 - UnsignedShift(backData[backMod++], 24)) * One;
                fore = imgData[imgMod++];
                resultData[resultMod++] =
                    (int)(UnsignedShift(fore, 24) * multCol + Half & 0xff000000L) |
                    UnsignedShift((fore >> 16 & 0xff) * multCol + Half & 0xff000000L, 8) |
                    UnsignedShift((fore >> 8 & 0xff) * multCol + Half & 0xff000000L, 16) |
                    UnsignedShift((fore & 0xff) * multCol + Half, 24);
            }
            imgMod += imgStep;
            backMod += backStep;
            resultMod += resultStep;
        }
    }

    /// <summary>
    /// For R, G and B computes (b * as + s * (255 - ab)) / 255; the source alpha stays in place.
    /// When each color is no greater than its alpha the sum is at most 255 * as.
    /// </summary>
    public void ComposeAlphaBlend(Bitmap backDrop, Bitmap source, Bitmap result)
    {
        const int One = 0x010101, Half = 0x800000;

        int[] pixFore, pixCol;
        int j, x1, x2, y, t1, maxJ, multFore, multCol;
        x1 = 0; x2 = result.Width; y = 0;

        t1 = y + result.Height;
        for (; y < t1; y++)
        {
            pixFore = GetByteArray(backDrop, x1, y, x2);
            pixCol = GetByteArray(source, x1, y, x2);
            maxJ = x2 * 4;
            for (j = 0; j < maxJ; )
            {
                // Both weights are read from the alpha slots before the inner loop changes j.
                multCol = pixCol[j + 3] * One;
                multFore = (255 - pixFore[j + 3]) * One;
                for (int c = 0; c < 3; c++, j++)
                {
                    pixCol[j] = UnsignedShift(pixFore[j] * multCol + pixCol[j] * multFore + Half, 24);
                }
                // Skips the alpha slot, leaving the source alpha as the result alpha.
                j++;
            }
            SetByteArray(ref result, x1, y, x2, pixCol);
        }
    }

    /// <summary>
    /// Packed counterpart of ComposeAlphaBlend with imgData as the backdrop and backData as the
    /// source: colors are (f * ca + c * (255 - fa)) / 255 and the alpha is backData's.
    /// </summary>
    public void BlendColorChannels(int unitx, int unity, int[] imgData, int imgStep, int imgMod, int[] backData, int backStep, int backMod, int[] resultData, int resultStep, int resultMod)
    {
        const int One = 0x010101, Half = 0x800000;

        int fore, col, end, multFore, multCol;

        for (int i = 0; i < unity; i++)
        {
            end = resultMod + unitx;
            while (resultMod < end)
            {
                fore = imgData[imgMod++];
                col = backData[backMod++];
                multFore = UnsignedShift(col, 24) * One;
                multCol = (255 - UnsignedShift(fore, 24)) * One;
                // Masking col keeps its alpha byte and clears the color bytes before the three
                // computed bytes are ORed in.
                resultData[resultMod++] =
                    (int)(col & 0xff000000L) |
                    UnsignedShift((fore >> 16 & 0xff) * multFore + (col >> 16 & 0xff) * multCol + Half & 0xff000000L, 8) |
                    UnsignedShift((fore >> 8 & 0xff) * multFore + (col >> 8 & 0xff) * multCol + Half & 0xff000000L, 16) |
                    UnsignedShift((fore & 0xff) * multFore + (col & 0xff) * multCol + Half, 24);
            }
            imgMod += imgStep;
            backMod += backStep;
            resultMod += resultStep;
        }
    }

    /// <summary>
    /// Applies (b * (255 - as) + s * (255 - ab)) / 255 to all four channels; with ab = 255 and as =
    /// 128 the alpha comes out as 127.
    /// </summary>
    public void ComposeInvertAlpha(Bitmap backDrop, Bitmap source, Bitmap result)
    {
        const int One = 0x010101, Half = 0x800000;

        int[] pixFore, pixCol;
        int j, x1, x2, y, t1, maxJ, multFore, multCol;
        x1 = 0; x2 = result.Width; y = 0;

        t1 = y + result.Height;
        for (; y < t1; y++)
        {
            pixFore = GetByteArray(backDrop, x1, y, x2);
            pixCol = GetByteArray(source, x1, y, x2);
            maxJ = x2 * 4;
            for (j = 0; j < maxJ; )
            {
                multCol = (255 - pixCol[j + 3]) * One;
                multFore = (255 - pixFore[j + 3]) * One;
                for (int c = 0; c < 4; c++, j++)
                {
                    // The c < 4 loop runs over alpha too, and the weights were read from the alpha
                    // slots before this loop changes them.
                    pixCol[j] = UnsignedShift(pixFore[j] * multCol + pixCol[j] * multFore + Half, 24);
                }
            }
            SetByteArray(ref result, x1, y, x2, pixCol);
        }
    }

    /// <summary>
    /// Packed form of ComposeInvertAlpha: every channel, alpha included, is f * (255 - ca) / 255 +
    /// c * (255 - fa) / 255.
    /// </summary>
    public void BlendInvertedSource(int unitx, int unity, int[] imgData, int imgStep, int imgMod, int[] backData, int backStep, int backMod, int[] resultData, int resultStep, int resultMod)
    {
        const int One = 0x010101, Half = 0x800000;

        int fore, col, end, multFore, multCol;

        for (int i = 0; i < unity; i++)
        {
            end = resultMod + unitx;
            while (resultMod < end)
            {
                fore = imgData[imgMod++];
                col = backData[backMod++];
                multFore = (255 - UnsignedShift(col, 24)) * One;
                multCol = (255 - UnsignedShift(fore, 24)) * One;
                // The alpha term is masked as a long and cast to int, since its top bit can be
                // set.
                resultData[resultMod++] =
                    (int)(UnsignedShift(fore, 24) * multFore + UnsignedShift(col, 24) * multCol + Half & 0xff000000L) |
                    UnsignedShift((fore >> 16 & 0xff) * multFore + (col >> 16 & 0xff) * multCol + Half & 0xff000000L, 8) |
                    UnsignedShift((fore >> 8 & 0xff) * multFore + (col >> 8 & 0xff) * multCol + Half & 0xff000000L, 16) |
                    UnsignedShift((fore & 0xff) * multFore + (col & 0xff) * multCol + Half, 24);
            }
            imgMod += imgStep;
            backMod += backStep;
            resultMod += resultStep;
        }
    }

    /// <summary>
    /// For every value in the row, alpha included, computes Kb * b * s / 255 + Ri * b + Ru * s + Gu
    /// * 255, rounded and clamped to 0..255.
    /// </summary>
    public void ApplyColorMatrixBitmaps(Bitmap backDrop, Bitmap source, Bitmap result)
    {
        int[] pixFore, pixCol;
        int j, x1, x2, y, t1, value;
        float scale, offset;
        x1 = 0; x2 = result.Width; y = 0;

        t1 = y + result.Height;
        // Dividing Kb by 255 keeps the product term in the 0..255 range of the inputs.
        scale = Kb / 255f;
        // The extra 0.5 makes the (int) truncation round non-negative results to nearest.
        offset = Gu * 255f + 0.5f;
        for (; y < t1; y++)
        {
            pixFore = GetByteArray(backDrop, x1, y, x2);
            pixCol = GetByteArray(source, x1, y, x2);
            // Runs over all of R, G, B and A, so alpha gets the same formula as the colors.
            for (j = 0; j < pixFore.Length; j++)
            {
                // With Kb = 0, Ri = Ru = 0.5 and Gu = 0, b = 100 and s = 201 give 50 + 100.5 +
                // 0.5, which truncates to 151.
                value = (int)(scale * pixFore[j] * pixCol[j] + Ri * pixFore[j] + Ru * pixCol[j] + offset);
                // Any bit above the low byte means the value is negative or above 255; -3 becomes
                // 0 and 300 becomes 255.
                if ((value & ~0xff) != 0)
                {
                    value = value < 0 ? 0 : 255;
                }
                pixCol[j] = value;
            }
            SetByteArray(ref result, x1, y, x2, pixCol);
        }
    }

    /// <summary>
    /// Packed form of ApplyColorMatrixBitmaps, except that alpha is then raised to at least each
    /// color.
    /// </summary>
    public void ApplyColorMatrixPixels(int unitx, int unity, int[] imgData, int imgStep, int imgMod, int[] backData, int backStep, int backMod, int[] resultData, int resultStep, int resultMod)
    {
        int fore, col, end, alpha, red, green, blue;
        // Both scaled values are computed once per call, so the coefficient fields are read once
        // per call rather than per pixel.
        float scale = Kb / 255f, offset = Gu * 255f + 0.5f;

        for (int i = 0; i < unity; i++)
        {
            end = resultMod + unitx;
            while (resultMod < end)
            {
                fore = imgData[imgMod++];
                col = backData[backMod++];

                // The same four coefficients, scaled for 0..255 values as in ApplyColorMatrixBitmaps:
                // k1 divided by 255, k4 multiplied by 255, plus a rounding offset.
                alpha = (int)(UnsignedShift(fore, 24) * UnsignedShift(col, 24) * scale + UnsignedShift(fore, 24) * Ri + UnsignedShift(col, 24) * Ru + offset);
                if ((alpha & ~0xff) != 0)
                {
                    alpha = alpha < 0 ? 0 : 255;
                }

                red = (int)((fore >> 16 & 0xff) * (col >> 16 & 0xff) * scale + (fore >> 16 & 0xff) * Ri + (col >> 16 & 0xff) * Ru + offset);
                if ((red & ~0xff) != 0)
                {
                    red = red < 0 ? 0 : 255;
                }
                // Raising alpha to the largest color means no packed result has a color byte above
                // its alpha byte.
                if (alpha < red)
                {
                    alpha = red;
                }

                green = (int)((fore >> 8 & 0xff) * (col >> 8 & 0xff) * scale + (fore >> 8 & 0xff) * Ri + (col >> 8 & 0xff) * Ru + offset);
                if ((green & ~0xff) != 0)
                {
                    green = green < 0 ? 0 : 255;
                }
                if (alpha < green)
                {
                    alpha = green;
                }

                blue = (int)((fore & 0xff) * (col & 0xff) * scale + (fore & 0xff) * Ri + (col & 0xff) * Ru + offset);
                if ((blue & ~0xff) != 0)
                {
                    blue = blue < 0 ? 0 : 255;
                }
                if (alpha < blue)
                {
                    alpha = blue;
                }

                // Every value is already clamped to 0..255, so the shifted channels do not
                // overlap.
                resultData[resultMod++] = alpha << 24 | red << 16 | green << 8 | blue;
            }
            imgMod += imgStep;
            backMod += backStep;
            resultMod += resultStep;
        }
    }

    /// <summary>
    /// Maps each channel pair (imgData channel, backData channel) through LookupTable, then raises
    /// alpha to at least each color.
    /// </summary>
    public void LookupPixels(int unitx, int unity, int[] imgData, int imgStep, int imgMod, int[] backData, int backStep, int backMod, int[] resultData, int resultStep, int resultMod)
    {
        int fore, col, end, alpha, red, green, blue;
        // Copied to a local once, so the field is read only at the start of the call.
        byte[] table = LookupTable;

        for (int i = 0; i < unity; i++)
        {
            end = resultMod + unitx;
            while (resultMod < end)
            {
                fore = imgData[imgMod++];
                col = backData[backMod++];
                // Each shift and mask puts the imgData channel in bits 8..15 and the backData
                // channel in bits 0..7; imgData red 3 with backData red 5 reads entry 773. The
                // 0xff00 mask also removes any sign extension from >>.
                alpha = 0xff & table[fore >> 16 & 0xff00 | UnsignedShift(col, 24)];
                red = 0xff & table[fore >> 8 & 0xff00 | col >> 16 & 0xff];
                green = 0xff & table[fore & 0xff00 | col >> 8 & 0xff];
                blue = 0xff & table[fore << 8 & 0xff00 | col & 0xff];
                // Same rule as in ApplyColorMatrixPixels: alpha ends up no smaller than red, green
                // or blue.
                if (red > alpha)
                {
                    alpha = red;
                }
                if (green > alpha)
                {
                    alpha = green;
                }
                if (blue > alpha)
                {
                    alpha = blue;
                }
                resultData[resultMod++] = alpha << 24 | red << 16 | green << 8 | blue;
            }
            imgMod += imgStep;
            backMod += backStep;
            resultMod += resultStep;
        }
    }
}
