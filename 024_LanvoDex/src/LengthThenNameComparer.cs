/*
 * Orders strings by length, then by ordinal comparison of their uppercase forms, so "b" precedes
 * "AA".
 */
using System.Collections;

internal class LengthThenNameComparer : IComparer {

	int IComparer.Compare(object x, object y) {
		string first = (string) x;
		string second = (string) y;
		int result = first.Length.CompareTo(second.Length);
		if(result != 0)
			return result;
		return string.CompareOrdinal(first.ToUpper(), second.ToUpper());
	}
}
