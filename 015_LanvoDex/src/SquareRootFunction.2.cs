/*
 * Takes the square root of the magnitude, so negative input works: -9 gives 3.
 */
using System;

internal class SquareRootFunction : IScaler
{
	public double Evaluate(double value)
	{
		return Math.Sqrt(Math.Abs(value));
	}
}
