/// <summary>
/// Multiplies each color's HSL saturation by Settings().Amount(), so 0.5 halves it, then converts
/// back keeping the original alpha.
/// </summary>
internal class ScaleSaturationFilter : ColorFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.SetSaturation(hsl.GetSaturation() * Settings().Amount());
        return new ArgbColor(color.Alpha(), hsl.ToColor());
    }

    protected override ColorFilter Clone()
    {
        return new ScaleSaturationFilter();
    }
}
