/*
 * Encodes digits in pairs: after Transform, an odd count is ensured, an optional check digit is
 * appended and FormatCode sets the caption. Each pair becomes one pattern built by interleaving
 * two digitPatterns entries, and the whole result is wrapped between two marker strings.
 */
using System;
using System.Text;

using System.Runtime.CompilerServices;

internal class DigitPairEncoder : EncoderBase
{
	private const string StartCode = "1010";

	private const string StopCode = "201";

	private static string[] digitPatterns;

	internal DigitPairEncoder(BarcodeControl control) : base(control)
	{
	}

	internal override string Decode(string value)
	{
		const int markerKey = 0;
		string digits = Transform(value);
		// Appending '0' to an even count lets one check digit restore an even count for the pair
		// loop: 10 digits become 11, then 12.
		if (digits.Length % 2 == 0)
		{
			digits = string.Concat(digits, '0');
		}
		// The check digit is added only for these two Theme values, and only when the calculator
		// returns a segment with non-null text.
		if (Theme == TokenKind.Enabled || Theme == TokenKind.Required)
		{
			EncodedSegment segment = new CheckDigitCalculator().Calculate(Source.Symbology, digits);
			if (segment != null)
			{
				string checkDigit = segment.GetText();
				if (checkDigit != null)
				{
					SetCheckDigit(checkDigit);
					digits += checkDigit;
				}
			}
		}
		SetCaption(FormatCode(digits));
		string result = "";
		int index = 0;
		while (index < digits.Length)
		{
			// Two characters form one number: '4' and '7' give 10*4+7=47.
			result += EncodingTables.EncodePattern(InterleavePair(10 * (digits[index] - 48) + digits[index + 1] - 48));
			index += 2;
		}
		result = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", markerKey) + result;
		result += GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", markerKey);
		return result;
	}

	protected internal virtual string FormatCode(string value)
	{
		// Only 12-character values are grouped: "123456789012" becomes "12.345 678.901 2"; values
		// of any other length pass through unchanged.
		if (12 == value.Length)
		{
			StringBuilder stringBuilder = new StringBuilder(value.Length + 4);
			stringBuilder.Append(value.Substring(0, 2));
			stringBuilder.Append('.');
			stringBuilder.Append(value.Substring(2, 3));
			stringBuilder.Append(' ');
			stringBuilder.Append(value.Substring(5, 3));
			stringBuilder.Append('.');
			stringBuilder.Append(value.Substring(8, 3));
			stringBuilder.Append(' ');
			stringBuilder.Append(value[11]);
			return stringBuilder.ToString();
		}
		return value;
	}

	private string InterleavePair(int pair)
	{
		string text = "";
		// Pair 47 alternates the characters of digitPatterns[4] and digitPatterns[7]: first[0],
		// second[0], first[1] and so on; second must be at least as long as first.
		String first = digitPatterns[pair / 10];
		String second = digitPatterns[pair % 10];
		for (int i = 0; i < first.Length; i++)
		{
			text = string.Concat(text, first[i], second[i]);
		}
		return text;
	}

	internal virtual string Transform(string value)
	{
		return EncodingTables.StripAndPad(value, EncodingTables.StartPattern, 11);
	}

	static DigitPairEncoder()
	{
		const int patternKey = 14;
		digitPatterns = new string[]
		{
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", patternKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", patternKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", patternKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", patternKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", patternKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", patternKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", patternKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", patternKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", patternKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", patternKey)
		};
	}
}
