/*
 * Provides static geometry tests for comparing layout elements and rectangles: distance, angle,
 * gap, overlap, containment and alignment. Many element methods read each element's Bounds() and
 * pass them to a RectangleF overload. Gaps and intersection widths are divided by AverageSpacing,
 * the mean of the two elements' Scale() values. That makes thresholds such as SameRowGap relative
 * to element size rather than absolute units. Overlap ratios are asymmetric, measured against the
 * first argument's extent, so the containment helpers swap their arguments to measure against the
 * second element. One TextMeasurer instance is shared by every call to MeasureLabelWidth.
 */
using LanvoDex;
using System;
using System.Drawing;

internal class LayoutGeometry
{
    /// <summary>
    /// IsTall uses this as a multiple of Scale(): an element is tall once its height exceeds twice
    /// its scale.
    /// </summary>
    internal const float MaxScale = 2f;
    /// <summary>
    /// IsVerticallyAligned uses this as the largest scale-relative vertical edge gap that still
    /// counts as aligned.
    /// </summary>
    internal const float VerticalGapTolerance = 0.3f;
    /// <summary>
    /// IsNearlyEqual uses this inclusive tolerance, so 1.000 and 1.025 compare equal.
    /// </summary>
    internal const float DefaultTolerance = 0.025f;
    /// <summary>
    /// A single overlap ratio must exceed this in the Mostly*Overlapped checks;
    /// OverlapsVerticallyByFraction uses it as a multiplier.
    /// </summary>
    internal const float OverlapThreshold = 0.75f;
    /// <summary>
    /// Used two ways: as the minimum product of horizontal and vertical overlap ratios, and as the
    /// ceiling for a single ratio in the IsSeparated checks.
    /// </summary>
    internal const float SeparationThreshold = 0.09f;
    internal const float SmallGapRatio = 0.15f;
    internal const float ContainmentRatio = 0.95f;
    internal const float WithinRatio = 0.75f;
    internal const float SameColumnGap = 0.3f;
    internal const float SameRowGap = 0.3f;
    internal const float AspectThreshold = 1.05f;
    internal const float LabelWidthFactor = 0.35f;
    /// <summary>
    /// Shared by both branches of MeasureLabelWidth.
    /// </summary>
    private static readonly TextMeasurer textMeasurer = new TextMeasurer();
    internal static bool IsNearlyEqual(float A_0, float A_1)
    {
        return IsNearlyEqualWithin(A_0, A_1, DefaultTolerance);
    }

    internal static bool IsNearlyEqualWithin(float A_0, float A_1, double A_2)
    {
        // The comparison is inclusive, so a difference exactly equal to the tolerance counts as
        // equal.
        return Math.Abs(A_0 - A_1) <= A_2;
    }

    internal static bool IsNearlyEqualWithinDouble(double A_0, double A_1, double A_2)
    {
        return Math.Abs(A_0 - A_1) <= A_2;
    }

    internal static double GetDistance(PointF A_0, PointF A_1)
    {
        // Euclidean distance: the square root of the summed squared axis differences.
        double result = 0.0;
        result += Math.Pow(A_0.X - A_1.X, 2.0);
        result += Math.Pow(A_0.Y - A_1.Y, 2.0);
        return Math.Sqrt(result);
    }

    internal static double GetAngle(PointF A_0, PointF A_1)
    {
        double xDistance = A_1.X - A_0.X;
        double yDistance = A_1.Y - A_0.Y;
        // Atan2 returns radians in the range -π to π, measured from A_0 toward A_1; a point
        // straight to the right gives 0.
        double result = Math.Atan2(yDistance, xDistance);
        return result;
    }

    internal static float GetArea(RectangleF A_0)
    {
        return A_0.Width * A_0.Height;
    }

    internal static bool OverlapsVerticallyByFraction(RectangleF A_0, RectangleF A_1, float A_2)
    {
        // RectangleF.Intersect yields an empty rectangle when there is no overlap, so disjoint
        // rectangles give height 0 and fail for any non-negative A_2.
        return RectangleF.Intersect(A_0, A_1).Height > A_2 * OverlapThreshold;
    }

    internal static double GetHorizontalGap(LayoutElement A_0, LayoutElement A_1)
    {
        // Takes the smallest distance among the four left/right edge pairings. For example, edges
        // 0–10 and 12–20 with scales 2 and 4 give min(12, 20, 2, 10) = 2, and 2 / 3 ≈ 0.67.
        double result = Math.Min(Math.Abs(A_0.Bounds().Left - A_1.Bounds().Left), Math.Abs(A_0.Bounds().Left - A_1.Bounds().Right));
        result = Math.Min(result, Math.Abs(A_0.Bounds().Right - A_1.Bounds().Left));
        result = Math.Min(result, Math.Abs(A_0.Bounds().Right - A_1.Bounds().Right));
        return result / AverageSpacing(A_0, A_1);
    }

    internal static double GetVerticalGap(LayoutElement A_0, LayoutElement A_1)
    {
        // Same as GetHorizontalGap, but uses the top and bottom edges.
        double result = Math.Min(Math.Abs(A_0.Bounds().Top - A_1.Bounds().Top), Math.Abs(A_0.Bounds().Top - A_1.Bounds().Bottom));
        result = Math.Min(result, Math.Abs(A_0.Bounds().Bottom - A_1.Bounds().Top));
        result = Math.Min(result, Math.Abs(A_0.Bounds().Bottom - A_1.Bounds().Bottom));
        return result / AverageSpacing(A_0, A_1);
    }

    internal static bool IsHorizontalNeighbor(LayoutElement A_0, LayoutElement A_1)
    {
        float ratio;
        // Candidates must match on caption and style, and on Decoration when both are sequences,
        // before any geometry is checked.
        if (A_0.Caption() != A_1.Caption())
            return false;
        if (A_0.Style() != A_1.Style())
            return false;
        if (A_0 is PageElementSequence && A_1 is PageElementSequence)
        {
            if (!(A_0 as PageElementSequence).Decoration.Equals((A_1 as PageElementSequence).Decoration))
                return false;
        }
        RectangleF rect1 = A_0.Bounds();
        rect1.Intersect(A_1.Bounds());
        ratio = (float)(rect1.Width / AverageSpacing(A_0, A_1));
        // Zero means the bounds don't intersect horizontally, so the ratio becomes the smaller of
        // the two edge-to-edge gaps, again divided by the average scale.
        if (ratio == 0)
        {
            ratio = (float)(Math.Min(Math.Abs(A_1.Bounds().Left - A_0.Bounds().Left - A_0.Bounds().Width),
                Math.Abs(A_0.Bounds().Left - A_1.Bounds().Left - A_1.Bounds().Width))
                / AverageSpacing(A_0, A_1));
        }
        // Whether the ratio measures overlap or gap, a value of 0.41 average-scale units or more
        // rejects the pair.
        if (ratio >= 0.41f)
        {
            return false;
        }
        PointF location1 = A_0.IsEnabled();
        // The points from IsEnabled() must agree in Y to within 0.1, and heights must differ by no
        // more than a tenth of A_0's height.
        if (!IsNearlyEqualWithin(location1.Y, A_1.IsEnabled().Y, 0.1))
            return false;
        return IsNearlyEqualWithin(A_0.Bounds().Height, A_1.Bounds().Height, A_0.Bounds().Height / 10f);
    }

    internal static bool IsSameLine(LayoutElement A_0, LayoutElement A_1)
    {
        bool result = false;
        RectangleF rect1 = A_0.Bounds();
        rect1.Intersect(A_1.Bounds());
        float heightRatio = (float)(rect1.Height / AverageSpacing(A_0, A_1));
        float widthRatio = (float)(rect1.Width / AverageSpacing(A_0, A_1));
        // True only if three things hold: the tops differ by more than half of A_0's height, the
        // shared height is under SameRowGap scale units, and the shared width exceeds one scale
        // unit.
        if (!IsNearlyEqualWithin(A_0.Bounds().Y, A_1.Bounds().Y, A_0.Bounds().Height / 2f) && heightRatio < SameRowGap)
        {
            if (widthRatio <= 0)
                result = false;
            else
                result = widthRatio > 1;
        }
        return result;
    }

    internal static bool IsFullyOverlappingHorizontally(LayoutElement A_0, LayoutElement A_1)
    {
        // Exact float equality, so it holds only when the ratio is computed as exactly 1.
        return GetHorizontalOverlapRatio(A_0, A_1) == 1;
    }

    internal static float GetVerticalOverlapRatio(LayoutElement A_0, LayoutElement A_1)
    {
        return GetVerticalOverlap(A_0.Bounds(), A_1.Bounds());
    }

    internal static float GetVerticalOverlap(RectangleF A_0, RectangleF A_1)
    {
        if (A_0.IsEmpty)
            return 0;
        if (A_1.IsEmpty)
            return 0;
        // When the tops nearly coincide, a taller A_0 gives the height ratio; otherwise the result
        // is 1, treating A_0 as fully covered.
        if (IsNearlyEqual(A_0.Y, A_1.Y))
        {
            if (A_0.Height > A_1.Height)
            {
                return A_1.Height / A_0.Height;
            }
            else
            {
                return 1;
            }
        }
        // "bigger" is whichever rectangle starts higher (smaller Y), not necessarily the larger
        // one.
        RectangleF bigger, smaller;
        bool isUpper = false;
        if (A_0.Y < A_1.Y)
        {
            bigger = A_0;
            smaller = A_1;
            isUpper = true;
        }
        else
        {
            bigger = A_1;
            smaller = A_0;
        }
        // A non-positive value means the upper rectangle ends at or before the lower one starts.
        float overlap = bigger.Bottom - smaller.Top;
        if (overlap <= 0)
            return 0;
        if (overlap <= smaller.Height)
        {
            // Partial overlap is measured against A_0. For example, A_0 at Y 0 with height 10 and
            // A_1 at Y 5 with height 10 give 5 / 10 = 0.5.
            return overlap / A_0.Height;
        }
        float ratio;
        // Here the lower rectangle lies entirely inside the upper one. If A_0 is the upper one,
        // the result is A_1's share of it (e.g. a height of 4 inside 10 gives 0.4); if A_0 is the
        // inner one, it is fully covered and the result is 1.
        if (isUpper)
        {
            ratio = smaller.Height / A_0.Height;
        }
        else
        {
            ratio = 1;
        }
        return ratio;
    }

    internal static float GetHorizontalOverlapRatio(LayoutElement A_0, LayoutElement A_1)
    {
        return GetHorizontalOverlap(A_0.Bounds(), A_1.Bounds());
    }

    internal static float GetHorizontalOverlap(RectangleF A_0, RectangleF A_1)
    {
        if (A_0.IsEmpty)
            return 0;
        if (A_1.IsEmpty)
            return 0;
        // Mirrors GetVerticalOverlap, using X and Width in place of Y and Height; the result is
        // likewise measured against A_0's width.
        if (IsNearlyEqual(A_0.X, A_1.X))
        {
            if (A_0.Width > A_1.Width)
            {
                return A_1.Width / A_0.Width;
            }
            else
            {
                return 1;
            }
        }
        RectangleF bigger, smaller;
        bool isLeft = false;
        if (A_0.X < A_1.X)
        {
            bigger = A_0;
            smaller = A_1;
            isLeft = true;
        }
        else
        {
            bigger = A_1;
            smaller = A_0;
        }
        float overlap = bigger.Right - smaller.Left;
        if (overlap <= 0)
            return 0;
        if (overlap <= smaller.Width)
        {
            return overlap / A_0.Width;
        }
        float ratio;
        if (isLeft)
        {
            ratio = smaller.Width / A_0.Width;
        }
        else
        {
            ratio = 1;
        }
        return ratio;
    }

    internal static bool OverlapsInBothAxes(LayoutElement A_0, LayoutElement A_1)
    {
        float hRatio = GetHorizontalOverlapRatio(A_0, A_1);
        float vRatio = GetVerticalOverlapRatio(A_0, A_1);
        // For example, horizontal and vertical ratios of 0.3 each give 0.09, which just passes.
        return hRatio * vRatio >= SeparationThreshold;
    }

    internal static bool OverlapsInBothAxesRects(RectangleF A_0, RectangleF A_1)
    {
        float hRatio = GetHorizontalOverlap(A_0, A_1);
        float vRatio = GetVerticalOverlap(A_0, A_1);
        return hRatio * vRatio >= SeparationThreshold;
    }

    internal static bool IsHorizontallyContained(LayoutElement A_0, LayoutElement A_1)
    {
        // The arguments are swapped so that the ratio is the fraction of A_1's width that A_0
        // covers.
        float ratio = GetHorizontalOverlapRatio(A_1, A_0);
        return ratio > ContainmentRatio;
    }

    internal static bool IsHorizontallyContainedRects(RectangleF A_0, RectangleF A_1)
    {
        float ratio = GetHorizontalOverlap(A_1, A_0);
        return ratio > ContainmentRatio;
    }

    internal static bool IsMostlyWithinHorizontally(LayoutElement A_0, LayoutElement A_1)
    {
        // As in IsHorizontallyContained, the ratio is measured against A_1, with the looser
        // WithinRatio bound.
        float ratio = GetHorizontalOverlapRatio(A_1, A_0);
        return ratio > WithinRatio;
    }

    internal static bool IsMostlyWithinHorizontallyRects(RectangleF A_0, RectangleF A_1)
    {
        float ratio = GetHorizontalOverlap(A_1, A_0);
        return ratio > WithinRatio;
    }

    internal static bool IsMostlyWithinVertically(LayoutElement A_0, LayoutElement A_1)
    {
        float ratio = GetVerticalOverlapRatio(A_1, A_0);
        return ratio > WithinRatio;
    }

    internal static bool IsMostlyWithinVerticallyRects(RectangleF A_0, RectangleF A_1)
    {
        float ratio = GetVerticalOverlap(A_1, A_0);
        return ratio > WithinRatio;
    }

    internal static bool IsSeparatedHorizontally(LayoutElement A_0, LayoutElement A_1)
    {
        float ratio = GetHorizontalOverlapRatio(A_0, A_1);
        return ratio < SeparationThreshold;
    }

    internal static bool IsSeparatedHorizontallyRects(RectangleF A_0, RectangleF A_1)
    {
        float ratio = GetHorizontalOverlap(A_0, A_1);
        return ratio < SeparationThreshold;
    }

    internal static bool IsSeparatedVertically(LayoutElement A_0, LayoutElement A_1)
    {
        float ratio = GetVerticalOverlapRatio(A_0, A_1);
        return ratio < SeparationThreshold;
    }

    internal static bool IsSeparatedVerticallyRects(RectangleF A_0, RectangleF A_1)
    {
        float ratio = GetVerticalOverlap(A_0, A_1);
        return ratio < SeparationThreshold;
    }

    internal static bool HasMutualVerticalContainment(LayoutElement A_0, LayoutElement A_1)
    {
        // Because the ratios are asymmetric, both directions are checked; the test holds only if
        // each element is mostly within the other.
        if (IsMostlyWithinVertically(A_0, A_1))
        {
            return IsMostlyWithinVertically(A_1, A_0);
        }
        return false;
    }

    internal static bool HasMutualHorizontalContainment(LayoutElement A_0, LayoutElement A_1)
    {
        if (IsHorizontallyContained(A_0, A_1))
        {
            return IsHorizontallyContained(A_1, A_0);
        }
        return false;
    }

    internal static bool IsTall(LayoutElement A_0)
    {
        return A_0.Bounds().Height > MaxScale * A_0.Scale();
    }

    internal static bool IsTallerThanWide(LayoutElement A_0)
    {
        // A zero or negative width returns false before the division.
        if (!(A_0.Bounds().Width > 0))
            return false;
        return A_0.Bounds().Height / A_0.Bounds().Width > AspectThreshold;
    }

    internal static float GetHeightToUnitRatio(LayoutElement A_0)
    {
        // A zero scale returns 0 instead of dividing.
        if (A_0.Scale() == 0)
            return 0;
        return A_0.Bounds().Height / A_0.Scale();
    }

    internal static bool IsVerticallyAligned(LayoutElement A_0, LayoutElement A_1)
    {
        // Passes if the closest top/bottom edge pair is within 0.3 average-scale units, or
        // otherwise if the elements overlap vertically at all.
        if (GetVerticalGap(A_0, A_1) <= VerticalGapTolerance)
            return true;
        return HasVerticalOverlap(A_0, A_1);
    }

    internal static bool HasHorizontalOverlap(LayoutElement A_0, LayoutElement A_1)
    {
        return GetHorizontalOverlapRatio(A_0, A_1) > 0;
    }

    internal static bool HasVerticalOverlap(LayoutElement A_0, LayoutElement A_1)
    {
        return GetVerticalOverlapRatio(A_0, A_1) > 0;
    }

    internal static bool HasSimilarUnitSize(LayoutElement A_0, LayoutElement A_1)
    {
        // Scales must differ by strictly less than one unit, so 3 and 4 fail.
        return Math.Abs(A_0.Scale() - A_1.Scale()) < 1;
    }

    internal static bool IsInSameColumn(LayoutElement A_0, LayoutElement A_1)
    {
        // Requires more than OverlapThreshold overlap on both axes, each measured against A_0.
        if (IsMostlyHorizontallyOverlapped(A_0, A_1))
        {
            return IsMostlyVerticallyOverlapped(A_0, A_1);
        }
        return false;
    }

    internal static bool IsMostlyHorizontallyOverlapped(LayoutElement A_0, LayoutElement A_1)
    {
        return GetHorizontalOverlapRatio(A_0, A_1) > OverlapThreshold;
    }

    internal static bool IsMostlyVerticallyOverlapped(LayoutElement A_0, LayoutElement A_1)
    {
        return GetVerticalOverlapRatio(A_0, A_1) > OverlapThreshold;
    }

    internal static bool IsWide(LayoutElement A_0)
    {
        // With zero height, float division gives positive infinity for a positive width, so the
        // result is true.
        return A_0.Bounds().Width / A_0.Bounds().Height > 2;
    }

    internal static float MeasureLabelWidth(ScaledFont A_0)
    {
        try
        {
            // Measures a fixed runtime-decoded string in the given font and scales its width by
            // LabelWidthFactor.
            SizeF sizef = textMeasurer.MeasureText(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), A_0);
            return sizef.Width * LabelWidthFactor;
        }
        catch (Exception)
        {
            // If measuring fails, a regular-style font of the same family and size is taken from
            // the shared cache and the measurement is repeated.
            ScaledFont font = PdfFontCache.GetInstance().CreateFont(A_0.FamilyName, A_0.Size, FontStyle.Regular);
            SizeF sizef = textMeasurer.MeasureText(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), font);
            return sizef.Width * LabelWidthFactor;
        }

    }

    private static double AverageSpacing(LayoutElement A_0, LayoutElement A_1)
    {
        double rSize, wSize;
        // A zero scale is replaced by 1 on each side. For example, scales 0 and 4 average to (1 +
        // 4) / 2 = 2.5, so the gap and overlap divisions never divide by zero in that case.
        if (A_0.Scale() == 0)
            rSize = 1;
        else
            rSize = A_0.Scale();
        if (A_1.Scale() == 0)
            wSize = 1;
        else
            wSize = A_1.Scale();
        if (rSize + wSize == 0)
            return 1;
        return (rSize + wSize) / 2;
    }
}
