/// <summary>
/// Sorts ArrayLists of LayoutItem objects in ascending order by the X or Y coordinate of each
/// item's location, over the whole list or, for X, over a sub-range.
/// </summary>
internal class ListSorter {
    internal static void Sort(System.Collections.ArrayList list) {
        ListSorter.SortRangeByX(list, 0, list.Count);
    }
    /// <summary>
    /// Only the count elements starting at index are reordered and the rest stay in place;
    /// ArrayList.Sort throws if the range runs past the list.
    /// </summary>
    internal static void SortRangeByX(System.Collections.ArrayList list, int index, int count) {
        System.Collections.IComparer icomparer = new ListSorter.PointXComparer();
        list.Sort(index, count, icomparer);
    }
    internal static void SortByY(System.Collections.ArrayList list) {
        System.Collections.IComparer icomparer = new ListSorter.PointYComparer();
        list.Sort(icomparer);
    }
    private class PointYComparer : System.Collections.IComparer {
        /// <summary>
        /// Any element that is not a LayoutItem, null included, makes the comparison throw. Only
        /// the sign of the difference is returned: Y values 4.5 and 2 differ by 2.5, giving 1. A
        /// NaN coordinate yields 0, since both tests fail.
        /// </summary>
        public int Compare(object x, object y) {
            LayoutItem first = x as LayoutItem;
            LayoutItem second = y as LayoutItem;
            if (first == null || second == null) {
                throw new System.ArgumentException("");
            }
            float num = first.GetLocation().Y - second.GetLocation().Y;
            int result;
            if (num > 0f) {
                result = 1;
            }
            else if (num < 0f) {
                result = -1;
            }
            else {
                result = 0;
            }
            return result;
        }
    }
    /// <summary>
    /// Same rule as the Y comparer, applied to X; equal X values return 0, and ArrayList.Sort is
    /// not stable, so such items may swap places.
    /// </summary>
    private class PointXComparer : System.Collections.IComparer {
        public int Compare(object x, object y) {
            LayoutItem first = x as LayoutItem;
            LayoutItem second = y as LayoutItem;
            if (first == null || second == null) {
                throw new System.ArgumentException("");
            }
            float num = first.GetLocation().X - second.GetLocation().X;
            int result;
            if (num > 0f) {
                result = 1;
            }
            else if (num < 0f) {
                result = -1;
            }
            else {
                result = 0;
            }
            return result;
        }
    }
}
