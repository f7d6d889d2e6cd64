/*
 * Orders CellReference objects by ascending row number through the non-generic IComparer.
 */
using System.Collections;

internal partial class ItemOrderComparer : IComparer
{
	int IComparer.Compare(object x, object y)
	{
		int num = ((CellReference)x).Row();
		int num2 = ((CellReference)y).Row();
		return num - num2;
	}
}
