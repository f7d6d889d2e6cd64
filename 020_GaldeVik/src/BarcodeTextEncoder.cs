/*
 * Turns an input string into one pattern string made of a framing pattern, one table pattern per
 * accepted input character, optional check-character patterns, the framing pattern again and a
 * final '1'. Each character is mapped by its position in characterSet to the pattern at the same
 * index in patterns. The static constructor fills both tables once. Theme and CheckDigitCalculator
 * decide whether check characters are added, and any check text produced is also passed to
 * SetCheckText.
 */
using System;

internal class BarcodeTextEncoder : EncoderBase
{
	/// <summary>
	/// Lookup string whose character at index i selects patterns[i]; it is set once in the static
	/// constructor.
	/// </summary>
	private static string characterSet;

	/// <summary>
	/// Holds 48 patterns; indices 43 to 46 serve the four parenthesized check tokens, and index 47
	/// frames both ends of the result.
	/// </summary>
	private static string[] patterns;

	internal BarcodeTextEncoder(BarcodeControl control) : base(control)
	{
	}

	internal override string Decode(string value)
	{
		int stringKey = 3;
		Validate(value);
		string result = "";
		string text = "";
		// The output opens with the last table entry, and the same entry closes it after any check
		// characters.
		result = patterns[47];
		string filtered = EncodingTables.KeepCharsIn(value, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey));
		for (int i = 0; i < filtered.Length; i++)
		{
			char current = filtered[i];
			// Characters above U+007F are dropped entirely, so they reach neither the output nor
			// the text used for the check calculation.
			if (current > '\u007f')
			{
				continue;
			}
			// text collects only the accepted characters, so the check calculation sees exactly
			// what was encoded.
			text += current;
			// Each accepted character must occur in characterSet, because IndexOf returns -1
			// otherwise and indexing patterns with -1 throws IndexOutOfRangeException.
			result += patterns[characterSet.IndexOf(current)];
		}
		// With check digits disabled, a symbology for which CheckDigitCalculator reports a
		// required check digit is rejected rather than encoded without one.
		if (Theme == TokenKind.Disable && CheckDigitCalculator.RequiresCheckDigit(Source.Symbology))
		{
			throw new BarcodeEncodingException(string.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey), Source.Symbology));
		}
		// Only Auto and Enable add check characters; any other Theme value goes straight to the
		// closing pattern.
		if (Theme == TokenKind.Auto || Theme == TokenKind.Enable)
		{
			EncodedSegment checkSegment = new CheckDigitCalculator().Calculate(CodeValue.Code93, text);
			if (checkSegment != null)
			{
				string checkText = checkSegment.GetValue();
				if (checkText != null)
				{
					// The full check text is stored before the loop below consumes it.
					SetCheckText(checkText);
					while (checkText.Length > 0)
					{
						// Check text is consumed from left to right: a '(' starts a
						// three-character token that maps to one of entries 43 to 46, and any
						// other character is looked up in characterSet on its own.
						if (checkText[0] == '(')
						{
							// Substring throws ArgumentOutOfRangeException if fewer than three
							// characters remain from the '(' onward.
							string shift = checkText.Substring(0, 3);
							if (shift == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey))
							{
								result += patterns[patterns.Length - 5];
							}
							else if (shift == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey))
							{
								result += patterns[patterns.Length - 4];
							}
							else if (shift == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey))
							{
								result += patterns[patterns.Length - 3];
							}
							else if (shift == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey))
							{
								result += patterns[patterns.Length - 2];
							}
							else
							{
								// A token that matches none of the four reserved forms stops the
								// encoding.
								throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey));
							}
							checkText = checkText.Remove(0, 3);
						}
						else
						{
							result += patterns[characterSet.IndexOf(checkText[0])];
							checkText = checkText.Remove(0, 1);
						}
					}
				}
			}
		}
		result += patterns[47];
		// A trailing '1' is appended after the closing pattern.
		result = result + '1';
		return result;
	}

	/// <summary>
	/// Runs once before the class is first used; characterSet and the 48 patterns must stay aligned
	/// index for index, with entries 43 to 47 reserved as described above.
	/// </summary>
	static BarcodeTextEncoder()
	{
		int stringKey = 17;
		characterSet = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey);
		patterns = new string[]
		{
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey)
		};
	}
}
