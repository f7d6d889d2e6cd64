/// <summary>
/// Maps a coordinate by building a point from it, adding ᜂ().ᜀ() to one part, and returning a new
/// coordinate.
/// </summary>
internal class OffsetTransform : CoordinateTransform
{
	public override Coordinate Transform(Coordinate coordinate)
	{
		PointTransform pointTransform = new PointTransform(coordinate);
		pointTransform.ᜀ(pointTransform.ᜃ() + ᜂ().ᜀ());
		return new Coordinate(coordinate.ᜁ(), pointTransform.ᜁ());
	}

	protected override CoordinateTransform Clone()
	{
		return new OffsetTransform();
	}

	public OffsetTransform()
	{
	}
}
