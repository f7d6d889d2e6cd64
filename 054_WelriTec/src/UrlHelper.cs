/*
 * String helpers for URLs and paths: resolving a relative path against a base, splitting and
 * appending '#' fragments, classifying paths, and percent-escaping or unescaping characters. Both
 * resolve methods go through IsAbsolute, which combines the drive-letter, scheme and file-prefix
 * checks, before JoinPath adds a separator taken from the base. Escaping first passes through
 * NeedsEscaping, which leaves drive paths and file-prefixed paths untouched.
 */
using System;
using WelriTec;
using System.IO;
using System.Text;

internal class UrlHelper
{
	private UrlHelper()
	{
	}

	public static string ResolveRelative(string basePath, string path)
	{
		if (!UrlHelper.IsAbsolute(path))
		{
			return UrlHelper.JoinPath(basePath, path);
		}
		return path;
	}

	/// <summary>
	/// The path is percent-decoded before the absolute check, so an escaped colon counts toward
	/// HasScheme.
	/// </summary>
	public static string ResolveEscaped(string basePath, string path)
	{
		path = UrlHelper.Unescape(path);
		if (!UrlHelper.IsAbsolute(path))
		{
			return UrlHelper.JoinPath(basePath, path);
		}
		return path;
	}

	public static string StripFragment(string uri)
	{
		int index = uri.IndexOf('#');
		if (index < 0)
		{
			return uri;
		}
		return uri.Substring(0, index);
	}

	/// <summary>
	/// Both fragment helpers split at the first '#': for "a.htm#x#y" StripFragment gives "a.htm"
	/// and this gives "x#y"; without '#' the fragment is empty.
	/// </summary>
	public static string GetFragment(string uri)
	{
		int index = uri.IndexOf('#');
		if (index < 0)
		{
			return string.Empty;
		}
		return uri.Substring(index + 1);
	}

	/// <summary>
	/// A null uri is treated as empty, and the separator is added only when the fragment has text.
	/// </summary>
	public static string AppendFragment(string uri, string fragment)
	{
		int key = 16;
		if (uri == null)
		{
			uri = string.Empty;
		}
		if (Utilities2.HasText(fragment))
		{
			return uri + BookmarkStart.b("", key) + fragment;
		}
		return uri;
	}

	public static bool HasScheme(string path)
	{
		return path.IndexOf(':') > 1;
	}

	public static bool IsRootedPath(string path)
	{
		return UrlHelper.IsDriveOrUncPath(path) || UrlHelper.IsFileUri(path);
	}

	/// <summary>
	/// Needs at least three characters, a letter, a colon, then either slash; "C:" alone fails.
	/// </summary>
	public static bool IsDriveOrUncPath(string path)
	{
		return path.Length > 2 && UrlHelper.IsAsciiLetter(path[0]) && path[1] == ':' && (path[2] == '\\' || path[2] == '/');
	}

	public static bool IsFileUri(string path)
	{
		int key = 6;
		return path.StartsWith(BookmarkStart.b("", key));
	}

	public static bool IsPrefixedPath(string path)
	{
		int key = 19;
		return path.StartsWith(BookmarkStart.b("", key));
	}

	private static bool IsAsciiLetter(char ch)
	{
		return (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z');
	}

	/// <summary>
	/// An empty base returns path unchanged; otherwise one of two separator strings is chosen by
	/// whether the base contains the first, and none is added when the base already ends with it.
	/// </summary>
	public static string JoinPath(string basePath, string path)
	{
		int key = 16;
		if (!Utilities2.HasText(basePath))
		{
			return path;
		}
		string separator;
		if (basePath.IndexOf(BookmarkStart.b("", key)) != -1)
		{
			separator = BookmarkStart.b("", key);
		}
		else
		{
			separator = BookmarkStart.b("", key);
		}
		if (basePath.EndsWith(separator))
		{
			return basePath + path;
		}
		return basePath + separator + path;
	}

	/// <summary>
	/// Cuts at the last slash or backslash but keeps at least one character: "/a" gives "/",
	/// "a/b/c" gives "a/b"; with no separator a fixed fallback string is returned.
	/// </summary>
	public static string GetParentDirectory(string path)
	{
		int key = 9;
		int index = path.LastIndexOfAny(UrlHelper.PathSeparators);
		if (index >= 0)
		{
			return path.Substring(0, Math.Max(index, 1));
		}
		return BookmarkStart.b("", key);
	}

	/// <summary>
	/// True when the last dot falls after the last separator, unless the searched string starts
	/// exactly two characters before that separator. "dir/f.txt" passes, "a.b/c" fails, and with no
	/// separator any dot counts.
	/// </summary>
	public static bool ContainsDotSegment(string path)
	{
		int dotIndex = path.LastIndexOf('.');
		int separatorIndex = path.LastIndexOfAny(UrlHelper.PathSeparators);
		int markerIndex = path.IndexOf(BookmarkStart.b("", 14));
		return dotIndex > separatorIndex && (markerIndex < 0 || markerIndex + 2 != separatorIndex);
	}

	public static bool StartsWithSeparator(string path)
	{
		int key = 1;
		return path.StartsWith(BookmarkStart.b("", key));
	}

	public static string EscapeIfNeeded(string path)
	{
		if (UrlHelper.NeedsEscaping(path))
		{
			return UrlHelper.EscapeUnsafe(path);
		}
		return path;
	}

	public static string EscapeUnsafe(string path)
	{
		StringBuilder stringBuilder = new StringBuilder();
		int i = 0;
		while (i < path.Length)
		{
			char ch = path[i];
			if (!UrlHelper.IsUnsafeChar(ch))
			{
				stringBuilder.Append(ch);
			}
			else
			{
				UrlHelper.AppendEscaped(stringBuilder, ch);
			}
			i++;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Only complete %XX sequences with two hex digits are decoded, and i + 2 &lt; Length
	/// guarantees three characters are available: "a%20b" becomes "a b", while "100%" and "%zz" are
	/// copied as is.
	/// </summary>
	public static string Unescape(string path)
	{
		if (!Utilities2.HasText(path))
		{
			return path;
		}
		StringBuilder stringBuilder = new StringBuilder();
		int i = 0;
		while (i < path.Length)
		{
			char ch = path[i];
			string text;
			if (ch == '%' && i + 2 < path.Length && UrlHelper.IsEscapeSequence(text = path.Substring(i, 3)))
			{
				stringBuilder.Append(UrlHelper.DecodeEscape(text));
				i += 3;
			}
			else
			{
				stringBuilder.Append(ch);
				i++;
			}
		}
		return stringBuilder.ToString();
	}

	private static bool IsUnsafeChar(char ch)
	{
		return BookmarkStart.b("", 19).IndexOf(ch) >= 0;
	}

	/// <summary>
	/// A '%' in the last two positions never triggers escaping, because the three-character check
	/// needs room.
	/// </summary>
	private static bool NeedsEscaping(string path)
	{
		if (!Utilities2.HasText(path))
		{
			return false;
		}
		if (UrlHelper.IsDriveOrUncPath(path) || UrlHelper.IsFileUri(path))
		{
			return false;
		}
		if (path.IndexOfAny(UrlHelper.UnsafeChars) >= 0)
		{
			return true;
		}
		for (int i = 0; i < path.Length; i++)
		{
			if (path[i] == '%' && i + 2 < path.Length && !UrlHelper.IsEscapeSequence(path.Substring(i, 3)))
			{
				return true;
			}
		}
		return false;
	}

	private static bool IsAbsolute(string path)
	{
		return UrlHelper.IsDriveOrUncPath(path) || UrlHelper.HasScheme(path) || UrlHelper.IsFileUri(path);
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
		if (!Utilities2.IsHexDigit(text[1]))
		{
			return false;
		}
		return Utilities2.IsHexDigit(text[2]);
	}

	/// <summary>
	/// The value is high digit * 16 + low digit.
	/// </summary>
	private static char DecodeEscape(string text)
	{
		return (char)(Utilities2.HexDigitValue(text[1]) * 16 + Utilities2.HexDigitValue(text[2]));
	}

	/// <summary>
	/// Only the low 8 bits of ch are written after the '%'.
	/// </summary>
	private static void AppendEscaped(StringBuilder builder, char ch)
	{
		builder.Append('%');
		builder.Append(Utilities2.ByteToHexChars((byte)ch));
	}

	/// <summary>
	/// A bare file name is placed in the directory of basePath, so "C:\docs\a.doc" with "b.png"
	/// gives "C:\docs\b.png"; a name with a directory part is returned unchanged.
	/// </summary>
	public static string CombineFileName(string basePath, string fileName)
	{
		if (Path.GetFileName(fileName) == fileName)
		{
			return Path.Combine(Path.GetDirectoryName(basePath), Path.GetFileName(fileName));
		}
		return fileName;
	}

	private const string UnsafeCharacters = " <>{}|^[]`\"%";

	/// <summary>
	/// The first test in NeedsEscaping; '%' is not listed because it is checked separately for
	/// valid escapes.
	/// </summary>
	private static readonly char[] UnsafeChars = new char[]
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

	/// <summary>
	/// Both slash kinds, used by GetParentDirectory and ContainsDotSegment.
	/// </summary>
	private static readonly char[] PathSeparators = new char[]
	{
		'/',
		'\\'
	};
}
