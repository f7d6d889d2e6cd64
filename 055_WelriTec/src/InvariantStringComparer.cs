/*
 * Compares two strings character by character without regard to case. Two nulls count as equal and
 * null sorts before any string, and one shared instance is exposed through Instance.
 */
using System.Collections;

internal class InvariantStringComparer : IComparer
{
	public static readonly IComparer Instance;

	private InvariantStringComparer()
	{
	}

	public int Compare(object x, object y)
	{
		if ((object)x != null && (object)y != null)
		{
			string first = (string)x;
			string second = (string)y;
			int firstLength = first.Length;
			int secondLength = second.Length;
			int firstIndex = 0;
			int secondIndex = 0;
			while (firstIndex < firstLength)
			{
				if (secondIndex >= secondLength)
				{
					// The longer string sorts after by the length difference; for example, "abc"
					// against "ab" gives 1.
					return firstLength - secondLength;
				}
				int firstChar = first[firstIndex];
				int secondChar = second[secondIndex];
				if (firstChar != secondChar)
				{
					// When both characters are ASCII, only a-z are folded by toggling bit 32, so
					// 'a' (97) becomes 'A' (65). Other characters are compared by invariant upper
					// case, then by lower case if those still differ.
					if ((firstChar | secondChar) <= 127)
					{
						if (firstChar >= 97 && firstChar <= 122)
						{
							firstChar ^= 32;
						}
						if (secondChar >= 97 && secondChar <= 122)
						{
							secondChar ^= 32;
						}
					}
					else
					{
						firstChar = char.ToUpper((char)firstChar, System.Globalization.CultureInfo.InvariantCulture);
						secondChar = char.ToUpper((char)secondChar, System.Globalization.CultureInfo.InvariantCulture);
						if (firstChar != secondChar)
						{
							firstChar = char.ToLower((char)firstChar, System.Globalization.CultureInfo.InvariantCulture);
							secondChar = char.ToLower((char)secondChar, System.Globalization.CultureInfo.InvariantCulture);
						}
					}
					if (firstChar != secondChar)
					{
						// This returns the difference of the folded characters; for example, 'a'
						// against 'C' gives 65 - 67 = -2.
						return firstChar - secondChar;
					}
				}
				firstIndex++;
				secondIndex++;
			}
			return firstLength - secondLength;
		}
		if (x == y)
		{
			return 0;
		}
		if (x != null)
		{
			return 1;
		}
		return -1;
	}

	static InvariantStringComparer()
	{
		Instance = new InvariantStringComparer();
	}
}
