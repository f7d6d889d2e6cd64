/// <summary>
/// Returns a point built from ColorHelper.adpn of point.aglc() times eub().adee() together with the
/// input point; the parameterless override returns a new instance.
/// </summary>
internal class ScaleFilter : ColorEffect
{
	public override Point2D __n4e07408562bedb8b60ce05c1(Point2D point)
	{
		return new Point2D(ColorHelper.adpn(point.aglc() * eub().adee()), point);
	}

	protected override ColorEffect __n4e07408562bedb8b60ce05c1()
	{
		return new ScaleFilter();
	}

	public ScaleFilter()
	{
	}
}
