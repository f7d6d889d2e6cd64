/*
 * Sorted list whose parameterless constructor forwards true to the class's boolean constructor.
 */
using System.Collections;

internal partial class BookmarkTable : SortedList
{
    public BookmarkTable() : this(true)
    {
    }
}
