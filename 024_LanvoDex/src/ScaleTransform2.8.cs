/*
 * Multiplies a coordinate's value by the owner's scale, normalizes it, and returns a new
 * coordinate.
 */
using System;

internal class ScaleTransform2 : TransformBase
{
	public override Coordinate Transform(Coordinate coordinate)
	{
		// For example, value 3 with owner scale 2 gives Normalize(6).
		return new Coordinate(MathUtil.Normalize(coordinate.GetValue() * GetOwner().GetScale()), coordinate);
	}

	protected override TransformBase CreateInstance()
	{
		return new ScaleTransform2();
	}
}
