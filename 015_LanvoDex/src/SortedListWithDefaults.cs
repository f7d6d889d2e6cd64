/*
 * The parameterless constructor delegates to the boolean constructor with true.
 */
using System.Collections;

internal partial class SortedListWithDefaults : SortedList
{
	public SortedListWithDefaults() : this(true)
	{
	}
}
