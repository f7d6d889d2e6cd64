/// <summary>
/// Shifts each color's third component by the parameter times 255, rounded, keeping the other three
/// components.
/// </summary>
internal class OpacityFilter : ColorFilter
{
	public override ColorValue Transform(ColorValue A_0)
	{
		return new ColorValue(A_0.GetFirst(), A_0.GetSecond(), A_0.GetThird() + MathUtil.Round(255.0 * GetParameter().GetValue()), A_0.GetFourth());
	}

	protected override ColorFilter CreateFilter()
	{
		return new OpacityFilter();
	}
}
