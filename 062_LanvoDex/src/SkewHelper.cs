/*
 * Multiplies the value by the tangent of the angle after Units conversion.
 */
using System;

internal class SkewHelper : IBinaryOperation
{
	public double Apply(double value, double angle)
	{
		angle = Units.DegreesFromAngleUnits(angle);
		return value * Math.Tan(angle);
	}
}
