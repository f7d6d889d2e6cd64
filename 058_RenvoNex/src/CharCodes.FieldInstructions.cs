// Written from its callers, declared in no copy: the RTF field-instruction readers UrlRequestWriter calls when a \fldinst
// group closes (the text collected in a CharBuffer). The instruction syntax is the RTF/Word field syntax: a field name, then
// arguments (plain or in double quotes) and switches (\x, some taking a value):
//   HYPERLINK "target" or HYPERLINK \l "bookmark"   -> link target, local flag
//   INCLUDEPICTURE "path"                          -> picture source
//   SYMBOL code \f "font" \s size                  -> one character of a symbol font (code decimal or 0x hex)
using System.Collections.Generic;

internal static partial class CharCodes
{
	/// <summary>A HYPERLINK field: its target (the first argument), and whether \l makes it a link inside the document.</summary>
	internal static bool TryParse(ref CharBuffer text, out bool isLocal, out CharSegment argument)
	{
		isLocal = false;
		argument = CharSegment.Empty;
		List<FieldToken> tokens = Tokenize(text);
		if (tokens.Count == 0 || !IsName(text, tokens[0], "HYPERLINK"))
		{
			return false;
		}
		for (int i = 1; i < tokens.Count; i++)
		{
			if (tokens[i].IsSwitch)
			{
				string name = Text(text, tokens[i]);
				if (name == "\\l")
				{
					isLocal = true;
				}
				else if ((name == "\\o" || name == "\\t") && i + 1 < tokens.Count)
				{
					// The tooltip and target-frame switches take a value of their own.
					i++;
				}
				continue;
			}
			if (argument.Array == null)
			{
				argument = Segment(text, tokens[i]);
			}
		}
		return true;
	}

	/// <summary>An INCLUDEPICTURE field: the picture path (the first argument).</summary>
	internal static bool TryParse(ref CharBuffer text, out CharSegment argument)
	{
		argument = CharSegment.Empty;
		List<FieldToken> tokens = Tokenize(text);
		if (tokens.Count == 0 || !IsName(text, tokens[0], "INCLUDEPICTURE"))
		{
			return false;
		}
		for (int i = 1; i < tokens.Count; i++)
		{
			if (tokens[i].IsSwitch)
			{
				// \c takes the name of a graphics filter.
				if (Text(text, tokens[i]) == "\\c" && i + 1 < tokens.Count)
				{
					i++;
				}
				continue;
			}
			argument = Segment(text, tokens[i]);
			return true;
		}
		return true;
	}

	/// <summary>
	/// A SYMBOL field: the character code, the kind of its font (Symbol when none is named, as Word does; Wingdings for the
	/// Wingdings fonts; Unicode for \u or any other font) and the size in points given by \s (0 when none).
	/// </summary>
	internal static bool TryParse(ref CharBuffer text, out BodyFormat font, out char character, out short size)
	{
		font = BodyFormat.Symbol;
		character = '\0';
		size = 0;
		List<FieldToken> tokens = Tokenize(text);
		if (tokens.Count < 2 || !IsName(text, tokens[0], "SYMBOL") || tokens[1].IsSwitch)
		{
			return false;
		}
		string code = Text(text, tokens[1]);
		int value;
		if (code.StartsWith("0x") || code.StartsWith("0X"))
		{
			if (!int.TryParse(code.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value))
			{
				return false;
			}
		}
		else if (!int.TryParse(code, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value))
		{
			return false;
		}
		if (value < 0 || value > 0xFFFF)
		{
			return false;
		}
		character = (char)value;
		bool unicode = false;
		for (int i = 2; i < tokens.Count; i++)
		{
			if (!tokens[i].IsSwitch)
			{
				continue;
			}
			string name = Text(text, tokens[i]);
			if (name == "\\u")
			{
				unicode = true;
			}
			else if (name == "\\f" && i + 1 < tokens.Count)
			{
				string fontName = Text(text, tokens[++i]);
				if (fontName.StartsWith("Wingdings", System.StringComparison.OrdinalIgnoreCase))
				{
					font = BodyFormat.Wingdings;
				}
				else if (!fontName.Equals("Symbol", System.StringComparison.OrdinalIgnoreCase))
				{
					font = BodyFormat.Unicode;
				}
			}
			else if (name == "\\s" && i + 1 < tokens.Count)
			{
				short points;
				if (short.TryParse(Text(text, tokens[++i]), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out points))
				{
					size = points;
				}
			}
		}
		if (unicode)
		{
			font = BodyFormat.Unicode;
		}
		return true;
	}

	private struct FieldToken
	{
		internal int Start;

		internal int Length;

		internal bool IsSwitch;
	}

	/// <summary>Splits the instruction into words, quoted arguments (without their quotes) and switches.</summary>
	private static List<FieldToken> Tokenize(CharBuffer text)
	{
		List<FieldToken> tokens = new List<FieldToken>();
		char[] chars = text.Chars;
		int end = text.Length;
		int i = 0;
		while (chars != null && i < end)
		{
			char c = chars[i];
			if (char.IsWhiteSpace(c))
			{
				i++;
				continue;
			}
			FieldToken token = new FieldToken();
			if (c == '"')
			{
				int close = i + 1;
				while (close < end && chars[close] != '"')
				{
					close++;
				}
				token.Start = i + 1;
				token.Length = close - i - 1;
				i = close + 1;
			}
			else
			{
				int stop = i + 1;
				while (stop < end && !char.IsWhiteSpace(chars[stop]) && chars[stop] != '"')
				{
					stop++;
				}
				token.Start = i;
				token.Length = stop - i;
				token.IsSwitch = c == '\\';
				i = stop;
			}
			tokens.Add(token);
		}
		return tokens;
	}

	private static bool IsName(CharBuffer text, FieldToken token, string name)
	{
		return !token.IsSwitch && string.Equals(Text(text, token), name, System.StringComparison.OrdinalIgnoreCase);
	}

	private static string Text(CharBuffer text, FieldToken token)
	{
		return new string(text.Chars, token.Start, token.Length);
	}

	private static CharSegment Segment(CharBuffer text, FieldToken token)
	{
		return new CharSegment(text.Chars, token.Start, token.Length);
	}
}
