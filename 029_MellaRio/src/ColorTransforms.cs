/*
 * Static helpers that take a System.Drawing Color, often with an amount, and return an adjusted
 * Color or an HSL/HSV breakdown. There is no shared state, so any method can be called at any
 * time. Channel methods decode each 0..255 sRGB byte to linear light with SrgbToLinear, change it,
 * and re-encode it with LinearToSrgb. Hue, saturation and lightness methods go through ColorToHsl,
 * the HslColor accessors and HslToColor. Every method returning a Color builds it with
 * three-argument FromArgb, so the result is opaque. The exceptions are the three alpha methods and
 * the zero-amount case of AdjustLightnessHsl.
 */
using System;
using System.Drawing;

internal class ColorTransforms
{
    /// <summary>
    /// Each RGB channel is adjusted in linear light and the input alpha is dropped. For amount &gt;
    /// 0 the expression reduces to linear * amount + (1 - amount), so amount 0.25 with linear 0.2
    /// gives 0.05 + 0.75 = 0.8.
    /// </summary>
    internal static Color LightenLinear(Color color, double amount)
    {
        int[] channels = new int[] { color.R, color.G, color.B };
        for (int i = 0; i < 3; i++)
        {
            double linear = SrgbToLinear(channels[i]);
            // For amount <= 0 this scales linear light by (1 + amount). With amount -0.5, linear
            // 0.2 becomes 0.1.
            double adjusted = linear * (1.0 + amount);
            if (amount > 0)
            {
                adjusted = linear * (1.0 - (1.0 - amount)) + (1.0 - amount);
            }
            // LinearToSrgb clamps, so an adjusted value above 1 becomes 255 and one below 0
            // becomes 0.
            channels[i] = LinearToSrgb(adjusted);
        }
        return Color.FromArgb(channels[0], channels[1], channels[2]);
    }

    /// <summary>
    /// Scales each channel in linear light and clamps it to 0..1. Amount 2 on channel 188 (linear
    /// about 0.5) reaches 1.0, which encodes as 255.
    /// </summary>
    internal static Color MultiplyLinearChannels(Color color, double amount)
    {
        int[] channels = new int[] { color.R, color.G, color.B };
        for (int i = 0; i < 3; i++)
        {
            double linear = SrgbToLinear(channels[i]) * amount;
            if (linear > 1)
            {
                linear = 1;
            }
            if (linear < 0)
            {
                linear = 0;
            }
            channels[i] = LinearToSrgb(linear);
        }
        return Color.FromArgb(channels[0], channels[1], channels[2]);
    }

    /// <summary>
    /// A positive amount moves lightness toward 1 by that fraction: lightness 0.2 with amount 0.5
    /// gives 0.6. A negative amount scales toward 0: lightness 0.4 with amount -0.25 gives 0.3.
    /// </summary>
    internal static Color AdjustLightnessHsl(Color color, double amount)
    {
        HslColor hsl = ColorToHsl(color);
        if (amount > 0)
        {
            hsl.akno(hsl.aknn() * (1.0 - amount) + amount);
        }
        else if (amount < 0)
        {
            hsl.akno(hsl.aknn() * (1.0 + amount));
        }
        else
        {
            // Zero skips the HSL round trip, so this is the only path that keeps the input's
            // alpha.
            return color;
        }
        return HslToColor(hsl);
    }
    internal static Color ApplyTransparency(Color color, double amount)
    {
        // Amount 0.25 gives 191.25, which rounds to 191. An amount outside 0..1 yields an alpha
        // outside 0..255, and FromArgb then throws ArgumentException.
        int alpha = (int)Math.Round((255.0 * (1.0 - amount)), 0, MidpointRounding.AwayFromZero);
        return Color.FromArgb(alpha, color);
    }
    internal static Color FadeOpacity(Color color, double amount)
    {
        // The input alpha is used: A = 0 with amount 0.5 gives 255 * 0.5 = 127.5, rounded away
        // from zero to 128. A = 255 gives 255 whatever the amount.
        int alpha = (int)Math.Round((255.0 * (1.0 - ((1.0 - color.A / 255.0) * amount))), 0, MidpointRounding.AwayFromZero);
        return Color.FromArgb(alpha, color);
    }
    internal static Color ReduceOpacity(Color color, double amount)
    {
        // The expression equals 255 * (A / 255 - amount), so A = 255 with amount 0.2 gives 204. A
        // result below zero makes FromArgb throw.
        int alpha = (int)Math.Round((255.0 * (1.0 - (1.0 - color.A / 255.0) - amount)), 0, MidpointRounding.AwayFromZero);
        return Color.FromArgb(alpha, color);
    }
    internal static Color SetRedScaled(Color color, double amount)
    {
        // The input red is ignored; the channel starts from full intensity (linear 1.0). Amount
        // 0.5 gives linear 0.5, which encodes as 188.
        double linear = SrgbToLinear(255);
        linear *= amount;
        int red = LinearToSrgb(linear);
        return Color.FromArgb(red, color.G, color.B);
    }
    internal static Color ScaleRedLinear(Color color, double amount)
    {
        // Scaling happens in linear light, not on the byte. Red 255 with amount 0.5 becomes 188,
        // not 128.
        double linear = SrgbToLinear(color.R);
        linear *= amount;
        int red = LinearToSrgb(linear);
        return Color.FromArgb(red, color.G, color.B);
    }
    internal static Color OffsetRedLinear(Color color, double amount)
    {
        double linear = SrgbToLinear(color.R);
        // The offset is in linear units (0..1), and LinearToSrgb clamps the sum into 0..255.
        linear += amount;
        int red = LinearToSrgb(linear);
        return Color.FromArgb(red, color.G, color.B);
    }
    /// <summary>
    /// Green counterpart of SetRedScaled; red and blue are copied unchanged.
    /// </summary>
    internal static Color SetGreenScaled(Color color, double amount)
    {
        double linear = SrgbToLinear(255);
        linear *= amount;
        int green = LinearToSrgb(linear);
        return Color.FromArgb(color.R, green, color.B);
    }
    internal static Color ScaleGreenLinear(Color color, double amount)
    {
        double linear = SrgbToLinear(color.G);
        linear *= amount;
        int green = LinearToSrgb(linear);
        return Color.FromArgb(color.R, green, color.B);
    }
    internal static Color OffsetGreenLinear(Color color, double amount)
    {
        double linear = SrgbToLinear(color.G);
        linear += amount;
        int green = LinearToSrgb(linear);
        return Color.FromArgb(color.R, green, color.B);
    }
    /// <summary>
    /// Blue counterpart of SetRedScaled; red and green are copied unchanged.
    /// </summary>
    internal static Color SetBlueScaled(Color color, double amount)
    {
        double linear = SrgbToLinear(255);
        linear *= amount;
        int blue = LinearToSrgb(linear);
        return Color.FromArgb(color.R, color.G, blue);
    }

    internal static Color ScaleBlueLinear(Color color, double amount)
    {
        double linear = SrgbToLinear(color.B);
        linear *= amount;
        int blue = LinearToSrgb(linear);
        return Color.FromArgb(color.R, color.G, blue);
    }
    internal static Color OffsetBlueLinear(Color color, double amount)
    {
        double linear = SrgbToLinear(color.B);
        linear += amount;
        int blue = LinearToSrgb(linear);
        return Color.FromArgb(color.R, color.G, blue);
    }
    internal static Color ComplementaryColor(Color color)
    {
        HslColor hsl = ColorToHsl(color);
        // Rotates hue by half a turn while keeping it in 0..360: hue 30 becomes 210, and hue 300
        // becomes 120.
        if (hsl.aknk() < 180)
        {
            hsl.aknl(hsl.aknk() + 180);
        }
        else
        {
            hsl.aknl(hsl.aknk() - 180);
        }
        return HslToColor(hsl);
    }
    /// <summary>
    /// The inversion happens in linear light, so mid-grey does not map to mid-grey. Channel 128
    /// (linear about 0.216) becomes 1 - 0.216 = 0.784, which encodes as 229.
    /// </summary>
    internal static Color InvertLinear(Color color)
    {
        int[] channels = new int[] { color.R, color.G, color.B };
        for (int i = 0; i < 3; i++)
        {
            double linear = 1.0 - SrgbToLinear(channels[i]);
            channels[i] = LinearToSrgb(linear);
        }
        return Color.FromArgb(channels[0], channels[1], channels[2]);
    }

    /// <summary>
    /// Standard sRGB decoding: a linear segment below 0.04045, then the 2.4 power curve. Channel 10
    /// (0.0392) gives 0.0392 / 12.92 ≈ 0.00304.
    /// </summary>
    internal static double SrgbToLinear(int value)
    {
        double normalized = value / 255.0;
        double linear = 0.0;
        // Inputs outside 0..255 are clamped, to 0 below and 1 above, instead of being
        // extrapolated.
        if (normalized >= 0)
        {
            if (normalized <= 0.04045)
            {
                linear = normalized / 12.92;
            }
            else if (normalized <= 1)
            {
                linear = Math.Pow(((normalized + 0.055) / 1.055), 2.4);
            }
            else
            {
                linear = 1;
            }
        }
        else
        {
            linear = 0;
        }
        return linear;
    }

    /// <summary>
    /// Inverse of SrgbToLinear, returning a rounded byte. Values at or above 1 give 255, while
    /// negative values and NaN fail the &gt;= 0 test and give 0.
    /// </summary>
    internal static int LinearToSrgb(double value)
    {
        double srgb;
        if (value >= 0)
        {
            if (value <= 0.0031308)
            {
                srgb = value * 12.92;
            }
            else if (value < 1)
            {
                // The exponent 0.41666… is 1/2.4, the inverse of the decode power.
                srgb = 1.055 * Math.Pow(value, 0.4166666666666667) - 0.055;
            }
            else
            {
                srgb = 1;
            }
        }
        else
        {
            srgb = 0;
        }
        return (int)Math.Round((srgb * 255.0), 0, MidpointRounding.AwayFromZero);
    }
    internal static Color SetHue(Color color, double amount)
    {
        HslColor hsl = ColorToHsl(color);
        // Unlike ScaleHue and OffsetHue, the amount is passed to aknl without wrapping.
        hsl.aknl(amount);
        return HslToColor(hsl);
    }
    internal static Color ScaleHue(Color color, double amount)
    {
        HslColor hsl = ColorToHsl(color);
        // The scaled or offset hue is wrapped into 0..360 before conversion. HslToColor only folds a channel by
        // one turn, so hues beyond -240..600 give out-of-range channels.
        double hue = (hsl.aknk() * amount) % 360.0;
        hsl.aknl(hue < 0 ? hue + 360.0 : hue);
        return HslToColor(hsl);
    }
    internal static Color OffsetHue(Color color, double amount)
    {
        HslColor hsl = ColorToHsl(color);
        // C#'s % keeps the sign of the dividend, so the negative case is shifted up. Hue 350 + 20
        // gives 10, and 10 - 30 gives -20, which becomes 340.
        double hue = (hsl.aknk() + amount) % 360.0;
        hsl.aknl(hue < 0 ? hue + 360.0 : hue);
        return HslToColor(hsl);
    }
    internal static Color SetSaturation(Color color, double amount)
    {
        HslColor hsl = ColorToHsl(color);
        hsl.aknk(amount);
        return HslToColor(hsl);
    }
    internal static Color ScaleSaturation(Color color, double amount)
    {
        HslColor hsl = ColorToHsl(color);
        // Saturation is capped at 1 only from above; the same cap applies in OffsetSaturation.
        hsl.aknk(Math.Min(1.0, hsl.aknm() * amount));
        return HslToColor(hsl);
    }
    internal static Color OffsetSaturation(Color color, double amount)
    {
        HslColor hsl = ColorToHsl(color);
        hsl.aknk(Math.Min(1.0, hsl.aknm() + amount));
        return HslToColor(hsl);
    }
    /// <summary>
    /// Lightness is set, scaled or offset without a bound, and HslToColor does not clamp. Callers
    /// must keep the result within 0..1, or FromArgb throws.
    /// </summary>
    internal static Color SetLightness(Color color, double amount)
    {
        HslColor hsl = ColorToHsl(color);
        hsl.akno(amount);
        return HslToColor(hsl);
    }
    internal static Color ScaleLightness(Color color, double amount)
    {
        HslColor hsl = ColorToHsl(color);
        hsl.akno(hsl.aknn() * amount);
        return HslToColor(hsl);
    }
    internal static Color OffsetLightness(Color color, double amount)
    {
        HslColor hsl = ColorToHsl(color);
        hsl.akno(hsl.aknn() + amount);
        return HslToColor(hsl);
    }
    internal static Color EncodeGamma(Color color)
    {
        int[] channels = new int[] { color.R, color.G, color.B };
        for (int i = 0; i < 3; i++)
        {
            // Applies a 1/2.2 power, then adds 0.5 before rounding. Min keeps 255 from becoming
            // 256, and channel 0 becomes 0.5, which rounds away from zero to 1.
            channels[i] = (int)Math.Round(Math.Min(255.0, (255.0 * Math.Pow((channels[i] / 255.0), 0.45454545454545453) + 0.5)), 0, MidpointRounding.AwayFromZero);
        }
        return Color.FromArgb(channels[0], channels[1], channels[2]);
    }
    internal static Color DecodeGamma(Color color)
    {
        int[] channels = new int[] { color.R, color.G, color.B };
        for (int i = 0; i < 3; i++)
        {
            // Applies a 2.2 power, so channel 128 (0.502) gives 0.2195 * 255 ≈ 56.
            channels[i] = (int)Math.Round((255.0 * Math.Pow((channels[i] / 255.0), 2.2)), 0, MidpointRounding.AwayFromZero);
        }
        return Color.FromArgb(channels[0], channels[1], channels[2]);
    }

    internal static Color ToGrayscale(Color color)
    {
        // Rec. 709 weights are applied directly to the encoded bytes. They sum to 1, so white
        // stays 255, while pure red gives 54.2, which rounds to 54.
        int gray = (int)Math.Round(((color.R * 0.2126) + (color.G * 0.7152) + (color.B * 0.0722)), 0, MidpointRounding.AwayFromZero);
        return Color.FromArgb(gray, gray, gray);
    }

    internal static HsvColor ColorToHsv(Color color)
    {
        double red = color.R / 255.0;
        double green = color.G / 255.0;
        double blue = color.B / 255.0;
        double max = Math.Max(red, Math.Max(green, blue));
        double min = Math.Min(red, Math.Min(green, blue));
        double hue = 0.0;
        // Hue is found from whichever channel is the maximum and stays 0 for greys. For (255, 0,
        // 128), red is the maximum and green < blue, so the hue is 60 * (-0.502) + 360 ≈ 329.9.
        if (max != min)
        {
            if (max == red && green >= blue)
            {
                hue = 60.0 * (green - blue) / (max - min);
            }
            else if (max == red && green < blue)
            {
                hue = 60.0 * (green - blue) / (max - min) + 360.0;
            }
            else if (max == green)
            {
                hue = 60.0 * (blue - red) / (max - min) + 120.0;
            }
            else if (max == blue)
            {
                hue = 60.0 * (red - green) / (max - min) + 240.0;
            }
        }
        double value;
        if (max == 0.0)
        {
            value = 0.0;
        }
        else
        {
            // The local named value holds the saturation 1 - min / max and is passed second. The
            // maximum channel itself is passed third.
            value = 1.0 - min / max;
        }
        double saturation = value;
        return new HsvColor(hue, saturation, max);
    }
    internal static HslColor ColorToHsl(Color color)
    {
        double hue = 0.0;
        double saturation = 0.0;
        double lightness = 0.0;
        double red = color.R / 255.0;
        double green = color.G / 255.0;
        double blue = color.B / 255.0;
        double max = Math.Max(red, Math.Max(green, blue));
        double min = Math.Min(red, Math.Min(green, blue));
        // For (255, 128, 0), max = 1 and min = 0, so hue = 60 * 0.502 ≈ 30.1, lightness = 0.5 and
        // saturation = 1.
        if (max == min)
        {
            hue = 0.0;
        }
        else if (max == red && green >= blue)
        {
            hue = 60.0 * (green - blue) / (max - min);
        }
        else if (max == red && green < blue)
        {
            hue = (60.0 * (green - blue) / (max - min)) + 360.0;
        }
        else if (max == green)
        {
            hue = (60.0 * (blue - red) / (max - min)) + 120.0;
        }
        else if (max == blue)
        {
            hue = (60.0 * (red - green) / (max - min)) + 240.0;
        }
        lightness = (max + min) / 2.0;
        // Saturation divides the channel range by max + min for lightness up to 0.5, and by 2 -
        // (max + min) above it. Black and greys get 0.
        if (lightness == 0.0 || max == min)
        {
            saturation = 0.0;
        }
        else if (0.0 < lightness && lightness <= 0.5)
        {
            saturation = (max - min) / (max + min);
        }
        else if (lightness > 0.5)
        {
            saturation = (max - min) / (2.0 - (max + min));
        }
        return new HslColor(hue, saturation, lightness);
    }
    internal static Color HslToColor(HslColor hsl)
    {
        // With zero saturation every channel equals lightness * 255, so lightness 0.5 gives grey
        // 128.
        if (hsl.aknm() == 0.0)
        {
            int gray = (int)Math.Round((hsl.aknn() * 255.0), 0, MidpointRounding.AwayFromZero);
            return Color.FromArgb(gray, gray, gray);
        }
        double upper = 0.0;
        double lower = 0.0;
        if (hsl.aknn() < 0.5)
        {
            upper = hsl.aknn() * (1.0 + hsl.aknm());
        }
        else
        {
            upper = hsl.aknn() + hsl.aknm() - (hsl.aknn() * hsl.aknm());
        }
        // upper and lower bound the channel values. For lightness 0.5 and saturation 1, upper = 1
        // and lower = 0.
        lower = 2.0 * hsl.aknn() - upper;
        double hue = hsl.aknk() / 360.0;
        // Each channel samples the hue a third of a turn apart: red at hue + 1/3, green at hue,
        // blue at hue - 1/3. For hue 0 the samples are 1/3, 0 and -1/3, and the last wraps to 2/3.
        // These fall in the upper, ramp-start and lower bands, giving (255, 0, 0).
        double[] channels = new double[] { hue + 0.3333333333333333, hue, hue - 0.3333333333333333 };
        for (int j = 0; j < 3; j++)
        {
            if (channels[j] < 0)
            {
                channels[j]++;
            }
            if (channels[j] > 1)
            {
                channels[j]--;
            }
            if (channels[j] * 6.0 < 1.0)
            {
                channels[j] = lower + (upper - lower) * 6 * channels[j];
            }
            else if ((channels[j] * 2) < 1)
            {
                channels[j] = upper;
            }
            else if ((channels[j] * 3.0) < 2.0)
            {
                channels[j] = lower + (upper - lower) * (0.6666666666666666 - channels[j]) * 6.0;
            }
            else
            {
                channels[j] = lower;
            }
        }
        // Channels are rounded but not clamped, so HSL inputs outside their ranges can make
        // FromArgb throw.
        return Color.FromArgb((int)Math.Round((channels[0] * 255.0), 0, MidpointRounding.AwayFromZero), (int)Math.Round((channels[1] * 255.0), 0, MidpointRounding.AwayFromZero), (int)Math.Round((channels[2] * 255.0), 0, MidpointRounding.AwayFromZero));
    }
}
