/*
 * Sorts ArrayLists of LayoutElement objects in place using two private IComparer classes. The
 * order is ascending by the X or Y of the point that each element's IsEnabled returns, and
 * SortByXRange limits the X sort to a slice.
 */
using System;
using System.Collections;


// This class sorts the selected items after their coordinates

internal class ListUtil
{
    private class YComparer : IComparer             // sort by Y-coordinate
    {
        #region IComparer Members

        /// <summary>
        /// Returns the sign of the Y difference: Y 10 against Y 25 gives -15 and so -1, which
        /// places the first element earlier; equal values give 0.
        /// </summary>
        public int Compare(object x, object y)
        {
            #region MyRegion
            int result;
            // Any argument that is not a LayoutElement, null included, aborts the sort with an
            // exception.
            if (!(x is LayoutElement) ||
                !(y is LayoutElement))
                throw new ArgumentException("");
            #endregion

            LayoutElement left = x as LayoutElement;
            LayoutElement right = y as LayoutElement;

            float difference = left.IsEnabled().Y -
                  right.IsEnabled().Y;

            if (difference < 0)
            {
                result = -1;
            }
            else if (difference > 0)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
            return result;
        }

        #endregion
    }
    private class XComparer : IComparer             // sort by X-coordinate
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            #region MyRegion
            int result;
            if (!(x is LayoutElement) ||
                !(y is LayoutElement))
                throw new ArgumentException("");
            #endregion

            LayoutElement left = x as LayoutElement;
            LayoutElement right = y as LayoutElement;

            float difference = left.IsEnabled().X -
                 right.IsEnabled().X;

            if (difference < 0)
            {
                result = -1;
            }
            else if (difference > 0)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
            return result;
        }

        #endregion
    }

    internal static void SortByX(ArrayList list)
    {
        SortByXRange(list, 0, list.Count);
    }

    /// <summary>
    /// Sorts only the count elements starting at index, and the rest of the list keeps its order.
    /// ArrayList.Sort is not stable, so elements with equal X may swap.
    /// </summary>
    internal static void SortByXRange(ArrayList list, int index, int count)
    {
        IComparer IComparer = new XComparer();
        list.Sort(index, count, IComparer);
    }

    internal static void SortByY(ArrayList list)
    {
        IComparer IComparer = new YComparer();
        list.Sort(IComparer);
    }
}
