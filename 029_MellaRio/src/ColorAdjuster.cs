/*
 * Recolors System.Drawing colors, either per channel in linear light or through hue, saturation
 * and lightness. Linear-light methods decode each 0..255 channel with SrgbToLinear, change it, and
 * re-encode with LinearToSrgb. Hue, saturation and lightness methods go through ToHsl, change one
 * field of the returned HsvColor, and rebuild with FromHsl. Most channel results come from the
 * three-argument Color.FromArgb, so they are opaque, while the alpha methods keep RGB and replace
 * only alpha. The class has no fields, so calls share no state and may run in any order.
 */
using System;
using System.Linq;
using System.Drawing;


internal class ColorAdjuster
{
    /// <summary>
    /// A positive factor gives linear*factor + (1 - factor), pulling the channel toward full
    /// intensity as factor falls below 1; for example factor 0.5 maps linear 0.2 to 0.6. Zero or a
    /// negative factor scales by (1 + factor), so -0.5 halves the channel. Factor 1 and factor 0
    /// both leave channels unchanged; values past the 0..1 range are clamped by LinearToSrgb.
    /// </summary>
    internal static Color ScaleLinearChannels(Color color, double factor)
    {
        double linear = 0, scaled = 0;
        int[] channels;
        int index;
        channels = new int[3]
    { color.R, color.G, color.B };
        for (index = 0; index < 3; index++)
        {
            if (factor > 0)
            {
                linear = SrgbToLinear(channels[index]);
                scaled = linear * (1 - (1 - factor)) + (1 - factor);
            }
            else
            {
                linear = SrgbToLinear(channels[index]);
                scaled = linear * (1 + factor);
            }
            channels[index] = LinearToSrgb(scaled);
        }
        return Color.FromArgb(channels[0], channels[1], channels[2]);
    }

    internal static Color ClampLinearChannels(Color color, double factor)
    {
        double scaled = 0;
        int[] channels;
        int index;
        double linear;
        channels = new int[3]
    { color.R, color.G, color.B };
        for (index = 0; index < 3; index++)
        {
            linear = SrgbToLinear(channels[index]);
            // Multiplies the linear channel, so factor 2 doubles the light, not the 0..255 number,
            // and the result is held to 0..1 before encoding.
            scaled = linear * factor;
            if (scaled < 0)
            {
                scaled = 0;
            }
            else if (scaled > 1)
            {
                scaled = 1;
            }
            channels[index] = LinearToSrgb(scaled);
        }
        return Color.FromArgb(channels[0], channels[1], channels[2]);
    }

    /// <summary>
    /// Lightness, carried in the HsvColor Value field, moves toward 1 for positive amounts and
    /// toward 0 for negative ones; Value 0.4 becomes 0.7 with amount 0.5 and 0.2 with amount -0.5.
    /// </summary>
    internal static Color AdjustHslLightness(Color color, double amount)
    {
        HsvColor hsl;
        // Only this early return keeps the input alpha; the FromHsl path returns an opaque color.
        if (amount == 0)
        {
            return color;
        }
        hsl = ToHsl(color);
        if (amount > 0)
        {
            hsl.Value = hsl.Value * (1 - amount) + amount;
        }
        else if (amount < 0)
        {
            hsl.Value = hsl.Value * (1 + amount);
        }
        return FromHsl(hsl);
    }

    internal static Color SetTransparency(Color color, double transparency)
    {
        // Transparency 0 gives alpha 255, 1 gives 0, and 0.5 gives 127.5, which rounds away from
        // zero to 128. Color.FromArgb throws ArgumentException when alpha leaves 0..255, so
        // transparency must stay within 0..1.
        int alpha = (int)Math.Round(255 * (1 - transparency), 0, MidpointRounding.AwayFromZero);
        return Color.FromArgb(alpha, color);
    }

    internal static Color BlendAlpha(Color color, double factor)
    {
        // The current transparency (1 - A/255) is scaled by factor and turned back into alpha; A
        // 255 stays 255 for any factor, and A 0 with factor 0.5 gives 127.5, rounded to 128.
        int alpha = (int)Math.Round(255 * (1 - (1 - color.A / 255.0) * factor), 0, MidpointRounding.AwayFromZero);
        return Color.FromArgb(alpha, color);
    }

    internal static Color SubtractAlpha(Color color, double amount)
    {
        // The formula reduces to A - 255*amount, so A 255 with amount 0.2 gives 204; a result
        // below 0 makes Color.FromArgb throw.
        int alpha = (int)Math.Round(255 * (1 - (1 - color.A / 255.0) - amount), 0, MidpointRounding.AwayFromZero);
        return Color.FromArgb(alpha, color);
    }

    internal static Color SetRed(Color color, double value)
    {
        // SrgbToLinear(255) is 1, so the new red is just LinearToSrgb(value) and the old red is
        // ignored; value 0.5 encodes to about 188. The same pattern is used by SetGreen and
        // SetBlue.
        double linear = SrgbToLinear(255);
        linear *= value;
        int red = LinearToSrgb(linear);
        return Color.FromArgb(red, color.G, color.B);
    }

    internal static Color MultiplyRed(Color color, double factor)
    {
        // Scaling happens in linear light and LinearToSrgb clamps, so any factor yields a valid
        // channel; MultiplyGreen and MultiplyBlue repeat this for their channels.
        double linear = SrgbToLinear(color.R);
        linear *= factor;
        int red = LinearToSrgb(linear);
        return Color.FromArgb(red, color.G, color.B);
    }

    internal static Color OffsetRed(Color color, double offset)
    {
        // The offset is in linear units, so 0.1 adds a tenth of full intensity to the light, not
        // 25.5 to the stored byte; overflow is clamped by LinearToSrgb.
        double linear = SrgbToLinear(color.R);
        linear += offset;
        int red = LinearToSrgb(linear);
        return Color.FromArgb(red, color.G, color.B);
    }

    internal static Color SetGreen(Color color, double value)
    {
        double linear = SrgbToLinear(255);
        linear *= value;
        int green = LinearToSrgb(linear);
        return Color.FromArgb(color.R, green, color.B);
    }

    internal static Color MultiplyGreen(Color color, double factor)
    {
        double linear = SrgbToLinear(color.G);
        linear *= factor;
        int green = LinearToSrgb(linear);
        return Color.FromArgb(color.R, green, color.B);
    }

    internal static Color OffsetGreen(Color color, double offset)
    {
        double linear = SrgbToLinear(color.G);
        linear += offset;
        int green = LinearToSrgb(linear);
        return Color.FromArgb(color.R, green, color.B);
    }

    internal static Color SetBlue(Color color, double value)
    {
        double linear = SrgbToLinear(255);
        linear *= value;
        int blue = LinearToSrgb(linear);
        return Color.FromArgb(color.R, color.G, blue);
    }

    internal static Color MultiplyBlue(Color color, double factor)
    {
        double linear = SrgbToLinear(color.B);
        linear *= factor;
        int blue = LinearToSrgb(linear);
        return Color.FromArgb(color.R, color.G, blue);
    }

    internal static Color OffsetBlue(Color color, double offset)
    {
        double linear = SrgbToLinear(color.B);
        linear += offset;
        int blue = LinearToSrgb(linear);
        return Color.FromArgb(color.R, color.G, blue);
    }

    internal static Color InvertHue(Color color)
    {
        HsvColor hsl;
        hsl = ToHsl(color);
        // ToHsl yields hues in 0..360, so one conditional shift by 180 keeps the result in that
        // range without a modulo.
        if (hsl.Hue >= 180)
        {
            hsl.Hue = hsl.Hue - 180;
        }
        else
        {
            hsl.Hue = hsl.Hue + 180;
        }
        return FromHsl(hsl);
    }

    internal static Color InvertLinear(Color color)
    {
        int[] channels;
        int index;
        double inverted;
        channels = new int[3]
    { color.R, color.G, color.B };
        for (index = 0; index < 3; index++)
        {
            // Inverting in linear light means mid-tones do not map to 255 - channel; 0 still
            // becomes 255 and 255 becomes 0.
            inverted = 1 - SrgbToLinear(channels[index]);
            channels[index] = LinearToSrgb(inverted);
        }
        return Color.FromArgb(channels[0], channels[1], channels[2]);
    }

    /// <summary>
    /// Applies the sRGB decoding curve: the linear segment below 0.04045 and the 2.4 power above
    /// it.
    /// </summary>
    internal static double SrgbToLinear(int channel)
    {
        double normalized, linear;
        normalized = channel / 255.0;
        linear = 0;
        if (normalized <= 0.04045)
        {
            linear = normalized / 12.92;
        }
        else
        {
            linear = Math.Pow((normalized + 0.055) / 1.055, 2.4);
        }
        // Clamping keeps out-of-range integers, such as 300 or -5, from producing linear values
        // past 0..1.
        if (linear < 0)
        {
            linear = 0;
        }
        else if (linear > 1)
        {
            linear = 1;
        }
        return linear;
    }

    internal static int LinearToSrgb(double linear)
    {
        double encoded;
        // Clamping first makes every result lie in 0..255, so callers can pass any product or sum
        // straight to Color.FromArgb.
        if (linear < 0)
        {
            linear = 0;
        }
        else if (linear > 1)
        {
            linear = 1;
        }
        // The 0.0031308 threshold is the linear value at which the encoded curve reaches 0.04045,
        // the same break point SrgbToLinear uses.
        if (linear <= 0.0031308)
        {
            encoded = linear * 12.92;
        }
        else
        {
            encoded = 1.055 * Math.Pow(linear, 1.0 / 2.4) - 0.055;
        }
        return (int)Math.Round(encoded * 255, 0, MidpointRounding.AwayFromZero);
    }

    internal static Color SetHue(Color color, double hue)
    {
        HsvColor hsl;
        hsl = ToHsl(color);
        hsl.Hue = hue;
        return FromHsl(hsl);
    }

    internal static Color MultiplyHue(Color color, double factor)
    {
        HsvColor hsl;
        hsl = ToHsl(color);
        // The product is wrapped into 0..360, the range FromHsl expects; the Hue setter would
        // otherwise clamp it, so 400 would give 360 instead of 40.
        double hue = (hsl.Hue * factor) % 360;
        // C# remainder keeps the sign of the dividend, so -30 % 360 is -30 and is shifted to 330.
        hsl.Hue = hue < 0 ? hue + 360 : hue;
        return FromHsl(hsl);
    }

    internal static Color OffsetHue(Color color, double offset)
    {
        HsvColor hsl;
        hsl = ToHsl(color);
        // The sum is wrapped into 0..360, the range FromHsl expects.
        double hue = (hsl.Hue + offset) % 360;
        hsl.Hue = hue < 0 ? hue + 360 : hue;
        return FromHsl(hsl);
    }

    /// <summary>
    /// Saturation is passed on unchanged, so its range is whatever the HsvColor setter and FromHsl
    /// accept.
    /// </summary>
    internal static Color SetSaturation(Color color, double saturation)
    {
        HsvColor hsl;
        hsl = ToHsl(color);
        hsl.Saturation = saturation;
        return FromHsl(hsl);
    }

    internal static Color MultiplySaturation(Color color, double factor)
    {
        HsvColor hsl;
        hsl = ToHsl(color);
        hsl.Saturation = hsl.Saturation * factor;
        return FromHsl(hsl);
    }

    internal static Color OffsetSaturation(Color color, double offset)
    {
        HsvColor hsl;
        hsl = ToHsl(color);
        hsl.Saturation = hsl.Saturation + offset;
        return FromHsl(hsl);
    }

    internal static Color SetLightness(Color color, double lightness)
    {
        HsvColor hsl;
        hsl = ToHsl(color);
        hsl.Value = lightness;
        return FromHsl(hsl);
    }

    internal static Color MultiplyLightness(Color color, double factor)
    {
        HsvColor hsl;
        hsl = ToHsl(color);
        hsl.Value = hsl.Value * factor;
        return FromHsl(hsl);
    }

    internal static Color OffsetLightness(Color color, double offset)
    {
        HsvColor hsl;
        hsl = ToHsl(color);
        hsl.Value = hsl.Value + offset;
        return FromHsl(hsl);
    }

    internal static Color EncodeGamma(Color color)
    {
        int[] channels;
        int index;
        channels = new int[3]
    { color.R, color.G, color.B };
        for (index = 0; index < 3; index++)
        {
            // The power 1/2.2 is applied to the 0..1 channel, 0.5 is added, and Math.Min caps the
            // value; for 255 the sum is 255.5, which the cap holds at 255 so Color.FromArgb does
            // not receive 256.
            channels[index] = (int)Math.Round(Math.Min(255, 255 * Math.Pow(channels[index] / 255.0, 1 / 2.2) + 0.5), 0, MidpointRounding.AwayFromZero);
        }
        return Color.FromArgb(channels[0], channels[1], channels[2]);
    }

    internal static Color DecodeGamma(Color color)
    {
        int[] channels;
        int index;
        channels = new int[3]
    { color.R, color.G, color.B };
        for (index = 0; index < 3; index++)
        {
            // Raising to 2.2 leaves 0 and 255 fixed and darkens values in between.
            channels[index] = (int)Math.Round(255 * Math.Pow(channels[index] / 255.0, 2.2), 0, MidpointRounding.AwayFromZero);
        }
        return Color.FromArgb(channels[0], channels[1], channels[2]);
    }

    internal static Color ToGrayscale(Color color)
    {
        // The weights sum to 1, so gray never exceeds 255; pure green (0,255,0) gives 182.376,
        // rounded to 182. The weights act on the stored channel values without linear decoding.
        int gray = (int)Math.Round(color.R * 0.2126 + color.G * 0.7152 + color.B * 0.0722, 0, MidpointRounding.AwayFromZero);
        return Color.FromArgb(gray, gray, gray);
    }

    /// <summary>
    /// max and min are copies of one of the three channels, so the equality tests are exact, and
    /// ties go to red, then green. Red (255,0,0) gives hue 0, saturation 1, value 1; (255,0,128)
    /// takes the +360 branch and gives a hue near 330.
    /// </summary>
    internal static HsbColor ToHsv(Color color)
    {
        double red, green, blue, max, min = 0;
        red = color.R / 255.0;
        green = color.G / 255.0;
        blue = color.B / 255.0;
        max = Math.Max(red, Math.Max(green, blue));
        min = Math.Min(red, Math.Min(green, blue));
        double hue = 0;
        if (max == min)
        {
            hue = 0;
        }
        else if (max == red)
        {
            if (green >= blue)
            {
                hue = 60 * (green - blue) / (max - min);
            }
            else
            {
                hue = 60 * (green - blue) / (max - min) + 360;
            }
        }
        else if (max == green)
        {
            hue = 60 * (blue - red) / (max - min) + 120;
        }
        else if (max == blue)
        {
            hue = 60 * (red - green) / (max - min) + 240;
        }
        double saturation = 0;
        if (max == 0)
        {
            saturation = 0;
        }
        else
        {
            // Black has max 0, so it is caught above to avoid dividing by zero.
            saturation = 1 - (min / max);
        }
        return new HsbColor(hue, saturation, max);
    }

    internal static HsvColor ToHsl(Color color)
    {
        double hue, saturation, lightness, red, green, blue, max, min;
        hue = 0;
        saturation = 0;
        lightness = 0;
        red = color.R / 255.0;
        green = color.G / 255.0;
        blue = color.B / 255.0;
        max = Math.Max(red, Math.Max(green, blue));
        min = Math.Min(red, Math.Min(green, blue));
        if (max == min)
        {
            hue = 0;
        }
        else if (max == red)
        {
            if (green >= blue)
            {
                hue = 60 * (green - blue) / (max - min);
            }
            else
            {
                hue = 60 * (green - blue) / (max - min) + 360;
            }
        }
        else if (max == green)
        {
            hue = 60 * (blue - red) / (max - min) + 120;
        }
        else if (max == blue)
        {
            hue = 60 * (red - green) / (max - min) + 240;
        }
        // Lightness is the midpoint of max and min; pure red gives 0.5 and saturation (1-0)/(1+0)
        // = 1.
        lightness = (max + min) / 2;
        // Grays, white included, get saturation 0 and hue 0, so FromHsl rebuilds them through its
        // gray branch.
        if (lightness == 0 || max == min)
        {
            saturation = 0;
        }
        else if (lightness <= 0.5)
        {
            saturation = (max - min) / (max + min);
        }
        else
        {
            saturation = (max - min) / (2 - (max + min));
        }
        return new HsvColor(hue, saturation, lightness);
    }

    internal static Color FromHsl(HsvColor hsl)
    {
        double[] components;
        int index;
        double low = 0, high = 0;
        double hue, gray;
        hue = hsl.Hue / 360;
        // With no saturation, hue has no effect and each channel is Value*255, rounded.
        if (hsl.Saturation == 0)
        {
            gray = (int)Math.Round(hsl.Value * 255, 0, MidpointRounding.AwayFromZero);
            return Color.FromArgb((int)gray, (int)gray, (int)gray);
        }
        // At exactly 0.5 both formulas give 0.5 + 0.5*Saturation, so the boundary agrees with the
        // <= test in ToHsl.
        if (hsl.Value < 0.5)
        {
            high = hsl.Value * (1 + hsl.Saturation);
        }
        else
        {
            high = hsl.Value + hsl.Saturation - hsl.Value * hsl.Saturation;
        }
        low = 2 * hsl.Value - high;
        // Red, green and blue sample the hue a third of a turn apart; the single wrap below
        // assumes Hue lies in 0..360.
        components = new double[3] { hue + 1d / 3, hue, hue - 1d / 3 };
        for (index = 0; index < 3; index++)
        {
            if (components[index] < 0)
            {
                components[index]++;
            }
            else if (components[index] > 1)
            {
                components[index]--;
            }
            // Piecewise ramp: rising from low to high in the first sixth, flat at high up to one
            // half, falling until two thirds, then low. For hue 0, saturation 1, lightness 0.5,
            // high is 1 and low 0, so red (t = 1/3) takes high and green (t = 0) takes low.
            if (components[index] * 6 < 1)
            {
                components[index] = low + (high - low) * 6 * components[index];
            }
            else if (components[index] * 2 < 1)
            {
                components[index] = high;
            }
            else if (components[index] * 3 < 2)
            {
                components[index] = low + (high - low) * (2d / 3 - components[index]) * 6;
            }
            else
            {
                components[index] = low;
            }
        }
        // Every component lies between low and high, which stay within 0..1 when Value and
        // Saturation do, so the rounded channels fit Color.FromArgb.
        return Color.FromArgb((int)Math.Round(components[0] * 255, 0, MidpointRounding.AwayFromZero), (int)Math.Round(components[1] * 255, 0, MidpointRounding.AwayFromZero), (int)Math.Round(components[2] * 255, 0, MidpointRounding.AwayFromZero));
    }
}
