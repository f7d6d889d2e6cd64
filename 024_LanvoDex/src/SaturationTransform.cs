/// <summary>
/// Keeps alpha, green and blue and puts the parameter, scaled by 255 and rounded, in the red slot.
/// </summary>
internal class SaturationTransform : ColorTransform
{
    public override ColorValue2 Transform(ColorValue2 color)
    {
        return new ColorValue2(color.GetAlpha(), MathUtil.RoundToInt(255d * GetParameter().GetValue()), color.GetGreen(), color.GetBlue());
    }

    protected override ColorTransform Clone()
    {
        return new SaturationTransform();
    }
}
