/*
 * Returns run times the tangent of the angle after UnitConverter conversion.
 */
using System;

internal class SlopeCalculator : MathBase
{
	public double Apply(double run, double angle)
	{
		angle = UnitConverter.DegreesFromAngleUnits(angle);
		return run * Math.Tan(angle);
	}
}
