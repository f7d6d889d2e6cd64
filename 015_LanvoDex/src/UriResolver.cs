/*
 * Static helpers that resolve, split, join and percent-escape URI and file-path strings. Both
 * Resolve methods treat a uri as absolute if it has a colon past index 1, a drive-letter root, or
 * the file prefix. Anything else is appended to the base by JoinUri, and ResolveNormalized decodes
 * percent escapes before that test. Fragment helpers split and rejoin at the first '#'.
 * EscapeIfNeeded lets NeedsEscaping decide whether reserved characters get %XX encoding, while
 * UnescapeUri decodes only well-formed %XX sequences.
 */
using System;
using System.IO;
using System.Text;

internal class UriResolver
{
	/// <summary>
	/// Any of these characters makes NeedsEscaping return true, unless the drive-root or
	/// file-prefix check has already returned false.
	/// </summary>
	private static readonly char[] UnsafeChars;

	private static readonly char[] PathSeparators;

	private UriResolver()
	{
	}

	public static string ResolveRelative(string baseUri, string uri)
	{
		bool flag = !UriResolver.IsAbsolute(uri);
		if (flag)
		{
			// With base "dir" containing no '?', "a.txt" becomes "dir/a.txt".
			return UriResolver.JoinUri(baseUri, uri);
		}
		return uri;
	}

	public static string ResolveNormalized(string baseUri, string uri)
	{
		// Decoding runs first, so "C%3A/x" becomes "C:/x" and is then returned unchanged as
		// absolute.
		uri = UriResolver.UnescapeUri(uri);
		bool flag = !UriResolver.IsAbsolute(uri);
		if (flag)
		{
			return UriResolver.JoinUri(baseUri, uri);
		}
		return uri;
	}

	public static string GetPathWithoutFragment(string uri)
	{
		// Only the first '#' splits: "a#b#c" gives path "a", and GetFragment gives "b#c".
		int num = uri.IndexOf('#');
		bool flag = num < 0;
		string result;
		if (flag)
		{
			result = uri;
		}
		else
		{
			result = uri.Substring(0, num);
		}
		return result;
	}

	public static string GetFragment(string uri)
	{
		int num = uri.IndexOf('#');
		bool flag = num < 0;
		string result;
		if (flag)
		{
			result = string.Empty;
		}
		else
		{
			result = uri.Substring(num + 1);
		}
		return result;
	}

	public static string CombineUris(string uri, string fragment)
	{
		bool flag = uri == null;
		if (flag)
		{
			// A null uri becomes empty, so the result is never null. A fragment rejected by
			// IsNonEmpty adds no '#'.
			uri = string.Empty;
		}
		bool flag2 = DataUtilities.IsNonEmpty(fragment);
		string result;
		if (flag2)
		{
			result = uri + "#" + fragment;
		}
		else
		{
			result = uri;
		}
		return result;
	}

	public static bool HasDriveLetter(string uri)
	{
		return uri.IndexOf(':') > 1;
	}

	public static bool IsRooted(string uri)
	{
		bool flag = UriResolver.IsWindowsAbsolute(uri);
		return flag || UriResolver.HasFilePrefix(uri);
	}

	public static bool IsWindowsAbsolute(string uri)
	{
		// Requires at least three characters: a letter, ':', then a slash or backslash. "C:\x"
		// passes and "C:x" fails.
		bool flag = uri.Length <= 2 || !UriResolver.IsAsciiLetter(uri[0]) || uri[1] != ':';
		bool result;
		if (flag)
		{
			result = false;
		}
		else
		{
			result = (uri[2] == '\\' || uri[2] == '/');
		}
		return result;
	}

	public static bool HasFilePrefix(string uri)
	{
		return uri.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 18));
	}

	public static bool HasFileScheme(string uri)
	{
		return uri.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 18));
	}

	private static bool IsAsciiLetter(char c)
	{
		bool result;
		if (c >= 'a')
		{
			bool flag = c <= 'z';
			if (flag)
			{
				result = true;
				return result;
			}
		}
		result = (c >= 'A' && c <= 'Z');
		return result;
	}

	public static string JoinUri(string baseUri, string relativeUri)
	{
		bool flag2 = DataUtilities.IsNonEmpty(baseUri);
		if (!flag2)
		{
			return relativeUri;
		}
		string s = "/";
		// A base containing '?' switches the separator from "/" to the string from
		// PdfNamedAction.b(..., 14).
		bool flag = baseUri.IndexOf('?') != -1;
		if (flag)
		{
			s = LanvoDex.Actions.PdfNamedAction.b("", 14);
		}
		string result;
		// The separator is not added twice when the base already ends with it.
		if (baseUri.EndsWith(s))
		{
			result = baseUri + relativeUri;
		}
		else
		{
			result = baseUri + s + relativeUri;
		}
		return result;
	}

	public static string GetDirectoryPart(string uri)
	{
		int num = uri.LastIndexOfAny(UriResolver.PathSeparators);
		string result;
		if (num >= 0)
		{
			// Math.Max keeps a leading separator, so "/file" yields "/" rather than "". "a/b/c"
			// yields "a/b".
			result = uri.Substring(0, Math.Max(num, 1));
			return result;
		}
		result = LanvoDex.Actions.PdfNamedAction.b("", 9);
		return result;
	}

	public static bool IsFileLike(string uri)
	{
		int num = uri.LastIndexOf('.');
		int num2 = uri.LastIndexOfAny(UriResolver.PathSeparators);
		int num3 = uri.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 10));
		bool result;
		// The last '.' must come after the last separator, so "dir.x/name" is rejected. If the
		// marker string is present, the result is false only when the last separator is two
		// characters after its first occurrence.
		if (num <= num2)
		{
			result = false;
		}
		else if (num3 < 0)
		{
			result = true;
		}
		else
		{
			result = (num3 + 2 != num2);
		}
		return result;
	}

	public static bool IsProtocolRelative(string uri)
	{
		return uri.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 2));
	}

	public static string EscapeIfNeeded(string uri)
	{
		bool flag = !UriResolver.NeedsEscaping(uri);
		string result;
		if (flag)
		{
			result = uri;
		}
		else
		{
			result = UriResolver.EscapeUri(uri);
		}
		return result;
	}

	public static string EscapeUri(string uri)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < uri.Length; i++)
		{
			char c = uri[i];
			bool flag = UriResolver.IsReservedChar(c);
			if (flag)
			{
				UriResolver.AppendEscaped(stringBuilder, c);
			}
			else
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}

	public static string UnescapeUri(string uri)
	{
		bool flag = !DataUtilities.IsNonEmpty(uri);
		string result;
		if (flag)
		{
			result = uri;
		}
		else
		{
			StringBuilder stringBuilder = new StringBuilder();
			int i = 0;
			while (i < uri.Length)
			{
				char c = uri[i];
				// '%' needs two following characters. "%41" decodes to 'A', while a trailing "%4"
				// or a "%zz" is copied literally.
				bool flag2 = c == '%' && i + 2 < uri.Length;
				if (flag2)
				{
					string str = uri.Substring(i, 3);
					bool flag3 = UriResolver.IsEscapeSequence(str);
					if (flag3)
					{
						stringBuilder.Append(UriResolver.DecodeEscape(str));
						i += 3;
						continue;
					}
				}
				stringBuilder.Append(c);
				i++;
			}
			result = stringBuilder.ToString();
		}
		return result;
	}

	private static bool IsReservedChar(char c)
	{
		return LanvoDex.Actions.PdfNamedAction.b("", 14).IndexOf(c) >= 0;
	}

	private static bool NeedsEscaping(string uri)
	{
		bool flag = !DataUtilities.IsNonEmpty(uri);
		if (flag)
		{
			return false;
		}
		// Drive-rooted and file-prefixed uris are never escaped, even if they contain unsafe
		// characters.
		bool flag2 = UriResolver.IsWindowsAbsolute(uri) || UriResolver.HasFilePrefix(uri);
		if (flag2)
		{
			return false;
		}
		bool flag3 = uri.IndexOfAny(UriResolver.UnsafeChars) >= 0;
		if (flag3)
		{
			return true;
		}
		// A '%' not followed by two hex digits forces escaping. A '%' in the last two positions is
		// not examined.
		for (int i = 0; i < uri.Length; i++)
		{
			bool flag4 = uri[i] == '%' && i + 2 < uri.Length;
			if (flag4)
			{
				bool flag5 = UriResolver.IsEscapeSequence(uri.Substring(i, 3));
				if (!flag5)
				{
					return true;
				}
			}
		}
		return false;
	}

	private static bool IsAbsolute(string uri)
	{
		return UriResolver.HasDriveLetter(uri) || UriResolver.IsWindowsAbsolute(uri) || UriResolver.HasFilePrefix(uri);
	}

	private static bool IsEscapeSequence(string text)
	{
		bool flag = text.Length == 3 && text[0] == '%' && DataUtilities.IsHexDigit(text[1]);
		return flag && DataUtilities.IsHexDigit(text[2]);
	}

	private static char DecodeEscape(string text)
	{
		// "%41" gives 4*16+1 = 65, which is 'A'.
		return (char)(DataUtilities.HexCharToValue(text[1]) * 16 + DataUtilities.HexCharToValue(text[2]));
	}

	private static void AppendEscaped(StringBuilder builder, char c)
	{
		builder.Append('%');
		builder.Append(DataUtilities.ByteToHexChars((byte)c));
	}

	public static string CombinePath(string basePath, string path)
	{
		// A bare file name is placed in the base path's directory. For example, "x.txt" with base
		// "C:\d\f.pdf" gives "C:\d\x.txt". Any path with a directory part is returned unchanged.
		bool flag = Path.GetFileName(path) == path;
		string result;
		if (flag)
		{
			result = Path.Combine(Path.GetDirectoryName(basePath), Path.GetFileName(path));
		}
		else
		{
			result = path;
		}
		return result;
	}

	static UriResolver()
	{
		UriResolver.UnsafeChars = new char[]
		{
			' ',
			'<',
			'>',
			'{',
			'}',
			'|',
			'^',
			'[',
			']',
			'`',
			'"'
		};
		UriResolver.PathSeparators = new char[]
		{
			'/',
			'\\'
		};
	}
}
