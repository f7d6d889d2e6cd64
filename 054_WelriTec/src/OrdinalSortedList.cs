/*
 * SortedList subclass whose parameterless constructor delegates to its boolean constructor,
 * passing true.
 */
using System.Collections;

internal partial class OrdinalSortedList : SortedList
{
	public OrdinalSortedList()
		: this(true)
	{
	}
}
