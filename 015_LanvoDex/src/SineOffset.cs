/*
 * Returns amplitude times the sine of the angle after the angle passes through MathUtil2.ygh.
 */
using System;

internal class SineOffset : Projection
{
	public SineOffset()
	{
	}

	public double __n5feceb66ffc86f38d952786c(double amplitude, double angle)
	{
		angle = MathUtil2.ygh(angle);
		return amplitude * Math.Sin(angle);
	}
}
