/// <summary>
/// Shifts a sample's third component by the adjustment value scaled to 255, and leaves the other
/// three components unchanged.
/// </summary>
internal class ColorAdjustFilter : ColorFilterBase2
{
	public override ColorSample Apply(ColorSample A_0)
	{
		// For example, an adjustment of 0.2 adds 51 to the third component.
		return new ColorSample(A_0.GetFirstComponent(), A_0.GetSecondComponent(), A_0.GetThirdComponent() + ColorMath.RoundToInt((double)byte.MaxValue * this.GetAdjustment().GetValue()), A_0.GetFourthComponent());
	}

	protected override ColorFilterBase2 CreateInstance()
	{
		return new ColorAdjustFilter();
	}
}
