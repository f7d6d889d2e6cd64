/// <summary>
/// Sets each color's hue from the Rotation angle as Degrees divided by 360, keeping saturation,
/// lightness and alpha, so 90 degrees gives hue 0.25 whatever the input hue was; Clone copies
/// Rotation into a new instance.
/// </summary>
internal class HueEffect : ImageFilter
{
    private Angle currentAngle;

    public Angle Rotation
    {
        get
        {
            return currentAngle;
        }
        set
        {
            currentAngle = value;
        }
    }

    public override PdfRGBColor Apply(PdfRGBColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.Hue = Rotation.Degrees / 360d;
        return new PdfRGBColor(color.A, hsl.RgbColor);
    }

    public override ChainContext Clone()
    {
        HueEffect effect = new HueEffect();
        effect.Rotation = Rotation;
        return effect;
    }

    public HueEffect()
    {
    }
}
