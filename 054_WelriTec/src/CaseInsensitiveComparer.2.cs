/// <summary>
/// Orders strings case-insensitively through one shared instance, placing null before any string
/// and treating the same reference as equal. Characters are compared position by position: ASCII
/// letters are folded to uppercase, while any pair with a code above 127 is compared after
/// invariant upper-casing and then lower-casing. If one string is a prefix of the other, the
/// shorter one sorts first.
/// </summary>
internal class CaseInsensitiveComparer : System.Collections.IComparer
{
	public static readonly System.Collections.IComparer Instance;

	private CaseInsensitiveComparer()
	{
	}

	public int Compare(object x, object y)
	{
		if (x == y)
		{
			return 0;
		}
		if (x == null)
		{
			return -1;
		}
		if (y == null)
		{
			return 1;
		}
		string left = (string)x;
		string right = (string)y;
		int leftLength = left.Length;
		int rightLength = right.Length;
		int leftIndex = 0;
		int rightIndex = 0;
		while (leftIndex < leftLength && rightIndex < rightLength)
		{
			int c1 = left[leftIndex];
			int c2 = right[rightIndex];
			if ((c1 | c2) > 127)
			{
				if (c1 != c2)
				{
					c1 = ToUpperInvariant((char)c1);
					c2 = ToUpperInvariant((char)c2);
					if (c1 != c2)
					{
						c1 = ToLowerInvariant((char)c1);
						c2 = ToLowerInvariant((char)c2);
						if (c1 != c2)
						{
							return c1 - c2;
						}
					}
				}
			}
			else
			{
				if (c1 >= 'a' && c1 <= 'z')
				{
					// XOR with 32 turns 'a' (97) into 'A' (65), so "a" sorts before "_" (95) even
					// though lowercase codes are higher.
					c1 ^= 32;
				}
				if (c2 >= 'a' && c2 <= 'z')
				{
					c2 ^= 32;
				}
				if (c1 != c2)
				{
					return c1 - c2;
				}
			}
			leftIndex++;
			rightIndex++;
		}
		return leftLength - rightLength;
	}

	private char ToLowerInvariant(char value)
	{
		return char.ToLower(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	private char ToUpperInvariant(char value)
	{
		return char.ToUpper(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	static CaseInsensitiveComparer()
	{
		Instance = new CaseInsensitiveComparer();
	}
}
