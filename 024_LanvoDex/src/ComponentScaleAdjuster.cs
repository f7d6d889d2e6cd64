/// <summary>
/// Adjusts a color by scaling one of its components by this adjuster's amount.
/// </summary>
internal class ComponentScaleAdjuster : ColorAdjuster
{
	public override ColorValue2 Adjust(ColorValue2 A_0)
	{
		// Only the second component changes, and its scaled value is clamped; the other three pass
		// through as they are.
		return new ColorValue2(A_0.GetComponent1(), MathUtil.Clamp(A_0.GetComponent2() * GetAmount().GetValue()), A_0.GetComponent3(), A_0.GetComponent4());
	}

	protected override ColorAdjuster Create()
	{
		return new ComponentScaleAdjuster();
	}
}
