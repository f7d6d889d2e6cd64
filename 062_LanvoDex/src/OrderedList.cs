/*
 * A SortedList subclass whose parameterless constructor passes true to its one-argument
 * constructor.
 */
using System.Collections;

internal partial class OrderedList : SortedList
{
    public OrderedList()
        : this(true)
    {
    }
}
