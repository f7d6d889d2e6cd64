/// <summary>
/// Stores a color as hue clamped to 0–360 and saturation and brightness clamped to 0–1, in both the
/// constructor and the setters. For example, hue 400 becomes 360 and saturation -0.2 becomes 0.
/// Empty is a shared all-zero instance, and the hash code XORs the three components' hashes.
/// </summary>
internal class HsbColor
{
    public static readonly HsbColor Empty = new HsbColor();

    private double hue;
    private double saturation;
    private double brightness;

    internal HsbColor()
    {
        hue = 0d;
        saturation = 0d;
        brightness = 0d;
    }

    internal HsbColor(double hue, double saturation, double brightness)
    {
        this.hue = hue > 360d ? 360d : hue < 0d ? 0d : hue;
        this.saturation = saturation > 1d ? 1d : saturation < 0d ? 0d : saturation;
        this.brightness = brightness > 1d ? 1d : brightness < 0d ? 0d : brightness;
    }

    internal double Hue
    {
        get { return hue; }
        set { hue = value > 360d ? 360d : value < 0d ? 0d : value; }
    }

    internal double Saturation
    {
        get { return saturation; }
        set { saturation = value > 1d ? 1d : value < 0d ? 0d : value; }
    }

    internal double Brightness
    {
        get { return brightness; }
        set { brightness = value > 1d ? 1d : value < 0d ? 0d : value; }
    }

    public override int GetHashCode()
    {
        return Hue.GetHashCode() ^ Saturation.GetHashCode() ^ Brightness.GetHashCode();
    }
}
