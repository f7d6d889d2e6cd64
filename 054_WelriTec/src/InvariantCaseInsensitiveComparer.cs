/*
 * Compares strings character by character while ignoring case under invariant-culture rules, and
 * is shared through one static Instance.
 */
using System;
using System.Collections;
using System.Globalization;

internal class InvariantCaseInsensitiveComparer : IComparer
{
	private InvariantCaseInsensitiveComparer()
	{
	}

	public int Compare(object x, object y)
	{
		if (x == y)
		{
			return 0;
		}
		// A null sorts before any string.
		if (x == null)
		{
			return -1;
		}
		if (y == null)
		{
			return 1;
		}
		// Both arguments must be strings, or these casts throw.
		string text = (string)x;
		string text2 = (string)y;
		int length = text.Length;
		int length2 = text2.Length;
		int num = 0;
		int num2 = 0;
		while (num < length && num2 < length2)
		{
			int c = text[num];
			int c2 = text2[num2];
			// When both characters are ASCII, lowercase letters are turned into uppercase by
			// flipping bit 32; 'a' (97) becomes 'A' (65).
			if ((c | c2) <= 127)
			{
				if (c >= 'a' && c <= 'z')
				{
					c ^= 32;
				}
				if (c2 >= 'a' && c2 <= 'z')
				{
					c2 ^= 32;
				}
			}
			else if (c != c2)
			{
				// Differing non-ASCII characters are compared in uppercase, then in lowercase if
				// they still differ.
				c = this.ToUpperInvariant((char)c);
				c2 = this.ToUpperInvariant((char)c2);
				if (c != c2)
				{
					c = this.ToLowerInvariant((char)c);
					c2 = this.ToLowerInvariant((char)c2);
				}
			}
			if (c != c2)
			{
				return c - c2;
			}
			num++;
			num2++;
		}
		// When one string is a prefix of the other, the shorter sorts first; "ab" against "ABC"
		// gives -1.
		return length - length2;
	}

	private char ToUpperInvariant(char value)
	{
		return char.ToUpper(value, CultureInfo.InvariantCulture);
	}

	private char ToLowerInvariant(char value)
	{
		return char.ToLower(value, CultureInfo.InvariantCulture);
	}

	static InvariantCaseInsensitiveComparer()
	{
		InvariantCaseInsensitiveComparer.Instance = new InvariantCaseInsensitiveComparer();
	}

	public static readonly IComparer Instance;
}
