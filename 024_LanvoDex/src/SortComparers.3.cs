/*
 * Builds IComparer instances that order IRun objects by a geometric measure of the page element
 * each run returns from GetElement(). CreateSortComparer and CreateReadingOrderComparer map a
 * PageElementSortDimensionEnum value to one of the private comparer classes and throw
 * InvalidOperationException for any value they do not handle. Every comparer follows the same
 * steps: cast both arguments to IRun, reject a missing run with ArgumentException, report a tie
 * when either element is an ElementGroup, then compare one float value, treating values that
 * FloatEquality.AreEqual accepts as equal as a tie. The comparers keep no state, so one instance
 * can be reused across sorts.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// Holds the two factory methods and the comparer classes they return; the comparers are private,
/// so callers only ever see them as IComparer.
/// </summary>
internal class SortComparers
{
    /// <summary>
    /// Returns an ascending comparer for each dimension it handles except AspectRatio, whose
    /// comparer puts the larger width-to-height ratio first; a new comparer object is created on
    /// each call.
    /// </summary>
    internal static IComparer CreateSortComparer(PageElementSortDimensionEnum dimension)
    {
        switch (dimension)
        {
            // Default orders by location, Y first and then X, not by the bounds or centres used by
            // the other cases.
            case PageElementSortDimensionEnum.Default:
                return new CenterDistanceComparer();
            case PageElementSortDimensionEnum.Top:
                return new TopEdgeComparer();
            case PageElementSortDimensionEnum.Bottom:
                return new BottomEdgeComparer();
            case PageElementSortDimensionEnum.Left:
                return new LeftEdgeComparer();
            case PageElementSortDimensionEnum.Right:
                return new RightEdgeComparer();
            case PageElementSortDimensionEnum.Center:
                return new CenterXComparer();
            // Both mass-centre cases read GetMassCenter(), not the GetCenter() used by the Center
            // case, so they may give a different order for the same elements.
            case PageElementSortDimensionEnum.MassCenterX:
                return new PointXComparer();
            case PageElementSortDimensionEnum.MassCenterY:
                return new PointYComparer();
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
        // Reached for any enum value without a case above, so adding a dimension to the enum needs
        // a case here or callers get this exception.
        throw new InvalidOperationException(PdfNamedAction.b("", 1));
    }

    /// <summary>
    /// Gives the descending counterpart for seven dimensions only; Default, Top, Left, Center,
    /// MassCenterX and MassCenterY have no case here and fall through to the exception below.
    /// </summary>
    internal static IComparer CreateReadingOrderComparer(PageElementSortDimensionEnum dimension)
    {
        switch (dimension)
        {
            case PageElementSortDimensionEnum.Bottom:
                return new BottomEdgeReverseComparer();
            case PageElementSortDimensionEnum.Right:
                return new RightEdgeReverseComparer();
            case PageElementSortDimensionEnum.Height:
                return new HeightReverseComparer();
            case PageElementSortDimensionEnum.Width:
                return new WidthReverseComparer();
            // Area and the size cases sort largest first, e.g. areas 6 and 5 put the 6 element
            // ahead.
            case PageElementSortDimensionEnum.Area:
                return new AreaReverseComparer();
            // AspectRatioReverseComparer orders the smaller width-to-height ratio first, the
            // opposite of the comparer CreateSortComparer returns for AspectRatio.
            case PageElementSortDimensionEnum.AspectRatio:
                return new AspectRatioReverseComparer();
            case PageElementSortDimensionEnum.Compactness:
                return new CompactnessReverseComparer();
        }
        // Thrown for every dimension not listed above, including Top and Left, which
        // CreateSortComparer does accept.
        throw new InvalidOperationException(PdfNamedAction.b("", 18));
    }

    /// <summary>
    /// Orders runs by the left X coordinate of their element's bounds, smallest first.
    /// </summary>
    private class LeftEdgeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            // The as-casts give null for an argument that is null or not an IRun, so the check
            // below covers both cases.
            IRun first = x as IRun;
            IRun second = y as IRun;
            // A run missing on either side fails the whole sort with ArgumentException instead of
            // being placed at an end.
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 18));
            }
            // An ElementGroup on either side always compares as equal to the other run, so groups
            // keep no position relative to the measured elements.
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            float firstValue = first.GetElement().GetBounds().Left;
            float secondValue = second.GetElement().GetBounds().Left;
            // Values that FloatEquality.AreEqual treats as equal return 0, so near-identical edges
            // count as a tie.
            if (FloatEquality.AreEqual(firstValue, secondValue))
            {
                return 0;
            }
            // Bounds left values 10 and 20 give -1, putting the first run before the second.
            return firstValue < secondValue ? -1 : 1;
        }
    }

    /// <summary>
    /// Orders runs by the right edge of their element's bounds, smallest first.
    /// </summary>
    private class RightEdgeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 2));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            float firstValue = first.GetElement().GetBounds().Right;
            float secondValue = second.GetElement().GetBounds().Right;
            if (FloatEquality.AreEqual(firstValue, secondValue))
            {
                return 0;
            }
            return firstValue < secondValue ? -1 : 1;
        }
    }

    /// <summary>
    /// Same steps as RightEdgeComparer with the result sign flipped, so the larger right edge sorts
    /// first.
    /// </summary>
    private class RightEdgeReverseComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 3));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            float firstValue = first.GetElement().GetBounds().Right;
            float secondValue = second.GetElement().GetBounds().Right;
            if (FloatEquality.AreEqual(firstValue, secondValue))
            {
                return 0;
            }
            // Right edges 10 and 20 give 1 here, so the run ending at 20 comes before the run
            // ending at 10.
            return firstValue < secondValue ? 1 : -1;
        }
    }

    /// <summary>
    /// Orders runs by the X coordinate of GetCenter(), smallest first; the Y coordinate is never
    /// read.
    /// </summary>
    private class CenterXComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 8));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            float firstValue = first.GetElement().GetCenter().X;
            float secondValue = second.GetElement().GetCenter().X;
            if (FloatEquality.AreEqual(firstValue, secondValue))
            {
                return 0;
            }
            return firstValue < secondValue ? -1 : 1;
        }
    }

    /// <summary>
    /// Orders runs by the Top of their bounds, smallest value first.
    /// </summary>
    private class TopEdgeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 12));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            float firstValue = first.GetElement().GetBounds().Top;
            float secondValue = second.GetElement().GetBounds().Top;
            if (FloatEquality.AreEqual(firstValue, secondValue))
            {
                return 0;
            }
            return firstValue < secondValue ? -1 : 1;
        }
    }

    /// <summary>
    /// Orders runs by the Bottom of their bounds, smallest value first.
    /// </summary>
    private class BottomEdgeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 10));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            float firstValue = first.GetElement().GetBounds().Bottom;
            float secondValue = second.GetElement().GetBounds().Bottom;
            if (FloatEquality.AreEqual(firstValue, secondValue))
            {
                return 0;
            }
            return firstValue < secondValue ? -1 : 1;
        }
    }

    /// <summary>
    /// Mirrors BottomEdgeComparer with the sign flipped, so the largest Bottom value sorts first.
    /// </summary>
    private class BottomEdgeReverseComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 1));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            float firstValue = first.GetElement().GetBounds().Bottom;
            float secondValue = second.GetElement().GetBounds().Bottom;
            if (FloatEquality.AreEqual(firstValue, secondValue))
            {
                return 0;
            }
            // Bottoms 30 and 50 give 1, placing the run at 50 first.
            return firstValue < secondValue ? 1 : -1;
        }
    }

    /// <summary>
    /// Orders runs by the X of GetMassCenter(), smallest first.
    /// </summary>
    private class PointXComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 4));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            float firstValue = first.GetElement().GetMassCenter().X;
            float secondValue = second.GetElement().GetMassCenter().X;
            if (FloatEquality.AreEqual(firstValue, secondValue))
            {
                return 0;
            }
            return firstValue < secondValue ? -1 : 1;
        }
    }

    /// <summary>
    /// Orders runs by the Y of GetMassCenter(), smallest first.
    /// </summary>
    private class PointYComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 14));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            float firstValue = first.GetElement().GetMassCenter().Y;
            float secondValue = second.GetElement().GetMassCenter().Y;
            if (FloatEquality.AreEqual(firstValue, secondValue))
            {
                return 0;
            }
            return firstValue < secondValue ? -1 : 1;
        }
    }

    /// <summary>
    /// Orders runs by bounds area, Width times Height, smallest first.
    /// </summary>
    private class AreaComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 17));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            RectangleF firstBounds = first.GetElement().GetBounds();
            RectangleF secondBounds = second.GetElement().GetBounds();
            // Area is built from the bounds rectangle, so it measures the box, not any shape
            // inside it; 2 by 3 gives 6.
            float firstArea = firstBounds.Width * firstBounds.Height;
            float secondArea = secondBounds.Width * secondBounds.Height;
            if (FloatEquality.AreEqual(firstArea, secondArea))
            {
                return 0;
            }
            // Areas 6 and 5 give 1, so the smaller 5 element comes first.
            return firstArea < secondArea ? -1 : 1;
        }
    }

    /// <summary>
    /// Same area computation as AreaComparer with the sign flipped, largest area first.
    /// </summary>
    private class AreaReverseComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 16));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            RectangleF firstBounds = first.GetElement().GetBounds();
            RectangleF secondBounds = second.GetElement().GetBounds();
            float firstArea = firstBounds.Width * firstBounds.Height;
            float secondArea = secondBounds.Width * secondBounds.Height;
            if (FloatEquality.AreEqual(firstArea, secondArea))
            {
                return 0;
            }
            // Areas 6 and 5 give -1 here, placing the 6 element first.
            return firstArea < secondArea ? 1 : -1;
        }
    }

    /// <summary>
    /// Orders runs by bounds height, smallest first.
    /// </summary>
    private class HeightComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 0));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            float firstValue = first.GetElement().GetBounds().Height;
            float secondValue = second.GetElement().GetBounds().Height;
            if (FloatEquality.AreEqual(firstValue, secondValue))
            {
                return 0;
            }
            return firstValue < secondValue ? -1 : 1;
        }
    }

    /// <summary>
    /// Orders runs by bounds height, tallest first.
    /// </summary>
    private class HeightReverseComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 19));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            float firstValue = first.GetElement().GetBounds().Height;
            float secondValue = second.GetElement().GetBounds().Height;
            if (FloatEquality.AreEqual(firstValue, secondValue))
            {
                return 0;
            }
            return firstValue < secondValue ? 1 : -1;
        }
    }

    /// <summary>
    /// Orders runs by bounds width, narrowest first.
    /// </summary>
    private class WidthComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 2));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            float firstValue = first.GetElement().GetBounds().Width;
            float secondValue = second.GetElement().GetBounds().Width;
            if (FloatEquality.AreEqual(firstValue, secondValue))
            {
                return 0;
            }
            return firstValue < secondValue ? -1 : 1;
        }
    }

    /// <summary>
    /// Orders runs by bounds width, widest first.
    /// </summary>
    private class WidthReverseComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 16));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            float firstValue = first.GetElement().GetBounds().Width;
            float secondValue = second.GetElement().GetBounds().Width;
            if (FloatEquality.AreEqual(firstValue, secondValue))
            {
                return 0;
            }
            return firstValue < secondValue ? 1 : -1;
        }
    }

    /// <summary>
    /// Compares width divided by height of each element's bounds and puts the larger ratio first.
    /// </summary>
    private class AspectRatioComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 14));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            RectangleF firstBounds = first.GetElement().GetBounds();
            // RectangleF.IsEmpty is true when Width or Height is zero or negative, so this check
            // keeps a zero height from reaching the division below.
            if (firstBounds.IsEmpty)
            {
                throw new ArgumentException(PdfNamedAction.b("", 14));
            }
            // The second bounds are fetched only after the first pass the check, so an empty first
            // rectangle throws without reading the second.
            RectangleF secondBounds = second.GetElement().GetBounds();
            if (secondBounds.IsEmpty)
            {
                throw new ArgumentException(PdfNamedAction.b("", 14));
            }
            // Bounds 4 wide and 2 high give a ratio of 2; 1 wide and 2 high give 0.5.
            float firstRatio = firstBounds.Width / firstBounds.Height;
            float secondRatio = secondBounds.Width / secondBounds.Height;
            if (FloatEquality.AreEqual(firstRatio, secondRatio))
            {
                return 0;
            }
            // With ratios 2 and 0.5, the first ratio is larger, so the result is -1 and the wider
            // shape comes first.
            return firstRatio < secondRatio ? 1 : -1;
        }
    }

    /// <summary>
    /// Uses the same ratio and empty-bounds checks as AspectRatioComparer but puts the smaller
    /// ratio first.
    /// </summary>
    private class AspectRatioReverseComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 8));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            RectangleF firstBounds = first.GetElement().GetBounds();
            // Rejecting empty bounds here keeps width over height from dividing by a zero or
            // negative height.
            if (firstBounds.IsEmpty)
            {
                throw new ArgumentException(PdfNamedAction.b("", 8));
            }
            RectangleF secondBounds = second.GetElement().GetBounds();
            if (secondBounds.IsEmpty)
            {
                throw new ArgumentException(PdfNamedAction.b("", 8));
            }
            float firstRatio = firstBounds.Width / firstBounds.Height;
            float secondRatio = secondBounds.Width / secondBounds.Height;
            if (FloatEquality.AreEqual(firstRatio, secondRatio))
            {
                return 0;
            }
            // Ratios 2 and 0.5 give 1, so the 0.5 element comes first.
            return firstRatio < secondRatio ? -1 : 1;
        }
    }

    /// <summary>
    /// Orders runs by GetLocation(), top to bottom by Y and then left to right by X for rows that
    /// tie on Y.
    /// </summary>
    private class CenterDistanceComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 5));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            // Location is read as a point, not from the bounds, so this order can differ from
            // TopEdgeComparer for the same elements.
            PointF firstPoint = first.GetElement().GetLocation();
            PointF secondPoint = second.GetElement().GetLocation();
            // Y decides first; only when FloatEquality.AreEqual treats the two Y values as equal
            // does X get a say.
            if (!FloatEquality.AreEqual(firstPoint.Y, secondPoint.Y))
            {
                float deltaY = firstPoint.Y - secondPoint.Y;
                // Only the sign of the difference is used; points (5, 10) and (3, 20) give deltaY
                // -10 and -1, so the first run comes first even though its X is larger.
                return deltaY < 0f ? -1 : 1;
            }
            // Reached only on a Y tie; (5, 10) and (3, 10) give deltaX 2 and 1.
            if (!FloatEquality.AreEqual(firstPoint.X, secondPoint.X))
            {
                float deltaX = firstPoint.X - secondPoint.X;
                return deltaX < 0f ? -1 : 1;
            }
            // Both coordinates tie, so the runs count as the same position.
            return 0;
        }
    }

    /// <summary>
    /// Orders runs by the element's GetCompactness() value, smallest first.
    /// </summary>
    private class CompactnessComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 12));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            // GetCompactness() is called again for the ordering below, so each element's value is
            // read twice per comparison.
            if (FloatEquality.AreEqual(first.GetElement().GetCompactness(), second.GetElement().GetCompactness()))
            {
                return 0;
            }
            // Compactness values 0.4 and 0.9 give -1, so the 0.4 element comes first.
            return first.GetElement().GetCompactness() < second.GetElement().GetCompactness() ? -1 : 1;
        }
    }

    /// <summary>
    /// Orders runs by GetCompactness() with the largest value first.
    /// </summary>
    private class CompactnessReverseComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IRun first = x as IRun;
            IRun second = y as IRun;
            if (IRun.AreEqual(first, null) || IRun.AreEqual(second, null))
            {
                throw new ArgumentException(PdfNamedAction.b("", 8));
            }
            if (first.GetElement() is ElementGroup || second.GetElement() is ElementGroup)
            {
                return 0;
            }
            if (FloatEquality.AreEqual(first.GetElement().GetCompactness(), second.GetElement().GetCompactness()))
            {
                return 0;
            }
            // Compactness values 0.4 and 0.9 give 1 here, placing the 0.9 element first.
            return first.GetElement().GetCompactness() < second.GetElement().GetCompactness() ? 1 : -1;
        }
    }
}
