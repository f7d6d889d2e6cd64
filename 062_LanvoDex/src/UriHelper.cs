/*
 * Static helpers for path and URI references: they classify references as absolute, join relative
 * ones to a base, split off the '#' fragment, and percent-encode or decode characters. A reference
 * counts as absolute if it has a colon past index 1, a drive letter with colon and slash, or a
 * StartsWithSlash match.
 */
using System;
using System.Text;

internal class UriHelper
{
	private const string UnsafeCharacters = " <>{}|^[]`\"%";

	private static readonly char[] UnsafeChars;

	private static readonly char[] Separators;

	private UriHelper()
	{
	}

	public static string ResolveUri(string A_0, string A_1)
	{
		// Only relative references are joined to A_0; absolute ones come back unchanged and the
		// base is ignored.
		if (!IsAbsoluteReference(A_1))
		{
			return CombineWithBase(A_0, A_1);
		}
		return A_1;
	}

	public static string ResolveEncoded(string A_0, string A_1)
	{
		// Escapes are decoded first, so the reference is classified by its decoded form.
		A_1 = Decode(A_1);
		if (!IsAbsoluteReference(A_1))
		{
			return CombineWithBase(A_0, A_1);
		}
		return A_1;
	}

	public static string StripFragment(string A_0)
	{
		// Splits at the first '#'; without one, StripFragment keeps the whole string and
		// GetFragment returns empty.
		int num = A_0.IndexOf('#');
		if (num < 0)
		{
			return A_0;
		}
		return A_0.Substring(0, num);
	}

	public static string GetFragment(string A_0)
	{
		int num = A_0.IndexOf('#');
		if (num < 0)
		{
			return string.Empty;
		}
		return A_0.Substring(num + 1);
	}

	public static string JoinPath(string A_0, string A_1)
	{
		if (A_0 == null)
		{
			A_0 = string.Empty;
		}
		if (Utils.IsNotNullOrEmpty(A_1))
		{
			return A_0 + LanvoDex.Actions.PdfNamedAction.DecryptString("", 2) + A_1;
		}
		return A_0;
	}

	public static bool HasScheme(string A_0)
	{
		// The colon must be past index 1: 'C:' (colon at 1) is not a scheme, 'http:' (colon at 4)
		// is.
		return A_0.IndexOf(':') > 1;
	}

	public static bool IsAbsolute(string A_0)
	{
		return IsRootedWindowsPath(A_0) || StartsWithSlash(A_0);
	}

	public static bool IsRootedWindowsPath(string A_0)
	{
		// At least three characters are needed, so a bare 'C:' is not rooted.
		if (A_0.Length > 2 && IsAsciiLetter(A_0[0]) && A_0[1] == ':')
		{
			if (A_0[2] == '\\')
			{
				return true;
			}
			if (A_0[2] == '/')
			{
				return true;
			}
		}
		return false;
	}

	public static bool StartsWithSlash(string A_0)
	{
		return A_0.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
	}

	public static bool StartsWithDoubleSlash(string A_0)
	{
		return A_0.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
	}

	private static bool IsAsciiLetter(char A_0)
	{
		if (A_0 < 'a' || A_0 > 'z')
		{
			if (A_0 < 'A')
			{
				return false;
			}
			return A_0 <= 'Z';
		}
		return true;
	}

	public static string CombineWithBase(string A_0, string A_1)
	{
		if (!Utils.IsNotNullOrEmpty(A_0))
		{
			return A_1;
		}
		string separator = LanvoDex.Actions.PdfNamedAction.DecryptString("", 14);
		// The separator is added only when the base does not already end with it, so it is never
		// doubled.
		if (!A_0.EndsWith(separator))
		{
			return A_0 + separator + A_1;
		}
		return A_0 + A_1;
	}

	public static string GetDirectory(string A_0)
	{
		int num = A_0.LastIndexOfAny(Separators);
		if (num >= 0)
		{
			// Max keeps a leading separator: '/file' gives '/', while 'a/b/c' gives 'a/b'.
			return A_0.Substring(0, System.Math.Max(num, 1));
		}
		return LanvoDex.Actions.PdfNamedAction.DecryptString("", 7);
	}

	public static bool IsWellFormed(string A_0)
	{
		int num = A_0.LastIndexOf('.');
		int num2 = A_0.LastIndexOfAny(Separators);
		int num3 = A_0.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
		// True only when the last dot falls after the last separator, unless the match at num3
		// sits exactly two characters before that separator.
		if (num > num2)
		{
			if (num3 < 0)
			{
				return true;
			}
			if (num3 + 2 != num2)
			{
				return true;
			}
		}
		return false;
	}

	public static bool StartsWithScheme(string A_0)
	{
		return A_0.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
	}

	public static string EncodeIfNeeded(string A_0)
	{
		if (RequiresEncoding(A_0))
		{
			return Encode(A_0);
		}
		return A_0;
	}

	public static string Encode(string A_0)
	{
		StringBuilder stringBuilder = new StringBuilder();
		int num;
		for (num = 0; num < A_0.Length; num++)
		{
			char cCH = A_0[num];
			if (!NeedsEncoding(cCH))
			{
				stringBuilder.Append(cCH);
			}
			else
			{
				AppendEscaped(stringBuilder, cCH);
			}
		}
		return stringBuilder.ToString();
	}

	public static string Decode(string A_0)
	{
		if (!Utils.IsNotNullOrEmpty(A_0))
		{
			return A_0;
		}
		StringBuilder stringBuilder = new StringBuilder();
		int i = 0;
		while (i < A_0.Length)
		{
			char c = A_0[i];
			// A '%' with fewer than two following characters, or with non-hex ones, is copied
			// literally; '%41' becomes 4*16+1 = 65, that is 'A'.
			if (c == '%' && i + 2 < A_0.Length)
			{
				string text = A_0.Substring(i, 3);
				if (IsEscapeSequence(text))
				{
					stringBuilder.Append(DecodeEscape(text));
					i += 3;
					continue;
				}
			}
			stringBuilder.Append(c);
			i++;
		}
		return stringBuilder.ToString();
	}

	private static bool NeedsEncoding(char A_0)
	{
		return LanvoDex.Actions.PdfNamedAction.DecryptString("", 2).IndexOf(A_0) >= 0;
	}

	private static bool RequiresEncoding(string A_0)
	{
		if (!Utils.IsNotNullOrEmpty(A_0))
		{
			return false;
		}
		if (IsRootedWindowsPath(A_0) || StartsWithSlash(A_0))
		{
			return false;
		}
		if (A_0.IndexOfAny(UnsafeChars) >= 0)
		{
			return true;
		}
		for (int num = 0; num < A_0.Length; num++)
		{
			// A '%' with two following characters that are not both hex digits forces encoding; a
			// '%' among the last two characters does not.
			if (A_0[num] == '%' && num + 2 < A_0.Length && !IsEscapeSequence(A_0.Substring(num, 3)))
			{
				return true;
			}
		}
		return false;
	}

	private static bool IsAbsoluteReference(string A_0)
	{
		if (HasScheme(A_0))
		{
			return true;
		}
		if (IsRootedWindowsPath(A_0))
		{
			return true;
		}
		return StartsWithSlash(A_0);
	}

	private static bool IsEscapeSequence(string A_0)
	{
		if (A_0.Length != 3)
		{
			return false;
		}
		if (A_0[0] != '%')
		{
			return false;
		}
		return Utils.IsHexDigit(A_0[1]) && Utils.IsHexDigit(A_0[2]);
	}

	private static char DecodeEscape(string A_0)
	{
		return (char)(Utils.HexDigitValue(A_0[1]) * 16 + Utils.HexDigitValue(A_0[2]));
	}

	private static void AppendEscaped(StringBuilder A_0, char A_1)
	{
		A_0.Append('%');
		// The byte cast keeps only the low eight bits, so a character above 255 is escaped as that
		// byte alone.
		A_0.Append(Utils.ByteToHexChars((byte)A_1));
	}

	public static string CombineWithDirectory(string A_0, string A_1)
	{
		// Only a bare file name is placed in A_0's directory; a value with its own directory part
		// is returned as is.
		if (System.IO.Path.GetFileName(A_1) == A_1)
		{
			return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(A_0), System.IO.Path.GetFileName(A_1));
		}
		return A_1;
	}

	static UriHelper()
	{
		// UnsafeChars is UnsafeCharacters without '%', which RequiresEncoding checks separately so
		// valid escapes do not force re-encoding.
		UnsafeChars = new char[11] { ' ', '<', '>', '{', '}', '|', '^', '[', ']', '`', '"' };
		Separators = new char[2] { '/', '\\' };
	}
}
