/*
 * Geometric tests decide how two laid-out elements relate: sharing a line, text run or row,
 * overlapping, containing one another, or lying apart. Element overloads take each rectangle from
 * __ne7f6c011776e8db7cd330b54 and mostly hand it to the RectangleF overloads. Those rest on the
 * two overlap-ratio functions, and the predicates compare the ratios with fixed cutoffs. Gaps and
 * overlap lengths are divided by the average of the two elements' __n5f9c4ab08cac7457e9111a30
 * values, so those cutoffs do not depend on scale. The only shared state is a static TextMeasurer
 * used by MeasureIconWidth.
 */
using System;
using System.Linq;
using System.Drawing;
using LanvoDex.Actions;

internal class GeometryHelper
{
    internal const float DoubleScale = 2;
    internal const float GapRatio = 0.3f;
    internal const float DefaultTolerance = 0.025f;
    internal const float OverlapRatio = 0.75f;
    internal const float MinOverlapRatio = 0.09f;
    internal const float SmallOverlapRatio = 0.15f;
    internal const float MostlyContainedRatio = 0.95f;
    internal const float MajorityRatio = 0.75f;
    internal const float MaxVerticalOverlapRatio = 0.3f;
    internal const float RowGapRatio = 0.3f;
    internal const float TallRatio = 1.05f;
    internal const float NarrowRatio = 0.35f;
    private static readonly TextMeasurer textMeasurer = new TextMeasurer();

    internal static bool AlmostEqual(float first, float second)
    {
        // The literal is 0.025f widened to double, the same value as DefaultTolerance; a
        // difference equal to it still counts as equal.
        return AlmostEqual(first, second, 0.025000000372529030);
    }

    internal static bool AlmostEqual(float first, float second, double tolerance)
    {
        // The subtraction happens in float before widening, and the tolerance is inclusive.
        return (Math.Abs((double)(first - second)) <= tolerance);
    }

    internal static bool AlmostEqual(double first, double second, double tolerance)
    {
        return (Math.Abs(first - second) <= tolerance);
    }

    /// <summary>
    /// Euclidean distance; (0,0) to (3,4) gives 5.
    /// </summary>
    internal static double Distance(PointF first, PointF second)
    {
        double d = 0;
        d += Math.Pow((double)(first.X - second.X), 2);
        d += Math.Pow((double)(first.Y - second.Y), 2);
        d = Math.Sqrt(d);
        return d;
    }

    /// <summary>
    /// Math.Atan2 gives radians between -π and π for the direction from first to second; (0,0) to
    /// (0,1) gives π/2.
    /// </summary>
    internal static double Angle(PointF first, PointF second)
    {
        double d3;
        double x = second.X - first.X;
        double y = second.Y - first.Y;
        d3 = Math.Atan2(y, x);
        return d3;
    }

    internal static float Area(RectangleF rect)
    {
        return (rect.Width * rect.Height);
    }

    /// <summary>
    /// RectangleF.Intersect gives an empty rectangle when the two do not meet, so its zero height
    /// yields false; otherwise the shared height must exceed 75% of the supplied height.
    /// </summary>
    internal static bool HasVerticalOverlap(RectangleF first, RectangleF second, float height)
    {
        RectangleF ef = RectangleF.Intersect(first, second);
        return (ef.Height > (height * 0.75f));
    }

    /// <summary>
    /// Takes the smallest of the four absolute distances between the left and right edges and
    /// divides it by AverageFontSize. Spans 0–10 and 15–25 with values 10 and 10 give distances 15,
    /// 25, 5 and 15, so 5 / 10 = 0.5. Matching left edges give 0 whatever the widths.
    /// </summary>
    internal static double HorizontalGap(ElementBase3 first, ElementBase3 second)
    {
        double num;
        RectangleF ef1 = first.__ne7f6c011776e8db7cd330b54();
        num = Math.Min(Math.Abs((double)(ef1.Left - second.__ne7f6c011776e8db7cd330b54().Left)), Math.Abs((double)(first.__ne7f6c011776e8db7cd330b54().Left - second.__ne7f6c011776e8db7cd330b54().Right)));
        num = Math.Min(num, (double)Math.Abs((double)(first.__ne7f6c011776e8db7cd330b54().Right - second.__ne7f6c011776e8db7cd330b54().Left)));
        num = Math.Min(num, (double)Math.Abs((double)(first.__ne7f6c011776e8db7cd330b54().Right - second.__ne7f6c011776e8db7cd330b54().Right)));
        return (num / ((double)AverageFontSize(first, second)));
    }

    /// <summary>
    /// Same scheme as HorizontalGap, applied to top and bottom edges.
    /// </summary>
    internal static double VerticalGap(ElementBase3 first, ElementBase3 second)
    {
        double num;
        RectangleF ef1 = first.__ne7f6c011776e8db7cd330b54();
        num = Math.Min(Math.Abs((double)(ef1.Top - second.__ne7f6c011776e8db7cd330b54().Top)), Math.Abs((double)(first.__ne7f6c011776e8db7cd330b54().Top - second.__ne7f6c011776e8db7cd330b54().Bottom)));
        num = Math.Min(num, (double)Math.Abs((double)(first.__ne7f6c011776e8db7cd330b54().Bottom - second.__ne7f6c011776e8db7cd330b54().Top)));
        num = Math.Min(num, (double)Math.Abs((double)(first.__ne7f6c011776e8db7cd330b54().Bottom - second.__ne7f6c011776e8db7cd330b54().Bottom)));
        return (num / ((double)AverageFontSize(first, second)));
    }

    /// <summary>
    /// Every check must pass: equal __nc2356069e9d1e79ca9243781 and __n6f4b6612125fb3a0daecd279
    /// results, equal apvo values when both are TextElement, a small horizontal overlap or gap,
    /// near-equal origin Y, and similar heights.
    /// </summary>
    internal static bool IsSameTextRun(ElementBase3 first, ElementBase3 second)
    {
        if (first.__nc2356069e9d1e79ca9243781() != second.__nc2356069e9d1e79ca9243781())
        {
            return false;
        }
        if (first.__n6f4b6612125fb3a0daecd279() != second.__n6f4b6612125fb3a0daecd279())
        {
            return false;
        }
        if ((first is TextElement) && (second is TextElement)
            && !(first as TextElement).apvo().Equals((object)(second as TextElement).apvo()))
        {
            return false;
        }

        RectangleF bounds = first.__ne7f6c011776e8db7cd330b54();
        // Intersect modifies the rectangle it is called on, leaving the shared area or an empty
        // rectangle when there is none.
        RectangleF intersection = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        intersection.Intersect(second.__ne7f6c011776e8db7cd330b54());
        float overlap = (float)(intersection.Width / AverageFontSize(first, second));
        // With no shared width, the smaller edge-to-edge gap, scaled the same way, takes the place
        // of the overlap. Spans 0–10 and 12–20 with average 10 give |12−0−10| = 2 and |0−12−8| =
        // 20, so 0.2.
        if (overlap == 0f)
        {
            RectangleF firstBounds = first.__ne7f6c011776e8db7cd330b54();
            RectangleF secondBounds = second.__ne7f6c011776e8db7cd330b54();
            float gapAfterFirst = Math.Abs((float)((secondBounds.Left - firstBounds.Left) - firstBounds.Width));
            float gapAfterSecond = Math.Abs((float)((firstBounds.Left - secondBounds.Left) - secondBounds.Width));
            float gap = Math.Min(gapAfterFirst, gapAfterSecond);
            gap = (float)(gap / AverageFontSize(first, second));
            overlap = gap;
        }
        // The overlap or gap must stay under 0.41 average units, so a wide overlap rejects the
        // pair just as a wide gap does.
        if (!(overlap < 0.41f))
        {
            return false;
        }

        PointF origin = first.__n4e07408562bedb8b60ce05c1();
        // Origin Y values must agree within 0.1 absolute units, not scaled by size.
        if (!AlmostEqual(origin.Y, second.__n4e07408562bedb8b60ce05c1().Y, 0.1))
        {
            return false;
        }

        RectangleF height = first.__ne7f6c011776e8db7cd330b54();
        // The tolerance is a tenth of the first height, so the test is asymmetric: 10 against 11.1
        // fails while 11.1 against 10 passes.
        return AlmostEqual(height.Height, second.__ne7f6c011776e8db7cd330b54().Height, (double)(first.__ne7f6c011776e8db7cd330b54().Height / 10f));
    }

    /// <summary>
    /// True only when the shared height is under 0.3 average units, the Y values differ by more
    /// than half the first height, and the shared width exceeds one average unit.
    /// </summary>
    internal static bool IsSameRow(ElementBase3 first, ElementBase3 second)
    {
        RectangleF bounds = first.__ne7f6c011776e8db7cd330b54();
        RectangleF intersection = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        intersection.Intersect(second.__ne7f6c011776e8db7cd330b54());
        float num = (float)(intersection.Height / AverageFontSize(first, second));
        float num2 = (float)(intersection.Width / AverageFontSize(first, second));
        if (!(num < 0.3f))
        {
            return false;
        }
        RectangleF ef = first.__ne7f6c011776e8db7cd330b54();
        if (AlmostEqual(ef.Y, second.__ne7f6c011776e8db7cd330b54().Y, (double)(first.__ne7f6c011776e8db7cd330b54().Height / 2f)))
        {
            return false;
        }
        return num2 > 1f;
    }

    internal static bool IsExactlyAlignedX(ElementBase3 first, ElementBase3 second)
    {
        // The ratio is exactly 1 not only when X values match and first is no wider, but also when
        // first's span lies inside second's.
        return (HorizontalOverlapRatio(first, second) == 1);
    }

    internal static float VerticalOverlapRatio(ElementBase3 first, ElementBase3 second)
    {
        return VerticalOverlapRatio(first.__ne7f6c011776e8db7cd330b54(), second.__ne7f6c011776e8db7cd330b54());
    }

    /// <summary>
    /// Gives the share of first's height that second's vertical span covers, from 0 to 1; an empty
    /// rectangle gives 0.
    /// </summary>
    internal static float VerticalOverlapRatio(RectangleF first, RectangleF second)
    {
        if (first.IsEmpty || second.IsEmpty)
        {
            return 0f;
        }
        // Tops within the default tolerance: first is fully covered if no taller than second;
        // otherwise the result is the height share, e.g. heights 20 and 10 give 0.5.
        if (AlmostEqual(first.Y, second.Y))
        {
            if (first.Height <= second.Height)
            {
                return 1f;
            }
            return second.Height / first.Height;
        }

        RectangleF upper;
        RectangleF lower;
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

        // How far the upper rectangle reaches below the lower one's top; zero or less means they
        // do not overlap.
        float overlap = upper.Bottom - lower.Top;
        if (!(overlap > 0f))
        {
            return 0f;
        }
        // Overlap beyond the lower height means the lower rectangle lies inside the upper one: if
        // first is the upper one, only second's height share of it is covered; otherwise first is
        // covered entirely.
        if (overlap > lower.Height)
        {
            if (firstIsUpper)
            {
                return second.Height / first.Height;
            }
            return 1f;
        }
        // Partial overlap, e.g. first at Y 0 with height 10 and second at Y 5 with height 10 give
        // 5 / 10 = 0.5.
        return overlap / first.Height;
    }

    internal static float HorizontalOverlapRatio(ElementBase3 first, ElementBase3 second)
    {
        return HorizontalOverlapRatio(first.__ne7f6c011776e8db7cd330b54(), second.__ne7f6c011776e8db7cd330b54());
    }

    /// <summary>
    /// Same rules as VerticalOverlapRatio on X and Width: the share of first's width covered by
    /// second.
    /// </summary>
    internal static float HorizontalOverlapRatio(RectangleF first, RectangleF second)
    {
        if (first.IsEmpty || second.IsEmpty)
        {
            return 0f;
        }
        if (AlmostEqual(first.X, second.X))
        {
            if (first.Width <= second.Width)
            {
                return 1f;
            }
            return second.Width / first.Width;
        }

        RectangleF left;
        RectangleF right;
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
        if (!(overlap > 0f))
        {
            return 0f;
        }
        if (overlap > right.Width)
        {
            if (firstIsLeft)
            {
                return second.Width / first.Width;
            }
            return 1f;
        }
        return overlap / first.Width;
    }

    internal static bool OverlapsSignificantly(ElementBase3 first, ElementBase3 second)
    {
        float num = HorizontalOverlapRatio(first, second);
        float num2 = VerticalOverlapRatio(first, second);
        // Both ratios are relative to first, and a product of at least 0.09 counts, e.g. 0.3 ×
        // 0.3.
        return ((num * num2) >= 0.09f);
    }

    internal static bool OverlapsSignificantly(RectangleF first, RectangleF second)
    {
        float num = HorizontalOverlapRatio(first, second);
        float num2 = VerticalOverlapRatio(first, second);
        return ((num * num2) >= 0.09f);
    }

    internal static bool IsHorizontallyContained(ElementBase3 first, ElementBase3 second)
    {
        // Arguments are swapped, so more than 95% of second's width must lie within first's span.
        float num = HorizontalOverlapRatio(second, first);
        return (num > 0.95f);
    }

    internal static bool IsHorizontallyContained(RectangleF first, RectangleF second)
    {
        float num = HorizontalOverlapRatio(second, first);
        return (num > 0.95f);
    }

    internal static bool IsMostlyHorizontallyContained(ElementBase3 first, ElementBase3 second)
    {
        // Same swapped measure as IsHorizontallyContained with a looser 75% cutoff.
        float num = HorizontalOverlapRatio(second, first);
        return (num > 0.75f);
    }

    internal static bool IsMostlyHorizontallyContained(RectangleF first, RectangleF second)
    {
        float num = HorizontalOverlapRatio(second, first);
        return (num > 0.75f);
    }

    internal static bool IsMostlyVerticallyContained(ElementBase3 first, ElementBase3 second)
    {
        // More than 75% of second's height must lie within first's vertical span.
        float num = VerticalOverlapRatio(second, first);
        return (num > 0.75f);
    }

    internal static bool IsMostlyVerticallyContained(RectangleF first, RectangleF second)
    {
        float num = VerticalOverlapRatio(second, first);
        return (num > 0.75f);
    }

    internal static bool IsHorizontallySeparated(ElementBase3 first, ElementBase3 second)
    {
        float num = HorizontalOverlapRatio(first, second);
        // Less than 0.09 of first's width is covered, including no overlap at all.
        return (num < 0.09f);
    }

    internal static bool IsHorizontallySeparated(RectangleF first, RectangleF second)
    {
        float num = HorizontalOverlapRatio(first, second);
        return (num < 0.09f);
    }

    internal static bool IsVerticallySeparated(ElementBase3 first, ElementBase3 second)
    {
        float num = VerticalOverlapRatio(first, second);
        return (num < 0.09f);
    }

    internal static bool IsVerticallySeparated(RectangleF first, RectangleF second)
    {
        float num = VerticalOverlapRatio(first, second);
        return (num < 0.09f);
    }

    internal static bool IsMutuallyVerticallyContained(ElementBase3 first, ElementBase3 second)
    {
        // Each must cover more than 75% of the other's height; top-aligned heights 10 and 12 pass
        // because 10 / 12 ≈ 0.83.
        if (!IsMostlyVerticallyContained(first, second))
        {
            return false;
        }
        return IsMostlyVerticallyContained(second, first);
    }

    internal static bool IsMutuallyHorizontallyContained(ElementBase3 first, ElementBase3 second)
    {
        // The same two-way test horizontally, with the 95% cutoff.
        if (IsHorizontallyContained(first, second))
        {
            return IsHorizontallyContained(second, first);
        }
        return false;
    }

    internal static bool IsTall(ElementBase3 element)
    {
        RectangleF ef = element.__ne7f6c011776e8db7cd330b54();
        // Compares the rectangle height with twice the __n5f9c4ab08cac7457e9111a30 value.
        return (ef.Height > (2f * element.__n5f9c4ab08cac7457e9111a30()));
    }

    internal static bool IsTallerThanWide(ElementBase3 element)
    {
        RectangleF bounds = element.__ne7f6c011776e8db7cd330b54();
        // Prevents division by zero; a zero or negative width never counts as taller than wide.
        if (!(bounds.Width > 0f))
        {
            return false;
        }
        RectangleF ef = element.__ne7f6c011776e8db7cd330b54();
        return ((ef.Height / element.__ne7f6c011776e8db7cd330b54().Width) > 1.05f);
    }

    internal static float AspectRatio(ElementBase3 element)
    {
        // A zero value gives 0 instead of a division by zero.
        if (element.__n5f9c4ab08cac7457e9111a30() == 0f)
        {
            return 0f;
        }
        return (element.__ne7f6c011776e8db7cd330b54().Height / element.__n5f9c4ab08cac7457e9111a30());
    }

    internal static bool IsOnSameLine(ElementBase3 first, ElementBase3 second)
    {
        // A scaled vertical edge distance of at most 0.3, or any vertical overlap, puts the pair
        // on one line.
        if (!(VerticalGap(first, second) <= 0.3f))
        {
            return OverlapsVertically(first, second);
        }
        return true;
    }

    internal static bool OverlapsHorizontally(ElementBase3 first, ElementBase3 second)
    {
        return (HorizontalOverlapRatio(first, second) > 0f);
    }

    internal static bool OverlapsVertically(ElementBase3 first, ElementBase3 second)
    {
        return (VerticalOverlapRatio(first, second) > 0f);
    }

    internal static bool HasSimilarFontSize(ElementBase3 first, ElementBase3 second)
    {
        float num = Math.Abs((float)(first.__n5f9c4ab08cac7457e9111a30() - second.__n5f9c4ab08cac7457e9111a30()));
        // An absolute difference under one unit, not scaled: 12 and 12.9 match, 12 and 13 do not.
        return (num < 1);
    }

    internal static bool IsAdjacentInLine(ElementBase3 first, ElementBase3 second)
    {
        // More than 75% of first's width and more than 75% of its height must be covered by
        // second.
        if (!IsMostlyHorizontallyOverlapping(first, second))
        {
            return false;
        }
        return IsMostlyVerticallyOverlapping(first, second);
    }

    internal static bool IsMostlyHorizontallyOverlapping(ElementBase3 first, ElementBase3 second)
    {
        return (HorizontalOverlapRatio(first, second) > 0.75f);
    }

    internal static bool IsMostlyVerticallyOverlapping(ElementBase3 first, ElementBase3 second)
    {
        return (VerticalOverlapRatio(first, second) > 0.75f);
    }

    internal static bool IsWide(ElementBase3 element)
    {
        RectangleF ef = element.__ne7f6c011776e8db7cd330b54();
        // Height is not checked: zero height with positive width gives infinity, so true, and a
        // zero-by-zero rectangle gives NaN, so false.
        return ((ef.Width / element.__ne7f6c011776e8db7cd330b54().Height) > 2f);
    }

    /// <summary>
    /// Measures a one-character string with the shared measurer and returns 35% of its width.
    /// </summary>
    internal static float MeasureIconWidth(EmfFont font)
    {
        EmfFont fallback;
        float num;
        SizeF ef3;
        SizeF ef4;
        try
        {
            ef3 = textMeasurer.aeum(PdfNamedAction.b("✆", 14), font);
            num = ef3.Width * 0.35f;
        }
        catch (Exception)
        {
            // If measuring with the given font throws, the measurement is repeated with a
            // Regular-style font built from font.zbi() and font.zbj(); a second failure goes to
            // the caller.
            fallback = ((FontFactory)FontProvider.xcu()).__n5feceb66ffc86f38d952786c(font.zbi(), font.zbj(), FontStyle.Regular);
            ef4 = textMeasurer.aeum(PdfNamedAction.b("✆", 14), fallback);
            num = ef4.Width * 0.35f;
        }
        return num;
    }

    /// <summary>
    /// Zero values count as 1 so one element cannot make the divisor zero, and a zero sum still
    /// returns 1; values 0 and 12 give (1 + 12) / 2 = 6.5.
    /// </summary>
    private static double AverageFontSize(ElementBase3 first, ElementBase3 second)
    {
        double firstSize = first.__n5f9c4ab08cac7457e9111a30() == 0f ? 1f : first.__n5f9c4ab08cac7457e9111a30();
        double secondSize = second.__n5f9c4ab08cac7457e9111a30() == 0f ? 1f : second.__n5f9c4ab08cac7457e9111a30();
        if ((firstSize + secondSize) == 0)
        {
            return 1;
        }
        return (firstSize + secondSize) / 2;
    }
}
