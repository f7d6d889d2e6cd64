/*
 * Builds non-generic IComparer objects that order ListCursor instances by a geometric property of
 * each cursor's Current element, chosen from a SortDimension value. CreateComparer covers thirteen
 * dimensions and CreateSortComparer covers seven, with most of the latter in reverse order. Every
 * comparer follows the same steps: it casts both arguments to ListCursor and throws
 * ArgumentException if either cast fails. It then returns 0 when either Current is an EmptyCell,
 * reads one value from each side, and returns 0 when FloatComparer.AreEqual accepts the pair.
 * Otherwise it returns -1 or 1 by plain less-than.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using SortDimension = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum;

internal class PageElementComparerFactory
{
	/// <summary>
	/// Maps each named dimension to a new comparer. All of them sort smaller values first except
	/// AspectRatio, which puts the larger ratio first, and Default, which orders by Y and then by
	/// X.
	/// </summary>
	internal static IComparer CreateComparer(SortDimension dimension)
	{
		switch (dimension)
		{
		case SortDimension.Default:
			return new DefaultComparer();
		case SortDimension.Top:
			return new TopComparer();
		case SortDimension.Bottom:
			return new BottomComparer();
		case SortDimension.Left:
			return new LeftComparer();
		case SortDimension.Right:
			return new RightComparer();
		case SortDimension.Center:
			return new CenterComparer();
		case SortDimension.MassCenterX:
			return new MassCenterXComparer();
		case SortDimension.MassCenterY:
			return new MassCenterYComparer();
		case SortDimension.Height:
			return new HeightComparer();
		case SortDimension.Width:
			return new WidthComparer();
		case SortDimension.Area:
			return new AreaComparer();
		case SortDimension.AspectRatio:
			return new AspectRatioComparer();
		case SortDimension.Compactness:
			return new CompactnessComparer();
		default:
			// Any dimension not listed, including values outside the enum, ends here instead of
			// falling back to a default order.
			throw new InvalidOperationException(PdfNamedAction.b("", 17));
		}
	}

	/// <summary>
	/// Accepts only Bottom, Right, Height, Width, Area, AspectRatio and Compactness. For six of
	/// these the comparer puts larger values first. For AspectRatio it puts the smaller ratio
	/// first, so each case is the reverse of what CreateComparer gives for the same dimension.
	/// </summary>
	internal static IComparer CreateSortComparer(SortDimension dimension)
	{
		switch (dimension)
		{
		case SortDimension.Bottom:
			return new BottomEdgeComparer();
		case SortDimension.Right:
			return new RightEdgeComparer();
		case SortDimension.Height:
			return new HeightSortComparer();
		case SortDimension.Width:
			return new WidthSortComparer();
		case SortDimension.Area:
			return new AreaSortComparer();
		case SortDimension.AspectRatio:
			return new AspectRatioSortComparer();
		case SortDimension.Compactness:
			return new CompactnessSortComparer();
		default:
			// Top, Left, Center, MassCenterX, MassCenterY and Default have no entry in this switch
			// and throw here.
			throw new InvalidOperationException(PdfNamedAction.b("", 2));
		}
	}

	/// <summary>
	/// Orders by the Left edge of each element's bounds, smaller first.
	/// </summary>
	private class LeftComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			// The as casts give null both for a null argument and for an object of another type,
			// so both cases throw.
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 1));
			}
			// An EmptyCell is treated as equal to anything. It gets no position of its own, and a
			// sort can leave it next to either neighbour.
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			float a = first.Current.GetBounds().Left;
			float b = second.Current.GetBounds().Left;
			// Values within FloatComparer's tolerance tie, so two edges that differ only by
			// rounding do not get an arbitrary order.
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders by the Right edge of the bounds, smaller first.
	/// </summary>
	private class RightComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 17));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			float a = first.Current.GetBounds().Right;
			float b = second.Current.GetBounds().Right;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? -1 : 1;
		}
	}

	/// <summary>
	/// Uses the same Right edge as RightComparer with the result inverted. For example, Right
	/// values 50 and 80 give 1, so the element at 80 sorts first.
	/// </summary>
	private class RightEdgeComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 19));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			float a = first.Current.GetBounds().Right;
			float b = second.Current.GetBounds().Right;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? 1 : -1;
		}
	}

	/// <summary>
	/// Orders by the X coordinate of GetCenter only. The Y coordinate of the center is never read.
	/// </summary>
	private class CenterComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 17));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			float a = first.Current.GetCenter().X;
			float b = second.Current.GetCenter().X;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders by the Top value of the bounds, smaller first.
	/// </summary>
	private class TopComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 14));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			float a = first.Current.GetBounds().Top;
			float b = second.Current.GetBounds().Top;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders by the Bottom value of the bounds, smaller first.
	/// </summary>
	private class BottomComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 2));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			float a = first.Current.GetBounds().Bottom;
			float b = second.Current.GetBounds().Bottom;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? -1 : 1;
		}
	}

	/// <summary>
	/// Inverted Bottom comparison, so the element whose Bottom value is larger comes first.
	/// </summary>
	private class BottomEdgeComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 3));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			float a = first.Current.GetBounds().Bottom;
			float b = second.Current.GetBounds().Bottom;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? 1 : -1;
		}
	}

	/// <summary>
	/// Orders by the X coordinate returned by GetMassCenter, which is a separate call from the
	/// GetCenter used by CenterComparer.
	/// </summary>
	private class MassCenterXComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 4));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			float a = first.Current.GetMassCenter().X;
			float b = second.Current.GetMassCenter().X;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders by the Y coordinate of GetMassCenter, smaller first.
	/// </summary>
	private class MassCenterYComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 12));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			float a = first.Current.GetMassCenter().Y;
			float b = second.Current.GetMassCenter().Y;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders by width times height of the bounds, smaller area first.
	/// </summary>
	private class AreaComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 19));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			RectangleF firstBounds = first.Current.GetBounds();
			RectangleF secondBounds = second.Current.GetBounds();
			// Shape is ignored, so bounds of 4 by 5 and 2 by 10 both give 20 and compare as equal.
			float a = firstBounds.Width * firstBounds.Height;
			float b = secondBounds.Width * secondBounds.Height;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? -1 : 1;
		}
	}

	/// <summary>
	/// Same area product as AreaComparer with the result inverted, so the largest area comes first.
	/// </summary>
	private class AreaSortComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 13));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			RectangleF firstBounds = first.Current.GetBounds();
			RectangleF secondBounds = second.Current.GetBounds();
			float a = firstBounds.Width * firstBounds.Height;
			float b = secondBounds.Width * secondBounds.Height;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? 1 : -1;
		}
	}

	/// <summary>
	/// Orders by the height of the bounds, smaller first.
	/// </summary>
	private class HeightComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 19));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			float a = first.Current.GetBounds().Height;
			float b = second.Current.GetBounds().Height;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? -1 : 1;
		}
	}

	/// <summary>
	/// Inverted height comparison, so the tallest element comes first.
	/// </summary>
	private class HeightSortComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 4));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			float a = first.Current.GetBounds().Height;
			float b = second.Current.GetBounds().Height;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? 1 : -1;
		}
	}

	/// <summary>
	/// Orders by the width of the bounds, smaller first.
	/// </summary>
	private class WidthComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 0));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			float a = first.Current.GetBounds().Width;
			float b = second.Current.GetBounds().Width;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? -1 : 1;
		}
	}

	/// <summary>
	/// Inverted width comparison, so the widest element comes first.
	/// </summary>
	private class WidthSortComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 15));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			float a = first.Current.GetBounds().Width;
			float b = second.Current.GetBounds().Width;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? 1 : -1;
		}
	}

	/// <summary>
	/// Unlike the other comparers from CreateComparer, this one puts the larger width-to-height
	/// ratio first.
	/// </summary>
	private class AspectRatioComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 0));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			RectangleF firstBounds = first.Current.GetBounds();
			// RectangleF.IsEmpty is true when width or height is not positive. Rejecting such
			// bounds keeps the later division away from a zero or negative height.
			if (firstBounds.IsEmpty)
			{
				throw new ArgumentException(PdfNamedAction.b("", 0));
			}
			RectangleF secondBounds = second.Current.GetBounds();
			if (secondBounds.IsEmpty)
			{
				throw new ArgumentException(PdfNamedAction.b("", 0));
			}
			float a = firstBounds.Width / firstBounds.Height;
			float b = secondBounds.Width / secondBounds.Height;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			// For example, bounds of 4 by 2 give a ratio of 2 and bounds of 3 by 3 give 1. Since a
			// is larger, the result is -1 and the wider shape sorts first.
			return a < b ? 1 : -1;
		}
	}

	/// <summary>
	/// Same ratio and the same empty-bounds checks as AspectRatioComparer, but the result is not
	/// inverted, so the smaller ratio comes first.
	/// </summary>
	private class AspectRatioSortComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 12));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			RectangleF firstBounds = first.Current.GetBounds();
			if (firstBounds.IsEmpty)
			{
				throw new ArgumentException(PdfNamedAction.b("", 12));
			}
			RectangleF secondBounds = second.Current.GetBounds();
			if (secondBounds.IsEmpty)
			{
				throw new ArgumentException(PdfNamedAction.b("", 12));
			}
			float a = firstBounds.Width / firstBounds.Height;
			float b = secondBounds.Width / secondBounds.Height;
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders by GetPosition, comparing Y first and X only when the Y values tie.
	/// </summary>
	private class DefaultComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 5));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			PointF firstPosition = first.Current.GetPosition();
			PointF secondPosition = second.Current.GetPosition();
			// The sign of the difference decides the result. For example, Y values of 3 and 7 give
			// a negative difference and return -1.
			if (!FloatComparer.AreEqual(firstPosition.Y, secondPosition.Y))
			{
				return firstPosition.Y - secondPosition.Y < 0f ? -1 : 1;
			}
			// This is reached only when the Y values tie. Positions (10, 5) and (3, 5), for
			// example, return 1 because 10 minus 3 is positive.
			if (!FloatComparer.AreEqual(firstPosition.X, secondPosition.X))
			{
				return firstPosition.X - secondPosition.X < 0f ? -1 : 1;
			}
			return 0;
		}
	}

	/// <summary>
	/// Orders by the value from GetCompactness, smaller first, using the same tolerance test as the
	/// geometric comparers.
	/// </summary>
	private class CompactnessComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 12));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			var a = first.Current.GetCompactness();
			var b = second.Current.GetCompactness();
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? -1 : 1;
		}
	}

	/// <summary>
	/// Inverted compactness comparison, so the element with the larger compactness value comes
	/// first.
	/// </summary>
	private class CompactnessSortComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ListCursor first = x as ListCursor;
			ListCursor second = y as ListCursor;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 16));
			}
			if (first.Current is EmptyCell || second.Current is EmptyCell)
			{
				return 0;
			}
			var a = first.Current.GetCompactness();
			var b = second.Current.GetCompactness();
			if (FloatComparer.AreEqual(a, b))
			{
				return 0;
			}
			return a < b ? 1 : -1;
		}
	}
}
