/*
 * Gives the polar y coordinate: radius times the sine of the converted angle.
 */
using System;

internal class PolarSineFunction : BinaryFunction
{
	public double Evaluate(double radius, double angle)
	{
		angle = UnitConverter.ToRadians(angle);
		return radius * Math.Sin(angle);
	}
}
