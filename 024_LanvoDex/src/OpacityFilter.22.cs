/// <summary>
/// Color filter that adds a scaled amount to each color's third component and passes the other
/// three through unchanged.
/// </summary>
internal class OpacityFilter : ColorFilter
{
	#region ColorFilter

	public override ColorValue Apply(ColorValue A_0)
	{
		// The amount is multiplied by 255 and rounded before being added to the third component.
		return new ColorValue(A_0.GetFirst(), A_0.GetSecond(), A_0.GetThird() + AngleMath.Round(255.0 * base.GetAmount().GetValue()), A_0.GetFourth());
	}

	#endregion

	#region OpacityFilter

	protected override ColorFilter CreateInstance()
	{
		return new OpacityFilter();
	}

	#endregion
}
