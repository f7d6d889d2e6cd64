/*
 * Scales a value by the cosine of an angle, after passing the angle through UnitConverter.
 */
using System;

internal class CosineProjector : IScalarFunction
{
	public double CosineProject(double value, double angle)
	{
		angle = UnitConverter.ᜃ(angle);
		return value * Math.Cos(angle);
	}
}
