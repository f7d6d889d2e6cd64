using System.Collections;

internal partial class KeyedSortedList : SortedList
{
	// Methods
	public KeyedSortedList() : this(true)
	{
	}
}
