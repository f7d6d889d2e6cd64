/*
 * Holds a colour as hue, saturation and lightness, each in the range 0 to 1, with hue as a
 * fraction of the full circle. It converts from and to ColorValue. The ColorValue constructor
 * computes the three values from the channels read by xyx, xyy and xyz, each scaled to the range 0
 * to 1. ToRgb rebuilds the channels through HueToRgb, using hue offsets of plus and minus one
 * third.
 */
using System;

internal class HslColor
{
    #region 变量
    private double hue;

    private double lightness;

    private double saturation;
    #endregion

    public HslColor(double hue, double saturation, double lightness)
    {
        this.Hue = hue;
        this.Saturation = saturation;
        this.Lightness = lightness;
    }

    public HslColor(ColorValue color)
    {
        // The fields are set directly here, not through the property setters and their
        // MathHelper.afrz call.
        double num = (double)color.xyx() / 255.0;
        double num2 = (double)color.xyy() / 255.0;
        double num3 = (double)color.xyz() / 255.0;
        double num4 = Math.Max(Math.Max(num, num2), num3);
        double num5 = Math.Min(Math.Min(num, num2), num3);
        // Lightness is the mean of the largest and smallest channel; the hue assigned here is
        // overwritten below.
        this.hue = (this.lightness = (num4 + num5) / 2.0);
        this.saturation = this.lightness;
        if (num4 != num5)
        {
            double num6 = num4 - num5;
            // Saturation divides the spread by max + min when lightness is 0.5 or less, and by 2 -
            // max - min above that; for example channels 1, 0, 0 give lightness 0.5 and saturation
            // 1.
            this.saturation = ((this.lightness > 0.5) ? (num6 / (2.0 - num4 - num5)) : (num6 / (num4 + num5)));
            // Hue is found in sixths of the circle from the channel holding the maximum, adding 6
            // to keep the first case non-negative, and is then divided by 6; for example channels
            // 0, 1, 0 give 2 / 6.
            if (num == num4)
            {
                this.hue = (num2 - num3) / num6 + ((num2 < num3) ? 6 : 0);
            }
            else if (num2 == num4)
            {
                this.hue = (num3 - num) / num6 + 2.0;
            }
            else if (num3 == num4)
            {
                this.hue = (num - num2) / num6 + 4.0;
            }
        }
        else
        {
            // Equal channels are grey, so hue and saturation are zero.
            this.hue = 0.0;
            this.saturation = 0.0;
        }
        this.hue /= 6.0;
    }

    public double Hue
    {
        get
        {
            return this.hue;
        }
        set
        {
            this.hue = MathHelper.afrz(value, 0.0, 1.0);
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
            this.saturation = MathHelper.afrz(value, 0.0, 1.0);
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
            this.lightness = MathHelper.afrz(value, 0.0, 1.0);
        }
    }

    public ColorValue ToRgb()
    {
        double num;
        double num2;
        double num3;
        if (this.lightness == 0.0)
        {
            num = (num2 = (num3 = 0.0));
        }
        else if (this.saturation == 0.0)
        {
            num = (num2 = (num3 = this.lightness));
        }
        else
        {
            // q and p bound the channel range; with hue 0, saturation 1 and lightness 0.5, q is 1
            // and p is 0, and the three HueToRgb calls give 1, 0, 0, so the result is 255, 0, 0.
            double num4 = (this.lightness < 0.5) ? (this.lightness * (1.0 + this.saturation)) : (this.lightness + this.saturation - this.lightness * this.saturation);
            double num5 = 2.0 * this.lightness - num4;
            num = HslColor.HueToRgb(num5, num4, this.hue + 0.3333333333333333);
            num2 = HslColor.HueToRgb(num5, num4, this.hue);
            num3 = HslColor.HueToRgb(num5, num4, this.hue - 0.3333333333333333);
        }
        // Multiplying by 255 and casting to int truncates toward zero rather than rounding.
        return ColorValue.xzb((int)(255.0 * num), (int)(255.0 * num2), (int)(255.0 * num3));
    }

    private static double HueToRgb(double p, double q, double t)
    {
        // Wraps t once into the range 0 to 1, which is enough for offsets of one third applied to
        // a hue in that range.
        if (t < 0.0)
        {
            t += 1.0;
        }
        if (t > 1.0)
        {
            t -= 1.0;
        }
        // Piecewise ramp: t rises from p to q in the first sixth, stays at q up to one half, falls
        // back to p by two thirds, and is p after that.
        if (t < 0.16666666666666666)
        {
            return p + (q - p) * 6.0 * t;
        }
        if (t < 0.5)
        {
            return q;
        }
        if (t < 0.6666666666666666)
        {
            return p + (q - p) * (0.6666666666666666 - t) * 6.0;
        }
        return p;
    }
}
