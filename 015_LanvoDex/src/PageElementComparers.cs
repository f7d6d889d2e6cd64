/*
 * Builds non-generic IComparer objects that order ItemLocation values by one measure of their
 * Item: an edge, center or Anchor() coordinate, height, width, area, width-to-height ratio, the
 * Scale() value, or a Y-then-X point. GetSortComparer maps a PageElementSortDimensionEnum value to
 * a comparer. GetAlternateSortComparer maps a subset of the values to comparers that give the
 * opposite order for the same measure. Every comparer casts both arguments, throws
 * ArgumentException unless both are ItemLocation, returns 0 when either Item is EmptyProperties,
 * and treats values that GeometryComparer.AreClose reports as close as equal before comparing with
 * <. The comparers hold no fields, so each instance is independent of the others.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// Nested comparer types are private, so callers reach them only through the two factory methods
/// below.
/// </summary>
internal class PageElementComparers
{
	/// <summary>
	/// Returns a fresh comparer on each call for the thirteen dimensions listed; any other enum
	/// value falls out of the switch and reaches the throw.
	/// </summary>
	internal static IComparer GetSortComparer(PageElementSortDimensionEnum dimension)
	{
		switch (dimension)
		{
		case PageElementSortDimensionEnum.Default:
			return new DefaultComparer();
		case PageElementSortDimensionEnum.Top:
			return new TopComparer();
		case PageElementSortDimensionEnum.Bottom:
			return new BottomComparer();
		case PageElementSortDimensionEnum.Left:
			return new LeftComparer();
		case PageElementSortDimensionEnum.Right:
			return new RightComparer();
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
		// Reached only for a dimension with no case above; the exception message comes from
		// PdfNamedAction.b.
		throw new InvalidOperationException(PdfNamedAction.b("", 1));
	}

	/// <summary>
	/// Covers only Bottom, Right, Height, Width, Area, AspectRatio and Compactness. Default, Top,
	/// Left, Center, MassCenterX and MassCenterY have no alternate here and throw
	/// InvalidOperationException.
	/// </summary>
	internal static IComparer GetAlternateSortComparer(PageElementSortDimensionEnum dimension)
	{
		switch (dimension)
		{
		case PageElementSortDimensionEnum.Bottom:
			return new BottomEdgeComparer();
		case PageElementSortDimensionEnum.Right:
			return new RightEdgeComparer();
		case PageElementSortDimensionEnum.Height:
			return new HeightAlternateComparer();
		case PageElementSortDimensionEnum.Width:
			return new WidthAlternateComparer();
		case PageElementSortDimensionEnum.Area:
			return new AreaAlternateComparer();
		case PageElementSortDimensionEnum.AspectRatio:
			return new AspectRatioAlternateComparer();
		case PageElementSortDimensionEnum.Compactness:
			return new CompactnessAlternateComparer();
		}
		throw new InvalidOperationException(PdfNamedAction.b("", 6));
	}

	private class LeftComparer : IComparer
	{
		/// <summary>
		/// Sorts by the Left coordinate of Bounds(), smaller first. For example, Left 10 against
		/// Left 40 returns -1, unless AreClose reports the two values as close.
		/// </summary>
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			// The as-casts turn both a null argument and an argument of another type into null, so
			// either case throws here rather than later.
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 2));
			}
			// An EmptyProperties item ranks equal to anything, which leaves its place in the sort
			// to the sorting algorithm.
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			// Near-equal coordinates count as ties, so tiny floating-point differences do not
			// reorder elements.
			if (GeometryComparer.AreClose(firstBounds.Left, secondBounds.Left))
			{
				return 0;
			}
			return firstBounds.Left < secondBounds.Left ? -1 : 1;
		}
	}

	/// <summary>
	/// Same pattern as LeftComparer, but keyed on Bounds().Right with the smaller value first.
	/// </summary>
	private class RightComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 9));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			if (GeometryComparer.AreClose(firstBounds.Right, secondBounds.Right))
			{
				return 0;
			}
			return firstBounds.Right < secondBounds.Right ? -1 : 1;
		}
	}

	/// <summary>
	/// Reverse of RightComparer: a larger Right value sorts first. Right 300 against Right 120
	/// returns -1.
	/// </summary>
	private class RightEdgeComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 9));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			if (GeometryComparer.AreClose(firstBounds.Right, secondBounds.Right))
			{
				return 0;
			}
			return firstBounds.Right < secondBounds.Right ? 1 : -1;
		}
	}

	/// <summary>
	/// Compares only the X of GetCenter(), so two items with the same horizontal center tie
	/// whatever their vertical position.
	/// </summary>
	private class CenterComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 0));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			PointF firstCenter = first.Item.GetCenter();
			PointF secondCenter = second.Item.GetCenter();
			if (GeometryComparer.AreClose(firstCenter.X, secondCenter.X))
			{
				return 0;
			}
			return firstCenter.X < secondCenter.X ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders by Bounds().Top with the smaller value first; in RectangleF, Top equals Y.
	/// </summary>
	private class TopComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 10));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			if (GeometryComparer.AreClose(firstBounds.Top, secondBounds.Top))
			{
				return 0;
			}
			return firstBounds.Top < secondBounds.Top ? -1 : 1;
		}
	}

	/// <summary>
	/// Orders by Bounds().Bottom, which for RectangleF is Y + Height, with the smaller value first.
	/// </summary>
	private class BottomComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 10));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			if (GeometryComparer.AreClose(firstBounds.Bottom, secondBounds.Bottom))
			{
				return 0;
			}
			return firstBounds.Bottom < secondBounds.Bottom ? -1 : 1;
		}
	}

	/// <summary>
	/// Reverse of BottomComparer: the larger Bottom sorts first. Bottom 500 against Bottom 200
	/// returns -1.
	/// </summary>
	private class BottomEdgeComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 7));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			if (GeometryComparer.AreClose(firstBounds.Bottom, secondBounds.Bottom))
			{
				return 0;
			}
			return firstBounds.Bottom < secondBounds.Bottom ? 1 : -1;
		}
	}

	/// <summary>
	/// Uses the X of the point returned by Anchor() instead of a Bounds() value, with the smaller X
	/// first.
	/// </summary>
	private class MassCenterXComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 3));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			PointF firstOrigin = first.Item.Anchor();
			PointF secondOrigin = second.Item.Anchor();
			if (GeometryComparer.AreClose(firstOrigin.X, secondOrigin.X))
			{
				return 0;
			}
			return firstOrigin.X < secondOrigin.X ? -1 : 1;
		}
	}

	/// <summary>
	/// Same as MassCenterXComparer, but on the Y of Anchor().
	/// </summary>
	private class MassCenterYComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 8));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			PointF firstOrigin = first.Item.Anchor();
			PointF secondOrigin = second.Item.Anchor();
			if (GeometryComparer.AreClose(firstOrigin.Y, secondOrigin.Y))
			{
				return 0;
			}
			return firstOrigin.Y < secondOrigin.Y ? -1 : 1;
		}
	}

	/// <summary>
	/// Ranks by the area of Bounds(), smaller first.
	/// </summary>
	private class AreaComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 17));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			// Area is Width × Height of the bounds. For example, 20×5 gives 100 and 10×12 gives
			// 120, so the first item sorts before the second.
			float firstArea = firstBounds.Width * firstBounds.Height;
			float secondArea = secondBounds.Width * secondBounds.Height;
			if (GeometryComparer.AreClose(firstArea, secondArea))
			{
				return 0;
			}
			return firstArea < secondArea ? -1 : 1;
		}
	}

	/// <summary>
	/// Reverse of AreaComparer: the larger area sorts first.
	/// </summary>
	private class AreaAlternateComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 8));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			float firstArea = firstBounds.Width * firstBounds.Height;
			float secondArea = secondBounds.Width * secondBounds.Height;
			if (GeometryComparer.AreClose(firstArea, secondArea))
			{
				return 0;
			}
			// The result signs are swapped compared with AreaComparer, so 120 against 100 returns
			// -1.
			return firstArea < secondArea ? 1 : -1;
		}
	}

	/// <summary>
	/// Orders by Bounds().Height, shorter first.
	/// </summary>
	private class HeightComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 1));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			if (GeometryComparer.AreClose(firstBounds.Height, secondBounds.Height))
			{
				return 0;
			}
			return firstBounds.Height < secondBounds.Height ? -1 : 1;
		}
	}

	/// <summary>
	/// Reverse of HeightComparer: the taller item sorts first.
	/// </summary>
	private class HeightAlternateComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 7));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			if (GeometryComparer.AreClose(firstBounds.Height, secondBounds.Height))
			{
				return 0;
			}
			return firstBounds.Height < secondBounds.Height ? 1 : -1;
		}
	}

	/// <summary>
	/// Orders by Bounds().Width, narrower first.
	/// </summary>
	private class WidthComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 15));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			if (GeometryComparer.AreClose(firstBounds.Width, secondBounds.Width))
			{
				return 0;
			}
			return firstBounds.Width < secondBounds.Width ? -1 : 1;
		}
	}

	/// <summary>
	/// Reverse of WidthComparer: the wider item sorts first.
	/// </summary>
	private class WidthAlternateComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 5));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			if (GeometryComparer.AreClose(firstBounds.Width, secondBounds.Width))
			{
				return 0;
			}
			return firstBounds.Width < secondBounds.Width ? 1 : -1;
		}
	}

	/// <summary>
	/// Ranks by Width / Height of Bounds(), with the larger ratio first. This is the opposite
	/// direction to most primary comparers in this class.
	/// </summary>
	private class AspectRatioComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 8));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			// RectangleF.IsEmpty is true when Width or Height is zero or negative, so this throw
			// runs before the division below could divide by a zero height.
			if (firstBounds.IsEmpty || secondBounds.IsEmpty)
			{
				throw new ArgumentException(PdfNamedAction.b("", 8));
			}
			// For example, 200×100 gives a ratio of 2.0 and 100×100 gives 1.0.
			float firstRatio = firstBounds.Width / firstBounds.Height;
			float secondRatio = secondBounds.Width / secondBounds.Height;
			if (GeometryComparer.AreClose(firstRatio, secondRatio))
			{
				return 0;
			}
			// With ratios 2.0 and 1.0, the first is not less than the second, so the result is -1
			// and the wider shape goes first.
			return firstRatio < secondRatio ? 1 : -1;
		}
	}

	/// <summary>
	/// Mirrors AspectRatioComparer, including the IsEmpty throw, but puts the smaller ratio first.
	/// </summary>
	private class AspectRatioAlternateComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 10));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			RectangleF firstBounds = first.Item.Bounds();
			RectangleF secondBounds = second.Item.Bounds();
			if (firstBounds.IsEmpty || secondBounds.IsEmpty)
			{
				throw new ArgumentException(PdfNamedAction.b("", 10));
			}
			float firstRatio = firstBounds.Width / firstBounds.Height;
			float secondRatio = secondBounds.Width / secondBounds.Height;
			if (GeometryComparer.AreClose(firstRatio, secondRatio))
			{
				return 0;
			}
			// Ratios 1.0 against 2.0 return -1 here, so the narrower shape sorts first.
			return firstRatio < secondRatio ? -1 : 1;
		}
	}

	/// <summary>
	/// Two-key ordering on the PointF returned by Item.IsEnabled(): Y decides first, and X breaks
	/// ties.
	/// </summary>
	private class DefaultComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 7));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			// Each item is queried once, and the same point is reused for both keys.
			PointF firstPoint = first.Item.IsEnabled();
			PointF secondPoint = second.Item.IsEnabled();
			// If the Y values differ beyond the AreClose tolerance, the sign of their difference
			// decides. Points (5, 10) and (50, 30) give -1 from Y alone.
			if (!GeometryComparer.AreClose(firstPoint.Y, secondPoint.Y))
			{
				return firstPoint.Y - secondPoint.Y < 0f ? -1 : 1;
			}
			// Reached only when the Y values are close. Points (50, 10) and (5, 10) then compare
			// by X and return 1.
			if (!GeometryComparer.AreClose(firstPoint.X, secondPoint.X))
			{
				return firstPoint.X - secondPoint.X < 0f ? -1 : 1;
			}
			// A tie on both axes leaves the two items unordered relative to each other.
			return 0;
		}
	}

	/// <summary>
	/// Orders by the float returned by Item.Scale(), smaller first.
	/// </summary>
	private class CompactnessComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 10));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			// Scale() is called again on the comparison line below, so each item is queried twice
			// whenever the values are not close.
			if (GeometryComparer.AreClose(first.Item.Scale(), second.Item.Scale()))
			{
				return 0;
			}
			// For example, Scale() values 0.4 and 0.9 give -1.
			return first.Item.Scale() < second.Item.Scale() ? -1 : 1;
		}
	}

	/// <summary>
	/// Reverse of CompactnessComparer: the larger Scale() value sorts first.
	/// </summary>
	private class CompactnessAlternateComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ItemLocation first = x as ItemLocation;
			ItemLocation second = y as ItemLocation;
			if (first == null || second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 10));
			}
			if (first.Item is EmptyProperties || second.Item is EmptyProperties)
			{
				return 0;
			}
			if (GeometryComparer.AreClose(first.Item.Scale(), second.Item.Scale()))
			{
				return 0;
			}
			// With Scale() values 0.4 and 0.9, this returns 1, so the 0.9 item sorts first.
			return first.Item.Scale() < second.Item.Scale() ? 1 : -1;
		}
	}
}
