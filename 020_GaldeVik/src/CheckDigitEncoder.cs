/*
 * Pattern encoder that pads input through StripAndPad with length 9, joins parts by plain
 * concatenation, and computes a mod-10 check digit that it records and appends.
 */
using System.Runtime.CompilerServices;

internal class CheckDigitEncoder : PatternEncoder
{
	internal CheckDigitEncoder(BarcodeControl control) : base(control)
	{
	}

	internal override string Pad(string value)
	{
		return EncodingTables.StripAndPad(value, EncodingTables.StartPattern, 9);
	}

	internal override string Combine(string first, string second)
	{
		return first + second;
	}

	internal string AppendCheckDigit(string value)
	{
		const int zeroDigitKey = 16;
		int sum = 0;
		for (int index = 0; index < value.Length; index++)
		{
			int digit = value[index] - 48;
			// Even indices count double, and a two-digit product is reduced to its digit sum, so
			// "12" gives 2+2=4 and 10-4 yields check digit 6.
			if (index % 2 == 0)
			{
				digit *= 2;
				if (digit >= 10)
				{
					sum++;
					digit %= 10;
				}
			}
			sum += digit;
		}
		sum %= 10;
		sum = 10 - sum;
		if (10 == sum)
		{
			SetCheckDigit(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", zeroDigitKey));
			return value + '0';
		}
		SetCheckDigit(string.Concat(sum));
		return value + sum;
	}
}
