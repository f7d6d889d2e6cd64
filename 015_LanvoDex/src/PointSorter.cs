/*
 * Sorts ArrayLists of LayoutElement in place, in ascending order of the X or Y of the point each
 * element returns from IsActive; SortRangeByX can also sort just a range of the list.
 */
using System;
using System.Collections;

internal class PointSorter
{
	internal static void SortByX(ArrayList list)
	{
		PointSorter.SortRangeByX(list, 0, list.Count);
	}

	internal static void SortRangeByX(ArrayList list, int index, int count)
	{
		IComparer comparer = new PointSorter.XComparer();
		// ArrayList.Sort does not keep the order of elements that compare equal.
		list.Sort(index, count, comparer);
	}

	internal static void SortByY(ArrayList list)
	{
		IComparer comparer = new PointSorter.YComparer();
		list.Sort(comparer);
	}

	private class YComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			LayoutElement first = x as LayoutElement;
			LayoutElement second = y as LayoutElement;
			if (first == null || second == null)
			{
				throw new ArgumentException("Args must be GraphicsPath elements");
			}
			// The float difference is reduced to its sign, for example Y 2.0 minus 3.5 gives -1.5
			// and so -1, because IComparer needs an int and casting the difference would turn
			// small gaps such as 0.4 into 0.
			float num = first.IsActive().Y - second.IsActive().Y;
			int result;
			if (num <= 0f)
			{
				if (num < 0f)
				{
					result = -1;
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				result = 1;
			}
			return result;
		}
	}

	private class XComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			LayoutElement first = x as LayoutElement;
			LayoutElement second = y as LayoutElement;
			if (first == null || second == null)
			{
				throw new ArgumentException("Args must be GraphicsPath elements");
			}
			float num = first.IsActive().X - second.IsActive().X;
			int result;
			if (num <= 0f)
			{
				if (num < 0f)
				{
					result = -1;
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				result = 1;
			}
			return result;
		}
	}
}
