/*
 * Orders two strings case-insensitively char by char through a shared Instance, with null sorting
 * first and non-string arguments failing the cast.
 */
using System.Collections;

internal class IgnoreCaseComparer : IComparer
{
	// Fields
	public static readonly IComparer Instance;

	// Methods
	static IgnoreCaseComparer()
	{
		Instance = new IgnoreCaseComparer();
	}

	private IgnoreCaseComparer()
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
		string first = (string)x;
		string second = (string)y;
		int firstLength = first.Length;
		int secondLength = second.Length;
		int firstIndex = 0;
		int secondIndex = 0;
		while (firstIndex < firstLength && secondIndex < secondLength)
		{
			int left = first[firstIndex];
			int right = second[secondIndex];
			// Any char above 127 takes the invariant-culture path, comparing upper-cased and then
			// lower-cased forms.
			if ((left | right) > 127)
			{
				if (left != right)
				{
					left = char.ToUpperInvariant((char)left);
					right = char.ToUpperInvariant((char)right);
					if (left != right)
					{
						left = char.ToLowerInvariant((char)left);
						right = char.ToLowerInvariant((char)right);
						if (left != right)
						{
							return left - right;
						}
					}
				}
			}
			else
			{
				// ASCII a–z fold to upper case by XOR 32, so 'a' (97) becomes 'A' (65).
				if (left >= 97 && left <= 122)
				{
					left ^= 32;
				}
				if (right >= 97 && right <= 122)
				{
					right ^= 32;
				}
				if (left != right)
				{
					return left - right;
				}
			}
			firstIndex++;
			secondIndex++;
		}
		// When one string is a prefix of the other, the length difference decides, so "ab" sorts
		// before "ABC".
		return firstLength - secondLength;
	}
}
