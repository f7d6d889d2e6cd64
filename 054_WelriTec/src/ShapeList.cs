/// <summary>
/// Holds WrapShape items and sorts them in place by WrapShape.CompareTo, using nested pairwise
/// swaps rather than the framework sort.
/// </summary>
internal class ShapeList : global::System.Collections.Generic.List<WrapShape>
{
    public void SortShapes()
    {
        if (Count == 0)
        {
            return;
        }
        for (int i = Count - 1; i >= 0; i--)
        {
            for (int j = i - 1; j >= 0; j--)
            {
                WrapShape x = base[i];
                WrapShape y = base[j];
                // When a later item compares lower, the two swap, so base[i] keeps the larger;
                // each inner pass leaves the largest of 0..i at i, giving ascending order.
                if (x.CompareTo(y) < 0)
                {
                    Swap(ref x, ref y);
                    base[i] = x;
                    base[j] = y;
                }
            }
        }
    }

    public void Swap(ref WrapShape first, ref WrapShape second)
    {
        WrapShape temp = first;
        first = second;
        second = temp;
    }
}
