/*
 * Composites a source pixel region onto a backdrop region with 8-bit integer arithmetic, covering
 * per-channel blend modes and modes that mix whole RGB colours by luma and saturation.
 * BlendRegions is the entry point: it may scale the source by opacity, measures the backdrop's
 * bounds, copies each region's bytes from the matching start offset into new arrays, and then
 * calls a row routine once per row. Which row routine runs depends on the options value, whether
 * pixels are four bytes wide, and whether the mode number is 14 or higher. All channel helpers
 * expect values in 0–255 and are built on Multiply, a rounded a·b/255. The instance keeps a list
 * of mode names for lookups between a name and its position.
 */
using System;
using System.Collections;

internal class BlendCompositor
{
    /// <summary>
    /// Filled by the constructor with sixteen entries. IndexOfName and NameAt treat a position in
    /// this list as the mode index.
    /// </summary>
    internal ArrayList modeNames;

    /// <summary>
    /// The row routines switch on the plain integer values of this enum. A number without a case in
    /// the running switch leaves the per-channel result at 255 in the separable routines and at 0
    /// in the RGBA routines.
    /// </summary>
    internal enum SvgBlendMode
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
        KNOCKOUT = 18
    }

    /// <summary>
    /// Rectangle placed at X,Y, holding Width×Height pixels of BytesPerPixel interleaved bytes in
    /// Data, with alpha in the last byte of each pixel. The row stride used here is
    /// Width·BytesPerPixel. Data starts as an empty array, so its Length is 0 rather than null.
    /// </summary>
    internal class ImageRegion
    {
        internal int X;
        internal int Y;
        internal int Width;
        internal int Height;
        internal int BytesPerPixel;
        internal byte[] Data = new byte[0];
        internal ImageRegion Parent;
        internal int OffsetX;
        internal int OffsetY;
        internal int Pitch;
        internal int Flags;
    }

    /// <summary>
    /// Edge coordinates filled by GetBounds; MaxX and MaxY are one past the last pixel.
    /// </summary>
    internal struct Bounds2
    {
        internal int MinX;
        internal int MinY;
        internal int MaxX;
        internal int MaxY;
    }

    /// <summary>
    /// Each entry comes from the same call with the same arguments, and list order fixes the index
    /// that IndexOfName returns.
    /// </summary>
    public BlendCompositor()
    {
        modeNames = new ArrayList(new string[]
        {
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5)
        });
    }

    /// <summary>
    /// Per channel, keeps the lighter of the two values.
    /// </summary>
    internal static int Lighten(int backdrop, int source)
    {
        return Math.Max(backdrop, source);
    }

    /// <summary>
    /// Works against the inverted source. If backdrop is 0, the result is 0. A backdrop at or above
    /// the inverted source saturates to 255, so for inputs in 0–255 the divisor is never zero.
    /// Example: backdrop 100, source 100 gives inverted 155, then (51000+155)/310 = 165.
    /// </summary>
    internal static int ColorDodge(int backdrop, int source)
    {
        source = 255 - source;
        if (backdrop == 0)
        {
            return 0;
        }
        if (backdrop >= source)
        {
            return 255;
        }
        return (510 * backdrop + source) / (source << 1);
    }

    /// <summary>
    /// Opacity is 0–255. A nonzero options value selects the unmasked path, where mask is never
    /// read. Otherwise mask is read as one byte per pixel, with a stride of mask.Width.
    /// </summary>
    internal static void BlendRegions(ref ImageRegion backdrop, ref ImageRegion source, int opacity, int blendMode, int options, ref ImageRegion mask)
    {
        // The test uses options & opacity, not opacity alone. When it passes, every source byte,
        // alpha included, is scaled in place in the caller's source.Data. Example: byte 200 at
        // opacity 128 becomes Multiply(200,128) = 100.
        if ((options & opacity) < 255)
        {
            byte[] sourceData = source.Data;
            int total = source.Width * source.Height * source.BytesPerPixel;
            for (int i = 0; i < total; i++)
            {
                sourceData[i] = Convert.ToByte(Multiply(sourceData[i], opacity));
            }
        }
        // The blend rectangle is the backdrop's own extent, so width and height are the backdrop's
        // size.
        Bounds2 bounds = GetBounds(ref backdrop);
        int left = bounds.MinX;
        int top = bounds.MinY;
        int width = bounds.MaxX - bounds.MinX;
        int height = bounds.MaxY - bounds.MinY;
        int bytesPerPixel = source.BytesPerPixel;
        // Byte offset of the backdrop's top-left corner inside the source. Example: source at
        // (10,20), 100 wide, 4 bytes per pixel, and backdrop at (12,25) give ((5·100)+2)·4 = 2008.
        // A negative result makes Buffer.BlockCopy throw ArgumentOutOfRangeException.
        int sourceStart = ((top - source.Y) * source.Width + (left - source.X)) * bytesPerPixel;
        byte[] sourceBytes = new byte[source.Data.Length - sourceStart];
        // The copy starts at the offset, so the row routines can index rows from 0 in these
        // arrays.
        Buffer.BlockCopy(source.Data, sourceStart, sourceBytes, 0, sourceBytes.Length);
        // Because left and top come from the backdrop itself, this offset is 0 and the whole of
        // backdrop.Data is copied.
        int backdropStart = ((top - backdrop.Y) * backdrop.Width + (left - backdrop.X)) * bytesPerPixel;
        byte[] backdropBytes = new byte[backdrop.Data.Length - backdropStart];
        Buffer.BlockCopy(backdrop.Data, backdropStart, backdropBytes, 0, backdropBytes.Length);
        if (options != 0)
        {
            int sourceRow = 0;
            int backdropRow = 0;
            // Runs once per backdrop row. The post-decrement means a height of 0 or less runs no
            // rows.
            while (height-- > 0)
            {
                // Only four-byte pixels with a mode of 14 or more take the RGBA path. A mode of 14
                // or more with any other pixel size reaches BlendScanline, where no case matches.
                if (bytesPerPixel == 4 && blendMode >= 14)
                {
                    BlendRgbaRow(ref backdropBytes, ref sourceBytes, width, blendMode, sourceRow, backdropRow);
                }
                else
                {
                    BlendScanline(ref backdropBytes, ref sourceBytes, bytesPerPixel, width, blendMode, sourceRow, backdropRow);
                }
                // Each array advances by its own region's stride, so rows stay aligned when the
                // source is wider than the backdrop.
                sourceRow += source.Width * bytesPerPixel;
                backdropRow += backdrop.Width * bytesPerPixel;
            }
            return;
        }
        // The mask holds one byte per pixel, so this offset has no BytesPerPixel factor, unlike
        // the source and backdrop offsets.
        int maskStart = (top - mask.Y) * mask.Width + (left - mask.X);
        byte[] maskBytes = new byte[mask.Data.Length - maskStart];
        Buffer.BlockCopy(mask.Data, maskStart, maskBytes, 0, mask.Data.Length - maskStart);
        while (height-- > 0)
        {
            // Same dispatch rule as the unmasked path. The masked routines also take the mask
            // bytes and opacity for coverage.
            if (bytesPerPixel == 4 && blendMode >= 14)
            {
                BlendWithAlpha(ref backdropBytes, ref sourceBytes, width, blendMode, ref maskBytes, opacity);
            }
            else
            {
                BlendMasked(ref backdropBytes, ref sourceBytes, bytesPerPixel, width, blendMode, ref maskBytes, opacity);
            }
        }
    }

    /// <summary>
    /// Works against the inverted backdrop. An inverted value of 0 gives 255, and one at or above
    /// the source gives 0, so source 0 never reaches the division. Example: backdrop 200, source
    /// 100 gives inverted 55, then 255 − (28050+100)/200 = 115.
    /// </summary>
    internal static int ColorBurn(int backdrop, int source)
    {
        backdrop = 255 - backdrop;
        if (backdrop == 0)
        {
            return 255;
        }
        if (backdrop >= source)
        {
            return 0;
        }
        return 255 - (510 * backdrop + source) / (source << 1);
    }

    /// <summary>
    /// root approximates √(backdrop/255)·255. Below 64 it uses a cubic evaluated through Multiply,
    /// and from 64 up it takes the float square root. A source under 128 darkens the backdrop, and
    /// one at 128 or above moves it toward root. Example: backdrop 128, source 255 gives root 180,
    /// then 128 + Multiply(255,52) = 180.
    /// </summary>
    internal static int SoftLight(int backdrop, int source)
    {
        int root = 0;
        if (backdrop < 64)
        {
            root = Multiply(Multiply((backdrop << 4) - 12, backdrop) + 4, backdrop);
        }
        else
        {
            root = (int)Math.Sqrt(255f * (float)backdrop);
        }
        if (source < 128)
        {
            return backdrop - Multiply(Multiply(255 - (source << 1), backdrop), 255 - backdrop);
        }
        return backdrop + Multiply((source << 1) - 255, root - backdrop);
    }

    /// <summary>
    /// Absolute difference; for inputs in 0–255 it stays in range.
    /// </summary>
    internal static int Difference(int backdrop, int source)
    {
        return Math.Abs(backdrop - source);
    }

    /// <summary>
    /// b + s − 2·b·s/255. Example: 200 and 100 give 300 − 2·78 = 144.
    /// </summary>
    internal static int Exclusion(int backdrop, int source)
    {
        return backdrop + source - (Multiply(backdrop, source) << 1);
    }

    /// <summary>
    /// Shifts the base colour by the luma gap to the lum colour, using weights 77, 151 and 28,
    /// which sum to 256. It then rescales all three channels around the target luma so the extreme
    /// channel on the side of the shift lands at 0 or 255. Example: base (255,0,0) and lum
    /// (128,128,128) give delta 51 and a shifted (306,51,51). The max branch then scales by
    /// 46758/65536 to reach (255,73,73).
    /// </summary>
    internal static void SetLuminosity(ref int red, ref int green, ref int blue, int baseRed, int baseGreen, int baseBlue, int lumRed, int lumGreen, int lumBlue)
    {
        int delta = (lumRed - baseRed) * 77 + (lumGreen - baseGreen) * 151 + (lumBlue - baseBlue) * 28 + 128 >> 8;
        int newRed = baseRed + delta;
        int newGreen = baseGreen + delta;
        int newBlue = baseBlue + delta;
        int luminosity = lumRed * 77 + lumGreen * 151 + lumBlue * 28 + 128 >> 8;
        // The sign of delta picks which end is pulled in: the minimum toward 0 when the colour got
        // darker, or the maximum toward 255 when it got lighter.
        if (delta <= 0)
        {
            int min = Math.Min(newRed, Math.Min(newGreen, newBlue));
            int scale = 65536;
            // The equality check guards the division. When the extreme already equals the luma,
            // the factor stays at 1.0 (65536 in 16.16 fixed point).
            if (min != luminosity)
            {
                scale = (luminosity << 16) / (luminosity - min);
            }
            int scaledRed = luminosity + ((newRed - luminosity) * scale + 32768 >> 16);
            int scaledGreen = luminosity + ((newGreen - luminosity) * scale + 32768 >> 16);
            int scaledBlue = luminosity + ((newBlue - luminosity) * scale + 32768 >> 16);
            newRed = scaledRed;
            newGreen = scaledGreen;
            newBlue = scaledBlue;
        }
        else
        {
            int max = Math.Max(newRed, Math.Max(newGreen, newBlue));
            int scale = 65536;
            if (max != luminosity)
            {
                scale = (255 - luminosity << 16) / (max - luminosity);
            }
            int scaledRed = luminosity + ((newRed - luminosity) * scale + 32768 >> 16);
            int scaledGreen = luminosity + ((newGreen - luminosity) * scale + 32768 >> 16);
            int scaledBlue = luminosity + ((newBlue - luminosity) * scale + 32768 >> 16);
            newRed = scaledRed;
            newGreen = scaledGreen;
            newBlue = scaledBlue;
        }
        red = newRed;
        green = newGreen;
        blue = newBlue;
    }

    /// <summary>
    /// Scales the base colour's spread around its own luma so that it matches the spread (max −
    /// min) of the sat colour. A second pass then shrinks the result toward luma to fit 0–255.
    /// Example: base (200,100,100) with a grey sat colour has a spread ratio of 0, so all three
    /// channels become the luma 130.
    /// </summary>
    internal static void SetSaturation(ref int red, ref int green, ref int blue, int baseRed, int baseGreen, int baseBlue, int satRed, int satGreen, int satBlue)
    {
        int max = Math.Max(baseRed, Math.Max(baseGreen, baseBlue));
        int min = Math.Min(baseRed, Math.Min(baseGreen, baseBlue));
        // All three base channels are equal here, so copying baseGreen gives that grey and avoids
        // dividing by a zero range.
        if (max == min)
        {
            red = baseGreen;
            green = baseGreen;
            blue = baseGreen;
        }
        else
        {
            int satMin = Math.Min(satRed, Math.Min(satGreen, satBlue));
            int satMax = Math.Max(satRed, Math.Max(satGreen, satBlue));
            int range = max - min;
            // Ratio of the two spreads in 16.16 fixed point. The range is at least 1 in this
            // branch.
            int scale = (satMax - satMin << 16) / range;
            int luminosity = baseRed * 77 + baseGreen * 151 + baseBlue * 28 + 128 >> 8;
            int newRed = luminosity + ((baseRed - luminosity) * scale + 32768 >> 16);
            int newGreen = luminosity + ((baseGreen - luminosity) * scale + 32768 >> 16);
            int newBlue = luminosity + ((baseBlue - luminosity) * scale + 32768 >> 16);
            int newMin = Math.Min(newRed, Math.Min(newGreen, newBlue));
            int newMax = Math.Max(newRed, Math.Max(newGreen, newBlue));
            int lowScale = 65536;
            // Each factor only shrinks, and only when its bound is crossed. Taking the smaller
            // factor satisfies both bounds at once.
            if (newMin < 0)
            {
                lowScale = (luminosity << 16) / (luminosity - newMin);
            }
            int highScale = 65536;
            if (newMax > 255)
            {
                highScale = (255 - luminosity << 16) / (newMax - luminosity);
            }
            scale = Math.Min(lowScale, highScale);
            newRed = luminosity + ((newRed - luminosity) * scale + 32768 >> 16);
            newGreen = luminosity + ((newGreen - luminosity) * scale + 32768 >> 16);
            newBlue = luminosity + ((newBlue - luminosity) * scale + 32768 >> 16);
            red = newRed;
            green = newGreen;
            blue = newBlue;
        }
    }

    /// <summary>
    /// Swaps the roles: the source colour is the base, and the backdrop supplies the target luma.
    /// </summary>
    internal static void BlendLuminosity(ref int red, ref int green, ref int blue, int backdropRed, int backdropGreen, int backdropBlue, int sourceRed, int sourceGreen, int sourceBlue)
    {
        SetLuminosity(ref red, ref green, ref blue, sourceRed, sourceGreen, sourceBlue, backdropRed, backdropGreen, backdropBlue);
    }

    /// <summary>
    /// First gives the source colour the backdrop's luma. It then rescales that colour's spread to
    /// match the backdrop's spread, writing the final result to the ref outputs.
    /// </summary>
    internal static void BlendNonSeparable(ref int red, ref int green, ref int blue, int backdropRed, int backdropGreen, int backdropBlue, int sourceRed, int sourceGreen, int sourceBlue)
    {
        int tempRed = 0;
        int tempGreen = 0;
        int tempBlue = 0;
        SetLuminosity(ref tempRed, ref tempGreen, ref tempBlue, sourceRed, sourceGreen, sourceBlue, backdropRed, backdropGreen, backdropBlue);
        SetSaturation(ref red, ref green, ref blue, tempRed, tempGreen, tempBlue, backdropRed, backdropGreen, backdropBlue);
    }

    /// <summary>
    /// Linear scan with string equality, where the first match wins. A missing name also returns 0,
    /// so it cannot be told apart from a match at position 0.
    /// </summary>
    internal int IndexOfName(string name)
    {
        for (int i = 0; i < modeNames.Count; i++)
        {
            if (name == modeNames[i].ToString())
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// An out-of-range index returns a fixed string from PdfNamedAction.b instead of throwing.
    /// </summary>
    internal string NameAt(int index)
    {
        if (index < 0 || index >= modeNames.Count)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 10);
        }
        return modeNames[index].ToString();
    }

    /// <summary>
    /// Rounded a·b/255 without division: add 128, add the product's high byte, then shift by 8.
    /// Examples: 255·255 gives 255, and 128·128 gives 64.
    /// </summary>
    internal static int Multiply(int first, int second)
    {
        int product = first * second + 128;
        product += product >> 8;
        return product >> 8;
    }

    /// <summary>
    /// Inverse of multiplying the inverses. Example: 128 and 128 give 256 − 64 = 192.
    /// </summary>
    internal static int Screen(int first, int second)
    {
        return first + second - Multiply(first, second);
    }

    /// <summary>
    /// The second argument picks the half. At 127 or less it multiplies the first by twice the
    /// second; above 127 it screens with 2·second − 255. Example: 100 and 200 give Screen(100,145)
    /// = 188.
    /// </summary>
    internal static int Overlay(int first, int second)
    {
        int doubled = second << 1;
        if (second <= 127)
        {
            return Multiply(first, doubled);
        }
        return Screen(first, doubled - 255);
    }

    /// <summary>
    /// Same curve as Overlay with the arguments swapped, so the first argument picks the half.
    /// </summary>
    internal static int HardLight(int first, int second)
    {
        return Overlay(second, first);
    }

    /// <summary>
    /// No clamping; zero or negative sizes pass straight into Max.
    /// </summary>
    internal static Bounds2 GetBounds(ref ImageRegion region)
    {
        Bounds2 result = default(Bounds2);
        result.MinX = region.X;
        result.MinY = region.Y;
        result.MaxX = region.X + region.Width;
        result.MaxY = region.Y + region.Height;
        return result;
    }

    /// <summary>
    /// Per channel, keeps the darker of the two values.
    /// </summary>
    internal static int Darken(int backdrop, int source)
    {
        return Math.Min(backdrop, source);
    }

    /// <summary>
    /// Blends one row of count pixels, starting at the given byte offsets, using separable modes.
    /// Colours are stored premultiplied by the alpha in the last byte. The result is (1−αs)·Cb +
    /// (1−αb)·Cs + αs·αb·B(cb,cs), with alpha αb + αs − αs·αb.
    /// </summary>
    internal static void BlendScanline(ref byte[] backdrop, ref byte[] source, int bytesPerPixel, int count, int blendMode, int sourceOffset, int backdropOffset)
    {
        int alphaIndex = bytesPerPixel - 1;
        while (count-- > 0)
        {
            int sourceAlpha = source[alphaIndex + sourceOffset];
            int backdropAlpha = backdrop[alphaIndex + backdropOffset];
            int bothAlpha = Multiply(sourceAlpha, backdropAlpha);
            // 65280 is 255·256, so multiplying by this scale and shifting by 8 un-premultiplies.
            // Example: colour 64 at alpha 128 uses scale 510 and gives 127. Alpha 0 gives scale 0,
            // which avoids dividing by zero.
            int sourceScale = sourceAlpha > 0 ? 65280 / sourceAlpha : 0;
            int backdropScale = backdropAlpha > 0 ? 65280 / backdropAlpha : 0;
            for (int i = 0; i < alphaIndex; i++)
            {
                int sourceColor = source[i + sourceOffset] * sourceScale >> 8;
                int backdropColor = backdrop[i + backdropOffset] * backdropScale >> 8;
                int blended = 255;
                switch (blendMode)
                {
                    case 0:
                        blended = sourceColor;
                        break;
                    case 1:
                        blended = Multiply(backdropColor, sourceColor);
                        break;
                    case 2:
                        blended = Screen(backdropColor, sourceColor);
                        break;
                    case 3:
                        blended = HardLight(backdropColor, sourceColor);
                        break;
                    case 4:
                        blended = Darken(backdropColor, sourceColor);
                        break;
                    case 5:
                        blended = Lighten(backdropColor, sourceColor);
                        break;
                    case 7:
                        blended = ColorDodge(backdropColor, sourceColor);
                        break;
                    case 8:
                        blended = ColorBurn(backdropColor, sourceColor);
                        break;
                    case 10:
                        blended = Overlay(backdropColor, sourceColor);
                        break;
                    case 11:
                        blended = SoftLight(backdropColor, sourceColor);
                        break;
                    case 12:
                        blended = Difference(backdropColor, sourceColor);
                        break;
                    case 13:
                        blended = Exclusion(backdropColor, sourceColor);
                        break;
                }
                // The first two terms use the stored premultiplied bytes. Only the blend term uses
                // the un-premultiplied colours.
                backdrop[i + backdropOffset] = (byte)(Multiply(255 - sourceAlpha, backdrop[i + backdropOffset]) + Multiply(255 - backdropAlpha, source[i + sourceOffset]) + Multiply(bothAlpha, blended));
            }
            backdrop[alphaIndex + backdropOffset] = (byte)(backdropAlpha + sourceAlpha - bothAlpha);
            sourceOffset += bytesPerPixel;
            backdropOffset += bytesPerPixel;
        }
    }

    /// <summary>
    /// Four-byte counterpart of BlendScanline for modes 14–17, with alpha at byte 3. Red, green and
    /// blue are blended together, and any other mode number leaves them at 0.
    /// </summary>
    internal static void BlendRgbaRow(ref byte[] backdrop, ref byte[] source, int count, int blendMode, int sourceOffset, int backdropOffset)
    {
        while (count-- > 0)
        {
            int red = 0;
            int green = 0;
            int blue = 0;
            int sourceAlpha = source[3 + sourceOffset];
            int backdropAlpha = backdrop[3 + backdropOffset];
            int bothAlpha = Multiply(sourceAlpha, backdropAlpha);
            int sourceScale = sourceAlpha > 0 ? 65280 / sourceAlpha : 0;
            int backdropScale = backdropAlpha > 0 ? 65280 / backdropAlpha : 0;
            int sourceRed = source[sourceOffset] * sourceScale >> 8;
            int sourceGreen = source[1 + sourceOffset] * sourceScale >> 8;
            int sourceBlue = source[2 + sourceOffset] * sourceScale >> 8;
            int backdropRed = backdrop[backdropOffset] * backdropScale >> 8;
            int backdropGreen = backdrop[1 + backdropOffset] * backdropScale >> 8;
            int backdropBlue = backdrop[2 + backdropOffset] * backdropScale >> 8;
            switch (blendMode)
            {
                case 14:
                    BlendNonSeparable(ref red, ref green, ref blue, backdropRed, backdropGreen, backdropBlue, sourceRed, sourceGreen, sourceBlue);
                    break;
                case 15:
                    SetSaturation(ref red, ref green, ref blue, backdropRed, backdropGreen, backdropBlue, sourceRed, sourceGreen, sourceBlue);
                    break;
                case 16:
                    BlendLuminosity(ref red, ref green, ref blue, backdropRed, backdropGreen, backdropBlue, sourceRed, sourceGreen, sourceBlue);
                    break;
                case 17:
                    SetLuminosity(ref red, ref green, ref blue, backdropRed, backdropGreen, backdropBlue, sourceRed, sourceGreen, sourceBlue);
                    break;
            }
            backdrop[backdropOffset] = (byte)(Multiply(255 - sourceAlpha, backdrop[backdropOffset]) + Multiply(255 - backdropAlpha, source[sourceOffset]) + Multiply(bothAlpha, red));
            backdrop[1 + backdropOffset] = (byte)(Multiply(255 - sourceAlpha, backdrop[1 + backdropOffset]) + Multiply(255 - backdropAlpha, source[1 + sourceOffset]) + Multiply(bothAlpha, green));
            backdrop[2 + backdropOffset] = (byte)(Multiply(255 - sourceAlpha, backdrop[2 + backdropOffset]) + Multiply(255 - backdropAlpha, source[2 + sourceOffset]) + Multiply(bothAlpha, blue));
            backdrop[3 + backdropOffset] = (byte)(backdropAlpha + sourceAlpha - bothAlpha);
            sourceOffset += 4;
            backdropOffset += 4;
        }
    }

    /// <summary>
    /// Masked blend with separable modes. One running offset indexes mask, source and backdrop. It
    /// grows by 1 after the mask byte is read and by bytesPerPixel after the pixel.
    /// </summary>
    internal static void BlendMasked(ref byte[] backdrop, ref byte[] source, int bytesPerPixel, int count, int blendMode, ref byte[] mask, int opacity)
    {
        int alphaIndex = bytesPerPixel - 1;
        int offset = 0;
        // With full opacity and mode 0, coverage equals the mask byte. Any nonzero mask copies the
        // source pixel's bytes as they are, alpha included.
        if (opacity == 255 && blendMode == 0)
        {
            while (count-- > 0)
            {
                int coverage = Multiply(mask[offset], opacity);
                offset++;
                if (coverage != 0)
                {
                    for (int i = 0; i < bytesPerPixel; i++)
                    {
                        backdrop[i + offset] = source[i + offset];
                    }
                }
                offset += bytesPerPixel;
            }
            return;
        }
        while (count-- > 0)
        {
            int maskValue = mask[offset];
            offset++;
            // Coverage is mask·opacity/255. Zero coverage leaves the pixel untouched.
            int coverage = Multiply(maskValue, opacity);
            if (coverage != 0)
            {
                int sourceAlpha = source[alphaIndex + offset];
                int backdropAlpha = backdrop[alphaIndex + offset];
                int weightedAlpha = Multiply(backdropAlpha, coverage);
                int sourceScale = sourceAlpha > 0 ? 65280 / sourceAlpha : 0;
                int backdropScale = backdropAlpha > 0 ? 65280 / backdropAlpha : 0;
                // Union of backdrop alpha and coverage. Example: backdrop alpha 128 with coverage
                // 255 gives 128 − 128 + 255 = 255.
                byte resultAlpha = Convert.ToByte(backdropAlpha - weightedAlpha + coverage);
                backdrop[alphaIndex + offset] = resultAlpha;
                // A mask of 255 gives 256, which leaves the colour difference unchanged. Smaller
                // masks enlarge the gap between the source and backdrop colours; a mask of 128
                // doubles it.
                int maskScale = maskValue > 0 ? 65280 / maskValue : 0;
                if (resultAlpha != 0)
                {
                    for (int i = 0; i < alphaIndex; i++)
                    {
                        int sourceColor = source[i + offset] * sourceScale >> 8;
                        int backdropColor = backdrop[i + offset] * backdropScale >> 8;
                        int blended = 255;
                        sourceColor = ((sourceColor - backdropColor) * maskScale >> 8) + backdropColor;
                        // Clamping keeps the enlarged colour a valid input for the channel
                        // helpers.
                        if (sourceColor < 0)
                        {
                            sourceColor = 0;
                        }
                        if (sourceColor > 255)
                        {
                            sourceColor = 255;
                        }
                        switch (blendMode)
                        {
                            case 0:
                                blended = sourceColor;
                                break;
                            case 1:
                                blended = Multiply(backdropColor, sourceColor);
                                break;
                            case 2:
                                blended = Screen(backdropColor, sourceColor);
                                break;
                            case 3:
                                blended = HardLight(backdropColor, sourceColor);
                                break;
                            case 4:
                                blended = Darken(backdropColor, sourceColor);
                                break;
                            case 5:
                                blended = Lighten(backdropColor, sourceColor);
                                break;
                            case 7:
                                blended = ColorDodge(backdropColor, sourceColor);
                                break;
                            case 8:
                                blended = ColorBurn(backdropColor, sourceColor);
                                break;
                            case 10:
                                blended = Overlay(backdropColor, sourceColor);
                                break;
                            case 11:
                                blended = SoftLight(backdropColor, sourceColor);
                                break;
                            case 12:
                                blended = Difference(backdropColor, sourceColor);
                                break;
                            case 13:
                                blended = Exclusion(backdropColor, sourceColor);
                                break;
                        }
                        // Mixes the unchanged backdrop, the uncovered source, and the blend result
                        // by coverage. The result is clamped and then multiplied by the new alpha
                        // before it is stored.
                        blended = Multiply(255 - coverage, backdropColor) + Multiply(Multiply(255 - backdropAlpha, sourceColor), coverage) + Multiply(weightedAlpha, blended);
                        if (blended < 0)
                        {
                            blended = 0;
                        }
                        if (blended > 255)
                        {
                            blended = 255;
                        }
                        backdrop[i + offset] = Convert.ToByte(Multiply(blended, resultAlpha));
                    }
                }
            }
            offset += bytesPerPixel;
        }
    }

    /// <summary>
    /// Masked RGBA counterpart of BlendMasked for modes 14–17, with the same offset stepping: 1 for
    /// the mask byte plus 4 per pixel. Coverage, the alpha union and the mask pull match
    /// BlendMasked, but the pulled colours are not clamped. Each mixed channel passes through
    /// Math.Abs before it is multiplied by the new alpha.
    /// </summary>
    internal static void BlendWithAlpha(ref byte[] backdrop, ref byte[] source, int count, int blendMode, ref byte[] mask, int opacity)
    {
        int offset = 0;
        while (count-- > 0)
        {
            int maskValue = Convert.ToInt32(mask[offset]);
            offset++;
            int coverage = Multiply(maskValue, opacity);
            if (coverage != 0)
            {
                int sourceAlpha = source[3 + offset];
                int backdropAlpha = backdrop[3 + offset];
                int weightedAlpha = Multiply(backdropAlpha, coverage);
                byte resultAlpha = Convert.ToByte(backdropAlpha - weightedAlpha + coverage);
                backdrop[3 + offset] = resultAlpha;
                if (resultAlpha != 0)
                {
                    // Only computed when the pixel keeps a nonzero alpha, because otherwise no
                    // colour is written.
                    int maskScale = maskValue > 0 ? 65280 / maskValue : 0;
                    int red = 0;
                    int green = 0;
                    int blue = 0;
                    int sourceScale = sourceAlpha > 0 ? 65280 / sourceAlpha : 0;
                    int backdropScale = backdropAlpha > 0 ? 65280 / backdropAlpha : 0;
                    int sourceRed = source[offset] * sourceScale >> 8;
                    int sourceGreen = source[1 + offset] * sourceScale >> 8;
                    int sourceBlue = source[2 + offset] * sourceScale >> 8;
                    int backdropRed = backdrop[offset] * backdropScale >> 8;
                    int backdropGreen = backdrop[1 + offset] * backdropScale >> 8;
                    int backdropBlue = backdrop[2 + offset] * backdropScale >> 8;
                    sourceRed = ((sourceRed - backdropRed) * maskScale >> 8) + backdropRed;
                    sourceGreen = ((sourceGreen - backdropGreen) * maskScale >> 8) + backdropGreen;
                    sourceBlue = ((sourceBlue - backdropBlue) * maskScale >> 8) + backdropBlue;
                    switch (blendMode)
                    {
                        case 14:
                            BlendNonSeparable(ref red, ref green, ref blue, backdropRed, backdropGreen, backdropBlue, sourceRed, sourceGreen, sourceBlue);
                            break;
                        case 15:
                            SetSaturation(ref red, ref green, ref blue, backdropRed, backdropGreen, backdropBlue, sourceRed, sourceGreen, sourceBlue);
                            break;
                        case 16:
                            BlendLuminosity(ref red, ref green, ref blue, backdropRed, backdropGreen, backdropBlue, sourceRed, sourceGreen, sourceBlue);
                            break;
                        case 17:
                            SetLuminosity(ref red, ref green, ref blue, backdropRed, backdropGreen, backdropBlue, sourceRed, sourceGreen, sourceBlue);
                            break;
                    }
                    // The first term reads the stored premultiplied backdrop byte, while the other
                    // terms use un-premultiplied colours.
                    red = Multiply(255 - coverage, backdrop[offset]) + Multiply(Multiply(255 - backdropAlpha, sourceRed), coverage) + Multiply(weightedAlpha, red);
                    green = Multiply(255 - coverage, backdrop[1 + offset]) + Multiply(Multiply(255 - backdropAlpha, sourceGreen), coverage) + Multiply(weightedAlpha, green);
                    blue = Multiply(255 - coverage, backdrop[2 + offset]) + Multiply(Multiply(255 - backdropAlpha, sourceBlue), coverage) + Multiply(weightedAlpha, blue);
                    backdrop[offset] = Convert.ToByte(Multiply(resultAlpha, Math.Abs(red)));
                    backdrop[1 + offset] = Convert.ToByte(Multiply(resultAlpha, Math.Abs(green)));
                    backdrop[2 + offset] = Convert.ToByte(Multiply(resultAlpha, Math.Abs(blue)));
                }
            }
            offset += 4;
        }
    }
}
