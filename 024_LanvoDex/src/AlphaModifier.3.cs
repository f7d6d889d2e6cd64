/// <summary>
/// Multiplies a color's alpha by the modifier amount and passes it through ColorMath.ClampToByte,
/// leaving red, green and blue as they were.
/// </summary>
internal class AlphaModifier : ColorModifier
{
    public override ColorValue ApplyAlpha(ColorValue color)
    {
        return new ColorValue(color.GetRed(), color.GetGreen(), color.GetBlue(), ColorMath.ClampToByte((color.GetAlpha() * GetAmount().GetValue())));
    }

    protected override ColorModifier CreateInstance()
    {
        return new AlphaModifier();
    }
}
