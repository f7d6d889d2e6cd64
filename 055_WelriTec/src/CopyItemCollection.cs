/*
 * Sorts CopyItem entries in place by ascending allotted space, with picture items before those
 * without on ties, using a quadratic pass built on CopyItem.CompareTo and Swap.
 */
using System.Collections.Generic;

internal class CopyItemCollection : List<CopyItem>
{

    /// <summary>
    /// Sort the copy item collection.
    /// </summary>
    public void SortByPosition()
    {
        if (Count == 0)
        {
            return;
        }

        for (int i = Count - 1; i >= 0; i--)
        {
            // Each inner pass leaves the largest of slots 0..i at i; equal items are never
            // swapped.
            for (int k = i - 1; k >= 0; k--)
            {
                CopyItem item = base[i];
                CopyItem item2 = base[k];
                if (item.CompareTo(item2) < 0)
                {
                    // Swap only exchanges the locals, so both slots are written back.
                    Swap(ref item, ref item2);
                    base[i] = item;
                    base[k] = item2;
                }
            }
        }
    }

    /// <summary>
    /// Swap the two items.
    /// </summary>
    public void Swap(ref CopyItem first, ref CopyItem second)
    {
        CopyItem item = first;
        first = second;
        second = item;
    }
}
