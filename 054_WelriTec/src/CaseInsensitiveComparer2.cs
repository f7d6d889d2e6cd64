/*
 * Singleton IComparer that orders strings case-insensitively by character code. ASCII characters
 * take a fast path, and other characters use invariant-culture case mapping. When one string is a
 * prefix of the other, the shorter one sorts first.
 */
using System.Collections;

internal class CaseInsensitiveComparer2 : IComparer
{
	public static readonly IComparer Instance;

	private CaseInsensitiveComparer2()
	{
	}

	public int Compare(object x, object y)
	{
		// The same reference, including both null, counts as equal, and a null sorts before any
		// string.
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
		// Non-string arguments make these casts throw InvalidCastException.
		string first = (string)x;
		string second = (string)y;
		int firstLength = first.Length;
		int secondLength = second.Length;
		int firstIndex = 0;
		int secondIndex = 0;
		while (firstIndex < firstLength && secondIndex < secondLength)
		{
			int firstChar = first[firstIndex];
			int secondChar = second[secondIndex];
			if ((firstChar | secondChar) > 127)
			{
				if (firstChar != secondChar)
				{
					firstChar = char.ToUpperInvariant((char)firstChar);
					secondChar = char.ToUpperInvariant((char)secondChar);
					if (firstChar != secondChar)
					{
						firstChar = char.ToLowerInvariant((char)firstChar);
						secondChar = char.ToLowerInvariant((char)secondChar);
						if (firstChar != secondChar)
						{
							return firstChar - secondChar;
						}
					}
				}
			}
			else
			{
				if (firstChar >= 97 && firstChar <= 122)
				{
					// Flipping bit 32 maps a-z to A-Z. So '_' (95) against 'a' (97→65) returns 30,
					// and underscore sorts after letters.
					firstChar ^= 32;
				}
				if (secondChar >= 97 && secondChar <= 122)
				{
					secondChar ^= 32;
				}
				if (firstChar != secondChar)
				{
					return firstChar - secondChar;
				}
			}
			firstIndex++;
			secondIndex++;
		}
		return firstLength - secondLength;
	}

	static CaseInsensitiveComparer2()
	{
		Instance = new CaseInsensitiveComparer2();
	}
}
