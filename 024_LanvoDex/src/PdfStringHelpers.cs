/// <summary>
/// Static helpers that check a file path, unwrap indirect references to numbers or names, decode
/// #xx escapes in names and hex-encoded strings, and reverse text. DecodeHexUnicodeString passes
/// its result to NormalizeBracketsAndQuotes, which uses ReverseString. All regex patterns and
/// exception messages come from PdfNamedAction.b.
/// </summary>
internal class PdfStringHelpers
{
	private const int HexDigitsPerChar = 4;
	private const int DefaultCopyBufferSize = 81920;

	private PdfStringHelpers()
	{
	}

	public static string GetExistingFullPath(string path)
	{
		if (path == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		string fullPath = System.IO.Path.GetFullPath(path);
		if (!System.IO.File.Exists(fullPath))
		{
			throw new System.IO.FileNotFoundException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		return fullPath;
	}

	public static PdfNumber ConvertToPdfObject(PdfObject obj)
	{
		// Any other object type gives a zero number. An indirect reference whose target is not a
		// PdfNumber gives null, because the cast uses `as`.
		PdfNumber result = new PdfNumber(0);
		if (obj is PdfNumber)
		{
			result = obj as PdfNumber;
		}
		else if (obj is IndirectReference)
		{
			result = (obj as IndirectReference).GetInnerObject() as PdfNumber;
		}
		return result;
	}

	public static string UnescapeHexNames(string name)
	{
		if (name == null)
		{
			return name;
		}
		if (!name.Contains(LanvoDex.Actions.PdfNamedAction.b("", 18)))
		{
			return name;
		}
		string result = "";
		int index = 0;
		while (index < name.Length)
		{
			if (name[index] != '#')
			{
				result = string.Concat(result, name[index]);
				index++;
				continue;
			}
			// The two characters after '#' are read as a hex byte, so "A#20B" becomes "A B". A
			// byte above 127, such as #E9, is kept as its three-character escape.
			byte code = System.Convert.ToByte(name.Substring(index + 1, 2), 16);
			if (code <= 127)
			{
				result = string.Concat(result, (char)code);
			}
			else
			{
				result += name.Substring(index, 3);
			}
			index += 3;
		}
		return result;
	}

	public static PdfName ConvertToPdfName(PdfObject obj)
	{
		// Any other object type gives an empty name. An indirect reference to a non-name gives
		// null.
		PdfName result = new PdfName(string.Empty);
		if (obj is PdfName)
		{
			result = obj as PdfName;
		}
		else if (obj is IndirectReference)
		{
			result = (obj as IndirectReference).GetInnerObject() as PdfName;
		}
		return result;
	}

	public static string ReverseString(string text)
	{
		if (text == null)
		{
			return null;
		}
		string result = "";
		// Appends characters from the last one back to the first, so an empty string returns an
		// empty string.
		for (int i = text.Length - 1; i >= 0; i--)
		{
			result = string.Concat(result, text[i]);
		}
		return result;
	}

	public static bool IsMatchingPattern(string text)
	{
		if (text == null)
		{
			return false;
		}
		string pattern = LanvoDex.Actions.PdfNamedAction.b("", 19);
		return System.Text.RegularExpressions.Regex.IsMatch(text, pattern);
	}

	public static string ConvertHebrewText(string text)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		foreach (char c in text)
		{
			stringBuilder.Append(LanvoDex.HebrewConvert.Instance.Convert(c));
		}
		return stringBuilder.ToString();
	}

	public static string NormalizeBracketsAndQuotes(string text)
	{
		if (text == null)
		{
			return null;
		}
		string pattern = LanvoDex.Actions.PdfNamedAction.b("", 9);
		// Text that does not match the pattern is returned unchanged.
		if (!System.Text.RegularExpressions.Regex.IsMatch(text, pattern))
		{
			return text;
		}
		// The whole text is reversed. Then every match of the pattern in the reversed text is
		// reversed back, so those runs keep their original order. This pass runs twice, with
		// patterns from the same source.
		string reversed = ReverseString(text);
		string firstPattern = LanvoDex.Actions.PdfNamedAction.b("", 9);
		System.Text.RegularExpressions.MatchCollection firstMatches = System.Text.RegularExpressions.Regex.Matches(reversed, firstPattern);
		if (firstMatches != null && firstMatches.Count > 0)
		{
			foreach (System.Text.RegularExpressions.Match match in firstMatches)
			{
				string value = match.Value;
				string restored = ReverseString(value);
				reversed = reversed.Replace(value, restored);
			}
		}
		string secondPattern = LanvoDex.Actions.PdfNamedAction.b("", 9);
		System.Text.RegularExpressions.MatchCollection secondMatches = System.Text.RegularExpressions.Regex.Matches(reversed, secondPattern);
		if (secondMatches != null && secondMatches.Count > 0)
		{
			foreach (System.Text.RegularExpressions.Match match in secondMatches)
			{
				string value = match.Value;
				string restored = ReverseString(value);
				reversed = reversed.Replace(value, restored);
			}
		}
		// After reversal, paired brackets and curly quotes point the wrong way, so each one is
		// swapped with its partner. Round parentheses are not in this table.
		char[] chars = reversed.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			switch (chars[i])
			{
			case '“':
				chars[i] = '”';
				break;
			case '”':
				chars[i] = '“';
				break;
			case '[':
				chars[i] = ']';
				break;
			case ']':
				chars[i] = '[';
				break;
			case '{':
				chars[i] = '}';
				break;
			case '}':
				chars[i] = '{';
				break;
			case '<':
				chars[i] = '>';
				break;
			case '>':
				chars[i] = '<';
				break;
			}
		}
		return new string(chars);
	}

	public static string DecodeHexUnicodeString(string hex)
	{
		string result = "";
		// Four or fewer hex digits decode to one UTF-16 code unit and skip normalization. For
		// example, "0041" gives "A".
		if (hex.Length <= HexDigitsPerChar)
		{
			char single = (char)long.Parse(hex, System.Globalization.NumberStyles.HexNumber);
			result = single.ToString();
			return result;
		}
		string remaining = hex;
		remaining = remaining.Replace(LanvoDex.Actions.PdfNamedAction.b("", 5), "");
		string decoded = "";
		// After the b("", 5) substring is removed, each group of four digits becomes one char.
		// Digits left over past a multiple of four are dropped, so 10 digits give 2 chars.
		int count = remaining.Length / HexDigitsPerChar;
		for (int i = 0; i < count; i++)
		{
			char c = (char)long.Parse(remaining.Substring(0, HexDigitsPerChar), System.Globalization.NumberStyles.HexNumber);
			remaining = remaining.Substring(HexDigitsPerChar);
			decoded += c.ToString();
		}
		result = NormalizeBracketsAndQuotes(decoded);
		return result;
	}

	public static System.IO.MemoryStream CopyStreamToMemory(System.IO.Stream source)
	{
		// Copies from the current position to the end, then puts the source position back, so the
		// source must be seekable. The copy is returned with its position at 0.
		long position = source.Position;
		System.IO.MemoryStream result = new System.IO.MemoryStream();
		byte[] buffer = new byte[32768];
		int read;
		while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
		{
			result.Write(buffer, 0, read);
		}
		result.Position = 0L;
		source.Position = position;
		return result;
	}
}
