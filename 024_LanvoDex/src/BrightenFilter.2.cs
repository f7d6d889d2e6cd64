/// <summary>
/// Brightens a colour by adding 255 times the filter's strength, rounded, to its lightness while
/// keeping hue, saturation and alpha.
/// </summary>
internal class BrightenFilter : ColorFilter
{
    public override HslColor Apply(HslColor A_0)
    {
        // For example, a strength of 0.2 adds about 51 to the lightness.
        return new HslColor(A_0.GetHue(), A_0.GetSaturation(), A_0.GetLightness() + (ColorMath2.Round((double)255 * this.GetStrength().GetValue())), A_0.GetAlpha());
    }

    protected override ColorFilter CreateInstance()
    {
        return new BrightenFilter();
    }
}
