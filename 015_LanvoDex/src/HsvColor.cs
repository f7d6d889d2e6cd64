/*
 * Stores a colour as hue, saturation and value plus an alpha, with all three components scaled to
 * 0–255 rather than degrees or fractions, and converts to and from ArgbColor. Each Adjust helper
 * converts a colour in, shifts one component, clamps it to 0–255 and converts back, keeping the
 * alpha.
 */
using System;

internal struct HsvColor
{
    private readonly int alpha;

    /// <summary>
    /// Holds the Value component, which for a converted colour equals its largest channel.
    /// </summary>
    private float brightness;

    private float hue;

    private float saturation;

    public float Hue
    {
        get
        {
            return hue;
        }
    }

    public float Saturation
    {
        get
        {
            return saturation;
        }
    }

    public float Value
    {
        get
        {
            return brightness;
        }

        // Unlike the constructors, this setter does not clamp. ToRgb clamps each output channel to
        // 0–255 instead.
        set
        {
            brightness = value;
        }
    }

    public int Alpha
    {
        get
        {
            return alpha;
        }
    }

    public HsvColor(float hue, float saturation, float value)
    {
        // The three-component form makes the colour fully opaque.
        alpha = 255;
        this.hue = MathUtil.Clamp(hue, 0f, 255f);
        this.saturation = MathUtil.Clamp(saturation, 0f, 255f);
        brightness = MathUtil.Clamp(value, 0f, 255f);
    }

    public HsvColor(int alpha, float hue, float saturation, float value)
    {
        this.alpha = alpha;
        this.hue = MathUtil.Clamp(hue, 0f, 255f);
        this.saturation = MathUtil.Clamp(saturation, 0f, 255f);
        brightness = MathUtil.Clamp(value, 0f, 255f);
    }

    public HsvColor(ArgbColor color)
    {
        alpha = color.Alpha;
        hue = 0f;
        saturation = 0f;
        brightness = 0f;
        float red = color.Red;
        float green = color.Green;
        float blue = color.Blue;
        float max = Math.Max(red, Math.Max(green, blue));
        // A colour whose largest channel is 0 is black and keeps hue, saturation and value all at
        // 0.
        if (!(max <= 0f))
        {
            float min = Math.Min(red, Math.Min(green, blue));
            float delta = max - min;
            if (max > min)
            {
                // Hue in degrees depends on the largest channel: green centres on 120 and blue on
                // 240. Red centres on 0, giving 300–360 when blue is above green and 0–60
                // otherwise.
                if (green == max)
                {
                    hue = (blue - red) / delta * 60f + 120f;
                }
                else if (blue == max)
                {
                    hue = (red - green) / delta * 60f + 240f;
                }
                else if (blue > green)
                {
                    hue = (green - blue) / delta * 60f + 360f;
                }
                else
                {
                    hue = (green - blue) / delta * 60f;
                }

                if (hue < 0f)
                {
                    hue += 360f;
                }
            }
            else
            {
                hue = 0f;
            }

            // 0.7083333 is 255/360, the inverse of the scaling used in ToRgb, so pure green at 120
            // degrees becomes 85.
            hue *= 0.7083333f;
            // Pure red (255, 0, 0) gives hue 0, saturation 255 and value 255.
            saturation = delta / max * 255f;
            brightness = max;
        }
    }

    public ArgbColor ToRgb()
    {
        double red = brightness;
        double green = brightness;
        double blue = brightness;
        if (saturation != 0f)
        {
            double max = brightness;
            // Chroma is the gap between the highest and lowest output channels, so the lowest
            // channel is brightness minus chroma.
            double chroma = brightness * saturation / 255f;
            double min = brightness - chroma;
            // Hue is scaled back to degrees, and each 60-degree sector ramps one channel between
            // min and max. Hue 85 gives 120 degrees, the sector where green is max, red is min and
            // blue starts rising from min.
            double degrees = hue * 360f / 255f;
            if (degrees < 60.0)
            {
                red = max;
                green = degrees * chroma / 60.0 + min;
                blue = min;
            }
            else if (degrees < 120.0)
            {
                red = -(degrees - 120.0) * chroma / 60.0 + min;
                green = max;
                blue = min;
            }
            else if (degrees < 180.0)
            {
                red = min;
                green = max;
                blue = (degrees - 120.0) * chroma / 60.0 + min;
            }
            else if (degrees < 240.0)
            {
                red = min;
                green = -(degrees - 240.0) * chroma / 60.0 + min;
                blue = max;
            }
            else if (degrees < 300.0)
            {
                red = (degrees - 240.0) * chroma / 60.0 + min;
                green = min;
                blue = max;
            }
            else if (degrees <= 360.0)
            {
                red = max;
                green = min;
                blue = -(degrees - 360.0) * chroma / 60.0 + min;
            }
            else
            {
                red = 0.0;
                green = 0.0;
                blue = 0.0;
            }
        }

        // Each channel is clamped and then rounded with Math.Round's default round-half-to-even
        // rule.
        return new ArgbColor(alpha, MathUtil.RoundToInt(MathUtil.Clamp(red, 0.0, 255.0)), MathUtil.RoundToInt(MathUtil.Clamp(green, 0.0, 255.0)), MathUtil.RoundToInt(MathUtil.Clamp(blue, 0.0, 255.0)));
    }

    public static ArgbColor AdjustHue(ArgbColor color, float amount)
    {
        HsvColor hsvColor = new HsvColor(color);
        // Hue is clamped rather than wrapped, so adding 20 to 250 gives 255 instead of going
        // around.
        hsvColor.hue = hsvColor.hue + amount;
        hsvColor.hue = MathUtil.Clamp(hsvColor.hue, 0f, 255f);
        return hsvColor.ToRgb();
    }

    public static ArgbColor AdjustSaturation(ArgbColor color, float amount)
    {
        HsvColor hsvColor = new HsvColor(color);
        hsvColor.saturation = hsvColor.saturation + amount;
        hsvColor.saturation = MathUtil.Clamp(hsvColor.saturation, 0f, 255f);
        return hsvColor.ToRgb();
    }

    public static ArgbColor AdjustValue(ArgbColor color, float amount)
    {
        HsvColor hsvColor = new HsvColor(color);
        hsvColor.brightness = hsvColor.brightness + amount;
        hsvColor.brightness = MathUtil.Clamp(hsvColor.brightness, 0f, 255f);
        return hsvColor.ToRgb();
    }
}
