/*
 * Computes a mod-10 check digit: null for null or blank input, otherwise digits weighted 3 and 1
 * alternately from the rightmost, then topped up to a multiple of ten.
 */
using System;

internal class CheckDigitCalculator3 : CheckDigitBase
{
	private readonly string value;

	public CheckDigitCalculator3(string value)
	{
		this.value = value;
	}

	internal override string Compute()
	{
		if (value == null || value.Trim() == "")
		{
			return null;
		}
		return Calculate(value);
	}

	private string Calculate(string digits)
	{
		int unweightedSum = 0;
		int weightedSum = 0;
		char[] reversed = digits.ToCharArray();
		Array.Reverse(reversed);
		digits = new string(reversed);
		int num3;
		for (num3 = 0; num3 < digits.Length; num3++)
		{
			if (num3 % 2 == 0)
			{
				weightedSum += int.Parse(digits[num3].ToString());
				continue;
			}
			unweightedSum += int.Parse(digits[num3].ToString());
		}
		// For "12": reversed "21", 3*2 + 1 = 7, so the digit is 3.
		int remainder = (3 * weightedSum + unweightedSum) % 10;
		num3 = (10 - remainder) % 10;
		return num3.ToString();
	}
}
