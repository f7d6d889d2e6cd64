/*
 * Orders CellRef objects ascending by the low 14 bits (mask 16383) of hni(); both masked values
 * are small, so the subtraction cannot overflow.
 */
using System.Collections;

internal class SegmentComparer : IComparer
{
	int IComparer.Compare(object x, object y)
	{
		int left = ((CellRef)x).hni() & 16383;
		int right = ((CellRef)y).hni() & 16383;
		return left - right;
	}
}
