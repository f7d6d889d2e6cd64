/*
 * Computes a mod-11 check value for non-blank digit strings and returns null for null or blank
 * data.
 */
using System;

internal class Mod11Checksum : EncodedSegment
{
	private readonly string data;

	public Mod11Checksum(string data)
	{
		this.data = data;
	}

	internal override string GetText()
	{
		if (data != null && data.Trim() != "")
		{
			return ComputeChecksum(data);
		}
		return null;
	}

	private string ComputeChecksum(string text)
	{
		int sum = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			int digit = int.Parse(c.ToString());
			// The digit at index i is weighted i+2, so "12" gives 2+6=8 and returns "8". A
			// remainder of 10 returns the two-character "10".
			sum += digit * (i + 2);
		}
		int remainder = sum % 11;
		return remainder.ToString();
	}
}
