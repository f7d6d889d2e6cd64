/*
 * Orders CellEntry2 items for non-generic sorting by folding each entry into one integer, where
 * the major key weighs 1000 and the minor key 100.
 */
using System.Collections;

class EntryComparer : IComparer
{
	int IComparer.Compare(object x, object y)
	{
		// Both arguments must be CellEntry2; any other type throws InvalidCastException.
		CellEntry2 a = (CellEntry2)x;
		CellEntry2 b = (CellEntry2)y;

		int xOrder = a.MajorKey * 1000 + a.MinorKey * 100 + (int)b.Owner;
		int yOrder = b.MajorKey * 1000 + b.MinorKey * 100 + (int)a.Owner;

		return xOrder - yOrder;
	}
}
