/*
 * Holds wrap shapes and sorts them in place with a nested-loop exchange sort driven by
 * WrapShape.CompareTo, leaving them ordered by ascending Left.
 */
using System.Collections.Generic;

internal class WrapShapeList : List<WrapShape>
{
    public void SortShapes()
    {
        if (base.Count == 0)
        {
            return;
        }
        for (int i = base.Count - 1; i >= 0; i--)
        {
            for (int j = i - 1; j >= 0; j--)
            {
                // Example with Lefts 30, 10, 20: i=2 swaps 20 with 30, then i=1 swaps 10 with 20,
                // giving 10, 20, 30.
                WrapShape left = this[i];
                WrapShape right = this[j];
                if (left.CompareTo(right) < 0)
                {
                    // Swap only exchanges the two locals, so both list slots are written back
                    // afterwards.
                    Swap(ref left, ref right);
                    this[i] = left;
                    this[j] = right;
                }
            }
        }
    }

    public void Swap(ref WrapShape left, ref WrapShape right)
    {
        WrapShape temp = left;
        left = right;
        right = temp;
    }
}
