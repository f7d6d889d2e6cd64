/// <summary>
/// Rebuilds each coordinate with X, Y and Z unchanged and a fourth value of the current state's
/// opacity scaled by 255.
/// </summary>
internal class OpacityTransform : CoordinateTransform
{
	public override Coordinate ApplyOpacity(Coordinate coordinate)
	{
		// An opacity of 0.5 gives NumberHelper.Round(127.5).
		return new Coordinate(coordinate.GetX(), coordinate.GetY(), coordinate.GetZ(), NumberHelper.Round(255.0 * GetState().GetOpacity()));
	}

	protected override CoordinateTransform CreateCopy()
	{
		// The copy holds no fields of its own.
		return new OpacityTransform();
	}

	public OpacityTransform()
	{
	}
}
