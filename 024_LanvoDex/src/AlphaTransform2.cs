/// <summary>
/// Keeps the color's alpha, red and green and sets the last component to the parameter scaled by
/// 255 and rounded.
/// </summary>
internal class AlphaTransform2 : ColorTransform
{
    public override ColorValue2 Transform(ColorValue2 color)
    {
        return new ColorValue2(color.GetAlpha(), color.GetRed(), color.GetGreen(), MathUtil.RoundToInt(255d * GetParameter().GetValue()));
    }

    protected override ColorTransform Clone()
    {
        return new AlphaTransform2();
    }
}
