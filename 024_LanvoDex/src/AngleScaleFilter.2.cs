/// <summary>
/// Multiplies the transformer's adpu() value by eub().adee() through adps, then returns a point
/// pairing the input's aglc() with adpt(); the parameterless override returns a new instance.
/// </summary>
internal class AngleScaleFilter : ColorEffect
{
	public override Point2D __n4e07408562bedb8b60ce05c1(Point2D point)
	{
		PointTransformer transformer = new PointTransformer(point);
		transformer.adps(transformer.adpu() * eub().adee());
		return new Point2D(point.aglc(), transformer.adpt());
	}

	protected override ColorEffect __n4e07408562bedb8b60ce05c1()
	{
		return new AngleScaleFilter();
	}

	public AngleScaleFilter()
	{
	}
}
