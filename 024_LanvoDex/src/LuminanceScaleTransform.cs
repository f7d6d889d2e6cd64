/// <summary>
/// Multiplies the color's luminance by the parameter value through ColorBuilder, so a value of 2
/// doubles it; the result keeps the input's alpha.
/// </summary>
internal class LuminanceScaleTransform : ColorTransform
{
    public override ColorValue Scale(ColorValue color)
    {
        ColorBuilder builder = new ColorBuilder(color);
        builder.SetLuminance(builder.GetLuminance() * GetParameter().GetValue());
        return new ColorValue(color.GetAlpha(), builder.GetRgb());
    }

    protected override ColorTransform Clone()
    {
        return new LuminanceScaleTransform();
    }
}
