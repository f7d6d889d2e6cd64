/*
 * Scales radius by the sine of the angle of the point (x, y).
 */
using System;

internal class SineProjection : IPolarProjection
{
	public double Project(double radius, double x, double y)
	{
		return radius * Math.Sin(Math.Atan2(y, x));
	}
}
