/*
 * Static helpers that convert an angle between degrees and radians, so 180 degrees becomes pi and
 * back.
 */
using System.Diagnostics.CodeAnalysis;

internal struct AngleConverter3
{
	internal static double ToRadians(double A_0)
	{
		return 0.017453292519943295 * A_0;
	}

	internal static double ToDegrees(double A_0)
	{
		return 180.0 * A_0 / 3.141592653589793;
	}
}
