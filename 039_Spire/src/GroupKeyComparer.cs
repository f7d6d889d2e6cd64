/*
 * Orders groups by key for sorting, placing groups with no usable key before all others and then
 * reversing the whole order when the direction is descending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Spire.Windows.Data;

internal class GroupKeyComparer : IComparer<Group>
{
    public GroupKeyComparer()
    {
        this.SetSortDirection(ListSortDirection.Ascending);
    }

    public ListSortDirection GetSortDirection()
    {
        return this.sortDirection;
    }

    public void SetSortDirection(ListSortDirection value)
    {
        this.sortDirection = value;
    }

    public int Compare(Group x, Group y)
    {
        // A null group or a DBNull key counts as empty.
        var xIsEmpty = x == null || x.Key is DBNull;
        var yIsEmpty = y == null || y.Key is DBNull;
        int r;
        if (!xIsEmpty && !yIsEmpty)
        {
            // A null key is treated as empty only when neither side was already empty by the test
            // above.
            xIsEmpty = x.Key == null;
            yIsEmpty = y.Key == null;
        }

        if (xIsEmpty && yIsEmpty)
        {
            r = 0;
        }
        else if (xIsEmpty)
        {
            // Empty keys rank lowest. For example, an empty x against a key of 5 gives -1 when
            // ascending and 1 when descending, so empties move to the end.
            r = -1;
        }
        else if (yIsEmpty)
        {
            r = 1;
        }
        else
        {
            // Non-empty keys must implement IComparable, or the cast throws InvalidCastException.
            r = ((IComparable)x.Key).CompareTo(y.Key);
        }

        if (GetSortDirection() != ListSortDirection.Ascending)
        {
            return -r;
        }

        return r;
    }

    private ListSortDirection sortDirection;
}
