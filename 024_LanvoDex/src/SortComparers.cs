/*
 * Supplies IComparer objects that order page elements by a geometric measure of their shapes. Two
 * static factories turn a PageElementSortDimensionEnum value into a new comparer: the primary one
 * covers thirteen dimensions, and the secondary one covers seven of them with comparers whose
 * non-tie results have the opposite sign to their primary counterparts. Every comparer runs the
 * same steps. It casts both arguments to IPageElement and throws ArgumentException when the check
 * against null fails, treats an EmptySeries shape as equal to anything, then reads one or two
 * values from each shape and returns 0 when GeometryHelper2.AreClose holds, otherwise -1 or 1. The
 * comparers keep no state between calls.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// Holds the two factories and the private comparer classes they create; the comparers are
/// reachable only through the factories.
/// </summary>
internal class SortComparers
{
	/// <summary>
	/// Maps each of the thirteen listed dimensions to its own comparer, creating a new instance on
	/// every call; any enum value not listed falls out of the switch and reaches the throw below.
	/// </summary>
	internal static IComparer GetPrimarySortComparer(PageElementSortDimensionEnum dimension)
	{
		switch (dimension)
		{
		case PageElementSortDimensionEnum.Default:
			return new DefaultComparer();
		case PageElementSortDimensionEnum.Top:
			return new TopEdgeComparer();
		case PageElementSortDimensionEnum.Bottom:
			return new BottomEdgeComparer();
		case PageElementSortDimensionEnum.Left:
			return new LeftEdgeComparer();
		case PageElementSortDimensionEnum.Right:
			return new RightEdgeComparer();
		case PageElementSortDimensionEnum.Center:
			return new CenterComparer();
		case PageElementSortDimensionEnum.MassCenterX:
			return new MassCenterXComparer();
		case PageElementSortDimensionEnum.MassCenterY:
			return new MassCenterYComparer();
		case PageElementSortDimensionEnum.Height:
			return new HeightComparer();
		case PageElementSortDimensionEnum.Width:
			return new WidthComparer();
		case PageElementSortDimensionEnum.Area:
			return new AreaComparer();
		case PageElementSortDimensionEnum.AspectRatio:
			return new AspectRatioComparer();
		case PageElementSortDimensionEnum.Compactness:
			return new CompactnessComparer();
		}
		// Reached only for a dimension with no case above, so callers get an
		// InvalidOperationException instead of a null comparer.
		throw new InvalidOperationException(PdfNamedAction.DecodeString("", 1));
	}

	/// <summary>
	/// Accepts only Bottom, Right, Height, Width, Area, AspectRatio and Compactness; Default, Top,
	/// Left, Center, MassCenterX and MassCenterY have no case here and end in the throw below.
	/// </summary>
	internal static IComparer GetSecondarySortComparer(PageElementSortDimensionEnum dimension)
	{
		switch (dimension)
		{
		case PageElementSortDimensionEnum.Bottom:
			return new BottomEdgeComparerReversed();
		case PageElementSortDimensionEnum.Right:
			return new RightEdgeComparerReversed();
		case PageElementSortDimensionEnum.Height:
			return new HeightComparerReversed();
		case PageElementSortDimensionEnum.Width:
			return new WidthComparerReversed();
		case PageElementSortDimensionEnum.Area:
			return new AreaComparerReversed();
		case PageElementSortDimensionEnum.AspectRatio:
			return new AspectRatioComparerReversed();
		case PageElementSortDimensionEnum.Compactness:
			return new CompactnessComparerReversed();
		}
		// Any dimension outside the seven cases above lands here and throws
		// InvalidOperationException.
		throw new InvalidOperationException(PdfNamedAction.DecodeString("", 0));
	}

	public SortComparers()
	{
	}

	/// <summary>
	/// Orders elements by the Left edge of their ViewBounds rectangles, smaller values first.
	/// </summary>
	private class LeftEdgeComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			// The `as` casts yield null both for null arguments and for objects that are not
			// IPageElement, so both kinds of input reach this check and cause an
			// ArgumentException.
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 4));
			}
			// An EmptySeries shape is reported equal to any other element, so no bounds are read
			// for it.
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			// Edges that differ only within the AreClose tolerance count as a tie, so tiny
			// floating-point noise in the bounds does not decide the order.
			if (GeometryHelper2.AreClose(firstBounds.Left, secondBounds.Left))
			{
				return 0;
			}
			// Outside the tolerance only the sign matters; for example, Left values 12 and 30 give
			// -1, putting the first element earlier.
			return firstBounds.Left < secondBounds.Left ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders elements by the Right edge of their ViewBounds, smaller values first, with the same
	/// null, EmptySeries and tolerance handling as the left-edge comparer.
	/// </summary>
	private class RightEdgeComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 16));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			if (GeometryHelper2.AreClose(firstBounds.Right, secondBounds.Right))
			{
				return 0;
			}
			return firstBounds.Right < secondBounds.Right ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders elements by the Right edge of their ViewBounds, larger values first.
	/// </summary>
	private class RightEdgeComparerReversed : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 15));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			if (GeometryHelper2.AreClose(firstBounds.Right, secondBounds.Right))
			{
				return 0;
			}
			// The result signs are swapped relative to RightEdgeComparer: Right values 40 and 25
			// give -1, so the element reaching further right sorts first; ties still return 0.
			return firstBounds.Right < secondBounds.Right ? 1 : -1;
		}
	}

	/// <summary>
	/// Compares only the X coordinate of each shape's Center point, so elements stacked vertically
	/// at the same horizontal centre compare equal.
	/// </summary>
	private class CenterComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 18));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			// Y coordinates of the centres play no part in the result.
			PointF firstCenter = first.Shape().Center();
			PointF secondCenter = second.Shape().Center();
			if (GeometryHelper2.AreClose(firstCenter.X, secondCenter.X))
			{
				return 0;
			}
			return firstCenter.X < secondCenter.X ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders elements by the Top edge of their ViewBounds, smaller values first.
	/// </summary>
	private class TopEdgeComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 11));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			if (GeometryHelper2.AreClose(firstBounds.Top, secondBounds.Top))
			{
				return 0;
			}
			// For example, Top values 100 and 50 give 1, so the second element is placed before
			// the first.
			return firstBounds.Top < secondBounds.Top ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders elements by the Bottom edge of their ViewBounds, smaller values first.
	/// </summary>
	private class BottomEdgeComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 1));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			if (GeometryHelper2.AreClose(firstBounds.Bottom, secondBounds.Bottom))
			{
				return 0;
			}
			return firstBounds.Bottom < secondBounds.Bottom ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders elements by the Bottom edge of their ViewBounds, larger values first; this is what
	/// the secondary factory returns for Bottom.
	/// </summary>
	private class BottomEdgeComparerReversed : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 17));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			if (GeometryHelper2.AreClose(firstBounds.Bottom, secondBounds.Bottom))
			{
				return 0;
			}
			// Bottom values 80 and 120 give 1 here, so the element with the larger Bottom sorts
			// first.
			return firstBounds.Bottom < secondBounds.Bottom ? 1 : -1;
		}
	}

	/// <summary>
	/// Compares the X coordinate of the point returned by the shape's Origin method, not the centre
	/// of the ViewBounds rectangle.
	/// </summary>
	private class MassCenterXComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 9));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			// Only X is used; two shapes whose Origin points share an X within tolerance compare
			// equal whatever their Y values.
			PointF firstOrigin = first.Shape().Origin();
			PointF secondOrigin = second.Shape().Origin();
			if (GeometryHelper2.AreClose(firstOrigin.X, secondOrigin.X))
			{
				return 0;
			}
			return firstOrigin.X < secondOrigin.X ? -1 : 1;
		}
	}

	/// <summary>
	/// Compares the Y coordinate of the point returned by the shape's Origin method; X is ignored.
	/// </summary>
	private class MassCenterYComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 3));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			PointF firstOrigin = first.Shape().Origin();
			PointF secondOrigin = second.Shape().Origin();
			if (GeometryHelper2.AreClose(firstOrigin.Y, secondOrigin.Y))
			{
				return 0;
			}
			return firstOrigin.Y < secondOrigin.Y ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders elements by the area of their ViewBounds rectangles, smaller areas first.
	/// </summary>
	private class AreaComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 13));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			// The area is Width times Height of the bounding rectangle, not of the shape itself;
			// for example, a 4 by 5 box gives 20 and a 2 by 8 box gives 16, so the comparison
			// returns 1.
			float firstArea = firstBounds.Width * firstBounds.Height;
			float secondArea = secondBounds.Width * secondBounds.Height;
			// Two areas within the AreClose tolerance are treated as equal, even when the
			// rectangles have different proportions.
			if (GeometryHelper2.AreClose(firstArea, secondArea))
			{
				return 0;
			}
			return firstArea < secondArea ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders elements by bounding-box area, larger areas first.
	/// </summary>
	private class AreaComparerReversed : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 12));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			float firstArea = firstBounds.Width * firstBounds.Height;
			float secondArea = secondBounds.Width * secondBounds.Height;
			if (GeometryHelper2.AreClose(firstArea, secondArea))
			{
				return 0;
			}
			// With areas 20 and 16 this returns -1, so the larger box comes first.
			return firstArea < secondArea ? 1 : -1;
		}
	}

	/// <summary>
	/// Orders elements by ViewBounds Height, shorter first.
	/// </summary>
	private class HeightComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 13));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			if (GeometryHelper2.AreClose(firstBounds.Height, secondBounds.Height))
			{
				return 0;
			}
			return firstBounds.Height < secondBounds.Height ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders elements by ViewBounds Height, taller first.
	/// </summary>
	private class HeightComparerReversed : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 6));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			if (GeometryHelper2.AreClose(firstBounds.Height, secondBounds.Height))
			{
				return 0;
			}
			return firstBounds.Height < secondBounds.Height ? 1 : -1;
		}
	}

	/// <summary>
	/// Orders elements by ViewBounds Width, narrower first.
	/// </summary>
	private class WidthComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 4));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			if (GeometryHelper2.AreClose(firstBounds.Width, secondBounds.Width))
			{
				return 0;
			}
			return firstBounds.Width < secondBounds.Width ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders elements by ViewBounds Width, wider first.
	/// </summary>
	private class WidthComparerReversed : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 17));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			if (GeometryHelper2.AreClose(firstBounds.Width, secondBounds.Width))
			{
				return 0;
			}
			return firstBounds.Width < secondBounds.Width ? 1 : -1;
		}
	}

	/// <summary>
	/// Compares the Width to Height ratio of each ViewBounds rectangle.
	/// </summary>
	private class AspectRatioComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 1));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			// RectangleF.IsEmpty is true when Width or Height is zero or negative, so this throws
			// before the division below could divide by a zero or negative height.
			if (firstBounds.IsEmpty || secondBounds.IsEmpty)
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 1));
			}
			// For example, an 8 by 2 box gives 4 and a 3 by 3 box gives 1; the ratios are compared
			// with the same AreClose tolerance as the other measures.
			float firstRatio = firstBounds.Width / firstBounds.Height;
			float secondRatio = secondBounds.Width / secondBounds.Height;
			if (GeometryHelper2.AreClose(firstRatio, secondRatio))
			{
				return 0;
			}
			return firstRatio < secondRatio ? 1 : -1;
		}
	}

	/// <summary>
	/// Compares the Width to Height ratio of each ViewBounds rectangle, returning the opposite sign
	/// to AspectRatioComparer for every non-tie result.
	/// </summary>
	private class AspectRatioComparerReversed : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 1));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			RectangleF firstBounds = first.Shape().ViewBounds();
			RectangleF secondBounds = second.Shape().ViewBounds();
			// Degenerate bounds with zero or negative width or height throw ArgumentException here
			// as well, rather than producing an infinite or NaN ratio.
			if (firstBounds.IsEmpty || secondBounds.IsEmpty)
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 1));
			}
			float firstRatio = firstBounds.Width / firstBounds.Height;
			float secondRatio = secondBounds.Width / secondBounds.Height;
			if (GeometryHelper2.AreClose(firstRatio, secondRatio))
			{
				return 0;
			}
			return firstRatio < secondRatio ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders elements by the shape's Position, using Y first and X only when the Y values are
	/// within tolerance of each other.
	/// </summary>
	private class DefaultComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 5));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			// Position is read through its own method and is not taken from ViewBounds.
			PointF firstPosition = first.Shape().Position();
			PointF secondPosition = second.Shape().Position();
			// A clear Y difference decides alone; for example, Y values 10 and 40 give a delta of
			// -30 and a result of -1, whatever the X values are.
			if (!GeometryHelper2.AreClose(firstPosition.Y, secondPosition.Y))
			{
				float deltaY = firstPosition.Y - secondPosition.Y;
				return deltaY < 0f ? -1 : 1;
			}
			// Reached only when the Y values are close; for example, positions (10, 5) and (3, 5)
			// fall through to X, and the delta of 7 gives 1.
			if (GeometryHelper2.AreClose(firstPosition.X, secondPosition.X))
			{
				return 0;
			}
			float deltaX = firstPosition.X - secondPosition.X;
			return deltaX < 0f ? -1 : 1;
		}
	}

	/// <summary>
	/// Compares the values returned by each shape's Rotation method, smaller first, with the
	/// AreClose tolerance deciding ties.
	/// </summary>
	private class CompactnessComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 0));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			// Rotation is called again on the line below instead of being kept in a local, so each
			// comparison calls it twice per element.
			if (GeometryHelper2.AreClose(first.Shape().Rotation(), second.Shape().Rotation()))
			{
				return 0;
			}
			return first.Shape().Rotation() < second.Shape().Rotation() ? -1 : 1;
		}
	}

	/// <summary>
	/// Compares the values returned by each shape's Rotation method, larger first; it is the
	/// Compactness choice in the secondary factory.
	/// </summary>
	private class CompactnessComparerReversed : IComparer
	{
		public int Compare(object x, object y)
		{
			IPageElement first = x as IPageElement;
			IPageElement second = y as IPageElement;
			if (IPageElement.AreEqual(first, null) || IPageElement.AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.DecodeString("", 7));
			}
			if (first.Shape() is EmptySeries || second.Shape() is EmptySeries)
			{
				return 0;
			}
			if (GeometryHelper2.AreClose(first.Shape().Rotation(), second.Shape().Rotation()))
			{
				return 0;
			}
			// Apart from the swapped 1 and -1 on this line, the steps match CompactnessComparer.
			return first.Shape().Rotation() < second.Shape().Rotation() ? 1 : -1;
		}
	}
}
