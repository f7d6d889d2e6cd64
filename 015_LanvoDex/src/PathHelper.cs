internal class PathHelper
{
	private const int HexChunkLength = 4;

	private PathHelper()
	{
	}

	public static string ResolveFilePath(string path)
	{
		if (path == null)
		{
			throw new global::System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		string fullPath = global::System.IO.Path.GetFullPath(path);
		if (!global::System.IO.File.Exists(fullPath))
		{
			throw new global::System.IO.FileNotFoundException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		return fullPath;
	}

	public static PdfNumber ExtractAction(IEnabledState value)
	{
		PdfNumber result = new PdfNumber(0);
		if (value is PdfNumber)
		{
			result = value as PdfNumber;
		}
		else if (value is IndirectObjectEntry)
		{
			result = (value as IndirectObjectEntry).GetOrCreateObject() as PdfNumber;
		}
		return result;
	}

	public static string DecodeHexEscapes(string value)
	{
		if (value == null)
		{
			return value;
		}
		if (!value.Contains(LanvoDex.Actions.PdfNamedAction.b("", 18)))
		{
			return value;
		}
		string text = "";
		int index = 0;
		while (index < value.Length)
		{
			if (value[index] == '#')
			{
				byte code = global::System.Convert.ToByte(value.Substring(index + 1, 2), 16);
				if (code <= 127)
				{
					text += (char)code;
				}
				else
				{
					text += value.Substring(index, 3);
				}
				index += 3;
			}
			else
			{
				text += value[index];
				index++;
			}
		}
		return text;
	}

	public static PdfName ExtractDestination(IEnabledState value)
	{
		PdfName result = new PdfName(string.Empty);
		if (value is PdfName)
		{
			result = value as PdfName;
		}
		else if (value is IndirectObjectEntry)
		{
			result = (value as IndirectObjectEntry).GetOrCreateObject() as PdfName;
		}
		return result;
	}

	public static string ReverseText(string text)
	{
		if (text == null)
		{
			return null;
		}
		string result = "";
		for (int i = text.Length - 1; i >= 0; i--)
		{
			result += text[i];
		}
		return result;
	}

	public static bool MatchesPattern(string text)
	{
		if (text == null)
		{
			return false;
		}
		string pattern = LanvoDex.Actions.PdfNamedAction.b("", 14);
		return global::System.Text.RegularExpressions.Regex.IsMatch(text, pattern);
	}

#if LANVODEX_015_UNNAMED_COPIES // ConvertHebrew: called by no compiled file (its caller, the 015 copy of PdfPageBase.7, is not built; 062's has no Hebrew step); the character converter LanvoDex.HebrewConvert is held nowhere
	public static string ConvertHebrew(string text)
	{
		global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
		string source = text;
		for (int i = 0; i < source.Length; i++)
		{
			builder.Append(LanvoDex.HebrewConvert.Instance.Convert(source[i]));
		}
		return builder.ToString();
	}
#endif

	public static string NormalizeDelimiters(string text)
	{
		if (text == null)
		{
			return null;
		}
		string pattern = LanvoDex.Actions.PdfNamedAction.b("", 5);
		if (!global::System.Text.RegularExpressions.Regex.IsMatch(text, pattern))
		{
			return text;
		}
		string result = ReverseText(text);
		global::System.Text.RegularExpressions.MatchCollection firstMatches = global::System.Text.RegularExpressions.Regex.Matches(result, LanvoDex.Actions.PdfNamedAction.b("", 5));
		if (firstMatches != null && firstMatches.Count > 0)
		{
			foreach (global::System.Text.RegularExpressions.Match match in firstMatches)
			{
				string original = match.Value;
				string reversed = ReverseText(original);
				result = result.Replace(original, reversed);
			}
		}
		global::System.Text.RegularExpressions.MatchCollection secondMatches = global::System.Text.RegularExpressions.Regex.Matches(result, LanvoDex.Actions.PdfNamedAction.b("", 5));
		if (secondMatches != null && secondMatches.Count > 0)
		{
			foreach (global::System.Text.RegularExpressions.Match match in secondMatches)
			{
				string original = match.Value;
				string reversed = ReverseText(original);
				result = result.Replace(original, reversed);
			}
		}
		for (int i = 0; i < result.Length; i++)
		{
			char current = result[i];
			if (current == '“')
			{
				result = result.Replace('“', '”');
			}
			else if (current == '”')
			{
				result = result.Replace('”', '“');
			}
			else if (current == '[')
			{
				result = result.Replace('[', ']');
			}
			else if (current == ']')
			{
				result = result.Replace(']', '[');
			}
			else if (current == '{')
			{
				result = result.Replace('{', '}');
			}
			else if (current == '}')
			{
				result = result.Replace('}', '{');
			}
			else if (current == '<')
			{
				result = result.Replace('<', '>');
			}
			else if (current == '>')
			{
				result = result.Replace('>', '<');
			}
		}
		return result;
	}

	public static string DecodeHexChunks(string hex)
	{
		if (hex.Length <= HexChunkLength)
		{
			char single = (char)long.Parse(hex, global::System.Globalization.NumberStyles.HexNumber);
			return single.ToString();
		}
		string remaining = hex.Replace(LanvoDex.Actions.PdfNamedAction.b("", 9), "");
		string decoded = "";
		int count = remaining.Length / HexChunkLength;
		for (int i = 0; i < count; i++)
		{
			char character = (char)long.Parse(remaining.Substring(0, HexChunkLength), global::System.Globalization.NumberStyles.HexNumber);
			remaining = remaining.Substring(HexChunkLength);
			decoded += character.ToString();
		}
		return NormalizeDelimiters(decoded);
	}
}
