/*
 * Orders PropertyRecord3 objects by the low 14 bits of their flags, ascending.
 */
using System.Collections;

internal class EntryComparer : IComparer
{
	int IComparer.Compare(object x, object y)
	{
		int first = ((PropertyRecord3)x).GetFlags() & 0x3FFF;
		int second = ((PropertyRecord3)y).GetFlags() & 0x3FFF;
		// Both values lie in 0..16383, so the subtraction cannot overflow.
		return first - second;
	}
}
