/*
 * Orders CellEntry6 objects by Key for non-generic sorts; any other type fails the cast.
 */
using System;
using System.Collections;

internal class ItemKeyComparer : IComparer
{
	int IComparer.Compare(object x, object y)
	{
		return ((CellEntry6)x).Key.CompareTo(((CellEntry6)y).Key);
	}
}
