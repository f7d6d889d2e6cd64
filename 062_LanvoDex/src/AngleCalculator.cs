/*
 * Computes the angle of point (x, y) with Math.Atan2, which takes y first, then converts it
 * through Units.AngleUnitsFromDegrees.
 */
using System;

internal class AngleCalculator : IBinaryOperation
{
	public double Apply(double x, double y)
	{
		double num = Math.Atan2(y, x);
		return Units.AngleUnitsFromDegrees(num);
	}
}
