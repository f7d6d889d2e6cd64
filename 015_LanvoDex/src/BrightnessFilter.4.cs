/// <summary>
/// Replaces a color's HSL brightness with Parameter.Value outright, ignoring the input brightness,
/// then rebuilds RGB with the original alpha.
/// </summary>
internal class BrightnessFilter : Brush
{
    public BrightnessFilter()
    {
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.SetBrightness(Parameter.Value);
        return new ArgbColor(color.GetAlpha(), hsl.ToRgb());
    }

    protected override Brush Clone()
    {
        return new BrightnessFilter();
    }
}
