/// <summary>
/// Multiplies only the third color component by the scale value and clamps the product, leaving the
/// other three components unchanged.
/// </summary>
internal class ScaleTransform : ColorTransform
{
	public override ColorValue Transform(ColorValue A_0)
	{
		return new ColorValue(A_0.GetFirst(), A_0.GetSecond(), MathUtil.Clamp(A_0.GetThird() * GetScale().GetValue()), A_0.GetFourth());
	}

	protected override ColorTransform Clone()
	{
		return new ScaleTransform();
	}
}
