/// <summary>
/// Holds a color as a hue angle plus saturation and lightness fractions, all zero by default. Clone
/// copies the three components before calling CopyTo, and ToRgb converts by way of Channel.
/// </summary>
internal class HslColor : ColorBase
{
    private Angle hue;

    private Fraction lightness;

    private Fraction saturation;

    public Fraction Saturation
    {
        get { return saturation; }
        set { saturation = value; }
    }

    public Fraction Lightness
    {
        get { return lightness; }
        set { lightness = value; }
    }

    public Angle Hue
    {
        get { return hue; }
        set { hue = value; }
    }

    public override DrawingObject Clone()
    {
        HslColor color = new HslColor();
        color.Saturation = Saturation;
        color.Lightness = Lightness;
        color.Hue = Hue;
        CopyTo(color);
        return color;
    }

    protected override RgbColor ToRgb(ColorSpace colorSpace)
    {
        // Hue is scaled to a fraction of a full turn before conversion, so 180 degrees becomes 0.5
        // and 360 becomes 1.
        Channel channel = new Channel(Hue.Degrees / 360d, Saturation.Value, Lightness.Value);
        return channel.ToRgb();
    }

    public HslColor()
    {
        hue = new Angle();
        lightness = new Fraction(0d);
        saturation = new Fraction(0d);
    }
}
