/// <summary>
/// Scales a Measurement by multiplying only its second component by the factor and rounding the
/// product.
/// </summary>
internal class UniformScaler : ScalerBase 
{
	public override Measurement Scale(Measurement A_0)
	{
		// The other three components pass through unchanged; for example, second 4 with factor 2.5
		// gives Round(10).
		return new Measurement(A_0.GetFirst(), NumberUtil.Round(A_0.GetSecond() * GetFactor().GetValue()), A_0.GetThird(), A_0.GetFourth());
	}
	protected override ScalerBase Create()
	{
		return new UniformScaler();
	}
	public UniformScaler()
	{
	}
}
