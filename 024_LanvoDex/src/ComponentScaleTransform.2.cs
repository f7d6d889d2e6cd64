/// <summary>
/// Multiplies only the third component of a Point2D by the factor's value and clamps it, copying
/// the other three unchanged.
/// </summary>
internal class ComponentScaleTransform : ScalableTransform
{
	public override Point2D Apply(Point2D value)
	{
		return new Point2D(value.GetFirst(), value.GetSecond(), NumberHelper.Clamp(value.GetThird() * this.GetFactor().GetValue()), value.GetFourth());
	}

	protected override ScalableTransform CreateInstance()
	{
		return new ComponentScaleTransform();
	}
}
