/*
 * Turns a sort dimension into an IComparer that orders CellCursor objects by one geometric measure
 * of the page element each cursor currently points at. GetComparer and GetOrderComparer are the
 * two entry points. Each maps an enum value to a fresh instance of one of the private comparer
 * classes and throws InvalidOperationException for values it does not map. Every comparer casts
 * both arguments to CellCursor, treats a MarkerElement on either side as equal, and reads one
 * measure from Current(). It returns 0 whenever BoxRelations.ApproximatelyEqual accepts the two
 * values. The comparer classes declare no fields, so the returned instances share no state.
 */
using System;
using System.Collections;


using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// 页面元素排序规则
/// </summary>
internal class PageElementSortXYAndCornerElementComparer
{
    /// <summary>
    /// 获取指定维度的排序规则
    /// </summary>
    /// <param name="dimension"></param>
    /// <returns></returns>
    internal static IComparer GetComparer(PageElementSortDimensionEnum dimension)
    {
        // Each of the thirteen cases returns a different comparer. Top, Bottom, Left, Right,
        // Center, both mass centers, Height, Width, Area and Compactness sort by increasing value.
        // AspectRatio puts the largest width-to-height ratio first, and Default compares location
        // Y and then X.
        switch (dimension)
        {
            case PageElementSortDimensionEnum.Default:
                return new DistanceComparer();
            case PageElementSortDimensionEnum.Top:
                return new TopComparer();
            case PageElementSortDimensionEnum.Bottom:
                return new BottomComparer();
            case PageElementSortDimensionEnum.Left:
                return new LeftComparer();
            case PageElementSortDimensionEnum.Right:
                return new RightComparer();
            case PageElementSortDimensionEnum.Center:
                return new CenterXComparer();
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
            // Any value without a case above ends here instead of falling back to a default
            // comparer, including an integer cast to the enum that matches no listed member.
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// 获取指定维度的次序排序规则，部分维度不支持
    /// </summary>
    /// <param name="dimension"></param>
    /// <returns></returns>
    internal static IComparer GetOrderComparer(PageElementSortDimensionEnum dimension)
    {
        // Only seven dimensions have an order comparer. Bottom, Right, Height, Width, Area and
        // Compactness map to the largest-first reverse of their GetComparer counterparts.
        // AspectRatio maps to a smallest-ratio-first comparer, which is again the reverse of what
        // GetComparer returns for it.
        switch (dimension)
        {
            case PageElementSortDimensionEnum.Bottom:
                return new BottomEdgeComparer();
            case PageElementSortDimensionEnum.Right:
                return new RightEdgeComparer();
            case PageElementSortDimensionEnum.Height:
                return new HeightEdgeComparer();
            case PageElementSortDimensionEnum.Width:
                return new WidthEdgeComparer();
            case PageElementSortDimensionEnum.Area:
                return new AreaDescendingComparer();
            case PageElementSortDimensionEnum.AspectRatio:
                return new AspectRatioDescendingComparer();
            case PageElementSortDimensionEnum.Compactness:
                return new CompactnessDescendingComparer();
            // Default, Top, Left, Center, MassCenterX and MassCenterY all reach this throw, so
            // callers may only request an order comparer for the seven dimensions handled above.
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// 按照左边界升序排序
    /// </summary>
    private class LeftComparer : IComparer
    {
        /// <summary>
        /// Compares the Left edge of each cursor's current element bounds, smallest first; edges
        /// that ApproximatelyEqual matches compare as 0.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            // The as cast gives null both for a null argument and for an object that is not a
            // CellCursor, so the two checks below reject either case with ArgumentException; every
            // comparer in this class opens with the same guards.
            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            // A MarkerElement on either side makes the pair compare as equal before any bounds are
            // read, so a marker places no constraint on the sort; every comparer below repeats
            // this short-circuit.
            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            // Current() is called again here rather than reused from the marker checks, so the
            // element measured is whatever the cursor points at when this line runs.
            var leftRect = left.Current().ToBounds();
            var rightRect = right.Current().ToBounds();

            // Example: left edges 10 and 25 that ApproximatelyEqual does not match skip this
            // branch, and 10 < 25 gives -1, placing the first element earlier.
            if (BoxRelations.ApproximatelyEqual(leftRect.Left, rightRect.Left))
            {
                result = 0;
            }
            else if (leftRect.Left < rightRect.Left)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照右边界升序排序
    /// </summary>
    private class RightComparer : IComparer
    {
        /// <summary>
        /// Works like LeftComparer but reads the Right edge of the bounds, so the element whose
        /// right edge has the smaller value sorts first.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftRect = left.Current().ToBounds();
            var rightRect = right.Current().ToBounds();

            // With right edges 120 and 80 that ApproximatelyEqual does not match, 120 < 80 is
            // false, so the result is 1 and the element ending at 80 sorts earlier.
            if (BoxRelations.ApproximatelyEqual(leftRect.Right, rightRect.Right))
            {
                result = 0;
            }
            else if (leftRect.Right < rightRect.Right)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照右边界降序排序
    /// </summary>
    private class RightEdgeComparer : IComparer
    {
        /// <summary>
        /// Reverse of RightComparer: the element with the largest right edge sorts first;
        /// GetOrderComparer returns it for the Right dimension.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftRect = left.Current().ToBounds();
            var rightRect = right.Current().ToBounds();

            if (BoxRelations.ApproximatelyEqual(leftRect.Right, rightRect.Right))
            {
                result = 0;
            }
            else if (leftRect.Right < rightRect.Right)
            {
                // A smaller left value returns 1 here, and that swap of 1 and -1 turns the
                // ascending pattern into descending order; 80 against 120 gives 1, so the 120
                // element goes first.
                result = 1;
            }
            else
            {
                result = -1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照X轴中心排序
    /// </summary>
    private class CenterXComparer : IComparer
    {
        /// <summary>
        /// Orders by the X coordinate of ToCenterPoint, smallest first; Y is never read, so
        /// elements whose centers share an X tie whatever their vertical positions.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftCenter = left.Current().ToCenterPoint();
            var rightCenter = right.Current().ToCenterPoint();

            // Centers whose X values ApproximatelyEqual matches return 0 and are treated as tied
            // even if their raw values differ slightly.
            if (BoxRelations.ApproximatelyEqual(leftCenter.X, rightCenter.X))
            {
                result = 0;
            }
            else if (leftCenter.X < rightCenter.X)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照上边界升序排序
    /// </summary>
    private class TopComparer : IComparer
    {
        /// <summary>
        /// Orders by the Top edge of the bounds, smallest Top value first; GetComparer returns it
        /// for the Top dimension.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftRect = left.Current().ToBounds();
            var rightRect = right.Current().ToBounds();

            // Tops that ApproximatelyEqual matches, such as two values differing only by
            // floating-point rounding, compare as 0 rather than being split apart.
            if (BoxRelations.ApproximatelyEqual(leftRect.Top, rightRect.Top))
            {
                result = 0;
            }
            else if (leftRect.Top < rightRect.Top)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照下边界升序排序
    /// </summary>
    private class BottomComparer : IComparer
    {
        /// <summary>
        /// Orders by the Bottom edge of the bounds, smallest Bottom first; GetComparer returns it
        /// for the Bottom dimension.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftRect = left.Current().ToBounds();
            var rightRect = right.Current().ToBounds();

            // Only the bottom edge is compared, so two elements with matching bottoms but
            // different heights or tops tie.
            if (BoxRelations.ApproximatelyEqual(leftRect.Bottom, rightRect.Bottom))
            {
                result = 0;
            }
            else if (leftRect.Bottom < rightRect.Bottom)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照下边界降序排序
    /// </summary>
    private class BottomEdgeComparer : IComparer
    {
        /// <summary>
        /// Largest Bottom first, the reverse of BottomComparer, obtained by swapping the 1 and -1
        /// branches; GetOrderComparer returns it for Bottom.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftRect = left.Current().ToBounds();
            var rightRect = right.Current().ToBounds();

            if (BoxRelations.ApproximatelyEqual(leftRect.Bottom, rightRect.Bottom))
            {
                result = 0;
            }
            else if (leftRect.Bottom < rightRect.Bottom)
            {
                // For bottoms 200 and 300 the left element has the smaller value and receives 1,
                // so the element with Bottom 300 sorts ahead of it.
                result = 1;
            }
            else
            {
                result = -1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照X轴质心排序
    /// </summary>
    private class MassCenterXComparer : IComparer
    {
        /// <summary>
        /// Orders by the X coordinate of ToMassCenterPoint, smallest first; this is a separate call
        /// from the ToCenterPoint that CenterXComparer uses.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftCenter = left.Current().ToMassCenterPoint();
            var rightCenter = right.Current().ToMassCenterPoint();

            // Y is ignored here; MassCenterYComparer handles the vertical coordinate of the same
            // point separately.
            if (BoxRelations.ApproximatelyEqual(leftCenter.X, rightCenter.X))
            {
                result = 0;
            }
            else if (leftCenter.X < rightCenter.X)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照Y轴质心排序
    /// </summary>
    private class MassCenterYComparer : IComparer
    {
        /// <summary>
        /// Orders by the Y coordinate of ToMassCenterPoint, smallest first, ignoring X entirely.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftCenter = left.Current().ToMassCenterPoint();
            var rightCenter = right.Current().ToMassCenterPoint();

            // Example: mass-center Y values 15 and 45 that ApproximatelyEqual does not match give
            // -1, so the element at 15 comes first.
            if (BoxRelations.ApproximatelyEqual(leftCenter.Y, rightCenter.Y))
            {
                result = 0;
            }
            else if (leftCenter.Y < rightCenter.Y)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照面积升序排序
    /// </summary>
    private class AreaComparer : IComparer
    {
        /// <summary>
        /// Orders by bounds area, smallest first; GetComparer returns it for the Area dimension.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftRect = left.Current().ToBounds();
            var rightRect = right.Current().ToBounds();
            // Area is recomputed as Width times Height on each comparison; a 4 by 5 element and a
            // 2 by 10 element both give 20 and compare as 0 despite their different shapes.
            var leftArea = leftRect.Width*leftRect.Height;
            var rightArea = rightRect.Width*rightRect.Height;

            // The tolerance is applied to the products, not to the sides, so a small difference in
            // one side is scaled by the other side before it is tested.
            if (BoxRelations.ApproximatelyEqual(leftArea, rightArea))
            {
                result = 0;
            }
            else if (leftArea < rightArea)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照面积降序排序
    /// </summary>
    private class AreaDescendingComparer : IComparer
    {
        /// <summary>
        /// Largest area first, the reverse of AreaComparer; GetOrderComparer returns it for Area.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftRect = left.Current().ToBounds();
            var rightRect = right.Current().ToBounds();
            var leftArea = leftRect.Width*leftRect.Height;
            var rightArea = rightRect.Width*rightRect.Height;

            if (BoxRelations.ApproximatelyEqual(leftArea, rightArea))
            {
                result = 0;
            }
            else if (leftArea < rightArea)
            {
                // With areas 20 and 50 the first element receives 1 and is placed after the
                // element of area 50.
                result = 1;
            }
            else
            {
                result = -1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照高度升序排序
    /// </summary>
    private class HeightComparer : IComparer
    {
        /// <summary>
        /// Orders by bounds Height, smallest first; only Height is read, so position has no effect.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftHeight = left.Current().ToBounds().Height;
            var rightHeight = right.Current().ToBounds().Height;

            // Heights 12 and 30 that ApproximatelyEqual does not match give -1, putting the
            // 12-high element first.
            if (BoxRelations.ApproximatelyEqual(leftHeight, rightHeight))
            {
                result = 0;
            }
            else if (leftHeight < rightHeight)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照高度降序排序
    /// </summary>
    private class HeightEdgeComparer : IComparer
    {
        /// <summary>
        /// Tallest first, the reverse of HeightComparer; GetOrderComparer returns it for Height.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftHeight = left.Current().ToBounds().Height;
            var rightHeight = right.Current().ToBounds().Height;

            if (BoxRelations.ApproximatelyEqual(leftHeight, rightHeight))
            {
                result = 0;
            }
            else if (leftHeight < rightHeight)
            {
                // A smaller left height yields 1, which places the taller right element earlier.
                result = 1;
            }
            else
            {
                result = -1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照宽度升序排序
    /// </summary>
    private class WidthComparer : IComparer
    {
        /// <summary>
        /// Orders by bounds Width, narrowest first; GetComparer returns it for the Width dimension.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftWidth = left.Current().ToBounds().Width;
            var rightWidth = right.Current().ToBounds().Width;

            // Widths that ApproximatelyEqual matches tie at 0, so elements that differ only by
            // rounding are not separated by this comparer.
            if (BoxRelations.ApproximatelyEqual(leftWidth, rightWidth))
            {
                result = 0;
            }
            else if (leftWidth < rightWidth)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照宽度降序排序
    /// </summary>
    private class WidthEdgeComparer : IComparer
    {
        /// <summary>
        /// Widest first, the reverse of WidthComparer; GetOrderComparer returns it for Width.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftWidth = left.Current().ToBounds().Width;
            var rightWidth = right.Current().ToBounds().Width;

            if (BoxRelations.ApproximatelyEqual(leftWidth, rightWidth))
            {
                result = 0;
            }
            else if (leftWidth < rightWidth)
            {
                // For widths 50 and 80 the result is 1, so the 80-wide element sorts first.
                result = 1;
            }
            else
            {
                result = -1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照宽高比降序排序
    /// </summary>
    private class AspectRatioComparer : IComparer
    {
        /// <summary>
        /// Orders by Width divided by Height, largest ratio first, so elements that are wide
        /// relative to their height come before tall narrow ones; GetComparer returns it for
        /// AspectRatio.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            // Empty bounds on either side throw ArgumentException before the division. This check
            // runs only after the marker short-circuit, so a marker with empty bounds still
            // compares as 0.
            if (left.Current().ToBounds().IsEmpty)
            {
                throw new ArgumentException();
            }

            if (right.Current().ToBounds().IsEmpty)
            {
                throw new ArgumentException();
            }

            // ToBounds is called once for Width and once for Height on each side. Example: a 200
            // by 50 element gives 4.0 and a 50 by 100 element gives 0.5; 4.0 < 0.5 is false, so -1
            // is returned and the first element sorts ahead.
            var leftWeightAndHeight = left.Current().ToBounds().Width/left.Current().ToBounds().Height;
            var rightWeightAndHeight = right.Current().ToBounds().Width/right.Current().ToBounds().Height;

            if (BoxRelations.ApproximatelyEqual(leftWeightAndHeight, rightWeightAndHeight))
            {
                result = 0;
            }
            else if (leftWeightAndHeight < rightWeightAndHeight)
            {
                result = 1;
            }
            else
            {
                result = -1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照宽高比升序排序
    /// </summary>
    private class AspectRatioDescendingComparer : IComparer
    {
        /// <summary>
        /// Orders by Width divided by Height, smallest ratio first, the reverse of
        /// AspectRatioComparer; GetOrderComparer returns it for AspectRatio.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            if (left.Current().ToBounds().IsEmpty)
            {
                throw new ArgumentException();
            }

            if (right.Current().ToBounds().IsEmpty)
            {
                throw new ArgumentException();
            }

            // With the same ratios of 4.0 and 0.5 the result here is 1, so the 50 by 100 element
            // sorts first.
            var leftWeightAndHeight = left.Current().ToBounds().Width/left.Current().ToBounds().Height;
            var rightWeightAndHeight = right.Current().ToBounds().Width/right.Current().ToBounds().Height;

            if (BoxRelations.ApproximatelyEqual(leftWeightAndHeight, rightWeightAndHeight))
            {
                result = 0;
            }
            else if (leftWeightAndHeight < rightWeightAndHeight)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照位置排序，先比较Y轴，再比较X轴
    /// </summary>
    private class DistanceComparer : IComparer
    {
        /// <summary>
        /// Orders by the point from ToLocation, comparing Y first and using X only when the Y
        /// values are approximately equal, so smaller Y wins and smaller X breaks the tie;
        /// GetComparer returns it for Default.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            // ToLocation is used instead of ToBounds, so only the element's location point decides
            // the order and its size is never read.
            var leftPoint = left.Current().ToLocation();
            var rightPoint = right.Current().ToLocation();

            // Example: points (30, 50) and (10, 50) share a Y, so the X branch runs and 30 - 10 >
            // 0 gives 1; points (5, 20) and (90, 40) differ in Y, so -1 is returned without
            // looking at X.
            if (BoxRelations.ApproximatelyEqual(leftPoint.Y, rightPoint.Y))
            {
                if (BoxRelations.ApproximatelyEqual(leftPoint.X, rightPoint.X))
                {
                    result = 0;
                }
                else if (leftPoint.X - rightPoint.X < 0f)
                {
                    result = -1;
                }
                else
                {
                    result = 1;
                }
            }
            else if (leftPoint.Y - rightPoint.Y < 0f)
            {
                // For finite values, testing the difference against 0f gives the same result as
                // leftPoint.Y < rightPoint.Y, because the approximately equal case was already
                // taken above.
                result = -1;
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照紧凑度升序排序
    /// </summary>
    private class CompactnessComparer : IComparer
    {
        /// <summary>
        /// Orders by the value returned by ToCompactness, smallest first; GetComparer returns it
        /// for Compactness.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftCompactness = left.Current().ToCompactness();
            var rightCompactness = right.Current().ToCompactness();

            // Compactness values are tested with the same ApproximatelyEqual call as the
            // coordinates in the other comparers, so values it matches tie at 0.
            if (BoxRelations.ApproximatelyEqual(leftCompactness, rightCompactness))
            {
                result = 0;
            }
            else if (leftCompactness < rightCompactness)
            {
                result = -1;
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// 按照紧凑度降序排序
    /// </summary>
    private class CompactnessDescendingComparer : IComparer
    {
        /// <summary>
        /// Largest compactness first, the reverse of CompactnessComparer, made by swapping the 1
        /// and -1 branches; GetOrderComparer returns it for Compactness.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result;

            var left = x as CellCursor;

            var right = y as CellCursor;

            if (left == null)
            {
                throw new ArgumentException();
            }

            if (right == null)
            {
                throw new ArgumentException();
            }

            if (left.Current() is MarkerElement)
            {
                return 0;
            }

            if (right.Current() is MarkerElement)
            {
                return 0;
            }

            var leftCompactness = left.Current().ToCompactness();
            var rightCompactness = right.Current().ToCompactness();

            if (BoxRelations.ApproximatelyEqual(leftCompactness, rightCompactness))
            {
                result = 0;
            }
            else if (leftCompactness < rightCompactness)
            {
                // For compactness 0.3 against 0.8 the result is 1, placing the 0.8 element first.
                result = 1;
            }
            else
            {
                result = -1;
            }

            return result;
        }
    }
}
