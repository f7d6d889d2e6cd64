/*
 * Geometric tests for laid-out items and their rectangles: distances, angles, edge gaps scaled by
 * font size, and directional overlap ratios. Most tests reduce to HorizontalOverlapRatio or
 * VerticalOverlapRatio, which give the fraction of the first rectangle's extent that the second
 * covers. The LayoutItem2 overloads just pass Bounds() into those methods, and thresholds such as
 * 0.05, 0.75 and 0.95 turn the fractions into yes/no answers. Gap ratios divide the nearest edge
 * distance by AverageScale, so they are measured in font sizes rather than raw units.
 * MeasureSpaceWidth is the only member that uses the shared TextMeasurer, and it retries with a
 * regular-style font if measuring fails.
 */
using System;

internal class LayoutGeometry
{
    internal const float DoubleHeightFactor = 2f;
    internal const float VerticalAdjacencyLimit = 0.3f;
    internal const float DefaultTolerance = 0.025f;
    internal const float LargeOverlapRatio = 0.75f;
    internal const float NegligibleOverlapRatio = 0.05f;
    internal const float MinorOverlapRatio = 0.15f;
    internal const float NearlyFullOverlapRatio = 0.95f;
    internal const float SecondaryOverlapRatio = 0.75f;
    internal const float SmallGapRatio = 0.3f;
    internal const float SecondaryGapRatio = 0.3f;
    internal const float TallerThanWideRatio = 1.05f;
    internal const float SpaceWidthFactor = 0.35f;
    /// <summary>
    /// Created once when the class is initialized and shared by every MeasureSpaceWidth call.
    /// </summary>
    private static readonly TextMeasurer measurer = new TextMeasurer();

    internal static bool AlmostEqual(float first, float second)
    {
        // 0.02500000037252903 is 0.025f widened to double, so this matches DefaultTolerance; a
        // difference exactly at the tolerance still counts as equal.
        return AlmostEqual(first, second, 0.02500000037252903);
    }

    internal static bool AlmostEqual(float first, float second, double tolerance)
    {
        return Math.Abs(first - second) <= tolerance;
    }

    internal static bool AlmostEqual(double first, double second, double tolerance)
    {
        return Math.Abs(first - second) <= tolerance;
    }

    /// <summary>
    /// Straight-line distance; for example, (0,0) to (3,4) gives 5.
    /// </summary>
    internal static double Distance(System.Drawing.PointF start, System.Drawing.PointF end)
    {
        double sum = 0.0;
        sum += Math.Pow((double) (start.X - end.X), 2.0);
        sum += Math.Pow((double) (start.Y - end.Y), 2.0);
        return Math.Sqrt(sum);
    }

    internal static double Angle(System.Drawing.PointF start, System.Drawing.PointF end)
    {
        double dx = end.X - start.X;
        double dy = end.Y - start.Y;
        // Atan2 returns radians from -π to π, measured from start toward end; identical points
        // give 0.
        return Math.Atan2(dy, dx);
    }

    internal static float Area(System.Drawing.RectangleF rect)
    {
        return rect.Width * rect.Height;
    }

    internal static bool HasVerticalOverlap(System.Drawing.RectangleF first, System.Drawing.RectangleF second, float referenceHeight)
    {
        // Intersect yields an empty rectangle of height 0 when the two don't meet, so disjoint
        // inputs fail for any non-negative referenceHeight.
        return System.Drawing.RectangleF.Intersect(first, second).Height > (referenceHeight * 0.75f);
    }

    /// <summary>
    /// Takes the smallest distance between any left/right edge of one item and any left/right edge
    /// of the other. For example, with first spanning 0–10, second spanning 14–30 and font sizes 8
    /// and 12, the candidates 14, 30, 4 and 20 give 4, and 4 divided by the average scale of 10 is
    /// 0.4.
    /// </summary>
    internal static double HorizontalGapRatio(LayoutItem2 first, LayoutItem2 second)
    {
        double gap = Math.Min(Math.Abs((double) (first.Bounds().Left - second.Bounds().Left)), Math.Abs((double) (first.Bounds().Left - second.Bounds().Right)));
        gap = Math.Min(gap, (double) Math.Abs((double) (first.Bounds().Right - second.Bounds().Left)));
        gap = Math.Min(gap, (double) Math.Abs((double) (first.Bounds().Right - second.Bounds().Right)));
        return (gap / AverageScale(first, second));
    }

    /// <summary>
    /// Same approach as HorizontalGapRatio, applied to top and bottom edges.
    /// </summary>
    internal static double VerticalGapRatio(LayoutItem2 first, LayoutItem2 second)
    {
        double gap = Math.Min(Math.Abs((double) (first.Bounds().Top - second.Bounds().Top)), Math.Abs((double) (first.Bounds().Top - second.Bounds().Bottom)));
        gap = Math.Min(gap, (double) Math.Abs((double) (first.Bounds().Bottom - second.Bounds().Top)));
        gap = Math.Min(gap, (double) Math.Abs((double) (first.Bounds().Bottom - second.Bounds().Bottom)));
        return (gap / AverageScale(first, second));
    }

    internal static bool IsHorizontallyAligned(LayoutItem2 first, LayoutItem2 second)
    {
        // Exact equality: true only when the ratio is precisely 1, as when first's span lies
        // inside second's or both start at almost the same X and first is no wider.
        return (HorizontalOverlap(first, second) == 1f);
    }

    internal static float VerticalOverlap(LayoutItem2 first, LayoutItem2 second)
    {
        return VerticalOverlapRatio(first.Bounds(), second.Bounds());
    }

    /// <summary>
    /// Returns the fraction of first's height covered by second, and 0 when either rectangle is
    /// empty (zero or negative width or height) or they don't meet. For example, first at Y 0 with
    /// height 10 and second at Y 5 with height 10 overlap by 5, giving 5/10 = 0.5. Swapping the
    /// arguments changes the denominator, so the result is not symmetric.
    /// </summary>
    internal static float VerticalOverlapRatio(System.Drawing.RectangleF first, System.Drawing.RectangleF second)
    {
        if (!first.IsEmpty && !second.IsEmpty)
        {
            // Tops within 0.025 count as aligned: if first is no taller it is fully covered,
            // otherwise second covers second.Height/first.Height of it.
            if (AlmostEqual(first.Y, second.Y))
            {
                if (first.Height <= second.Height)
                {
                    return 1f;
                }
                return (second.Height / first.Height);
            }
            System.Drawing.RectangleF upper;
            System.Drawing.RectangleF lower;
            bool firstIsUpper;
            if (first.Y < second.Y)
            {
                upper = first;
                lower = second;
                firstIsUpper = true;
            }
            else
            {
                upper = second;
                lower = first;
                firstIsUpper = false;
            }
            // Positive only when the upper rectangle's bottom passes below the lower one's top.
            float overlap = upper.Bottom - lower.Top;
            if (overlap > 0f)
            {
                // The upper rectangle reaches past the lower one's whole height, so the lower lies
                // inside it. If first is the outer one, say Y 0 with height 20 against second at Y
                // 5 with height 5, the result is 5/20 = 0.25; if first is the inner one it is
                // fully covered.
                if (overlap > lower.Height)
                {
                    if (firstIsUpper)
                    {
                        return (second.Height / first.Height);
                    }
                    return 1f;
                }
                return (overlap / first.Height);
            }
        }
        return 0f;
    }

    internal static float HorizontalOverlap(LayoutItem2 first, LayoutItem2 second)
    {
        return HorizontalOverlapRatio(first.Bounds(), second.Bounds());
    }

    /// <summary>
    /// Horizontal counterpart of VerticalOverlapRatio, using X, Width, Left and Right: the fraction
    /// of first's width covered by second, with the same near-equal-start and containment branches.
    /// </summary>
    internal static float HorizontalOverlapRatio(System.Drawing.RectangleF first, System.Drawing.RectangleF second)
    {
        if (!first.IsEmpty && !second.IsEmpty)
        {
            if (AlmostEqual(first.X, second.X))
            {
                if (first.Width <= second.Width)
                {
                    return 1f;
                }
                return (second.Width / first.Width);
            }
            System.Drawing.RectangleF left;
            System.Drawing.RectangleF right;
            bool firstIsLeft;
            if (first.X < second.X)
            {
                left = first;
                right = second;
                firstIsLeft = true;
            }
            else
            {
                left = second;
                right = first;
                firstIsLeft = false;
            }
            float overlap = left.Right - right.Left;
            if (overlap > 0f)
            {
                if (overlap > right.Width)
                {
                    if (firstIsLeft)
                    {
                        return (second.Width / first.Width);
                    }
                    return 1f;
                }
                return (overlap / first.Width);
            }
        }
        return 0f;
    }

    internal static bool HasSignificantOverlap(LayoutItem2 first, LayoutItem2 second)
    {
        float horizontal = HorizontalOverlap(first, second);
        float vertical = VerticalOverlap(first, second);
        // Multiplies both fractions of first covered by second; for example, 0.5 horizontally and
        // 0.2 vertically give 0.1, which passes the 0.05 threshold.
        return ((horizontal * vertical) >= 0.05f);
    }

    internal static bool HasSignificantOverlap(System.Drawing.RectangleF first, System.Drawing.RectangleF second)
    {
        float horizontal = HorizontalOverlapRatio(first, second);
        float vertical = VerticalOverlapRatio(first, second);
        return ((horizontal * vertical) >= 0.05f);
    }

    internal static bool IsNearlyHorizontallyContained(LayoutItem2 first, LayoutItem2 second)
    {
        // The arguments are swapped, so this is the share of second's width covered by first;
        // above 0.95 means second lies almost entirely within first's horizontal span.
        float cellHorizontalOverlap = HorizontalOverlap(second, first);
        return (cellHorizontalOverlap > 0.95f);
    }

    internal static bool IsNearlyHorizontallyContained(System.Drawing.RectangleF first, System.Drawing.RectangleF second)
    {
        float cellHorizontalOverlap = HorizontalOverlapRatio(second, first);
        return (cellHorizontalOverlap > 0.95f);
    }

    internal static bool IsLargelyHorizontallyContained(LayoutItem2 first, LayoutItem2 second)
    {
        // Same argument swap as IsNearlyHorizontallyContained, with a looser 0.75 threshold.
        float cellHorizontalOverlap = HorizontalOverlap(second, first);
        return (cellHorizontalOverlap > 0.75f);
    }

    internal static bool IsLargelyHorizontallyContained(System.Drawing.RectangleF first, System.Drawing.RectangleF second)
    {
        float cellHorizontalOverlap = HorizontalOverlapRatio(second, first);
        return (cellHorizontalOverlap > 0.75f);
    }

    internal static bool IsLargelyVerticallyContained(LayoutItem2 first, LayoutItem2 second)
    {
        // Share of second's height covered by first, which must exceed 0.75.
        float vertOvlPerc = VerticalOverlap(second, first);
        return (vertOvlPerc > 0.75f);
    }

    internal static bool IsLargelyVerticallyContained(System.Drawing.RectangleF first, System.Drawing.RectangleF second)
    {
        float overlap = VerticalOverlapRatio(second, first);
        return (overlap > 0.75f);
    }

    internal static bool IsHorizontallySeparated(LayoutItem2 first, LayoutItem2 second)
    {
        float overlap = HorizontalOverlap(first, second);
        // Less than 5% of first's width is covered by second; only first's side is measured, so
        // swapping the arguments can change the answer.
        return (overlap < 0.05f);
    }

    internal static bool IsHorizontallySeparated(System.Drawing.RectangleF first, System.Drawing.RectangleF second)
    {
        float overlap = HorizontalOverlapRatio(first, second);
        return (overlap < 0.05f);
    }

    internal static bool IsVerticallySeparated(LayoutItem2 first, LayoutItem2 second)
    {
        float overlap = VerticalOverlap(first, second);
        return (overlap < 0.05f);
    }

    internal static bool IsVerticallySeparated(System.Drawing.RectangleF first, System.Drawing.RectangleF second)
    {
        float overlap = VerticalOverlapRatio(first, second);
        return (overlap < 0.05f);
    }

    internal static bool IsMutuallyLargelyVerticallyContained(LayoutItem2 first, LayoutItem2 second)
    {
        // Checks both directions because each ratio is divided by a different rectangle's height.
        return (IsLargelyVerticallyContained(first, second) && IsLargelyVerticallyContained(second, first));
    }

    internal static bool IsMutuallyNearlyHorizontallyContained(LayoutItem2 first, LayoutItem2 second)
    {
        return (IsNearlyHorizontallyContained(first, second) && IsNearlyHorizontallyContained(second, first));
    }

    internal static bool IsTall(LayoutItem2 item)
    {
        // Taller than twice the font size; for example, height 25 with font size 12 qualifies.
        return (item.Bounds().Height > (2f * item.FontSize()));
    }

    internal static bool IsTallerThanWide(LayoutItem2 item)
    {
        System.Drawing.RectangleF bounds = item.Bounds();
        // Avoids dividing by a zero or negative width.
        if (bounds.Width <= 0f)
        {
            return false;
        }
        bounds = item.Bounds();
        // The comparison is strict: height 21 over width 20 is exactly 1.05 and returns false.
        return ((bounds.Height / item.Bounds().Width) > 1.05f);
    }

    internal static float AspectRatio(LayoutItem2 item)
    {
        if (item.FontSize() == 0f)
        {
            return 0f;
        }
        // Gives height in font sizes, for example 24/12 = 2, and returns 0 instead of dividing by
        // a zero font size.
        return (item.Bounds().Height / item.FontSize());
    }

    internal static bool IsVerticallyAdjacent(LayoutItem2 first, LayoutItem2 second)
    {
        // Adjacent when the nearest vertical edges are within 0.3 average font sizes (gap 3 with
        // average size 10, for example) or when the items overlap vertically at all.
        return ((VerticalGapRatio(first, second) <= 0.30000001192092896) || OverlapsVertically(first, second));
    }

    internal static bool OverlapsHorizontally(LayoutItem2 first, LayoutItem2 second)
    {
        return (HorizontalOverlap(first, second) > 0f);
    }

    internal static bool OverlapsVertically(LayoutItem2 first, LayoutItem2 second)
    {
        return (VerticalOverlap(first, second) > 0f);
    }

    internal static bool HasSimilarScale(LayoutItem2 first, LayoutItem2 second)
    {
        // Font sizes must differ by strictly less than one unit.
        return (Math.Abs((float) (first.FontSize() - second.FontSize())) < 1f);
    }

    internal static bool IsLargelyOverlapping(LayoutItem2 first, LayoutItem2 second)
    {
        // Both fractions are of first's extent, so a small first inside a large second qualifies
        // but a large first around a small second does not.
        return (IsLargelyHorizontallyOverlapping(first, second) && IsLargelyVerticallyOverlapping(first, second));
    }

    internal static bool IsLargelyHorizontallyOverlapping(LayoutItem2 first, LayoutItem2 second)
    {
        return (HorizontalOverlap(first, second) > 0.75f);
    }

    internal static bool IsLargelyVerticallyOverlapping(LayoutItem2 first, LayoutItem2 second)
    {
        return (VerticalOverlap(first, second) > 0.75f);
    }

    internal static bool IsWide(LayoutItem2 item)
    {
        // Width over height must exceed 2; for example, 50 by 20 gives 2.5.
        return ((item.Bounds().Width / item.Bounds().Height) > 2f);
    }

    internal static float MeasureSpaceWidth(FontMetrics font)
    {
        float result;
        try
        {
            // Measures the result of spr3465.zvo for a one-space char array and keeps 0.35 of that
            // width.
            System.Drawing.SizeF size = measurer.MeasureString(spr3465.zvo(new char[]
            {
                '\u0020'
            }), font);
            result = size.Width * 0.35f;
        }
        catch (Exception)
        {
            // Any exception from the first measurement triggers one retry with the registry's
            // regular-style font of the same family and size; an exception from this retry
            // propagates to the caller.
            FontMetrics fallbackFont = FontRegistry.Instance().GetFont(font.FamilyName(), font.Size(), System.Drawing.FontStyle.Regular);
            System.Drawing.SizeF fallbackSize = measurer.MeasureString(spr3465.zvo(new char[]
            {
                '\u0020'
            }), fallbackFont);
            result = fallbackSize.Width * 0.35f;
        }
        return result;
    }

    /// <summary>
    /// Zero font sizes count as 1, so sizes 0 and 9 average to 5 rather than 4.5.
    /// </summary>
    private static double AverageScale(LayoutItem2 first, LayoutItem2 second)
    {
        double firstScale;
        double secondScale;
        if (first.FontSize() == 0f)
        {
            firstScale = 1.0;
        }
        else
        {
            firstScale = (double)first.FontSize();
        }
        if (second.FontSize() == 0f)
        {
            secondScale = 1.0;
        }
        else
        {
            secondScale = (double)second.FontSize();
        }
        // Reached only when a negative size cancels the other, such as 0 (counted as 1) and -1;
        // returning 1 keeps the gap ratios from dividing by zero.
        if (firstScale + secondScale == 0.0)
        {
            return 1.0;
        }
        return (firstScale + secondScale) / 2.0;
    }
}
