/*
 * Holds a colour as hue, saturation and lightness, each a fraction in 0–1, and converts to and
 * from ArgbColor. The ArgbColor constructor scales each channel to 0–1 and derives HSL from the
 * largest and smallest channels. ToRgb rebuilds the channels by calling HueToChannel three times,
 * with hue offsets of plus a third, zero and minus a third.
 */
using System;

internal class HslColor
{
    private double hue;

    private double lightness;

    private double saturation;

    public double Hue
    {
        get
        {
            return hue;
        }

        set
        {
            hue = MathUtil.Clamp(value, 0.0, 1.0);
        }
    }

    public double Saturation
    {
        get
        {
            return saturation;
        }
        set
        {
            saturation = MathUtil.Clamp(value, 0.0, 1.0);
        }
    }

    public double Lightness
    {
        get
        {
            return lightness;
        }

        set
        {
            lightness = MathUtil.Clamp(value, 0.0, 1.0);
        }
    }

    public HslColor(double hue, double saturation, double lightness)
    {
        this.Hue = hue;
        this.Saturation = saturation;
        this.Lightness = lightness;
    }

    public HslColor(ArgbColor color)
    {
        double red = (double)(int)color.Red / 255.0;
        double green = (double)(int)color.Green / 255.0;
        double blue = (double)(int)color.Blue / 255.0;
        double max = Math.Max(Math.Max(red, green), blue);
        double min = Math.Min(Math.Min(red, green), blue);
        double mid;
        // Lightness is the midpoint of the largest and smallest channels; hue and saturation are
        // overwritten below.
        lightness = (mid = (max + min) / 2.0);
        hue = mid;
        saturation = mid;
        if (max != min)
        {
            double delta = max - min;
            saturation = ((lightness > 0.5) ? (delta / (2.0 - max - min)) : (delta / (max + min)));
            if (red == max)
            {
                // Hue is first measured in sixths (0–6), based on which channel is largest. Adding
                // 6 keeps red-dominant hues with blue above green positive, and the later division
                // by 6 brings hue to 0–1. For example, pure blue gives 4, then 0.667.
                hue = (green - blue) / delta + ((green < blue) ? 6 : 0);
            }
            else if (green == max)
            {
                hue = (blue - red) / delta + 2.0;
            }
            else if (blue == max)
            {
                hue = (red - green) / delta + 4.0;
            }
        }
        else
        {
            hue = 0.0;
            saturation = 0.0;
        }

        hue /= 6.0;
    }

    public ArgbColor ToRgb()
    {
        double red = 0.0;
        double green = 0.0;
        double blue = 0.0;
        if (lightness == 0.0)
        {
            red = 0.0;
            green = 0.0;
            blue = 0.0;
        }
        else if (saturation == 0.0)
        {
            red = lightness;
            green = lightness;
            blue = lightness;
        }
        else
        {
            // For lightness 0.5 and saturation 1, q is 1 and p is 0. Hue 0 then yields red 1,
            // green 0 and blue 0, which is (255, 0, 0).
            double q = (lightness < 0.5) ? (lightness * (1.0 + saturation)) : (lightness + saturation - lightness * saturation);
            double p = 2.0 * lightness - q;
            red = HueToChannel(p, q, hue + 1.0 / 3.0);
            green = HueToChannel(p, q, hue);
            blue = HueToChannel(p, q, hue - 1.0 / 3.0);
        }

        // The int cast truncates, so a channel of 0.999 becomes 254 rather than 255.
        return ArgbColor.FromRgb((int)(255.0 * red), (int)(255.0 * green), (int)(255.0 * blue));
    }

    private static double HueToChannel(double p, double q, double t)
    {
        // The ±1/3 offsets can push t outside 0–1, so t is wrapped back once. The ramp then rises
        // over the first sixth, stays flat at q up to one half, falls until two thirds, and is p
        // after that.
        if (t < 0.0)
        {
            t += 1.0;
        }

        if (t > 1.0)
        {
            t -= 1.0;
        }

        if (t < 1.0 / 6.0)
        {
            return p + (q - p) * 6.0 * t;
        }

        if (t < 0.5)
        {
            return q;
        }

        if (t < 2.0 / 3.0)
        {
            return p + (q - p) * (2.0 / 3.0 - t) * 6.0;
        }

        return p;
    }
}
