/*
 * Returns the angle of point (x, y) from Math.Atan2, passed through UnitConverter.ToDegrees.
 */
using System;

internal class AngleCalculator : BinaryFunction
{
	public double Evaluate(double x, double y)
	{
		double radians = Math.Atan2(y, x);
		return UnitConverter.ToDegrees(radians);
	}
}
