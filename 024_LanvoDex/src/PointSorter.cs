/*
 * Sorts ArrayLists of Block2 items in ascending order of the X or Y of the PointF that each item's
 * __nd4735e3a265e16eee03f5971 returns, with one private IComparer per axis. Any item that is not a
 * Block2 makes the comparer throw ArgumentException.
 */
using System;
using System.Drawing;
using System.Collections;

internal class PointSorter
{
	internal static void SortByX(ArrayList A_0)
	{
		SortRangeByX(A_0, 0, A_0.Count);
	}

	/// <summary>
	/// A_1 is the start index and A_2 the count; a range past the list's end makes ArrayList.Sort
	/// throw.
	/// </summary>
	internal static void SortRangeByX(ArrayList A_0, int A_1, int A_2)
	{
		IComparer comparer = new XCoordinateComparer();
		A_0.Sort(A_1, A_2, comparer);
	}

	internal static void SortByY(ArrayList A_0)
	{
		IComparer comparer = new YCoordinateComparer();
		A_0.Sort(comparer);
	}

	private class YCoordinateComparer : IComparer
	{
		public Int32 Compare(Object x, Object y)
		{
			Block2 first = x as Block2;
			Block2 second = y as Block2;
			if (first == null || second == null)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
			}
			PointF firstPoint = first.__nd4735e3a265e16eee03f5971();
			PointF secondPoint = second.__nd4735e3a265e16eee03f5971();
			// The sign of the difference sets the result, so 2.5 against 4.0 gives -1.5 and
			// returns -1; a NaN coordinate falls through to 0.
			Single difference = firstPoint.Y - secondPoint.Y;
			if (difference < 0.0f)
			{
				return -1;
			}
			if (difference > 0.0f)
			{
				return 1;
			}
			return 0;
		}
	}

	private class XCoordinateComparer : IComparer
	{
		public Int32 Compare(Object x, Object y)
		{
			Block2 first = x as Block2;
			Block2 second = y as Block2;
			if (first == null || second == null)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 0));
			}
			PointF firstPoint = first.__nd4735e3a265e16eee03f5971();
			PointF secondPoint = second.__nd4735e3a265e16eee03f5971();
			Single difference = firstPoint.X - secondPoint.X;
			if (difference < 0.0f)
			{
				return -1;
			}
			if (difference > 0.0f)
			{
				return 1;
			}
			return 0;
		}
	}

}
