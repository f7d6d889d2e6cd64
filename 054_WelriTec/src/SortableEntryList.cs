/*
 * Sorts ComparableEntry items in place into ascending CompareTo order with a quadratic exchange
 * pass.
 */
using System;
using System.Collections.Generic;

internal class SortableEntryList : List<ComparableEntry>
{
    public void Sort()
    {
        if (base.Count == 0)
        {
            return;
        }
        // Each outer pass leaves the largest of positions 0..num at num; for 3,1,2 the first pass
        // gives 2,1,3 and the second gives 1,2,3.
        for (int num = base.Count - 1; num >= 0; num--)
        {
            for (int num2 = num - 1; num2 >= 0; num2--)
            {
                ComparableEntry x = base[num];
                ComparableEntry y = base[num2];
                if (x.CompareTo(y) < 0)
                {
                    Swap(ref x, ref y);
                    base[num] = x;
                    base[num2] = y;
                }
            }
        }
    }

    public void Swap(ref ComparableEntry first, ref ComparableEntry second)
    {
        ComparableEntry temp = first;
        first = second;
        second = temp;
    }
}
