/*
 * Sorts shorter strings first; equal lengths fall back to ordinal comparison of upper-cased text.
 */
using System;
using System.Collections;

class StringLengthComparer : IComparer
{
	int IComparer.Compare(object A_0, object A_1)
	{
		string text = (string)A_0;
		string text2 = (string)A_1;
		int num = text.Length.CompareTo(text2.Length);
		if (num == 0)
		{
			return string.CompareOrdinal(text.ToUpper(), text2.ToUpper());
		}
		return num;
	}
}
