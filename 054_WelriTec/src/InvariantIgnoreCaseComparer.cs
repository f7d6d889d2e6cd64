/*
 * Case-insensitive string comparer, shared as one instance. A null argument sorts before any
 * string, and when one string is a prefix of the other the shorter one sorts first.
 */
using System;
using System.Collections;
using System.Globalization;
internal class InvariantIgnoreCaseComparer : IComparer {
	public static readonly IComparer Instance = new InvariantIgnoreCaseComparer();
	private InvariantIgnoreCaseComparer() { }
	public int Compare(object A_0, object A_1) {
		if (A_0 == A_1) {
			return 0;
		}
		if (A_0 == null) {
			return -1;
		}
		if (A_1 == null) {
			return 1;
		}
		String a, b;
		a = (string) A_0;
		b = (string) A_1;
		int m, n;
		m = a.Length;
		n = b.Length;
		int num, i;
		num = ( (m < n) ? m : n);
		i = 0;
		while (i < num) {
			int j, k;
			j = a[i];
			k = b[i];
			// This branch runs when either character is above 127: such characters are folded to
			// upper case and then to lower case under the invariant culture.
			if ((j | k) > 127) {
				if (j != k) {
					j = char.ToUpper( (char)j, CultureInfo.InvariantCulture);
					k = char.ToUpper( (char)k, CultureInfo.InvariantCulture);
					if (j != k) {
						j = char.ToLower( (char)j, CultureInfo.InvariantCulture);
						k = char.ToLower( (char)k, CultureInfo.InvariantCulture);
						if (j != k) {
							return j - k;
						}
					}
				}
			} else {
				if (j >= 97 && j <= 122) {
					// Flipping bit 32 turns ASCII a–z into A–Z, so 'a' (97) becomes 'A' (65).
					j ^= 32;
				}
				if (k >= 97 && k <= 122) {
					k ^= 32;
				}
				if (j != k) {
					return j - k;
				}
			}
			i++;
		}
		return m - n;
	}
}
