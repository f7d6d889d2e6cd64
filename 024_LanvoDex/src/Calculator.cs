/*
 * Static double arithmetic helpers that follow IEEE rules, so Divide by zero gives infinity or NaN
 * instead of throwing.
 */
using System;

internal class Calculator
{
	public static double Add(double A_0, double A_1)
	{
		return A_0 + A_1;
	}

	public static double Subtract(double A_0, double A_1)
	{
		return A_0 - A_1;
	}

	public static double Abs(double A_0)
	{
		return Math.Abs(A_0);
	}

	public static double Negate(double A_0)
	{
		return -A_0;
	}

	public static double Divide(double A_0, double A_1)
	{
		return A_0 / A_1;
	}

	public static double Multiply(double A_0, double A_1)
	{
		return A_0 * A_1;
	}

	/// <summary>
	/// A negative input returns NaN.
	/// </summary>
	public static double Sqrt(double A_0)
	{
		return Math.Sqrt(A_0);
	}
}
