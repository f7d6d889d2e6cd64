/// <summary>
/// Transform builds a matrix from the point, adds ᜂ().ᜀ() to its ᜃ() value, and returns point.ᜁ()
/// paired with matrix.ᜁ().
/// </summary>
internal class TransformFilter : TransformBase
{
	public override Point2D Transform(Point2D point)
	{
		TransformMatrix matrix = new TransformMatrix(point);
		matrix.ᜀ(matrix.ᜃ() + ᜂ().ᜀ());
		Point2D result = new Point2D(point.ᜁ(), matrix.ᜁ());
		return result;
	}

	protected override TransformBase CreateNew()
	{
		return new TransformFilter();
	}
}
