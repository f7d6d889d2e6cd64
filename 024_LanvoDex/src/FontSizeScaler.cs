/// <summary>
/// Multiplies only the green channel by the scale value, rounded through MathUtil; alpha, red and
/// blue pass through unchanged.
/// </summary>
internal class FontSizeScaler : ColorTransform 
{
    public override ColorValue2 Transform(ColorValue2 A_1)
    {
        return new ColorValue2(A_1.GetAlpha(), A_1.GetRed(), MathUtil.Round(A_1.GetGreen() * GetScale().GetValue()), A_1.GetBlue());
    }

    protected override ColorTransform Clone()
    {
        return new FontSizeScaler();
    }
}
