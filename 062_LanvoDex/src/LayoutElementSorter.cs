/// <summary>
/// Sorts ArrayLists of LayoutElement objects in place, in ascending order of their Location X or Y
/// coordinate, by handing a private IComparer to ArrayList.Sort. SortByX sorts the whole list by
/// passing its full range to SortRangeByX, while SortByY sorts the whole list directly.
/// ArrayList.Sort is not stable, so elements with equal coordinates may end up in any relative
/// order.
/// </summary>
internal class LayoutElementSorter
{
    internal static void SortByX(System.Collections.ArrayList elements)
    {
        SortRangeByX(elements, 0, elements.Count);
    }

    internal static void SortRangeByX(System.Collections.ArrayList elements,
        int index, int count)
    {
        System.Collections.IComparer comparer = new PointXComparer();
        // Only the count elements starting at index are reordered; the elements outside that range
        // keep their positions.
        elements.Sort(index, count, comparer);
    }

    internal static void SortByY(System.Collections.ArrayList elements)
    {
        System.Collections.IComparer comparer = new PointYComparer();
        elements.Sort(comparer);
    }

    /// <summary>
    /// Compares Y-coordinates.
    /// </summary>
    private class PointYComparer : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutElement first = x as LayoutElement;
            LayoutElement second = y as LayoutElement;
            // Any argument that is not a LayoutElement, null included, aborts the sort with this
            // exception.
            if (first == null || second == null)
            {
                throw new System.ArgumentException("comparee1 must be Line2D and "
                    + "comparee2 must be Line2D");
            }
            // Returning the sign of the difference, rather than casting it to int, keeps a
            // fractional gap such as 0.4 from collapsing to equal.
            float difference = first.Location.Y - second.Location.Y;
            if (difference < 0)
            {
                return -1;
            }
            if (difference > 0)
            {
                return 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Compares X-coordinates.
    /// </summary>
    private class PointXComparer : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutElement first = x as LayoutElement;
            LayoutElement second = y as LayoutElement;
            if (first == null || second == null)
            {
                throw new System.ArgumentException("comparee1 must be Line2D and "
                    + "comparee2 must be Line2D");
            }
            float difference = first.Location.X - second.Location.X;
            if (difference < 0)
            {
                return -1;
            }
            if (difference > 0)
            {
                return 1;
            }
            return 0;
        }
    }
}
