/*
 * Maps characters between the range U+0020 to U+00FF and the private-use block U+F020 to U+F0FF by
 * adding or subtracting 0xF000, so EncodeChar followed by RestoreChar gives back the original
 * character. Characters outside the source range of each direction pass through unchanged. Two
 * further helpers test or replace whole strings against fixed values.
 */
using System;
using WelriTec;
using System.Text;

internal class PrivateAreaCodec
{
	public static bool ContainsMarker(string text)
	{
		int key = 13;
		return 0 <= text.IndexOf(BookmarkStart.b("", key))
			|| 0 <= text.IndexOf(BookmarkStart.b("", key))
			|| 0 <= text.IndexOf(BookmarkStart.b("", key))
			|| 0 <= text.IndexOf(BookmarkStart.b("", key));
	}

	/// <summary>
	/// Tests the name against five candidates in order and returns the replacement paired with the
	/// first match; a name that matches none comes back as is.
	/// </summary>
	public static string NormalizeSymbol(string name)
	{
		int key = 16;
		if (name == BookmarkStart.b("", key))
		{
			return BookmarkStart.b("", key);
		}
		if (name == BookmarkStart.b("", key))
		{
			return BookmarkStart.b("", key);
		}
		if (name == BookmarkStart.b("", key))
		{
			return BookmarkStart.b("", key);
		}
		if (name == BookmarkStart.b("", key))
		{
			return BookmarkStart.b("", key);
		}
		if (name == BookmarkStart.b("", key))
		{
			return BookmarkStart.b("", key);
		}
		return name;
	}

	public static char RestoreChar(char ch)
	{
		if (PrivateAreaCodec.IsPrivateAreaChar(ch))
		{
			return (char)(ch - '\uf000');
		}
		return ch;
	}

	public static string RestoreString(string text)
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (char ch in text)
		{
			stringBuilder.Append(PrivateAreaCodec.RestoreChar(ch));
		}
		return stringBuilder.ToString();
	}

	public static bool IsPrivateAreaChar(char ch)
	{
		return ch >= '\uf020' && ch <= '\uf0ff';
	}

	public static bool IsLatin1Char(char ch)
	{
		return ch >= ' ' && ch <= 'ÿ';
	}

	public static char EncodeChar(char ch)
	{
		if (!PrivateAreaCodec.IsLatin1Char(ch))
		{
			return ch;
		}
		return (char)(ch + '\uf000');
	}
}
