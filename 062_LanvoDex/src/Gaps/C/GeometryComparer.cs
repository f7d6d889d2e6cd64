using System;
using System.Drawing;

// Written from its callers (the element groups ContentNode2/ElementCollection2, the layout helpers,
// page element comparers, line segments): the geometry tests of the page-layout analysis. The
// element measures follow 024 GeometryHelper.2.cs (the same helper over the 024 element base): gaps
// in units of the average font size, overlap ratios as shares of the first element's extent.
internal static class GeometryComparer
{
    private const double DefaultTolerance = 0.025;

    /// <summary>Whether two values are equal within the default tolerance (0.025).</summary>
    internal static bool AreClose(double first, double second)
    {
        return AreClose(first, second, DefaultTolerance);
    }

    internal static bool AreClose(double first, double second, double tolerance)
    {
        return Math.Abs(first - second) <= tolerance;
    }

    internal static double Distance(PointF first, PointF second)
    {
        double dx = first.X - second.X;
        double dy = first.Y - second.Y;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    internal static float Area(RectangleF rect)
    {
        return rect.Width * rect.Height;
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

    /// <summary>Whether the rectangle lies inside the area.</summary>
    internal static bool IsInside(RectangleF rect, RectangleF area)
    {
        return area.Contains(rect);
    }

    /// <summary>
    /// Smallest distance between a left/right edge of one element and one of the other, in units of
    /// their average font size.
    /// </summary>
    internal static double HorizontalGap(LayoutElement first, LayoutElement second)
    {
        RectangleF a = first.Bounds();
        RectangleF b = second.Bounds();
        double gap = Math.Min(Math.Abs(a.Left - b.Left), Math.Abs(a.Left - b.Right));
        gap = Math.Min(gap, Math.Abs(a.Right - b.Left));
        gap = Math.Min(gap, Math.Abs(a.Right - b.Right));
        return gap / AverageFontSize(first, second);
    }

    /// <summary>Same as HorizontalGap, with the top and bottom edges.</summary>
    internal static double VerticalGap(LayoutElement first, LayoutElement second)
    {
        RectangleF a = first.Bounds();
        RectangleF b = second.Bounds();
        double gap = Math.Min(Math.Abs(a.Top - b.Top), Math.Abs(a.Top - b.Bottom));
        gap = Math.Min(gap, Math.Abs(a.Bottom - b.Top));
        gap = Math.Min(gap, Math.Abs(a.Bottom - b.Bottom));
        return gap / AverageFontSize(first, second);
    }

    internal static bool OverlapsHorizontally(LayoutElement first, LayoutElement second)
    {
        return HorizontalOverlapRatio(first.Bounds(), second.Bounds()) > 0f;
    }

    internal static bool OverlapsVertically(LayoutElement first, LayoutElement second)
    {
        return VerticalOverlapRatio(first.Bounds(), second.Bounds()) > 0f;
    }

    /// <summary>Height over font size (0 when the font size is 0).</summary>
    internal static float AspectRatio(LayoutElement element)
    {
        float size = element.Opacity();
        if (size == 0f)
        {
            return 0f;
        }
        return element.Bounds().Height / size;
    }

    internal static float GetAspectRatio(LayoutElement element)
    {
        return AspectRatio(element);
    }

    /// <summary>
    /// The share of the first rectangle's width that the second covers: 1 when the first lies within
    /// the second horizontally (or starts at the same X and is no wider), 0 when they do not meet.
    /// </summary>
    internal static float HorizontalOverlapRatio(RectangleF first, RectangleF second)
    {
        if (first.IsEmpty || second.IsEmpty)
        {
            return 0f;
        }
        if (AreClose(first.X, second.X))
        {
            return first.Width <= second.Width ? 1f : second.Width / first.Width;
        }
        bool firstIsLeft = first.X < second.X;
        RectangleF left = firstIsLeft ? first : second;
        RectangleF right = firstIsLeft ? second : first;
        float overlap = left.Right - right.Left;
        if (!(overlap > 0f))
        {
            return 0f;
        }
        if (overlap > right.Width)
        {
            return firstIsLeft ? second.Width / first.Width : 1f;
        }
        return overlap / first.Width;
    }

    /// <summary>Same as HorizontalOverlapRatio, for the heights.</summary>
    internal static float VerticalOverlapRatio(RectangleF first, RectangleF second)
    {
        if (first.IsEmpty || second.IsEmpty)
        {
            return 0f;
        }
        if (AreClose(first.Y, second.Y))
        {
            return first.Height <= second.Height ? 1f : second.Height / first.Height;
        }
        bool firstIsUpper = first.Y < second.Y;
        RectangleF upper = firstIsUpper ? first : second;
        RectangleF lower = firstIsUpper ? second : first;
        float overlap = upper.Bottom - lower.Top;
        if (!(overlap > 0f))
        {
            return 0f;
        }
        if (overlap > lower.Height)
        {
            return firstIsUpper ? second.Height / first.Height : 1f;
        }
        return overlap / first.Height;
    }

    // The mean font size of two elements; a size of 0 counts as 1.
    private static double AverageFontSize(LayoutElement first, LayoutElement second)
    {
        double firstSize = first.Opacity() == 0f ? 1f : first.Opacity();
        double secondSize = second.Opacity() == 0f ? 1f : second.Opacity();
        return (firstSize + secondSize) / 2;
    }
}
