/// <summary>
/// Sets each color's third component to the parameter value times 255, passed through
/// ColorMath.ClampToByte, and leaves the other three components unchanged.
/// </summary>
internal class ComponentLevelFilter : ImageFilter
{
	public override Color Apply(Color A_0)
	{
		return new Color(A_0.GetFirstComponent(), A_0.GetSecondComponent(), ColorMath.ClampToByte(255.0 * this.GetParameter().GetValue()), A_0.GetFourthComponent());
	}

	protected override ImageFilter Duplicate()
	{
		return new ComponentLevelFilter();
	}
}
