/*
 * Wraps Math.Truncate, dropping fractions toward zero: -2.7 gives -2.
 */
using System;
using System.Runtime.CompilerServices;

internal class MathHelpers 
{
	public static double TruncateValue(double Number)
	{
		return Math.Truncate(Number);
	}
} 
