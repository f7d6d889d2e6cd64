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
		// Null, empty or whitespace-only input gives null instead of a digit.
		if (value == null || value.Trim() == "")
		{
			return null;
		}
		return Calculate(value);
	}

	private string Calculate(string digits)
	{
		int num = 0;
		int num2 = 0;
		char[] array = digits.ToCharArray();
		// Reversing makes index 0 the rightmost digit, so weighting works for any length.
		Array.Reverse(array);
		digits = new string(array);
		int num3;
		for (num3 = 0; num3 < digits.Length; num3++)
		{
			// Even positions from the right are weighted by three.
			if (num3 % 2 == 0)
			{
				num2 += int.Parse(digits[num3].ToString());
				continue;
			}
			num += int.Parse(digits[num3].ToString());
		}
		int num4 = (3 * num2 + num) % 10;
		// The outer % 10 turns a sum that is already a multiple of ten into 0, not 10. For "12",
		// 3*2+1 = 7, so the check digit is 3.
		num3 = (10 - num4) % 10;
		return num3.ToString();
	}
}
