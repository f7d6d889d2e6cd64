/*
 * Extends the framework SortedList; its parameterless constructor forwards true onward.
 */
using System.Collections;

internal partial class SortedList : System.Collections.SortedList
{
    public SortedList()
        : this(true)
    {
    }
}
