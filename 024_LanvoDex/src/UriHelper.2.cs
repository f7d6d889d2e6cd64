/*
 * Static string helpers for URLs and file paths. They resolve a relative URL against a base,
 * optionally after percent-decoding it, split off a '#' fragment, and detect scheme colons and
 * drive-letter paths. EscapeIfNeeded escapes only when NeedsEscaping finds an unsafe character or
 * a '%' that does not start a valid escape. The static constructor fills the character arrays
 * before any method uses them.
 */
using System;
using System.Text;

internal class UriHelper
{
	private const string UnsafeChars = " <>{}|^[]`\"%";

	/// <summary>
	/// Has the same characters as UnsafeChars except '%', so a '%' that already starts a valid
	/// escape is not flagged; stray '%' is checked separately in NeedsEscaping.
	/// </summary>
	private static readonly char[] UnsafeCharArray;

	private static readonly char[] PathSeparators;

	private UriHelper()
	{
	}

	public static string ResolveRelative(string baseUrl, string url)
	{
		if (!IsAbsolute(url))
		{
			return JoinPaths(baseUrl, url);
		}
		return url;
	}

	public static string ResolveRelativeEscaped(string baseUrl, string url)
	{
		// Decoding first makes the absolute test and the join see decoded text, so "a%20b.htm" is
		// joined as "a b.htm".
		url = UnescapeUrl(url);
		if (!IsAbsolute(url))
		{
			return JoinPaths(baseUrl, url);
		}
		return url;
	}

	public static string StripFragment(string url)
	{
		// Splits at the first '#', so "p.htm#top#x" gives "p.htm" here and "top#x" from
		// GetFragment, which drops the '#'.
		int num = url.IndexOf('#');
		if (num < 0)
		{
			return url;
		}
		return url.Substring(0, num);
	}

	public static string GetFragment(string url)
	{
		int num = url.IndexOf('#');
		if (num < 0)
		{
			return string.Empty;
		}
		return url.Substring(num + 1);
	}

	public static string JoinUrl(string baseUrl, string part)
	{
		if (baseUrl == null)
		{
			baseUrl = string.Empty;
		}
		if (!FontNameHelper.abqn(part))
		{
			return baseUrl;
		}
		return baseUrl + "" + part;
	}

	public static bool HasSchemeColon(string url)
	{
		// The colon must be at index 2 or later: "http:x" passes with index 4, while "c:x" (index
		// 1) and ":x" (index 0) do not count as schemes.
		return url.IndexOf(':') > 1;
	}

	public static bool IsRooted(string url)
	{
		return IsWindowsAbsolute(url) || IsFileScheme(url);
	}

	public static bool IsWindowsAbsolute(string path)
	{
		// Needs at least three characters: an ASCII letter, ':', then '\' or '/', so "C:\a" and
		// "c:/a" pass but "C:" and "C:a" fail.
		if (path.Length <= 2)
		{
			return false;
		}
		if (!IsAsciiLetter(path[0]))
		{
			return false;
		}
		if (path[1] != ':')
		{
			return false;
		}
		if (path[2] == '\\')
		{
			return true;
		}
		return path[2] == '/';
	}

	public static bool IsFileScheme(string url)
	{
		return url.StartsWith("");
	}

	public static bool IsProtocolRelative(string url)
	{
		return url.StartsWith("");
	}

	private static bool IsAsciiLetter(char c)
	{
		if (c >= 'a' && c <= 'z')
		{
			return true;
		}
		if (c < 'A')
		{
			return false;
		}
		return c <= 'Z';
	}

	public static string JoinPaths(string basePath, string relativePath)
	{
		string text;
		// When FontNameHelper.abqn rejects the base, the relative path is returned unchanged.
		if (!FontNameHelper.abqn(basePath))
		{
			return relativePath;
		}
		if (basePath.IndexOf("") == -1)
		{
			text = "";
		}
		else
		{
			text = "";
		}
		if (basePath.EndsWith(text))
		{
			return basePath + relativePath;
		}
		return basePath + text + relativePath;
	}

	public static string GetDirectoryPart(string path)
	{
		int num = path.LastIndexOfAny(PathSeparators);
		if (num >= 0)
		{
			// Math.Max keeps at least one character, so "/x" yields "/" rather than an empty
			// string; "a/b/c.htm" yields "a/b", and a path with no separator yields "".
			return path.Substring(0, Math.Max(num, 1));
		}
		return "";
	}

	public static bool IsDotSegmentPath(string path)
	{
		int dotIndex = path.LastIndexOf('.');
		int separatorIndex = path.LastIndexOfAny(PathSeparators);
		int markerIndex = path.IndexOf("");
		// Fails whenever the last '.' is not after the last separator: "dir.x/file" and a name
		// with no dot at all (both indexes -1) return false.
		if (dotIndex <= separatorIndex)
		{
			return false;
		}
		if (markerIndex < 0)
		{
			return true;
		}
		return markerIndex + 2 != separatorIndex;
	}

	public static bool HasLeadingPrefix(string url)
	{
		return url.StartsWith("");
	}

	public static string EscapeIfNeeded(string url)
	{
		if (!NeedsEscaping(url))
		{
			return url;
		}
		return EscapeUrl(url);
	}

	public static string EscapeUrl(string url)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < url.Length; i++)
		{
			char c = url[i];
			if (!IsUnsafeChar(c))
			{
				stringBuilder.Append(c);
			}
			else
			{
				AppendEscaped(stringBuilder, c);
			}
		}
		return stringBuilder.ToString();
	}

	public static string UnescapeUrl(string url)
	{
		if (!FontNameHelper.abqn(url))
		{
			return url;
		}
		StringBuilder stringBuilder = new StringBuilder();
		int num = 0;
		while (num < url.Length)
		{
			char c = url[num];
			// The bound makes sure three characters remain, so a '%' in either of the last two
			// positions, or followed by a pair that fails IsEscapeSequence, is copied literally.
			if (c == '%' && num + 2 < url.Length)
			{
				string text = url.Substring(num, 3);
				if (IsEscapeSequence(text))
				{
					stringBuilder.Append(DecodeEscape(text));
					num += 3;
					continue;
				}
			}
			stringBuilder.Append(c);
			num++;
		}
		return stringBuilder.ToString();
	}

	private static bool IsUnsafeChar(char c)
	{
		return "".IndexOf(c) >= 0;
	}

	private static bool NeedsEscaping(string url)
	{
		if (!FontNameHelper.abqn(url))
		{
			return false;
		}
		// Drive-letter paths and file-scheme URLs are left as they are.
		if (IsWindowsAbsolute(url) || IsFileScheme(url))
		{
			return false;
		}
		if (url.IndexOfAny(UnsafeCharArray) >= 0)
		{
			return true;
		}
		for (int i = 0; i < url.Length; i++)
		{
			if (url[i] == '%' && i + 2 < url.Length && !IsEscapeSequence(url.Substring(i, 3)))
			{
				return true;
			}
		}
		return false;
	}

	private static bool IsAbsolute(string url)
	{
		// Anything passing none of these three tests is treated as relative and joined to the base
		// by the callers.
		if (HasSchemeColon(url))
		{
			return true;
		}
		if (IsWindowsAbsolute(url))
		{
			return true;
		}
		return IsFileScheme(url);
	}

	private static bool IsEscapeSequence(string text)
	{
		if (text.Length != 3)
		{
			return false;
		}
		if (text[0] != '%')
		{
			return false;
		}
		if (!FontNameHelper.abqi(text[1]))
		{
			return false;
		}
		return FontNameHelper.abqi(text[2]);
	}

	private static char DecodeEscape(string text)
	{
		// Weights the first digit's value by 16 and adds the second digit's value.
		return (char)(FontNameHelper.abqm(text[1]) * 16 + FontNameHelper.abqm(text[2]));
	}

	private static void AppendEscaped(StringBuilder builder, char c)
	{
		builder.Append('%');
		// The byte cast keeps only the low eight bits of c.
		builder.Append(FontNameHelper.abqj((byte)c));
	}

	public static string CombineFilePath(string basePath, string filePath)
	{
		// A bare file name with no directory part is placed in basePath's directory, so
		// ("C:\docs\a.html", "img.png") gives "C:\docs\img.png"; any other filePath is returned
		// unchanged.
		if (System.IO.Path.GetFileName(filePath) == filePath)
		{
			return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(basePath), System.IO.Path.GetFileName(filePath));
		}
		return filePath;
	}

	static UriHelper()
	{
		UnsafeCharArray = new char[11]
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
		PathSeparators = new char[2]
		{
			'/',
			'\\'
		};
	}
}
