using System;
using System.Drawing;

// The geometry tests of the page-layout analysis under the names the 015 files call (the element
// group ContentNode2, the layout helpers, page element comparers, line segments). The same helper is
// compiled as 062 LayoutGeometry (gaps in units of the average font size, overlap ratios as shares
// of the first rectangle's extent); each member here forwards to its LayoutGeometry counterpart
// (IsAligned = IsSameLine: 062's copy of the element group calls it at the place of ContentNode2's
// row alignment test).
internal static class GeometryComparer
{
    /// <summary>Whether two values are equal within the default tolerance (0.025).</summary>
    internal static bool AreClose(double first, double second)
    {
        return LayoutGeometry.IsNearlyEqualWithinDouble(first, second, LayoutGeometry.DefaultTolerance);
    }

    internal static bool AreClose(double first, double second, double tolerance)
    {
        return LayoutGeometry.IsNearlyEqualWithinDouble(first, second, tolerance);
    }

    internal static double Distance(PointF first, PointF second)
    {
        return LayoutGeometry.GetDistance(first, second);
    }

    internal static float Area(RectangleF rect)
    {
        return LayoutGeometry.GetArea(rect);
    }

    /// <summary>Whether the first rectangle contains the second.</summary>
    internal static bool Contains(RectangleF outer, RectangleF inner)
    {
        return outer.Contains(inner);
    }

    internal static bool Contains(LayoutElement outer, LayoutElement inner)
    {
        return outer.Bounds().Contains(inner.Bounds());
    }

    internal static double HorizontalGap(LayoutElement first, LayoutElement second)
    {
        return LayoutGeometry.GetHorizontalGap(first, second);
    }

    internal static double VerticalGap(LayoutElement first, LayoutElement second)
    {
        return LayoutGeometry.GetVerticalGap(first, second);
    }

    internal static bool OverlapsHorizontally(LayoutElement first, LayoutElement second)
    {
        return LayoutGeometry.HasHorizontalOverlap(first, second);
    }

    internal static bool OverlapsVertically(LayoutElement first, LayoutElement second)
    {
        return LayoutGeometry.HasVerticalOverlap(first, second);
    }

    /// <summary>Height over font size (0 when the font size is 0).</summary>
    internal static float AspectRatio(LayoutElement element)
    {
        return LayoutGeometry.GetHeightToUnitRatio(element);
    }

    internal static float GetAspectRatio(LayoutElement element)
    {
        return LayoutGeometry.GetHeightToUnitRatio(element);
    }

    // The names 015 ElementLayoutHelper calls where 062 LayoutArranger (its copy) calls GetVerticalGap (the
    // floating blocks' average distance), GetHorizontalGap (gaps along the edge) and IsTallerThanWide (next to
    // the height-to-unit ratio test).
    internal static double GetDistance(LayoutElement first, LayoutElement second)
    {
        return LayoutGeometry.GetVerticalGap(first, second);
    }

    internal static double GetGap(LayoutElement first, LayoutElement second)
    {
        return LayoutGeometry.GetHorizontalGap(first, second);
    }

    internal static bool IsVertical(LayoutElement element)
    {
        return LayoutGeometry.IsTallerThanWide(element);
    }

    // 015 LayoutAligner's same-line test of two y positions, where 062 ElementList2.Add (the element list's copy of the
    // same step) calls IsNearlyEqual.
    internal static bool IsSameLine(float first, float second)
    {
        return LayoutGeometry.IsNearlyEqual(first, second);
    }

    internal static float HorizontalOverlapRatio(RectangleF first, RectangleF second)
    {
        return LayoutGeometry.GetHorizontalOverlap(first, second);
    }

    internal static float VerticalOverlapRatio(RectangleF first, RectangleF second)
    {
        return LayoutGeometry.GetVerticalOverlap(first, second);
    }

    internal static bool IsAligned(LayoutElement first, LayoutElement second)
    {
        return LayoutGeometry.IsSameLine(first, second);
    }

    // The tests 015 RegionMerger and ShapeOverlapChecker call; their 062 copies (LayoutClusterer,
    // OverlapRule) call the LayoutGeometry members at the same places.
    internal static bool ajmy(LayoutElement first, LayoutElement second)
    {
        return LayoutGeometry.HasMutualVerticalContainment(first, second);
    }

    internal static bool ajms(LayoutElement first, LayoutElement second)
    {
        return LayoutGeometry.IsMostlyWithinHorizontally(first, second);
    }

    internal static bool ajmt(LayoutElement element)
    {
        return LayoutGeometry.IsTall(element);
    }

    internal static bool ajme(RectangleF first, RectangleF second)
    {
        return LayoutGeometry.IsSeparatedHorizontallyRects(first, second);
    }

    internal static bool IsCompatible(LayoutElement first, LayoutElement second)
    {
        return LayoutGeometry.HasSimilarUnitSize(first, second);
    }

    // 015 LayoutAligner's tests for merging lists and appending an element to a list; its 062 copy
    // TextLayoutArranger calls OverlapsInBothAxes (element, list) and IsHorizontallyContained (list, element)
    // at the same places.
    internal static bool Touches(LayoutElement first, LayoutElement second)
    {
        return LayoutGeometry.OverlapsInBothAxes(first, second);
    }

    internal static bool CanAppend(LayoutElement list, LayoutElement element)
    {
        return LayoutGeometry.IsHorizontallyContained(list, element);
    }

    // 015 ElementLayoutHelper.Overlapp's test of a word against each floating element; its 062 copy
    // LayoutArranger.AreAligned calls IsVerticallyAligned at the same place.
    internal static bool Overlaps(LayoutElement first, LayoutElement second)
    {
        return LayoutGeometry.IsVerticallyAligned(first, second);
    }
}
