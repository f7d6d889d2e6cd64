/*
 * Orders LayoutItems by descending horizontal gap, because the operands are swapped, which is the
 * reverse of LayoutItem.CompareTo.
 */
using System.Collections.Generic;

internal class LayoutItemComparer : IComparer<LayoutItem>
{
    public int Compare(LayoutItem x, LayoutItem y)
    {
        LayoutItem first = x;
        LayoutItem second = y;
        return second.GetHorizontalGap().CompareTo(first.GetHorizontalGap());
    }
}
