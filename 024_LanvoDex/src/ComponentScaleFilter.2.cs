/// <summary>
/// Multiplies each color's second component by the parameter value and passes the product through
/// ColorMath.ClampToByte, leaving the first, third and fourth components unchanged.
/// </summary>
internal class ComponentScaleFilter : ImageFilter
{
	public override Color Apply(Color A_0)
	{
		return new Color(A_0.GetFirstComponent(), ColorMath.ClampToByte(A_0.GetSecondComponent() * this.GetParameter().GetValue()), A_0.GetThirdComponent(), A_0.GetFourthComponent());
	}

	protected override ImageFilter Duplicate()
	{
		return new ComponentScaleFilter();
	}
}
