/// <summary>
/// Two color filters driven by the parameter's value: the first multiplies the HSL luminance by it
/// and keeps the input alpha, the second adds that value times 255, rounded, to alpha.
/// </summary>
internal class GainFilter : ChartPlaneBase
{
    public override Color Apply(Color color)
    {
        HslColor hsl = new HslColor(color);
        hsl.SetLuminance(hsl.GetLuminance() * GetParameter().GetValue());
        return new Color(color.GetAlpha(), hsl.ToColor());
    }
    protected override ChartPlaneBase CreateInstance()
    {
        return new GainFilter();
    }
}
internal class AlphaOffsetFilter : ChartPlaneBase
{
    public override Color Apply(Color color)
    {
        // For example, a parameter value of 0.2 adds 51 to the alpha; the RGB channels come from
        // the input color.
        return new Color(color.GetAlpha() + MathUtil.RoundToInt(255.0 * GetParameter().GetValue()), color);
    }
    protected override ChartPlaneBase CreateInstance()
    {
        return new AlphaOffsetFilter();
    }
}
