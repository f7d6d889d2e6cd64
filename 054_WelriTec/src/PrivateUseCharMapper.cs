/*
 * Shifts characters between U+0020–U+00FF and U+F020–U+F0FF by 0xF000 (61440) in either direction,
 * and NormalizeString applies the downward shift to every character of a string. Two further
 * helpers compare text against fixed strings returned by WelriTec.BookmarkStart.b: one reports
 * whether any of them occurs in the text, the other returns a replacement for a matching name and
 * otherwise the name itself.
 */
using System.Text;

internal class PrivateUseCharMapper
{
	public static bool ContainsSpecialMarker(string text)
	{
		int key = 3;
		if (0 <= text.IndexOf(WelriTec.BookmarkStart.b("", key)))
		{
			return true;
		}
		if (0 <= text.IndexOf(WelriTec.BookmarkStart.b("", key)))
		{
			return true;
		}
		if (0 <= text.IndexOf(WelriTec.BookmarkStart.b("", key)))
		{
			return true;
		}
		return 0 <= text.IndexOf(WelriTec.BookmarkStart.b("", key));
	}

	public static string MapToCanonicalName(string name)
	{
		int key = 8;
		if (name == WelriTec.BookmarkStart.b("", key))
		{
			return WelriTec.BookmarkStart.b("", key);
		}
		if (name == WelriTec.BookmarkStart.b("", key))
		{
			return WelriTec.BookmarkStart.b("", key);
		}
		if (name == WelriTec.BookmarkStart.b("", key))
		{
			return WelriTec.BookmarkStart.b("", key);
		}
		if (name == WelriTec.BookmarkStart.b("", key))
		{
			return WelriTec.BookmarkStart.b("", key);
		}
		if (name == WelriTec.BookmarkStart.b("", key))
		{
			return WelriTec.BookmarkStart.b("", key);
		}
		return name;
	}

	public static char FromPrivateUseChar(char c)
	{
		if (!IsPrivateUseChar(c))
		{
			return c;
		}
		return (char)(c - 61440);
	}

	public static string NormalizeString(string text)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			stringBuilder.Append(FromPrivateUseChar(c));
		}
		return stringBuilder.ToString();
	}

	public static bool IsPrivateUseChar(char c)
	{
		return c >= '\uf020' && c <= '\uf0ff';
	}

	public static bool IsPrintableLatin(char c)
	{
		return c >= ' ' && c <= 'ÿ';
	}

	public static char ToPrivateUseChar(char c)
	{
		if (!IsPrintableLatin(c))
		{
			return c;
		}
		// Exact inverse of FromPrivateUseChar over the covered range: 'A' (0x41) becomes U+F041,
		// and anything below space or above U+00FF passes through.
		return (char)(c + 61440);
	}
}
