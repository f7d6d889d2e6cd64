/*
 * Integer constants for undefined, none, single and double, and the class cannot be instantiated.
 */
using System;

internal class ChartFlags
{
	public const int Undefined = -1;

	public const int None = 0;

	public const int Single = 1;

	public const int Double = 2;

	private ChartFlags()
	{
	}
}
