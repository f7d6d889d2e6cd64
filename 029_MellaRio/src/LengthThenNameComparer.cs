/*
 * Orders strings by length, then ordinally by their upper-cased text when the lengths are equal.
 */
using System.Collections;

internal class LengthThenNameComparer : IComparer
{
	int IComparer.Compare(object x, object y)
	{
		string text = x as string;
		string text2 = y as string;
		int num = text.Length.CompareTo(text2.Length);
		if (num == 0)
		{
			return string.CompareOrdinal(text.ToUpper(), text2.ToUpper());
		}
		return num;
	}
}
