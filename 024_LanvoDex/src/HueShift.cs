/// <summary>
/// Shifts a color's hue by the parameter value through HslToRgbConverter and keeps the input's
/// alpha; Create returns a new HueShift.
/// </summary>
internal class HueShift : ColorTransform
{
    public override ColorValue Transform(ColorValue color)
    {
        HslToRgbConverter converter = new HslToRgbConverter(color);
        converter.SetHue(converter.GetHue() + GetParameter().GetValue());

        return new ColorValue(color.GetAlpha(), converter.ToColor());
    }

    protected override ColorTransform Create()
    {
        return new HueShift();
    }
}
