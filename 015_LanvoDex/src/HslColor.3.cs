/*
 * Holds a colour as hue, saturation and lightness, each a fraction from 0 to 1, with hue a
 * fraction of a full turn. One constructor derives all three from a Color2's channels. The other
 * constructor and the setters pass each value through AngleMath.ᜁ with bounds 0 and 1. ToRgb
 * converts back, using HueToChannel for each channel.
 */
using System;
using System.Linq;

internal class HslColor
{
    private double hue;
    private double lightness;
    private double saturation;

    public HslColor(double hue, double saturation, double lightness)
    {
        this.Hue(hue);
        this.Saturation(saturation);
        this.Lightness(lightness);
    }

    public HslColor(Color2 color)
    {
        double red = color.ᜃ() / 255.0;
        double green = color.ᜆ() / 255.0;
        double blue = color.ᜄ() / 255.0;
        double max = Math.Max(Math.Max(red, green), blue);
        double min = Math.Min(Math.Min(red, green), blue);
        double average = (max + min) / 2.0;
        this.lightness = average;
        this.hue = average;
        this.saturation = average;
        // Equal channels mean a grey, so hue and saturation are 0. Otherwise, channels (1, 0, 0),
        // for example, give lightness 0.5, saturation 1/(1+0) = 1 and hue 0.
        if (min != max)
        {
            double delta = max - min;
            this.saturation = (this.lightness > 0.5) ? (delta / (2.0 - max - min)) : (delta / (max + min));
            if (red == max)
            {
                // Hue is first a sector value from 0 to 6, chosen by which channel is largest;
                // adding 6 keeps a negative red-sector value positive. Pure green (0, 1, 0) gives
                // 2, which the final division turns into 1/3.
                this.hue = (green - blue) / delta + (green < blue ? 6 : 0);
            }
            else if (green == max)
            {
                this.hue = (blue - red) / delta + 2.0;
            }
            else if (blue == max)
            {
                this.hue = (red - green) / delta + 4.0;
            }
        }
        else
        {
            this.hue = 0.0;
            this.saturation = 0.0;
        }
        this.hue /= 6.0;
    }

    public double Hue()
    {
        return this.hue;
    }

    public void Hue(double value)
    {
        this.hue = AngleMath.ᜁ(value, 0.0, 1.0);
    }

    public double Saturation()
    {
        return this.saturation;
    }

    public void Saturation(double value)
    {
        this.saturation = AngleMath.ᜁ(value, 0.0, 1.0);
    }

    public double Lightness()
    {
        return this.lightness;
    }

    public void Lightness(double value)
    {
        this.lightness = AngleMath.ᜁ(value, 0.0, 1.0);
    }

    public Color2 ToRgb()
    {
        double red = default(double), green = default(double), blue = default(double);
        // Zero lightness gives black, and zero saturation gives a grey, whatever the hue.
        if (this.lightness != 0.0)
        {
            if (this.saturation == 0.0)
            {
                double gray = this.lightness;
                blue = gray;
                green = gray;
                red = gray;
            }
            else
            {
                // Example: hue 0, saturation 1 and lightness 0.5 give upper 1 and lower 0. Red
                // uses hue 1/3 and gets 1, green uses hue 0 and gets 0, and blue wraps to 2/3 and
                // gets 0, so the result is (255, 0, 0).
                double upper = (this.lightness < 0.5) ? (this.lightness * (1.0 + this.saturation)) : (this.lightness + this.saturation - this.lightness * this.saturation);
                double lower = 2.0 * this.lightness - upper;
                red = HslColor.HueToChannel(lower, upper, this.hue + 0.3333333333333333);
                green = HslColor.HueToChannel(lower, upper, this.hue);
                blue = HslColor.HueToChannel(lower, upper, this.hue - 0.3333333333333333);
            }
        }
        else
        {
            red = 0.0;
            green = 0.0;
            blue = 0.0;
        }
        // The cast truncates, so 0.5 becomes 127, not 128.
        int redValue = (int)(255.0 * red);
        int greenValue = (int)(255.0 * green);
        int blueValue = (int)(255.0 * blue);
        return Color2.ᜀ(redValue, greenValue, blueValue);
    }

    private static double HueToChannel(double lower, double upper, double hue)
    {
        // Wraps hue once into 0 to 1. The channel then rises from lower to upper over the first
        // sixth, stays at upper until 1/2, falls back by 2/3, and is lower after that.
        if (hue < 0.0)
        {
            hue += 1.0;
        }
        if (hue > 1.0)
        {
            hue -= 1.0;
        }
        if (hue < 0.16666666666666666)
        {
            return lower + (upper - lower) * 6.0 * hue;
        }
        if (hue < 0.5)
        {
            return upper;
        }
        if (hue < 0.6666666666666666)
        {
            return lower + (upper - lower) * (0.6666666666666666 - hue) * 6.0;
        }
        return lower;
    }
}
