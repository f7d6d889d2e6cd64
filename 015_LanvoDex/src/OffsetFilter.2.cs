/// <summary>
/// Adds Parameter.Value to a color's HSL brightness instead of replacing it, then rebuilds RGB
/// keeping the original alpha.
/// </summary>
internal class OffsetFilter : Brush
{
    public OffsetFilter()
    {
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.SetBrightness(hsl.GetBrightness() + Parameter.Value);
        return new ArgbColor(color.GetAlpha(), hsl.ToRgb());
    }

    protected override Brush Clone()
    {
        return new OffsetFilter();
    }
}
