/*
 * Static text and PDF-object helpers: path checks, casts of PdfObject values that may be
 * references, '#' hex escape decoding, and reordering of reversed text. DecodeUnicodeEscapes
 * parses 4-digit hex groups into characters and hands the result to NormalizePunctuation, which
 * uses ReverseString and ReplaceAt to flip the string and mirror paired brackets.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex;
using LanvoDex.Actions;

internal class TextUtilities
{
	private const int HexDigitCount = 4;

	private TextUtilities()
	{
	}

	/// <summary>
	/// Returns the absolute form of path; null throws ArgumentNullException and a missing file
	/// throws FileNotFoundException.
	/// </summary>
	public static string GetExistingFullPath(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("䘀䈂䰄䴆䄈佊䔌䴎䴐䘒使䨔人䴎䨀䌂䬄䠆", 16));
		}
		string fullPath = Path.GetFullPath(path);
		if (!File.Exists(fullPath))
		{
			throw new FileNotFoundException(PdfNamedAction.b("䘀䈂䰄䴆䄈佊䔌䴎䴐䘒使䨔人䴎䨀䌂䬄䠆", 16));
		}
		return fullPath;
	}

	/// <summary>
	/// A reference yields aivy()'s result as PdfNumber, which is null if that result is another
	/// type; any other input, including null, gives a new zero number.
	/// </summary>
	public static PdfNumber AsPdfNumber(PdfObject obj)
	{
		PdfNumber result = new PdfNumber(0);
		if (obj is PdfNumber)
		{
			return (PdfNumber)obj;
		}
		if (obj is PdfReference)
		{
			return ((PdfReference)obj).aivy() as PdfNumber;
		}
		return result;
	}

	public static string DecodeHexEscapes(string value)
	{
		if (value == null)
		{
			return value;
		}
		if (!value.Contains(PdfNamedAction.b("ど䐠栢械", 0)))
		{
			return value;
		}
		string text = "";
		int i = 0;
		while (i < value.Length)
		{
			if (value[i] != '#')
			{
				text += value[i];
				i++;
				continue;
			}
			// Reads the two characters after '#' as hex: "A#20B" becomes "A B", while bytes above
			// 127 such as "#C3" are kept as the three-character escape.
			byte b = Convert.ToByte(value.Substring(i + 1, 2), 16);
			if (b <= 127)
			{
				text += (char)b;
			}
			else
			{
				text += value.Substring(i, 3);
			}
			i += 3;
		}
		return text;
	}

	/// <summary>
	/// Same resolution as AsPdfNumber, with an empty name as the fallback.
	/// </summary>
	public static PdfName AsPdfName(PdfObject obj)
	{
		PdfName result = new PdfName(string.Empty);
		if (obj is PdfName)
		{
			return (PdfName)obj;
		}
		if (obj is PdfReference)
		{
			return ((PdfReference)obj).aivy() as PdfName;
		}
		return result;
	}

	public static string ReverseString(string value)
	{
		if (value == null)
		{
			return null;
		}
		string text = "";
		for (int i = value.Length - 1; i >= 0; i--)
		{
			text += value[i];
		}
		return text;
	}

	public static bool MatchesPattern(string value)
	{
		if (value == null)
		{
			return false;
		}
		string text = PdfNamedAction.b("怀䨊樌導椐砒礔簖琘縚ㄜ㠞だ将䄨䠪䴬栮細猲怴Ⰰ", 12);
		if (Regex.IsMatch(value, text))
		{
			return true;
		}
		return false;
	}

	public static string ConvertHebrewText(string value)
	{
		StringBuilder sb = new StringBuilder();
		string text = value;
		// Each character is mapped separately through HebrewConvert.Instance; a null value throws
		// when Length is read.
		for (int i = 0; i < text.Length; i++)
		{
			char input = text[i];
			sb.Append(HebrewConvert.Instance.Convert(input));
		}
		return sb.ToString();
	}

	public static string NormalizePunctuation(string value)
	{
		if (value == null)
		{
			return null;
		}
		string pattern = PdfNamedAction.b("怀䨊㜌導椐砒礔簖縘猚果唜尞䀠夢䤤䀦验展用佪琬", 9);
		if (!Regex.IsMatch(value, pattern))
		{
			return value;
		}
		string text = "";
		// After the whole string is reversed, matches of the next two patterns are reversed back;
		// string.Replace changes every occurrence of the matched text.
		text = ReverseString(value);
		string pattern2 = PdfNamedAction.b("怀䨊樌導椐砒礔簖琘不突椀嘂射夆稈算娌堎尐堒琔渖ㄘ稚稜ㄞ崠嘢㤤ㄦ堨䀪䈬圮䤰", 9);
		MatchCollection matchCollection = Regex.Matches(text, pattern2);
		if (matchCollection != null && matchCollection.Count > 0)
		{
			foreach (Match item in matchCollection)
			{
				string value1 = item.Value;
				string value2 = ReverseString(value1);
				text = text.Replace(value1, value2);
			}
		}
		pattern2 = PdfNamedAction.b("怀䨊樌導椐砒礔簖琘不突椀嘂射夆稈算娌堎尐堒琔ㄖ娘圚䐜堞㠠嬢帤䜦洨䜪夬献Ș", 9);
		MatchCollection matchCollection2 = Regex.Matches(text, pattern2);
		if (matchCollection2 != null && matchCollection2.Count > 0)
		{
			foreach (Match item2 in matchCollection2)
			{
				string value3 = item2.Value;
				string value4 = ReverseString(value3);
				text = text.Replace(value3, value4);
			}
		}
		// Reversal flips paired characters, so each is mirrored: "[ab" reverses to "ba[" and
		// becomes "ba]".
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '“')
			{
				text = ReplaceAt(text, i, '”');
			}
			else if (c == '”')
			{
				text = ReplaceAt(text, i, '“');
			}
			else if (c == '[')
			{
				text = ReplaceAt(text, i, ']');
			}
			else if (c == ']')
			{
				text = ReplaceAt(text, i, '[');
			}
			else if (c == '{')
			{
				text = ReplaceAt(text, i, '}');
			}
			else if (c == '}')
			{
				text = ReplaceAt(text, i, '{');
			}
			else if (c == '<')
			{
				text = ReplaceAt(text, i, '>');
			}
			else if (c == '>')
			{
				text = ReplaceAt(text, i, '<');
			}
		}
		return text;
	}

	private static string ReplaceAt(string text, int index, char value)
	{
		return text.Substring(0, index) + value + text.Substring(index + 1);
	}

	public static string DecodeUnicodeEscapes(string value)
	{
		string text = "";
		// Up to four characters are read as a single hex code, e.g. "05D0" gives U+05D0, and skip
		// NormalizePunctuation.
		if (value.Length <= 4)
		{
			return ((char)long.Parse(value, global::System.Globalization.NumberStyles.HexNumber)).ToString();
		}
		string input = value;
		input = input.Replace(PdfNamedAction.b("怀䨊樌導椐砒礔簖琘砚ң鬤榦", 0), "");
		string text2 = "";
		// Characters past the last full group of four are ignored.
		int num = input.Length / 4;
		int num2 = 0;
		while (num2 < num)
		{
			char c = (char)long.Parse(input.Substring(0, 4), global::System.Globalization.NumberStyles.HexNumber);
			input = input.Substring(4);
			text2 += c;
			num2++;
		}
		text = NormalizePunctuation(text2);
		return text;
	}
}
