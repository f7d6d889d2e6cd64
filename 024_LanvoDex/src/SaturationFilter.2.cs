/// <summary>
/// Multiplies saturation by the parameter value, passes the result through ColorMath.Clamp, and
/// keeps hue, brightness and alpha; Clone returns a new SaturationFilter.
/// </summary>
internal class SaturationFilter : ColorFilter
{
    public override Color Apply(Color color)
    {
        return new Color(color.GetHue(), ColorMath.Clamp(color.GetSaturation() * GetParameter().GetValue()), color.GetBrightness(), color.GetAlpha());
    }

    protected override ColorFilter Clone()
    {
        return new SaturationFilter();
    }

    public SaturationFilter()
    {
    }
}
