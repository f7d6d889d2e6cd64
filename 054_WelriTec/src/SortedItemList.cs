/*
 * SortedList subclass whose parameterless constructor passes true to its bool constructor.
 */
using System.Collections;

internal partial class SortedItemList : SortedList
{
    public SortedItemList() : this(true)
    {
    }
}
