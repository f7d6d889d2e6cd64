/*
 * Orders boxed floats, treating values closer than 0.0001 as equal.
 */
using System;

internal class FloatComparer2 : System.Collections.IComparer
{
	public int Compare(object x, object y)
	{
		// Both arguments are unboxed as float, so any other type throws InvalidCastException. For
		// example, 1.00005f and 1.0f compare as 0.
		if (Math.Abs((float)x - (float)y) < 0.0001f)
		{
			return 0;
		}
		if ((float)x > (float)y)
		{
			return 1;
		}
		return -1;
	}

	public static FloatComparer2 Default = new FloatComparer2();
}
