using System;

internal class HslColor {
    // Fields
    private double hue;
    private double saturation;
    private double lightness;

    // Methods
    public HslColor(double hue, double saturation, double lightness) 
    {
        this.Hue = hue;
        Saturation = saturation;
        Lightness = lightness;
    }

    public HslColor(System.Drawing.Color color)
    {
        double red = color.R / 255.0;
        double green = color.G / 255.0;
        double blue = color.B / 255.0;
        double max = Math.Max(Math.Max(red, green), blue);
        double min = Math.Min(Math.Min(red, green), blue);
        double average = (max + min) / 2.0;
        this.lightness = average;
        this.hue = average;
        this.saturation = average;
        if (max != min)
        {
            double delta = max - min;
            this.saturation = (this.lightness > 0.5) ? (delta / (2.0 - max - min)) : (delta / (max + min));
            if (red == max)
            {
                this.hue = ((green - blue) / delta) + ((green < blue) ? 6 : 0);
            }
            else if (green == max)
            {
                this.hue = ((blue - red) / delta) + 2.0;
            }
            else if (blue == max)
            {
                this.hue = ((red - green) / delta) + 4.0;
            }
            this.hue /= 6.0;
        }
        else
        {
            this.hue = 0.0;
            this.saturation = 0.0;
        }
    }
#if WELRITEC_HSLCOLOR_ARGB_UNUSED // nothing built calls ToCustomColor (the callers use ToColor); ArgbColor has no (r, g, b) factory and its twin HslColor.cs:126 names spr䎛.ᜀ, held nowhere
    internal ArgbColor ToCustomColor()
    {
        double red;
        double green;
        double blue;
        if (this.saturation == 0.0)
        {
            red = green = (blue = this.lightness);
        }
        else
        {
            double temp;
            if (this.lightness < 0.5)
            {
                temp = this.lightness * (1.0 + this.saturation);
            }
            else
            {
                temp = ((this.lightness + this.saturation) - (this.lightness * this.saturation));
            }
            double q = temp;
            double p = (2.0 * this.lightness) - q;
            red = HueToRgb(p, q, this.hue + 0.33333333333333331);
            green = HueToRgb(p, q, this.hue);
            blue = HueToRgb(p, q, this.hue - 0.33333333333333331);
        }
        return ArgbColor.__ne7f6c011776e8db7cd330b54((int)(255.0 * red), (int)(255.0 * green), (int)(255.0 * blue));
    }

#endif
    public System.Drawing.Color ToColor()
    {
        double red;
        double green;
        double blue;
        if (this.saturation == 0.0)
        {
            red = green = (blue = this.lightness);
        }
        else
        {
            double temp;
            if (this.lightness < 0.5)
            {
                temp = this.lightness * (1.0 + this.saturation);
            }
            else
            {
                temp = ((this.lightness + this.saturation) - (this.lightness * this.saturation));
            }
            double q = temp;
            double p = (2.0 * this.lightness) - q;
            red = HueToRgb(p, q, this.hue + 0.33333333333333331);
            green = HueToRgb(p, q, this.hue);
            blue = HueToRgb(p, q, this.hue - 0.33333333333333331);
        }
        return System.Drawing.Color.FromArgb((int)(255.0 * red), (int)(255.0 * green), (int)(255.0 * blue));
    }

    private static double HueToRgb(double p, double q, double t)
    {
        if (t < 0.0)
        {
            t++;
        }
        if (t > 1.0)
        {
            t--;
        }
        if (t < 0.16666666666666666)
        {
            return p + ((q - p) * 6.0 * t);
        }
        if (t < 0.5)
        {
            return q;
        }
        if (t < 0.66666666666666663)
        {
            return p + ((q - p) * (0.66666666666666663 - t) * 6.0);
        }
        return p;
    }

    // Properties
    public double Hue
    {
        get
        {
            return this.hue;
        }
        set
        {
            this.hue = MathHelper.Clamp(value, 0.0, 1.0);
        }
    }

    public double Saturation
    {
        get
        {
            return this.saturation;
        }
        set
        {
            this.saturation = MathHelper.Clamp(value, 0.0, 1.0);
        }
    }

    public double Lightness
    {
        get
        {
            return this.lightness;
        }
        set
        {
            this.lightness = MathHelper.Clamp(value, 0.0, 1.0);
        }
    }
}
