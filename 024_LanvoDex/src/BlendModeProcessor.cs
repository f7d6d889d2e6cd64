/*
 * Composites a source pixel region onto a backdrop region with PDF-style blend modes, using 8-bit
 * integer arithmetic. ApplyFilter may first scale the source by opacity, then copies both regions
 * starting at the backdrop's origin and walks them row by row. Each row goes to one of four
 * per-row blenders, chosen by whether a mask is used and whether the mode is separable. The
 * blenders divide colors by alpha, compute a blend value with the per-channel functions or the
 * Hue, Saturation, Color and Luminosity helpers, and recombine it with the source and backdrop.
 * Multiply is the fixed-point product reused by the blend functions and the compositing terms, and
 * NameList maps mode numbers to names.
 */
using LanvoDex.Actions;

using System;
using System.Collections;

/// <summary>
/// Composites pixel regions using blend modes.
/// </summary>
internal class BlendModeProcessor
{
    /// <summary>
    /// Mode names indexed by mode number; both GetBlendMode overloads convert by position, so the
    /// order of entries defines the mapping.
    /// </summary>
    internal ArrayList NameList;

    public BlendModeProcessor()
    {
        int key = 12;
        // The list is filled with sixteen strings, each produced by b called with key 12, so
        // indices 0 to 15 have entries.
        NameList = new ArrayList(new string[]
        {
            LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key),
            LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key),
            LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key),
            LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key),
            LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key),
            LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key),
            LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key),
            LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key)
        });
    }

    /// <summary>
    /// Returns the larger channel value; BlendSeparable uses it for mode 5, the lighten counterpart
    /// of Darken.
    /// </summary>
    internal static int Max(int a, int b)
    {
        return System.Math.Max(a, b);
    }
    /* Separable blend modes */

    internal static int Screen(int cb, int cs)
    {
        // Computes cb + cs - cb·cs/255, which inverts a multiply of the complements; for 100 and
        // 200, Multiply gives 78 and the result is 222.
        return cb + cs - Multiply(cb, cs);
    }

    internal static int Overlay(int cb, int cs)
    {
        // Overlay is hard light with the operands swapped, so the backdrop value rather than the
        // source picks the multiply or screen branch.
        return HardLight(cs, cb);
    }

    internal static int Darken(int n, int n2)
    {
        return System.Math.Min(n, n2);
    }
    internal static int ColorDodge(int n, int n2)
    {
        // Replaces the source with its complement, so the quotient below is 255·cb/(255-cs)
        // rounded; a zero backdrop stays 0, and a backdrop at or above the complement saturates to
        // 255, which also keeps a zero divisor out when cs is 255.
        n2 = 255 - n2;
        if (n == 0) return 0;
        if (n >= n2) return 255;
        // Adding n2 before dividing by 2·n2 rounds to nearest: for cb 100 and cs 100,
        // (51000+155)/310 gives 165 against an exact 164.5.
        return (510 * n + n2) / (n2 << 1);
    }
    internal static int ColorBurn(int n, int n2)
    {
        // Works on the backdrop's complement: a white backdrop gives 255, a complement at or above
        // the source gives 0 (this also covers cs of 0), and otherwise the result is 255 minus
        // 255·(255-cb)/cs rounded; cb 200 and cs 100 give 255-140 = 115.
        n = 255 - n;
        if (n == 0) return 255;
        if (n >= n2) return 0;
        return 255 - (510 * n + n2) / (n2 << 1);
    }
    internal static int SoftLight(int n, int n2)
    {
        // A source below 128 darkens: cb minus cb·(255-cb)·(255-2cs), each product scaled by 255,
        // so a source near 127 barely changes the backdrop.
        if (n2 < 128)
        {
            return n - Multiply(Multiply(255 - (n2 << 1), n), 255 - n);
        }
        int n4;
        // Brighter sources push the backdrop toward n4, which is sqrt(255·cb) for cb of 64 or more
        // (a quarter of full scale) and a cubic polynomial in cb for darker backdrops.
        if (n >= 64)
        {
            n4 = (int)System.Math.Sqrt(255f * n);
        }
        else
        {
            n4 = Multiply(Multiply((n << 4) - 12, n) + 4, n);
        }
        // The push is weighted by 2cs-255; for cb 100 and cs 200, n4 is 159, Multiply(145, 59) is
        // 34 and the result is 134.
        return n + Multiply((n2 << 1) - 255, n4 - n);
    }
    internal static int Difference(int n, int n2)
    {
        return System.Math.Abs(n - n2);
    }
    internal static int Exclusion(int n, int n2)
    {
        // Sum minus twice the product; for 100 and 200 this is 300-156 = 144, and equal inputs of
        // 255 give 0.
        return n + n2 - (Multiply(n, n2) << 1);
    }
    internal static int Multiply(int n, int n2)
    {
        // Approximates n·n2/255 with rounding but no division: add half of 256, add the high byte
        // back to correct for dividing by 256 instead of 255, then shift. 255·255 gives 255 and
        // 128·128 gives 64 (exact 64.25).
        int n3 = n * n2 + 128;
        n3 += n3 >> 8;
        return n3 >> 8;
    }
    internal static int HardLight(int n, int n2)
    {
        // The source is doubled first; sources up to 127 multiply the backdrop by 2cs, and
        // brighter ones screen it with 2cs-255, so each branch gets an operand in 0..255.
        int n3 = n2 << 1;
        if (n2 <= 127)
        {
            return Multiply(n, n3);
        }
        return Screen(n, n3 - 255);
    }

    /* Non-separable blend modes */

    internal static void Luminosity(ref int r, ref int g, ref int b, int cr, int cg, int cb, int lr, int lg, int lb)
    {
        // The weights 77, 151 and 28 sum to 256 and give luminance in 8.8 fixed point with +128
        // rounding; delta is the luminance of l minus that of c, added to every channel of c.
        int delta = (lr - cr) * 77 + (lg - cg) * 151 + (lb - cb) * 28 + 128 >> 8;
        int nr = cr + delta;
        int ng = cg + delta;
        int nb = cb + delta;
        int lum = lr * 77 + lg * 151 + lb * 28 + 128 >> 8;
        // scale is 16.16 fixed point, with 65536 meaning 1.0; it stays 1.0 unless the shift pushed
        // a channel out of 0..255.
        int scale = 65536;
        // For in-range inputs, a darkening shift can only underflow and a brightening one can only
        // overflow, so each branch checks just one bound.
        if (delta <= 0)
        {
            int min = System.Math.Min(nr, System.Math.Min(ng, nb));
            if (min < 0)
            {
                // Shrinks the distances from lum so the lowest channel lands on 0 while luminance
                // is kept.
                scale = (lum << 16) / (lum - min);
            }
        }
        else
        {
            int max = System.Math.Max(nr, System.Math.Max(ng, nb));
            if (max > 255)
            {
                // Shrinks them so the highest channel lands on 255; for c (200,50,50) and white l,
                // delta is 160, the channels become (360,210,210), lum is 255, and a scale of 0
                // gives pure white.
                scale = (255 - lum << 16) / (max - lum);
            }
        }
        // The +32768 rounds the 16.16 product before the shift back to integers.
        nr = lum + ((nr - lum) * scale + 32768 >> 16);
        ng = lum + ((ng - lum) * scale + 32768 >> 16);
        nb = lum + ((nb - lum) * scale + 32768 >> 16);
        r = nr;
        g = ng;
        b = nb;
    }
    internal static void Saturation(ref int r, ref int g, ref int b, int cr, int cg, int cb, int sr, int sg, int sb)
    {
        int max = System.Math.Max(cr, System.Math.Max(cg, cb));
        int min = System.Math.Min(cr, System.Math.Min(cg, cb));
        // A gray backdrop has no hue to scale, so its green value is returned in all three
        // channels; this also keeps a zero max-min out of the divisor below.
        if (min == max)
        {
            r = cg;
            g = cg;
            b = cg;
            return;
        }
        int sMin = System.Math.Min(sr, System.Math.Min(sg, sb));
        int sMax = System.Math.Max(sr, System.Math.Max(sg, sb));
        // Ratio of the source's channel range to c's range in 16.16, applied to c's distances from
        // its own luminance, so c keeps its hue order and luminance but takes the source's spread.
        int scale = (sMax - sMin << 16) / (max - min);
        int lum = cr * 77 + cg * 151 + cb * 28 + 128 >> 8;
        int nr = lum + ((cr - lum) * scale + 32768 >> 16);
        int ng = lum + ((cg - lum) * scale + 32768 >> 16);
        int nb = lum + ((cb - lum) * scale + 32768 >> 16);
        int low = System.Math.Min(nr, System.Math.Min(ng, nb));
        int high = System.Math.Max(nr, System.Math.Max(ng, nb));
        int lowScale;
        int highScale;
        // Channels pushed below 0 or above 255 get separate pull-back factors toward lum, and the
        // smaller factor is applied so both bounds hold at once. For c (200,100,100) and a source
        // range of 255, the first pass gives (308,53,53), and a high factor of about 0.70 yields
        // (255,76,76).
        if (low >= 0)
        {
            lowScale = 65536;
        }
        else
        {
            lowScale = (lum << 16) / (lum - low);
        }
        if (high <= 255)
        {
            highScale = 65536;
        }
        else
        {
            highScale = (255 - lum << 16) / (high - lum);
        }
        scale = System.Math.Min(lowScale, highScale);
        nr = lum + ((nr - lum) * scale + 32768 >> 16);
        ng = lum + ((ng - lum) * scale + 32768 >> 16);
        nb = lum + ((nb - lum) * scale + 32768 >> 16);
        r = nr;
        g = ng;
        b = nb;
    }
    internal static void Color(ref int r, ref int g, ref int b, int cr, int cg, int cb, int sr, int sg, int sb)
    {
        // Swaps the roles so the source color takes the luminance of the first triple, which in
        // the blenders is the backdrop.
        Luminosity(ref r, ref g, ref b, sr, sg, sb, cr, cg, cb);
    }
    internal static void Hue(ref int r, ref int g, ref int b, int cr, int cg, int cb, int sr, int sg, int sb)
    {
        int lr = 0;
        int lg = 0;
        int lb = 0;
        // Two steps: the source color is given the backdrop's luminance, then that intermediate
        // keeps its hue while Saturation gives it the backdrop's channel range.
        Luminosity(ref lr, ref lg, ref lb, sr, sg, sb, cr, cg, cb);
        Saturation(ref r, ref g, ref b, lr, lg, lb, cr, cg, cb);
    }

    internal int GetBlendMode(string s)
    {
        int mode;
        // Linear search by string equality; the first match wins, and an unknown name returns 0,
        // the same result as the name at index 0.
        for (mode = 0; mode < NameList.Count; ++mode)
        {
            if (s == NameList[mode].ToString())
            {
                return mode;
            }
        }
        return 0;
    }
    internal string GetBlendMode(int n)
    {
        // Negative or too large numbers get the string produced by b called with key 5.
        if (n < NameList.Count && n >= 0)
            return NameList[n].ToString();
        return LanvoDex.Actions.PdfNamedAction.b("", 5);
    }
    internal static Bounds2 getXYWidthHeight(ref BitmapRegion pixel)
    {
        Bounds2 _out;
        _out.Left = pixel.X;
        _out.Top = pixel.Y;
        // Right and Bottom are exclusive, and Stride serves as the width in pixels.
        _out.Right = pixel.X + pixel.Stride;
        _out.Bottom = pixel.Y + pixel.Height;
        return _out;
    }
    internal static void ApplyFilter(ref BitmapRegion backdrop, ref BitmapRegion source, int opacity, int mode, int noMask, ref BitmapRegion mask)
    {
        byte[] src;
        byte[] dst;
        // When the bitwise AND of noMask and opacity is below 255, every byte of source.Pixels,
        // alpha included, is scaled by opacity in place, so the caller's buffer changes; opacity
        // 128 turns 200 into 100.
        if ((noMask & opacity) < 255)
        {
            src = source.Pixels;
            int count = source.Stride * source.Height * source.BytesPerPixel;
            int i = 0;
            while (count-- > 0)
            {
                src[i] = System.Convert.ToByte(Multiply(src[i], opacity));
                i++;
            }
        }

        // The backdrop's rectangle drives the work: its origin picks the start pixel in both
        // regions, and its Stride and Height give the columns and rows to process.
        Bounds2 bounds = getXYWidthHeight(ref backdrop);
        int x = bounds.Left;
        int y = bounds.Top;
        int width = bounds.Right - bounds.Left;
        int height = bounds.Bottom - bounds.Top;
        int align = source.BytesPerPixel;

        // Byte offset of the backdrop origin inside the source is the row difference times the
        // source stride plus the column difference, times bytes per pixel; a source at (0,0) with
        // stride 10 and 4 bytes per pixel, and a backdrop at (2,1), gives (10+2)·4 = 48.
        int srcStart = ((y - source.Y) * source.Stride + (x - source.X)) * align;
        src = new byte[source.Pixels.Length - srcStart];
        Buffer.BlockCopy(source.Pixels, srcStart, src, 0, src.Length - srcStart);

        // x and y are the backdrop's own origin, so this offset is zero and dst starts as a copy
        // of its pixels; the blenders write into this copy.
        int dstStart = ((y - backdrop.Y) * backdrop.Stride + (x - backdrop.X)) * align;
        dst = new byte[backdrop.Pixels.Length - dstStart];
        Buffer.BlockCopy(backdrop.Pixels, dstStart, dst, 0, dst.Length - dstStart);

        // A non-zero noMask ignores mask; rows go to the non-separable blender only for 4-byte
        // pixels and modes 14 and above, and every other combination uses the separable one.
        if (noMask != 0)
        {
            int srcOffset = 0;
            int dstOffset = 0;
            while (height-- > 0)
            {
                if (align == 4 && mode >= 14)
                {
                    BlendNonSeparable(ref dst, ref src, width, mode, srcOffset, dstOffset);
                }
                else
                {
                    BlendSeparable(ref dst, ref src, align, width, mode, srcOffset, dstOffset);
                }
                // Offsets advance by each region's own row pitch, so regions with different
                // strides stay aligned on the same row.
                srcOffset += source.Stride * align;
                dstOffset += backdrop.Stride * align;
            }
            return;
        }

        // The mask holds one byte per pixel, so its start offset is not multiplied by the pixel
        // size.
        int maskStart = (y - mask.Y) * mask.Stride + (x - mask.X);
        byte[] maskBytes = new byte[mask.Pixels.Length - maskStart];
        Buffer.BlockCopy(mask.Pixels, maskStart, maskBytes, 0, mask.Pixels.Length - maskStart);
        while (height-- > 0)
        {
            if (align == 4 && mode >= 14)
            {
                BlendNonSeparableMasked(ref dst, ref src, width, mode, ref maskBytes, opacity);
            }
            else
            {
                BlendSeparableMasked(ref dst, ref src, align, width, mode, ref maskBytes, opacity);
            }
        }
    }
    internal static void BlendSeparable(ref byte[] dst, ref byte[] src, int align, int width, int mode, int srcOffset, int dstOffset)
    {
        // alphaIndex is the last byte of each pixel, and the bytes before it are color channels.
        int alphaIndex = align - 1;
        while (width-- > 0)
        {
            int srcAlpha = src[alphaIndex + srcOffset];
            int dstAlpha = dst[alphaIndex + dstOffset];
            int alpha = Multiply(srcAlpha, dstAlpha);
            // 65280 is 255·256, so this is an 8.8 factor of 255/alpha that takes colors out of
            // premultiplied form; alpha 128 and a stored 64 give 127, and zero alpha yields color
            // 0.
            int srcScale = srcAlpha > 0 ? 65280 / srcAlpha : 0;
            int dstScale = dstAlpha > 0 ? 65280 / dstAlpha : 0;
            for (int k = 0; k < alphaIndex; k++)
            {
                int cs = src[k + srcOffset] * srcScale >> 8;
                int cb = dst[k + dstOffset] * dstScale >> 8;
                // Mode values without a case, such as 6 and 9, leave the blend result at 255.
                int result = 255;
                switch (mode)
                {
                    case 0: result = cs; break;
                    case 1: result = Multiply(cb, cs); break;
                    case 2: result = Screen(cb, cs); break;
                    case 3: result = Overlay(cb, cs); break;
                    case 4: result = Darken(cb, cs); break;
                    case 5: result = Max(cb, cs); break;
                    case 7: result = ColorDodge(cb, cs); break;
                    case 8: result = ColorBurn(cb, cs); break;
                    case 10: result = HardLight(cb, cs); break;
                    case 11: result = SoftLight(cb, cs); break;
                    case 12: result = Difference(cb, cs); break;
                    case 13: result = Exclusion(cb, cs); break;
                }
                // Premultiplied compositing: the backdrop is weighted by 1-αs, the source by 1-αb
                // and the blend value by αs·αb, all through Multiply.
                dst[k + dstOffset] = (byte)(Multiply(255 - srcAlpha, dst[k + dstOffset]) + Multiply(255 - dstAlpha, src[k + srcOffset]) + Multiply(alpha, result));
            }
            // The resulting alpha is the union αs + αb - αs·αb; 128 over 128 gives 128+128-64 =
            // 192.
            dst[alphaIndex + dstOffset] = (byte)(dstAlpha + srcAlpha - alpha);
            srcOffset += align;
            dstOffset += align;
        }
    }
    internal static void BlendNonSeparable(ref byte[] dst, ref byte[] src, int width, int mode, int srcOffset, int dstOffset)
    {
        while (width-- > 0)
        {
            int r = 0;
            int g = 0;
            int b = 0;
            // Pixels here are fixed at 4 bytes with alpha at index 3, matching ApplyFilter's align
            // == 4 check.
            int srcAlpha = src[3 + srcOffset];
            int dstAlpha = dst[3 + dstOffset];
            int alpha = Multiply(srcAlpha, dstAlpha);
            int srcScale = srcAlpha > 0 ? 65280 / srcAlpha : 0;
            int dstScale = dstAlpha > 0 ? 65280 / dstAlpha : 0;
            int sr = src[srcOffset] * srcScale >> 8;
            int sg = src[1 + srcOffset] * srcScale >> 8;
            int sb = src[2 + srcOffset] * srcScale >> 8;
            int br = dst[dstOffset] * dstScale >> 8;
            int bg = dst[1 + dstOffset] * dstScale >> 8;
            int bb = dst[2 + dstOffset] * dstScale >> 8;
            // r, g and b start at 0 and stay 0 for modes outside 14..17.
            switch (mode)
            {
                case 14:
                    Hue(ref r, ref g, ref b, br, bg, bb, sr, sg, sb);
                    break;
                case 15:
                    Saturation(ref r, ref g, ref b, br, bg, bb, sr, sg, sb);
                    break;
                case 16:
                    Color(ref r, ref g, ref b, br, bg, bb, sr, sg, sb);
                    break;
                case 17:
                    Luminosity(ref r, ref g, ref b, br, bg, bb, sr, sg, sb);
                    break;
            }
            // Same three-term compositing as BlendSeparable, applied to the three color channels
            // that the mode computed together.
            dst[dstOffset] = (byte)(Multiply(255 - srcAlpha, dst[dstOffset]) + Multiply(255 - dstAlpha, src[srcOffset]) + Multiply(alpha, r));
            dst[1 + dstOffset] = (byte)(Multiply(255 - srcAlpha, dst[1 + dstOffset]) + Multiply(255 - dstAlpha, src[1 + srcOffset]) + Multiply(alpha, g));
            dst[2 + dstOffset] = (byte)(Multiply(255 - srcAlpha, dst[2 + dstOffset]) + Multiply(255 - dstAlpha, src[2 + srcOffset]) + Multiply(alpha, b));
            dst[3 + dstOffset] = (byte)(dstAlpha + srcAlpha - alpha);
            srcOffset += 4;
            dstOffset += 4;
        }
    }
    internal static void BlendSeparableMasked(ref byte[] dst, ref byte[] src, int align, int width, int mode, ref byte[] mask, int opacity)
    {
        int alphaIndex = align - 1;
        int offset = 0;
        // With full opacity and Normal mode the blend reduces to copying: any pixel whose mask
        // byte is non-zero takes the source bytes unchanged.
        if (opacity == 255 && mode == 0)
        {
            while (width-- > 0)
            {
                int coverage = Multiply(mask[offset], opacity);
                offset++;
                if (coverage != 0)
                {
                    for (int k = 0; k < align; k++)
                    {
                        dst[k + offset] = src[k + offset];
                    }
                }
                offset += align;
            }
            return;
        }
        while (width-- > 0)
        {
            int maskValue = mask[offset];
            offset++;
            // coverage is mask times opacity, the share of the source that reaches this pixel;
            // zero coverage leaves the pixel untouched.
            int coverage = Multiply(maskValue, opacity);
            if (coverage != 0)
            {
                int srcAlpha = src[alphaIndex + offset];
                int dstAlpha = dst[alphaIndex + offset];
                int blendAlpha = Multiply(dstAlpha, coverage);
                int srcScale = srcAlpha > 0 ? 65280 / srcAlpha : 0;
                int dstScale = dstAlpha > 0 ? 65280 / dstAlpha : 0;
                // The new alpha is the union of backdrop alpha and coverage; Convert.ToByte throws
                // OverflowException if a value falls outside 0..255.
                byte newAlpha = System.Convert.ToByte(dstAlpha - blendAlpha + coverage);
                dst[alphaIndex + offset] = newAlpha;
                // maskScale is 255/mask in 8.8, so a full mask gives 256 (1.0); it rescales the
                // source's difference from the backdrop.
                int maskScale = maskValue > 0 ? 65280 / maskValue : 0;
                if (newAlpha != 0)
                {
                    for (int k = 0; k < alphaIndex; k++)
                    {
                        int cs = src[k + offset] * srcScale >> 8;
                        int cb = dst[k + offset] * dstScale >> 8;
                        int result = 255;
                        // The rescaled source is clamped to 0..255 before it enters the blend
                        // function.
                        cs = ((cs - cb) * maskScale >> 8) + cb;
                        if (cs < 0) cs = 0;
                        if (cs > 255) cs = 255;
                        switch (mode)
                        {
                            case 0: result = cs; break;
                            case 1: result = Multiply(cb, cs); break;
                            case 2: result = Screen(cb, cs); break;
                            case 3: result = Overlay(cb, cs); break;
                            case 4: result = Darken(cb, cs); break;
                            case 5: result = Max(cb, cs); break;
                            case 7: result = ColorDodge(cb, cs); break;
                            case 8: result = ColorBurn(cb, cs); break;
                            case 10: result = HardLight(cb, cs); break;
                            case 11: result = SoftLight(cb, cs); break;
                            case 12: result = Difference(cb, cs); break;
                            case 13: result = Exclusion(cb, cs); break;
                        }
                        // Mixes the old backdrop by 1-coverage, the source by (1-αb)·coverage and
                        // the blend value by αb·coverage, clamps the sum, then multiplies it by
                        // the new alpha when storing.
                        result = Multiply(255 - coverage, cb) + Multiply(Multiply(255 - dstAlpha, cs), coverage) + Multiply(blendAlpha, result);
                        if (result < 0) result = 0;
                        if (result > 255) result = 255;
                        dst[k + offset] = System.Convert.ToByte(Multiply(result, newAlpha));
                    }
                }
            }
            offset += align;
        }
    }
    internal static void BlendNonSeparableMasked(ref byte[] dst, ref byte[] src, int width, int mode, ref byte[] mask, int opacity)
    {
        int offset = 0;
        while (width-- > 0)
        {
            // Same per-pixel flow as BlendSeparableMasked, with alpha fixed at byte 3 and the four
            // non-separable modes.
            int maskValue = System.Convert.ToInt32(mask[offset]);
            offset++;
            int coverage = Multiply(maskValue, opacity);
            if (coverage != 0)
            {
                int srcAlpha = src[3 + offset];
                int dstAlpha = dst[3 + offset];
                int blendAlpha = Multiply(dstAlpha, coverage);
                byte newAlpha = System.Convert.ToByte(dstAlpha - blendAlpha + coverage);
                dst[3 + offset] = newAlpha;
                if (newAlpha != 0)
                {
                    int maskScale = maskValue > 0 ? 65280 / maskValue : 0;
                    int r = 0;
                    int g = 0;
                    int b = 0;
                    int srcScale = srcAlpha > 0 ? 65280 / srcAlpha : 0;
                    int dstScale = dstAlpha > 0 ? 65280 / dstAlpha : 0;
                    int sr = src[offset] * srcScale >> 8;
                    int sg = src[1 + offset] * srcScale >> 8;
                    int sb = src[2 + offset] * srcScale >> 8;
                    int br = dst[offset] * dstScale >> 8;
                    int bg = dst[1 + offset] * dstScale >> 8;
                    int bb = dst[2 + offset] * dstScale >> 8;
                    // Source channels are rescaled toward the backdrop by maskScale but are not
                    // clamped here.
                    sr = ((sr - br) * maskScale >> 8) + br;
                    sg = ((sg - bg) * maskScale >> 8) + bg;
                    sb = ((sb - bb) * maskScale >> 8) + bb;
                    switch (mode)
                    {
                        case 14:
                            Hue(ref r, ref g, ref b, br, bg, bb, sr, sg, sb);
                            break;
                        case 15:
                            Saturation(ref r, ref g, ref b, br, bg, bb, sr, sg, sb);
                            break;
                        case 16:
                            Color(ref r, ref g, ref b, br, bg, bb, sr, sg, sb);
                            break;
                        case 17:
                            Luminosity(ref r, ref g, ref b, br, bg, bb, sr, sg, sb);
                            break;
                    }
                    // Math.Abs below turns a negative sum positive before it is multiplied by
                    // newAlpha, and a product above 255 makes Convert.ToByte throw
                    // OverflowException.
                    r = Multiply(255 - coverage, dst[offset]) + Multiply(Multiply(255 - dstAlpha, sr), coverage) + Multiply(blendAlpha, r);
                    g = Multiply(255 - coverage, dst[1 + offset]) + Multiply(Multiply(255 - dstAlpha, sg), coverage) + Multiply(blendAlpha, g);
                    b = Multiply(255 - coverage, dst[2 + offset]) + Multiply(Multiply(255 - dstAlpha, sb), coverage) + Multiply(blendAlpha, b);
                    dst[offset] = System.Convert.ToByte(Multiply(newAlpha, System.Math.Abs(r)));
                    dst[1 + offset] = System.Convert.ToByte(Multiply(newAlpha, System.Math.Abs(g)));
                    dst[2 + offset] = System.Convert.ToByte(Multiply(newAlpha, System.Math.Abs(b)));
                }
            }
            offset += 4;
        }
    }

    /// <summary>
    /// Rectangular pixel buffer placed at X, Y in a shared coordinate space; Stride is the row
    /// length in pixels, so a row takes Stride·BytesPerPixel bytes of Pixels, and the blenders read
    /// the last byte of each pixel as alpha.
    /// </summary>
    internal class BitmapRegion
    {
        internal int X;
        internal int Y;
        internal int Stride;
        internal int Height;
        internal int BytesPerPixel;
        internal BitmapRegion Parent;
        internal int OffsetX;
        internal int OffsetY;
        internal int SourceStride;
        internal int SourceOffset;
        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        internal byte[] Pixels = new byte[0];
    }

    /// <summary>
    /// Edges of a rectangle with exclusive Right and Bottom, filled by getXYWidthHeight.
    /// </summary>
    internal struct Bounds2
    {
        internal int Left;
        internal int Top;
        internal int Right;
        internal int Bottom;
    }

    /// <summary>
    /// The numbers match the mode switches: 0–5, 7, 8 and 10–13 are separable, 14–17 are
    /// non-separable, and 6, 9 and 18 have no case in any blender.
    /// </summary>
    internal enum SvgBlendMode : int
    {
        NORMAL = 0,
        MULTIPLY = 1,
        SCREEN = 2,
        OVERLAY = 3,
        DARKEN = 4,
        LIGHTEN = 5,
        MODEMASK = 6,
        DODGE = 7,
        BURN = 8,
        ISOLATED = 9,
        HARD_LIGHT = 10,
        SOFT_LIGHT = 11,
        DIFFERENCE = 12,
        EXCLUSION = 13,
        HUE = 14,
        SATURATION = 15,
        COLOR = 16,
        LUMINOSITY = 17,
        KNOCKOUT = 18,
    }
}
