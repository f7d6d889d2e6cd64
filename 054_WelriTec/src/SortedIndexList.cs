/*
 * The parameterless constructor passes true to the bool constructor.
 */
using System.Collections;

internal partial class SortedIndexList : SortedList
{
	public SortedIndexList()
		: this(true)
	{
	}
}
