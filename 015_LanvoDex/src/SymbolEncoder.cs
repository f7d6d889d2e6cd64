/*
 * Shifts characters between the private-use block U+F020–U+F0FF and the Latin-1 range
 * U+0020–U+00FF by a fixed offset of 0xF000 (61440), and checks or maps names against fixed string
 * lists; ToSymbolEncoding applies the shift to a whole string.
 */
using LanvoDex.Actions;

internal class SymbolEncoder
{
	public static bool ContainsSymbolName(string name)
	{
		// True when any one of the four strings occurs anywhere in name.
		return name.IndexOf(PdfNamedAction.b("", 0)) >= 0
			|| name.IndexOf(PdfNamedAction.b("", 0)) >= 0
			|| name.IndexOf(PdfNamedAction.b("", 0)) >= 0
			|| name.IndexOf(PdfNamedAction.b("", 0)) >= 0;
	}

	public static string ResolveName(string name)
	{
		// Returns the paired string for the first of five exact matches, and returns name
		// unchanged otherwise.
		if (name == PdfNamedAction.b("", 15))
		{
			return PdfNamedAction.b("", 15);
		}
		if (name == PdfNamedAction.b("", 15))
		{
			return PdfNamedAction.b("", 15);
		}
		if (name == PdfNamedAction.b("", 15))
		{
			return PdfNamedAction.b("", 15);
		}
		if (name == PdfNamedAction.b("", 15))
		{
			return PdfNamedAction.b("", 15);
		}
		if (name == PdfNamedAction.b("", 15))
		{
			return PdfNamedAction.b("", 15);
		}
		return name;
	}

	public static char ToSymbolChar(char c)
	{
		if (!IsPrivateUseChar(c))
		{
			return c;
		}
		// Example: U+F041 minus 0xF000 gives U+0041, and ToPrivateUseChar reverses this for the
		// same range.
		return (char)(c - 61440);
	}

	public static string ToSymbolEncoding(string text)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		foreach (char c in text)
		{
			stringBuilder.Append(ToSymbolChar(c));
		}
		return stringBuilder.ToString();
	}

	public static bool IsPrivateUseChar(char c)
	{
		if (c >= '\uf020')
		{
			return c <= '\uf0ff';
		}
		return false;
	}

	public static bool IsLatin1Printable(char c)
	{
		if (c >= ' ')
		{
			return c <= 'ÿ';
		}
		return false;
	}

	public static char ToPrivateUseChar(char c)
	{
		if (!IsLatin1Printable(c))
		{
			return c;
		}
		return (char)(c + 61440);
	}
}
