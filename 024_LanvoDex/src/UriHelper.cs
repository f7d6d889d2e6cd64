/*
 * Static string helpers for path and URI-like values. They detect schemes, drive letters and
 * separators, split at '#', join a base with a relative path, and convert between characters and
 * '%' triples. ResolveEscaped decodes valid '%' triples before deciding whether to join the value
 * with the base. UnescapeWhenEncoded percent-encodes listed characters only when NeedsEscaping
 * finds a bare unsafe character or an invalid '%' triple.
 */
using System;

internal class UriHelper
{
	private const string UnsafeChars = " <>{}|^[]`\"%";

	/// <summary>
	/// Lists the UnsafeChars characters without '%', so NeedsEscaping checks '%' separately in its
	/// loop.
	/// </summary>
	private static readonly char[] UnsafeCharArray = new char[11] { ' ', '<', '>', '{', '}', '|', '^', '[', ']', '`', '"' };

	private static readonly char[] PathSeparators = new char[2] { '/', '\\' };

	private UriHelper()
	{
	}

	public static string ResolveAgainst(string basePath, string path)
	{
		if (!IsAbsolute(path))
		{
			return Combine(basePath, path);
		}
		return path;
	}

	public static string ResolveEscaped(string basePath, string path)
	{
		// Decoding runs first, so IsAbsolute sees the decoded text.
		path = EscapeUnsafeChars(path);
		if (IsAbsolute(path))
		{
			return path;
		}
		return Combine(basePath, path);
	}

	public static string StripFragment(string value)
	{
		// Splits at the first '#': "a#b#c" gives "a" here and "b#c" from GetFragment.
		int index = value.IndexOf('#');
		if (0 <= index)
		{
			return value.Substring(0, index);
		}
		return value;
	}

	public static string GetFragment(string value)
	{
		int index = value.IndexOf('#');
		if (0 <= index)
		{
			return value.Substring(index + 1);
		}
		return string.Empty;
	}

	public static string AppendSeparated(string first, string second)
	{
		if (first == null)
		{
			first = string.Empty;
		}
		// A null first becomes empty; when Guard.abpq rejects second, no marker string is
		// appended.
		if (!Guard.abpq(second))
		{
			return first;
		}
		return first + spr8645.pig("D*") + second;
	}

	public static bool HasScheme(string value)
	{
		// The first colon must be at index 2 or later, so "C:\x" (colon at 1) fails here while
		// "http:" (colon at 4) passes.
		return value.IndexOf(':') > 1;
	}

	public static bool IsLocalPath(string value)
	{
		if (!IsWindowsDrivePath(value))
		{
			return IsFileScheme(value);
		}
		return true;
	}

	public static bool IsWindowsDrivePath(string value)
	{
		// Requires a letter, ':', then '\' or '/'; "C:" alone fails and "C:/x" passes.
		if (value.Length <= 2)
		{
			return false;
		}
		if (!IsAsciiLetter(value[0]))
		{
			return false;
		}
		if (value[1] != ':')
		{
			return false;
		}
		if (value[2] == '\\')
		{
			return true;
		}
		return value[2] == '/';
	}

	public static bool IsFileScheme(string value)
	{
		return value.StartsWith(spr8645.pig("O+"));
	}

	public static bool IsNetworkPath(string value)
	{
		return value.StartsWith(spr8645.pig("Iil;/\\,''"));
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

	public static string Combine(string basePath, string path)
	{
		// An empty or rejected base leaves path unchanged.
		if (!Guard.abpq(basePath))
		{
			return path;
		}
		string text;
		if (basePath.IndexOf(spr8645.pig("D*")) != -1)
		{
			text = spr8645.pig("X");
		}
		else
		{
			text = spr8645.pig("D*");
		}
		// The chosen separator is added only when the base does not already end with it.
		if (!basePath.EndsWith(text))
		{
			return basePath + text + path;
		}
		return basePath + path;
	}

	public static string GetDirectoryPart(string path)
	{
		int index = path.LastIndexOfAny(PathSeparators);
		if (0 <= index)
		{
			// Math.Max keeps at least one character, so "/a" gives "/" rather than an empty
			// string, and "a/b" gives "a".
			return path.Substring(0, Math.Max(index, 1));
		}
		return spr8645.pig(":k");
	}

	public static bool HasUnsafeSegment(string path)
	{
		int dotIndex = path.LastIndexOf('.');
		int separatorIndex = path.LastIndexOfAny(PathSeparators);
		int markerIndex = path.IndexOf(spr8645.pig("D*"));
		// No dot after the last separator means no extension; with neither present, -1 <= -1 also
		// returns false.
		if (dotIndex <= separatorIndex)
		{
			return false;
		}
		if (0 > markerIndex)
		{
			return true;
		}
		// The marker must start exactly two characters before the last separator; a marker at 3
		// and a separator at 5 give false.
		return markerIndex + 2 != separatorIndex;
	}

	public static bool IsUrlPrefixed(string value)
	{
		return value.StartsWith(spr8645.pig("Oh"));
	}

	public static string UnescapeWhenEncoded(string value)
	{
		if (!NeedsEscaping(value))
		{
			return value;
		}
		return UnescapeString(value);
	}

	public static string UnescapeString(string value)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			if (!IsUnsafeChar(c))
			{
				stringBuilder.Append(c);
			}
			else
			{
				// Each listed character becomes '%' followed by Guard.abpm of its byte value; the
				// others are copied as they are.
				AppendEscaped(stringBuilder, c);
			}
		}
		return stringBuilder.ToString();
	}

	public static string EscapeUnsafeChars(string value)
	{
		if (!Guard.abpq(value))
		{
			return value;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		int i = 0;
		while (i < value.Length)
		{
			char c = value[i];
			// The i + 2 bound ensures three characters remain, so a trailing "%4" is copied
			// literally.
			if (c == '%' && i + 2 < value.Length)
			{
				string text = value.Substring(i, 3);
				if (IsEscapeSequence(text))
				{
					stringBuilder.Append(DecodeEscape(text));
					i += 3;
					continue;
				}
			}
			// Invalid triples are copied one character at a time.
			stringBuilder.Append(c);
			i++;
		}
		return stringBuilder.ToString();
	}

	private static bool IsUnsafeChar(char c)
	{
		return spr8645.pig(" <>{}|^[]`\"%").IndexOf(c) >= 0;
	}

	private static bool NeedsEscaping(string value)
	{
		if (!Guard.abpq(value))
		{
			return false;
		}
		// Drive paths and file-scheme values are never escaped, whatever they contain.
		if (IsWindowsDrivePath(value))
		{
			return false;
		}
		if (IsFileScheme(value))
		{
			return false;
		}
		if (value.IndexOfAny(UnsafeCharArray) >= 0)
		{
			return true;
		}
		for (int i = 0; i < value.Length; i++)
		{
			// A '%' among the last two characters is never examined.
			if (value[i] == '%' && i + 2 < value.Length && !IsEscapeSequence(value.Substring(i, 3)))
			{
				return true;
			}
		}
		return false;
	}

	private static bool IsAbsolute(string value)
	{
		if (HasScheme(value))
		{
			return true;
		}
		if (IsWindowsDrivePath(value))
		{
			return true;
		}
		return IsFileScheme(value);
	}

	private static bool IsEscapeSequence(string value)
	{
		if (value.Length != 3)
		{
			return false;
		}
		if (value[0] != '%')
		{
			return false;
		}
		if (!Guard.abpl(value[1]))
		{
			return false;
		}
		return Guard.abpl(value[2]);
	}

	private static char DecodeEscape(string value)
	{
		// The first digit is weighted by 16: digit values 4 and 1 give 65.
		return (char)(Guard.abpp(value[1]) * 16 + Guard.abpp(value[2]));
	}

	private static void AppendEscaped(System.Text.StringBuilder builder, char c)
	{
		builder.Append('%');
		builder.Append(Guard.abpm((byte)c));
	}

	public static string CombineWithFileName(string basePath, string fileName)
	{
		// A fileName that carries directory parts is returned as is; otherwise "b.txt" with base
		// "c:\docs\a.txt" gives "c:\docs\b.txt".
		if (System.IO.Path.GetFileName(fileName) != fileName)
		{
			return fileName;
		}
		return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(basePath), System.IO.Path.GetFileName(fileName));
	}
}
