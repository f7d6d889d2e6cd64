/*
 * Orders strings case-insensitively char by char, folding ASCII letters with a bit flip and other
 * chars through invariant upper- then lower-casing; one shared instance is exposed.
 */
using System.Collections;
using System.Globalization;

internal class OrdinalIgnoreCaseComparer : IComparer
{
	public static readonly IComparer Instance = new OrdinalIgnoreCaseComparer();

	private OrdinalIgnoreCaseComparer()
	{
	}

	public int Compare(object x, object y)
	{
		// Same reference, including both null, is equal; otherwise null sorts first.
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
		int index = 0;

		while (index < firstLength && index < secondLength)
		{
			int firstChar = first[index];
			int secondChar = second[index];

			// Any char above 127 takes the invariant-culture path, so 'é' and 'É' match once
			// upper-cased.
			if ((firstChar | secondChar) > 127)
			{
				if (firstChar != secondChar)
				{
					firstChar = ToUpperInvariant((char)firstChar);
					secondChar = ToUpperInvariant((char)secondChar);
					if (firstChar != secondChar)
					{
						firstChar = ToLowerInvariant((char)firstChar);
						secondChar = ToLowerInvariant((char)secondChar);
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
					// Clearing bit 32 upper-cases a-z: 'c' (99) becomes 67, below 'D' (68), giving
					// -1.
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

			index++;
		}

		// With a matching prefix, length decides: "ab" vs "abc" gives -1.
		return firstLength - secondLength;
	}

	private char ToUpperInvariant(char value)
	{
		return char.ToUpper(value, CultureInfo.InvariantCulture);
	}

	private char ToLowerInvariant(char value)
	{
		return char.ToLower(value, CultureInfo.InvariantCulture);
	}
}
