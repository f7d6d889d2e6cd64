/*
 * Takes Math.Atan2(y, x) in radians and returns it through AngleConversion.ᜂ.
 */
using System;

internal class Atan2Operation : BinaryMathOperation
{
	public double Evaluate(double x, double y)
	{
		double num = Math.Atan2(y, x);
		return AngleConversion.ᜂ(num);
	}
}
