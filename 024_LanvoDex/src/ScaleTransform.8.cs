/// <summary>
/// Keeps a point's X and sets Y to its vector length times Scale.X.
/// </summary>
internal class ScaleTransform : Operation
{
	public override Point2D Transform(Point2D point)
	{
		PointVector vector = new PointVector(point);
		vector.Y = vector.Length * this.Scale.X;
		return new Point2D(point.X, vector.Y);
	}

	protected override Operation Clone()
	{
		return new ScaleTransform();
	}
}
