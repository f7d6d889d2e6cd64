/*
 * Shifts characters between U+0020..U+00FF and U+F020..U+F0FF by adding or subtracting 0xF000
 * (61440), and matches text against fixed marker strings.
 */
using System.Text;
using WelriTec;

internal class PrivateUseEncoder
{
	/// <summary>
	/// Returns true as soon as any of the four marker substrings occurs anywhere in the text.
	/// </summary>
	public static bool ContainsMarker(string text)
	{
		int key = 6;
		if (text.IndexOf(BookmarkStart.b("", key)) >= 0)
		{
			return true;
		}
		if (text.IndexOf(BookmarkStart.b("", key)) >= 0)
		{
			return true;
		}
		if (text.IndexOf(BookmarkStart.b("", key)) >= 0)
		{
			return true;
		}
		return text.IndexOf(BookmarkStart.b("", key)) >= 0;
	}

	/// <summary>
	/// Returns the replacement for the first marker string that matches exactly, or the input
	/// unchanged when none match.
	/// </summary>
	public static string NormalizeMarker(string text)
	{
		int key = 15;
		if (text == BookmarkStart.b("", key))
		{
			return BookmarkStart.b("", key);
		}
		if (text == BookmarkStart.b("", key))
		{
			return BookmarkStart.b("", key);
		}
		if (text == BookmarkStart.b("", key))
		{
			return BookmarkStart.b("", key);
		}
		if (text == BookmarkStart.b("", key))
		{
			return BookmarkStart.b("", key);
		}
		if (text == BookmarkStart.b("", key))
		{
			return BookmarkStart.b("", key);
		}
		return text;
	}

	public static char ToPlainChar(char value)
	{
		if (!IsPrivateUseSymbol(value))
		{
			return value;
		}
		// Example: U+F041 minus 0xF000 gives 'A' (U+0041).
		return (char)(value - 61440);
	}

	public static string ToPlainText(string text)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			stringBuilder.Append(ToPlainChar(text[i]));
		}
		return stringBuilder.ToString();
	}

	public static bool IsPrivateUseSymbol(char value)
	{
		if (value >= '\uf020')
		{
			return value <= '\uf0ff';
		}
		return false;
	}

	public static bool IsLatin1Printable(char value)
	{
		if (value >= ' ')
		{
			return value <= 'ÿ';
		}
		return false;
	}

	/// <summary>
	/// Accepts exactly the range that IsPrivateUseSymbol maps back, so ToPlainChar reverses this;
	/// characters below space or above U+00FF pass through unchanged.
	/// </summary>
	public static char ToPrivateUse(char value)
	{
		if (!IsLatin1Printable(value))
		{
			return value;
		}
		return (char)(value + 61440);
	}
}
