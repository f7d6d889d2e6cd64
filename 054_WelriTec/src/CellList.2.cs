/*
 * A list of ShapeRegion items that can be put in ascending order of each region's Left, using
 * ShapeRegion.CompareTo.
 */
using System;
using System.Collections.Generic;

internal class CellList : List<ShapeRegion>
{
    public void QuickSortCells()
    {
        // For each i from the end, every earlier item that compares greater is swapped into i, so
        // i ends up holding the largest of 0..i.
        for (int i = base.Count - 1; i >= 0; i--)
        {
            for (int j = i - 1; j >= 0; j--)
            {
                ShapeRegion local1 = base[i];
                ShapeRegion local2 = base[j];
                if (local1.CompareTo(local2) < 0)
                {
                    this.SwapCells(ref local1, ref local2);
                    base[i] = local1;
                    base[j] = local2;
                }
            }
        }
    }

    public void SwapCells(ref ShapeRegion A_0, ref ShapeRegion A_1)
    {
        ShapeRegion local = A_0;
        A_0 = A_1;
        A_1 = local;
    }
}
