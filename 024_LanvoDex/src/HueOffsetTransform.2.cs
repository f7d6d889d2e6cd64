/// <summary>
/// Adds the parameter value to the color's hue through ColorBuilder, returning the builder's RGB
/// with the input's alpha unchanged.
/// </summary>
internal class HueOffsetTransform : ColorTransform
{
    public override ColorValue Scale(ColorValue color)
    {
        ColorBuilder builder = new ColorBuilder(color);
        builder.SetHue(builder.GetHue() + GetParameter().GetValue());
        return new ColorValue(color.GetAlpha(), builder.GetRgb());
    }

    protected override ColorTransform Clone()
    {
        return new HueOffsetTransform();
    }
}
