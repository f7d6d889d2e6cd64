/// <summary>
/// Builds a measurer from the point, adds ial().afbt() to its aful() value, and returns yct()
/// paired with the measurer's afuk().
/// </summary>
internal class OffsetTransform : TransformBase
{
	public override CoordinatePoint __n4e07408562bedb8b60ce05c1(CoordinatePoint point)
	{
		PathMeasurer measurer = new PathMeasurer(point);
		measurer.afuj(measurer.aful() + ial().afbt());
		return new CoordinatePoint(point.yct(), measurer.afuk());
	}

	protected override TransformBase __n4e07408562bedb8b60ce05c1()
	{
		return new OffsetTransform();
	}
}
