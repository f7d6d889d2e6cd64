/*
 * Computes a check digit for a digit string using alternating weights 4 and 9 modulo 10. Null or
 * blank input gives null.
 */
using System;
using GaldeVik;

internal class CheckDigitCalculator2 : CheckDigitBase
{
	private readonly string data;

	public CheckDigitCalculator2(string data)
	{
		this.data = data;
	}

	internal override string Compute()
	{
		if (data == null || data.Trim() == "")
		{
			return null;
		}
		return Calculate(data);
	}

	/// <summary>
	/// For example, "12" gives 1*4+2*9 = 22, remainder 2, so "8". A non-digit character makes
	/// int.Parse throw.
	/// </summary>
	private string Calculate(string value)
	{
		int[] weights = new int[value.Length];
		for (int i = 0; i < weights.Length; i++)
		{
			weights[i] = (i % 2 != 0) ? 9 : 4;
		}
		int sum = 0;
		for (int i = 0; i < value.Length; i++)
		{
			sum += int.Parse(value[i].ToString()) * weights[i];
		}
		int remainder = sum % 10;
		if (remainder == 0)
		{
			return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14);
		}
		return (10 - remainder).ToString();
	}
}
