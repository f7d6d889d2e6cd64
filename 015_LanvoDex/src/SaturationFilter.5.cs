/// <summary>
/// Multiplies a color's HSL saturation by Parameter.Value and converts back to RGB, carrying the
/// input alpha over unchanged into the result.
/// </summary>
internal class SaturationFilter : Brush
{
    public SaturationFilter()
    {
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.SetSaturation(hsl.GetSaturation() * Parameter.Value);
        return new ArgbColor(color.GetAlpha(), hsl.ToRgb());
    }

    protected override Brush Clone()
    {
        return new SaturationFilter();
    }
}
