/*
 * Holds a hue in 0–360 and a saturation and value in 0–1, clamping input in the constructors and
 * setters. Conversion to and from System.Drawing.Color goes through ColorAdjuster.ToHsl and
 * FromHsl, and the Color setter overwrites all three components at once.
 */
using System.Drawing;

internal class HsvColor
{
    internal static readonly HsvColor Default = new HsvColor();

    private double hue;
    private double saturation;
    private double brightness;

    internal HsvColor()
    {
        this.hue = 0.0;
        this.saturation = 0.0;
        this.brightness = 0.0;
    }

    internal HsvColor(double hue, double saturation, double value)
    {
        // Out-of-range inputs are clamped rather than rejected: hue 400 becomes 360 and saturation
        // -0.2 becomes 0.
        this.hue = (hue > 360.0) ? 360.0 : ((hue < 0.0) ? 0.0 : hue);
        this.saturation = (saturation > 1.0) ? 1.0 : ((saturation < 0.0) ? 0.0 : saturation);
        this.brightness = (value > 1.0) ? 1.0 : ((value < 0.0) ? 0.0 : value);
    }

    internal HsvColor(Color color)
    {
        HsvColor hsvColor = ColorAdjuster.ToHsl(color);

        this.hue = hsvColor.Hue;
        this.saturation = hsvColor.Saturation;
        this.brightness = hsvColor.Value;
    }

    internal double Hue
    {
        get { return this.hue; }
        set { this.hue = ((value > 360.0) ? 360.0 : ((value < 0.0) ? 0.0 : value)); }
    }

    internal double Saturation
    {
        get { return this.saturation; }
        set { this.saturation = ((value > 1.0) ? 1.0 : ((value < 0.0) ? 0.0 : value)); }
    }

    internal double Value
    {
        get { return this.brightness; }
        set { this.brightness = ((value > 1.0) ? 1.0 : ((value < 0.0) ? 0.0 : value)); }
    }

    public override int GetHashCode()
    {
        // XOR of the three component hashes, so two colors whose saturation and value are swapped
        // hash alike.
        return (this.Hue.GetHashCode() ^ this.Saturation.GetHashCode() ^ this.Value.GetHashCode());
    }

    internal Color Color
    {
        get
        {
            // A fresh HsvColor is built from the current components, so FromHsl receives a
            // separate instance rather than this one.
            HsvColor hsvColor = new HsvColor(this.Hue, this.Saturation, this.Value);
            return ColorAdjuster.FromHsl(hsvColor);
        }
        set
        {
            HsvColor hsvColor = ColorAdjuster.ToHsl(value);
            this.hue = hsvColor.Hue;
            this.saturation = hsvColor.Saturation;
            this.brightness = hsvColor.Value;
        }
    }
}
