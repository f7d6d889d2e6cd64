/*
 * Builds non-generic IComparer objects that order LayoutItem values by one geometric measure of
 * each item's element. A PageElementSortDimensionEnum value picks a private nested comparer:
 * CreateComparer maps all thirteen listed dimensions, while CreateSortComparer maps seven of them,
 * sorting six in descending order and aspect ratio in the opposite direction to CreateComparer's.
 * Every comparer first runs both arguments through IsUnordered, which throws on a missing item and
 * makes any pair involving a TaggedLayoutElement tie. Otherwise it reads one float per element,
 * returns 0 when LayoutGeometry.IsNearlyEqual accepts the two values, and -1 or 1 for the rest.
 * The comparers keep no fields, so each call builds an independent instance.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// Holds only static members and stateless nested comparers, so comparers from it can be created
/// and used in any order.
/// </summary>
internal class LayoutItemComparerFactory
{
    #region Factories
    /// <summary>
    /// Returns a comparer for every dimension named in the switch, in ascending order for all of
    /// them except AspectRatio, whose comparer puts larger width-to-height ratios first.
    /// </summary>
    internal static IComparer CreateComparer(PageElementSortDimensionEnum dimension)
    {
        IComparer comparer;

        switch (dimension)
        {
            case PageElementSortDimensionEnum.Default:
                comparer = new DefaultComparer();
                break;
            case PageElementSortDimensionEnum.Top:
                comparer = new TopEdgeComparer();
                break;
            case PageElementSortDimensionEnum.Bottom:
                comparer = new BottomEdgeComparer();
                break;
            case PageElementSortDimensionEnum.Left:
                comparer = new LeftEdgeComparer();
                break;
            case PageElementSortDimensionEnum.Right:
                comparer = new RightEdgeComparer();
                break;
            case PageElementSortDimensionEnum.Center:
                comparer = new CenterXComparer();
                break;
            case PageElementSortDimensionEnum.MassCenterX:
                comparer = new MassCenterXComparer();
                break;
            case PageElementSortDimensionEnum.MassCenterY:
                comparer = new MassCenterYComparer();
                break;
            case PageElementSortDimensionEnum.Height:
                comparer = new HeightComparer();
                break;
            case PageElementSortDimensionEnum.Width:
                comparer = new WidthComparer();
                break;
            case PageElementSortDimensionEnum.Area:
                comparer = new AreaComparer();
                break;
            case PageElementSortDimensionEnum.AspectRatio:
                comparer = new AspectRatioComparer();
                break;
            case PageElementSortDimensionEnum.Compactness:
                comparer = new CompactnessComparer();
                break;
            default:
                // Reached only for a value outside the listed cases, such as an integer cast to
                // the enum; the switch never yields a null comparer.
                throw new InvalidOperationException(PdfNamedAction.DecryptString("sssàĵ%j\u0001ĝᰨ", 13));
        }
        return comparer;
    }

    /// <summary>
    /// Covers only Bottom, Right, Height, Width, Area, AspectRatio and Compactness; Default, Top,
    /// Left, Center and the mass-center dimensions fall through to the throw.
    /// </summary>
    internal static IComparer CreateSortComparer(PageElementSortDimensionEnum dimension)
    {
        IComparer comparer;

        switch (dimension)
        {
            case PageElementSortDimensionEnum.Bottom:
                comparer = new BottomEdgeSecondaryComparer();
                break;
            case PageElementSortDimensionEnum.Right:
                comparer = new RightEdgeSecondaryComparer();
                break;
            case PageElementSortDimensionEnum.Height:
                comparer = new HeightSecondaryComparer();
                break;
            case PageElementSortDimensionEnum.Width:
                comparer = new WidthSecondaryComparer();
                break;
            case PageElementSortDimensionEnum.Area:
                comparer = new AreaSecondaryComparer();
                break;
            case PageElementSortDimensionEnum.AspectRatio:
                comparer = new AspectRatioSecondaryComparer();
                break;
            case PageElementSortDimensionEnum.Compactness:
                comparer = new CompactnessSecondaryComparer();
                break;
            default:
                // Any dimension not mapped above, including ones CreateComparer accepts, ends
                // here.
                throw new InvalidOperationException(PdfNamedAction.DecryptString("sssàĵ%j\u0001ĝᰨ", 10));
        }
        return comparer;
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Shared guard for every comparer: it throws when either item is judged equal to null, and
    /// returns true when either element is a TaggedLayoutElement, which callers turn into a result
    /// of 0.
    /// </summary>
    private static bool IsUnordered(LayoutItem a, LayoutItem b, int messageKey)
    {
        // Because callers cast with as, an argument that is not a LayoutItem also arrives here as
        // null and throws instead of being compared.
        if (LayoutItem.AreEqual(a, null))
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", messageKey));
        }
        if (LayoutItem.AreEqual(b, null))
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", messageKey));
        }
        // A tagged element therefore ties with everything, including items that differ from each
        // other, so its final position in a sort follows from the other comparisons rather than
        // from its own geometry.
        return a.GetElement() is TaggedLayoutElement || b.GetElement() is TaggedLayoutElement;
    }
    #endregion

    #region Edge Comparers
    /// <summary>
    /// Ascending by the left edge of each element's bounds.
    /// </summary>
    private class LeftEdgeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            // The number passed here only picks the exception message used by IsUnordered; it does
            // not affect ordering.
            if (IsUnordered(a, b, 0))
            {
                return 0;
            }

            float first = a.GetElement().Bounds().Left;
            float second = b.GetElement().Bounds().Left;
            // Edges within the IsNearlyEqual tolerance count as level; Array.Sort is not stable,
            // so level items may come out in either relative order.
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            if (first < second)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Ascending by the right edge of the bounds, from the leftmost right edge.
    /// </summary>
    private class RightEdgeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 10))
            {
                return 0;
            }

            float first = a.GetElement().Bounds().Right;
            float second = b.GetElement().Bounds().Right;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            if (first < second)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Same key as RightEdgeComparer with the result signs swapped, so the item reaching furthest
    /// right sorts first.
    /// </summary>
    private class RightEdgeSecondaryComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 16))
            {
                return 0;
            }

            float first = a.GetElement().Bounds().Right;
            float second = b.GetElement().Bounds().Right;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            // For right edges of 120 and 90, first is not less than second, so the result is -1
            // and the 120 item comes first.
            if (first < second)
                return 1;
            else
                return -1;
        }
    }

    /// <summary>
    /// Ascending by the horizontal coordinate of the element's Center() point; the vertical
    /// coordinate is not consulted.
    /// </summary>
    private class CenterXComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 3))
            {
                return 0;
            }

            float first = a.GetElement().Center().X;
            float second = b.GetElement().Center().X;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            if (first < second)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Ascending by the top edge of the bounds.
    /// </summary>
    private class TopEdgeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 17))
            {
                return 0;
            }

            float first = a.GetElement().Bounds().Top;
            float second = b.GetElement().Bounds().Top;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            if (first < second)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Ascending by the bottom edge of the bounds.
    /// </summary>
    private class BottomEdgeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 12))
            {
                return 0;
            }

            float first = a.GetElement().Bounds().Bottom;
            float second = b.GetElement().Bounds().Bottom;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            if (first < second)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Descending counterpart of BottomEdgeComparer: bottoms of 100 and 80 give -1, so the 100 item
    /// is placed first.
    /// </summary>
    private class BottomEdgeSecondaryComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 1))
            {
                return 0;
            }

            float first = a.GetElement().Bounds().Bottom;
            float second = b.GetElement().Bounds().Bottom;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            if (first < second)
                return 1;
            else
                return -1;
        }
    }
    #endregion

    #region Mass Center Comparers
    /// <summary>
    /// Orders by the X of the element's Origin() point, not by its bounds or Center().
    /// </summary>
    private class MassCenterXComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 8))
            {
                return 0;
            }

            // Origin() is evaluated once per item per comparison; only its X coordinate is kept.
            float first = a.GetElement().Origin().X;
            float second = b.GetElement().Origin().X;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            if (first < second)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Same as MassCenterXComparer but on the Y coordinate of Origin().
    /// </summary>
    private class MassCenterYComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 14))
            {
                return 0;
            }

            float first = a.GetElement().Origin().Y;
            float second = b.GetElement().Origin().Y;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            if (first < second)
                return -1;
            else
                return 1;
        }
    }
    #endregion

    #region Size Comparers
    /// <summary>
    /// Ascending by bounds area, computed as width times height of each element.
    /// </summary>
    private class AreaComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 5))
            {
                return 0;
            }

            // Different shapes with equal area tie: 4 by 5 and 2 by 10 both give 20, so the result
            // is 0.
            float first = a.GetElement().Bounds().Width * a.GetElement().Bounds().Height;
            float second = b.GetElement().Bounds().Width * b.GetElement().Bounds().Height;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            if (first < second)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Descending by bounds area, so larger elements sort first.
    /// </summary>
    private class AreaSecondaryComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 4))
            {
                return 0;
            }

            float first = a.GetElement().Bounds().Width * a.GetElement().Bounds().Height;
            float second = b.GetElement().Bounds().Width * b.GetElement().Bounds().Height;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            // With areas 20 and 50, first is less, so 1 is returned and the 50 item moves ahead.
            if (first < second)
                return 1;
            else
                return -1;
        }
    }

    /// <summary>
    /// Ascending by bounds height.
    /// </summary>
    private class HeightComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 0))
            {
                return 0;
            }

            float first = a.GetElement().Bounds().Height;
            float second = b.GetElement().Bounds().Height;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            if (first < second)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Descending by bounds height, the reverse of HeightComparer.
    /// </summary>
    private class HeightSecondaryComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 0))
            {
                return 0;
            }

            float first = a.GetElement().Bounds().Height;
            float second = b.GetElement().Bounds().Height;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            if (first < second)
                return 1;
            else
                return -1;
        }
    }

    /// <summary>
    /// Ascending by bounds width.
    /// </summary>
    private class WidthComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 9))
            {
                return 0;
            }

            float first = a.GetElement().Bounds().Width;
            float second = b.GetElement().Bounds().Width;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            if (first < second)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Descending by bounds width, the reverse of WidthComparer.
    /// </summary>
    private class WidthSecondaryComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 15))
            {
                return 0;
            }

            float first = a.GetElement().Bounds().Width;
            float second = b.GetElement().Bounds().Width;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            if (first < second)
                return 1;
            else
                return -1;
        }
    }

    /// <summary>
    /// Orders by width divided by height, placing larger ratios, that is wider shapes, first.
    /// </summary>
    private class AspectRatioComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 16))
            {
                return 0;
            }

            // Empty bounds throw here, before the division by height below is reached.
            if (a.GetElement().Bounds().IsEmpty)
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("", 16));
            }
            if (b.GetElement().Bounds().IsEmpty)
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("", 16));
            }

            // Bounds of 4 by 2 give 2 and 3 by 3 give 1.
            float first = a.GetElement().Bounds().Width / a.GetElement().Bounds().Height;
            float second = b.GetElement().Bounds().Width / b.GetElement().Bounds().Height;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            // With first 2 and second 1, first is not less, so -1 is returned and the 4 by 2 item
            // sorts ahead.
            if (first < second)
                return 1;
            else
                return -1;
        }
    }

    /// <summary>
    /// Same ratio and empty-bounds checks as AspectRatioComparer, but ascending, so narrower or
    /// taller shapes come first.
    /// </summary>
    private class AspectRatioSecondaryComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 0))
            {
                return 0;
            }

            if (a.GetElement().Bounds().IsEmpty)
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("", 0));
            }
            if (b.GetElement().Bounds().IsEmpty)
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("", 0));
            }

            float first = a.GetElement().Bounds().Width / a.GetElement().Bounds().Height;
            float second = b.GetElement().Bounds().Width / b.GetElement().Bounds().Height;
            if (LayoutGeometry.IsNearlyEqual(first, second))
            {
                return 0;
            }
            // Ratios 2 and 1 here give 1, placing the 4 by 2 item after the 3 by 3 item, the
            // reverse of AspectRatioComparer.
            if (first < second)
                return -1;
            else
                return 1;
        }
    }
    #endregion

    #region Position Comparers
    /// <summary>
    /// Orders by the element's Location() point, first by Y and then by X when the Y values are
    /// within tolerance, giving a row-by-row order.
    /// </summary>
    private class DefaultComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 1))
            {
                return 0;
            }

            PointF first = a.GetElement().Location();
            PointF second = b.GetElement().Location();
            // Only when the Y values count as equal is X used as a tie-breaker; otherwise X is
            // ignored entirely.
            if (LayoutGeometry.IsNearlyEqual(first.Y, second.Y))
            {
                if (LayoutGeometry.IsNearlyEqual(first.X, second.X))
                {
                    return 0;
                }
                // For locations (10, 50) and (30, 50), deltaX is -20, so the result is -1 and the
                // first item comes first.
                float deltaX = first.X - second.X;
                if (deltaX < 0f)
                    return -1;
                else
                    return 1;
            }

            // Rounding inside IsNearlyEqual is not repeated here; any Y difference outside the
            // tolerance decides the order by its sign alone.
            float deltaY = first.Y - second.Y;
            if (deltaY < 0f)
                return -1;
            else
                return 1;
        }
    }
    #endregion

    #region Compactness Comparers
    /// <summary>
    /// Ascending by the float returned by each element's Margin() call.
    /// </summary>
    private class CompactnessComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 12))
            {
                return 0;
            }

            // Margin() is called again for the strict comparison below, so both calls are expected
            // to return the same value for an element.
            if (LayoutGeometry.IsNearlyEqual(a.GetElement().Margin(), b.GetElement().Margin()))
            {
                return 0;
            }
            if (a.GetElement().Margin() < b.GetElement().Margin())
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Descending by Margin(), the reverse of CompactnessComparer.
    /// </summary>
    private class CompactnessSecondaryComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            LayoutItem a = x as LayoutItem;
            LayoutItem b = y as LayoutItem;
            if (IsUnordered(a, b, 12))
            {
                return 0;
            }

            if (LayoutGeometry.IsNearlyEqual(a.GetElement().Margin(), b.GetElement().Margin()))
            {
                return 0;
            }
            // Margins of 2 and 5 give 1 here, so the element with the larger margin sorts first.
            if (a.GetElement().Margin() < b.GetElement().Margin())
                return 1;
            else
                return -1;
        }
    }
    #endregion
}
