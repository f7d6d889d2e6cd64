/*
 * Orders BorderSortKey objects by folding several of their values into one weighted integer per
 * key and subtracting the two.
 */
using System.Collections;
using WelriTec.Formatting;

internal class BorderSortKeyComparer : IComparer
{
	int IComparer.Compare(object x, object y)
	{
		BorderSortKey first = (BorderSortKey)x;
		BorderSortKey second = (BorderSortKey)y;
		Border border = (Border)first.ᜃ();
		Border border2 = (Border)second.ᜃ();
		// Weights 1000, 100 and 10 rank the values, e.g. 2, 3, flag 1, 4 gives 2314.
		int num = first.ᜀ() * 1000 + first.ᜁ() * 100 + ((border != null) ? 0 : 1) * 10 + (int)first.ᜂ();
		int num2 = second.ᜀ() * 1000 + second.ᜁ() * 100 + (border2.Equals(new Border()) ? 1 : 0) * 10 + (int)second.ᜂ();
		return num - num2;
	}
}
