/// <summary>
/// Scales a color's HSL luminance by Parameter.Value, then converts back to RGB while carrying the
/// original alpha over unchanged.
/// </summary>
internal class AlphaFilter : Brush
{
    public AlphaFilter()
    {
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.SetLuminance(hsl.GetLuminance() * Parameter.Value);
        return new ArgbColor(color.GetAlpha(), hsl.ToRgb());
    }

    protected override Brush Clone()
    {
        return new AlphaFilter();
    }
}
