/// <summary>
/// Multiplies a color's alpha by the transform's amount and clamps the product, leaving red, green
/// and blue unchanged.
/// </summary>
class AlphaScaleTransform : ColorTransformBase
{
    public override RgbaColor Apply(RgbaColor A_0)
    {
        return new RgbaColor(A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue(), ColorMath2.Clamp(A_0.GetAlpha() * this.GetAmount().GetValue()));
    }
    protected override ColorTransformBase Clone()
    {
        return new AlphaScaleTransform();
    }
}
