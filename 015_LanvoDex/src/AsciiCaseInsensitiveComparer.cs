/*
 * Compares strings case-insensitively, folding ASCII letters quickly and other characters through
 * CharCaseHelper; it returns the first differing folded code difference, or the length difference.
 */
using System;
using System.Collections;

/// <summary>
/// Case insensitive comparer for strings.
/// </summary>
internal class AsciiCaseInsensitiveComparer : IComparer
{
	public static readonly IComparer Instance = new AsciiCaseInsensitiveComparer();

	private AsciiCaseInsensitiveComparer()
	{
	}

	public int Compare(object x, object y)
	{
		// Same reference or both null gives 0; null sorts first.
		if (x == y)
			return 0;
		if (x == null)
			return -1;
		if (y == null)
			return 1;
		String sx = (String)x;
		String sy = (String)y;
		int sxLength = sx.Length, syLength = sy.Length, sxPos = 0, syPos = 0;
		while (sxPos < sxLength && syPos < syLength)
		{
			int sxc = sx[sxPos], syc = sy[syPos];
			if ((sxc | syc) > 127)
			{
				if (sxc != syc)
				{
					sxc = CharCaseHelper.ToUpperInvariant((Char)sxc);
					syc = CharCaseHelper.ToUpperInvariant((Char)syc);
					if (sxc != syc)
					{
						sxc = CharCaseHelper.ToLowerInvariant((Char)sxc);
						syc = CharCaseHelper.ToLowerInvariant((Char)syc);
						if (sxc != syc)
							return sxc - syc;
					}
				}
			}
			else
			{
				// ASCII a–z flips to uppercase via XOR 32: 'a' (97) becomes 'A' (65), so "abc"
				// versus "ABD" returns 67 - 68 = -1.
				if (sxc >= 97 && sxc <= 122)
					sxc ^= 32;
				if (syc >= 97 && syc <= 122)
					syc ^= 32;
				if (sxc != syc)
					return sxc - syc;
			}
			++sxPos;
			++syPos;
		}
		return sxLength - syLength;
	}
}
