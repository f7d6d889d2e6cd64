/// <summary>
/// Sets brightness to 255 times the parameter value, passed through ColorMath.Clamp (0.5 gives
/// 127.5 before clamping), and keeps hue, saturation and alpha; Clone returns a new
/// BrightnessFilter.
/// </summary>
internal class BrightnessFilter : ColorFilter
{
    public override Color Apply(Color color)
    {
        return new Color(color.GetHue(), color.GetSaturation(), ColorMath.Clamp(255d * GetParameter().GetValue()), color.GetAlpha());
    }

    protected override ColorFilter Clone()
    {
        return new BrightnessFilter();
    }

    public BrightnessFilter()
    {
    }
}
