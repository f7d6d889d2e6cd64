/*
 * Holds a colour as alpha plus hue, saturation and brightness. Hue maps the 0 to 360 degree circle
 * onto 0 to 255, saturation runs from 0 to 255, and brightness is the largest channel value as
 * read. The ColorValue constructor derives these from the channel maximum and spread, and ToRgb
 * splits the scaled hue back into six 60-degree sectors. AdjustHue, AdjustSaturation and
 * AdjustValue round-trip a colour through both conversions to shift one component. Because this is
 * a struct, each adjust method edits its own local copy.
 */
using System;

internal struct HsvColor
{
    #region 变量
    private readonly int alpha;

    private float brightness;

    private float hue;

    private float saturation;
    #endregion

    public HsvColor(float hue, float saturation, float brightness)
    {
        this.alpha = 255;
        // Each component is passed through MathHelper.afsa with the bounds 0 and 255; this
        // three-argument form sets alpha to 255.
        this.hue = MathHelper.afsa(hue, 0f, 255f);
        this.saturation = MathHelper.afsa(saturation, 0f, 255f);
        this.brightness = MathHelper.afsa(brightness, 0f, 255f);
    }

    public HsvColor(int alpha, float hue, float saturation, float brightness)
    {
        this.alpha = alpha;
        this.hue = MathHelper.afsa(hue, 0f, 255f);
        this.saturation = MathHelper.afsa(saturation, 0f, 255f);
        this.brightness = MathHelper.afsa(brightness, 0f, 255f);
    }

    public HsvColor(ColorValue color)
    {
        this.alpha = color.xyw();
        // The fields are zeroed first because a struct constructor must assign every field, and
        // the early return below leaves them at zero.
        this.hue = 0f;
        this.saturation = 0f;
        this.brightness = 0f;
        float red = (float)color.xyx();
        float green = (float)color.xyy();
        float blue = (float)color.xyz();
        float num = Math.Max(red, Math.Max(green, blue));
        // A maximum at or below zero ends construction with hue, saturation and brightness all
        // zero.
        if (num <= 0f)
        {
            return;
        }
        float num2 = Math.Min(red, Math.Min(green, blue));
        float num3 = num - num2;
        if (num > num2)
        {
            // Hue in degrees comes from whichever channel holds the maximum, checking green, then
            // blue, then the red case; when blue exceeds green, the red case adds 360 to stay
            // positive.
            if (green == num)
            {
                this.hue = (blue - red) / num3 * 60f + 120f;
            }
            else if (blue == num)
            {
                this.hue = (red - green) / num3 * 60f + 240f;
            }
            else if (blue > green)
            {
                this.hue = (green - blue) / num3 * 60f + 360f;
            }
            else
            {
                this.hue = (green - blue) / num3 * 60f;
            }
            if (this.hue < 0f)
            {
                this.hue += 360f;
            }
        }
        else
        {
            this.hue = 0f;
        }
        // 0.7083333 is 255 / 360, which rescales degrees to 0 to 255; for example red 0, green
        // 255, blue 0 gives 120 degrees, so hue 85, saturation 255 and brightness 255.
        this.hue *= 0.7083333f;
        this.saturation = num3 / num * 255f;
        this.brightness = num;
    }

    public float Hue
    {
        get
        {
            return this.hue;
        }
    }

    public float Saturation
    {
        get
        {
            return this.saturation;
        }
    }

    public float Value
    {
        get
        {
            return this.brightness;
        }
        // Unlike the constructors, the setter stores the value without passing it through
        // MathHelper.afsa.
        set
        {
            this.brightness = value;
        }
    }

    public int Alpha
    {
        get
        {
            return this.alpha;
        }
    }

    public ColorValue ToRgb()
    {
        double num;
        double num2;
        double num3;
        if (this.saturation == 0f)
        {
            num = (num2 = (num3 = (double)this.brightness));
        }
        else
        {
            // num4 is the chroma and num5 the smallest channel; num6 turns the scaled hue back
            // into degrees, so hue 85 becomes 120.
            double num4 = (double)(this.brightness * this.saturation / 255f);
            double num5 = (double)this.brightness - num4;
            double num6 = (double)(this.hue * 360f / 255f);
            // Each 60-degree sector puts brightness in one channel, num5 in another and a linear
            // ramp in the third; hue 85, saturation 255 and brightness 255 land in the 120 to 180
            // sector and give 0, 255, 0, matching the constructor example.
            if (num6 < 60.0)
            {
                num = (double)this.brightness;
                num2 = (num6 * num4 / 60.0 + num5);
                num3 = num5;
            }
            else if (num6 < 120.0)
            {
                num = (-(num6 - 120.0) * num4 / 60.0 + num5);
                num2 = (double)this.brightness;
                num3 = num5;
            }
            else if (num6 < 180.0)
            {
                num = num5;
                num2 = (double)this.brightness;
                num3 = (num6 - 120.0) * num4 / 60.0 + num5;
            }
            else if (num6 < 240.0)
            {
                num = num5;
                num2 = (-(num6 - 240.0) * num4 / 60.0 + num5);
                num3 = (double)this.brightness;
            }
            else if (num6 < 300.0)
            {
                num = (num6 - 240.0) * num4 / 60.0 + num5;
                num2 = num5;
                num3 = (double)this.brightness;
            }
            else if (num6 <= 360.0)
            {
                num = (double)this.brightness;
                num2 = num5;
                num3 = -(num6 - 360.0) * num4 / 60.0 + num5;
            }
            else
            {
                // Degrees above 360 give black.
                num = 0.0;
                num2 = 0.0;
                num3 = 0.0;
            }
        }
        // Each channel goes through MathHelper.afrz with the bounds 0 and 255 and then
        // MathHelper.afsb, and the ColorValue is built with the stored alpha.
        return new ColorValue(this.alpha, MathHelper.afsb(MathHelper.afrz(num, 0.0, 255.0)), MathHelper.afsb(MathHelper.afrz(num2, 0.0, 255.0)), MathHelper.afsb(MathHelper.afrz(num3, 0.0, 255.0)));
    }

    public static ColorValue AdjustHue(ColorValue color, float amount)
    {
        // Converts the colour, shifts the hue by amount in 0 to 255 units (255 being a full turn),
        // applies MathHelper.afsa with 0 and 255, and converts back, carrying alpha through.
        HsvColor hsv = new HsvColor(color);
        hsv.hue += amount;
        hsv.hue = MathHelper.afsa(hsv.hue, 0f, 255f);
        return hsv.ToRgb();
    }

    public static ColorValue AdjustSaturation(ColorValue color, float amount)
    {
        // Same round trip as AdjustHue, applied to saturation.
        HsvColor hsv = new HsvColor(color);
        hsv.saturation += amount;
        hsv.saturation = MathHelper.afsa(hsv.saturation, 0f, 255f);
        return hsv.ToRgb();
    }

    public static ColorValue AdjustValue(ColorValue color, float amount)
    {
        // Same round trip, applied to brightness; because brightness is the largest channel,
        // amount is in channel units.
        HsvColor hsv = new HsvColor(color);
        hsv.brightness += amount;
        hsv.brightness = MathHelper.afsa(hsv.brightness, 0f, 255f);
        return hsv.ToRgb();
    }
}
