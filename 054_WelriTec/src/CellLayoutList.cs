/*
 * Sorts CellLayout items in place by left edge with a nested-loop sort built on
 * CellLayout.CompareTo, exchanging pairs through Swap.
 */
using System;
using System.Collections.Generic;

internal class CellLayoutList : List<CellLayout>
{
    public void Sort()
    {
        int outer;
        int inner;
        for (outer = this.Count - 1; outer >= 0; outer--)
        {
            for (inner = outer - 1; inner >= 0; inner--)
            {
                CellLayout first = this[outer] as CellLayout;
                CellLayout second = this[inner] as CellLayout;
                // After each inner pass the outer slot holds the greatest of slots 0..outer, so
                // left edges end ascending; a layout with empty bounds compares as -1 and always
                // swaps.
                if (first.CompareTo(second) < 0)
                {
                    this.Swap(ref first, ref second);
                    this[outer] = first;
                    this[inner] = second;
                }
            }
        }

        return;
    }

    public void Swap(ref CellLayout left, ref CellLayout right)
    {
        CellLayout temp = left;
        left = right;
        right = temp;
    }
}
