/*
 * Turns Codabar input into a string of concatenated bar patterns. Decode filters the data and
 * passes it to ᜇ, then wraps it in start and stop characters. It looks up one pattern per
 * character through GetCharIndex, which indexes a static table of twenty patterns.
 */
using System.Text;
using GaldeVik.WebUI;

internal class CodabarEncoder : EncoderBase
{
	private static string[] patterns;

	internal CodabarEncoder(BarcodeControl control)
		: base(control)
	{
	}

	/// <summary>
	/// Accepts only digits and the six symbols - $ : . / +, so the letters A to D fail. An empty
	/// string passes.
	/// </summary>
	internal bool IsValid(string data)
	{
		foreach (char ch in data)
		{
			if (char.IsDigit(ch))
			{
				continue;
			}
			if (ch == '-' || ch == '$' || ch == ':' || ch == '.' || ch == '/' || ch == '+')
			{
				continue;
			}
			return false;
		}
		return true;
	}

	internal override string Decode(string data)
	{
		data = EncodingTables.KeepCharsIn(data, BarCodeHtmlHelper.DecodeString("", 14));
		ᜇ(data);
		// The start and stop characters also go through GetCharIndex, so any value other than
		// uppercase A to D makes it throw.
		data = string.Concat(StartCharacter, data, StopCharacter);
		StringBuilder stringBuilder = new StringBuilder();
		foreach (char ch in data)
		{
			stringBuilder.Append(patterns[GetCharIndex(ch)]);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Maps a character to its slot in patterns: digits to 0–9, symbols to 10–15 and uppercase A to
	/// D to 16–19.
	/// </summary>
	private int GetCharIndex(char ch)
	{
		int index = -1;
		if (char.IsDigit(ch))
		{
			// Subtracting 48, the code of '0', gives the digit value, so '7' (55) maps to 7.
			index = (short)ch - 48;
		}
		else if (char.IsLetter(ch))
		{
			switch (ch)
			{
			case 'A':
				index = 16;
				break;
			case 'B':
				index = 17;
				break;
			case 'C':
				index = 18;
				break;
			case 'D':
				index = 19;
				break;
			}
		}
		else
		{
			switch (ch)
			{
			case '$':
				index = 11;
				break;
			case '+':
				index = 15;
				break;
			case '-':
				index = 10;
				break;
			case '.':
				index = 14;
				break;
			case '/':
				index = 13;
				break;
			case ':':
				index = 12;
				break;
			}
		}
		// Lowercase letters and any unmapped character leave index at -1 and end up here.
		if (index == -1)
		{
			throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 9));
		}
		return index;
	}

	/// <summary>
	/// Fills one pattern for each of the twenty indices that GetCharIndex can return.
	/// </summary>
	static CodabarEncoder()
	{
		patterns = new string[20]
		{
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4),
			BarCodeHtmlHelper.DecodeString("", 4)
		};
	}
}
