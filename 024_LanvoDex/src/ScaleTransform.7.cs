/// <summary>
/// Multiplies the color's saturation by the parameter value via ColorBuilder, so 0.5 halves it, and
/// keeps the input's alpha.
/// </summary>
internal class ScaleTransform : ColorTransform
{
    public override ColorValue Scale(ColorValue color)
    {
        ColorBuilder builder = new ColorBuilder(color);
        builder.SetSaturation(builder.GetSaturation() * GetParameter().GetValue());
        return new ColorValue(color.GetAlpha(), builder.GetRgb());
    }

    protected override ColorTransform Clone()
    {
        return new ScaleTransform();
    }
}
