/*
 * Sorts ArrayLists of layout items in place by the X or Y coordinate of their locations, using
 * nested comparers.
 */
using System;
using System.Collections;
internal class PointSorter
{
	internal static void SortByX(ArrayList items)
	{
		SortByXRange(items, 0, items.Count);
	}
	/// <summary>
	/// Only count elements starting at index are reordered, and the rest of the list is left
	/// untouched.
	/// </summary>
	internal static void SortByXRange(ArrayList items, int index, int count)
	{
		IComparer comparer = new XComparer();
		items.Sort(index, count, comparer);
	}
	internal static void SortByY(ArrayList items)
	{
		IComparer comparer = new YComparer();
		items.Sort(comparer);
	}
	private class YComparer : IComparer
	{
		/// <summary>
		/// Elements that are not ILayoutItem cause an ArgumentException. ArrayList.Sort is not
		/// stable, so items with equal coordinates may change their relative order.
		/// </summary>
		public int Compare(object x, object y)
		{
			ILayoutItem a = x as ILayoutItem;
			ILayoutItem b = y as ILayoutItem;
			if (a == null || b == null)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
			}
			float difference = a.Location().Y - b.Location().Y;
			// The sign of the float difference is used instead of casting it to int. A difference
			// of 0.3 therefore gives 1 rather than 0, and a NaN difference gives 0.
			if (difference < 0f)
			{
				return -1;
			}
			if (difference > 0f)
			{
				return 1;
			}
			return 0;
		}
	}
	private class XComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ILayoutItem a = x as ILayoutItem;
			ILayoutItem b = y as ILayoutItem;
			if (a == null || b == null)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 2));
			}
			float difference = a.Location().X - b.Location().X;
			if (difference < 0f)
			{
				return -1;
			}
			if (difference > 0f)
			{
				return 1;
			}
			return 0;
		}
	}
}
