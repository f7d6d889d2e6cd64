/*
 * Orders strings ignoring case: nulls sort first, characters are compared pairwise, and when one
 * string is a prefix of the other the shorter one sorts first.
 */
using System.Collections;

internal class IgnoreCaseStringComparer : IComparer
{
	public static readonly IComparer Instance;

	private IgnoreCaseStringComparer()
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

		// Non-string arguments throw InvalidCastException here.
		string first = (string)x;
		string second = (string)y;
		int firstLength = first.Length;
		int secondLength = second.Length;
		int i = 0;
		int j = 0;

		while (i < firstLength && j < secondLength)
		{
			int a = first[i];
			int b = second[j];

			// If either character is outside ASCII, the pair is compared after CharHelper.ToUpper,
			// then after CharHelper.ToLower, and matches if either step agrees.
			if ((a | b) > 127)
			{
				if (a != b)
				{
					a = CharHelper.ToUpper((char)a);
					b = CharHelper.ToUpper((char)b);
					if (a != b)
					{
						a = CharHelper.ToLower((char)a);
						b = CharHelper.ToLower((char)b);
						if (a != b)
						{
							return a - b;
						}
					}
				}
			}
			else
			{
				if (a >= 97 && a <= 122)
				{
					// XOR 32 maps a-z onto A-Z, e.g. 'a' 97 becomes 'A' 65, so "apple" and "APPLE"
					// compare equal.
					a ^= 32;
				}
				if (b >= 97 && b <= 122)
				{
					b ^= 32;
				}
				if (a != b)
				{
					return a - b;
				}
			}

			i++;
			j++;
		}

		return firstLength - secondLength;
	}

	static IgnoreCaseStringComparer()
	{
		Instance = new IgnoreCaseStringComparer();
	}
}
