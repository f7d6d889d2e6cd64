/// <summary>
/// Static geometry tests that compare blocks and rectangles by overlap ratios, normalized gaps and
/// shape. HorizontalOverlapRatio and VerticalOverlapRatio underlie most tests: each measures shared
/// extent as a fraction of the first argument, giving 0 for empty or disjoint inputs and 1 when the
/// first lies within the second. The threshold tests wrap these ratios, and the containment tests
/// swap the arguments. The gap and stacking tests divide distances by AverageSize, which treats a
/// zero per-block size as 1 so the division stays finite. MeasureWidth measures a fixed string with
/// a shared Measurer and, if that throws, retries with a regular-style fallback font.
/// </summary>
internal class SpatialRelations {
    internal const float TallRatio = 2f;

    internal const float SideBySideOverlap = 0.3f;

    internal const float DefaultTolerance = 0.025f;

    internal const float SufficientOverlap = 0.75f;

    internal const float SignificantOverlap = 0.09f;

    internal const float MinimalOverlap = 0.15f;

    internal const float InsideRatio = 0.95f;

    internal const float MostlyInsideRatio = 0.75f;

    internal const float SimilarDistance = 0.3f;

    internal const float NearDistance = 0.3f;

    internal const float PortraitRatio = 1.05f;

    internal const float WidthFactor = 0.35f;

    private static readonly Measurer measurer = new Measurer();

    internal static bool ApproximatelyEqual(float first, float second) {
        return SpatialRelations.ApproximatelyEqual(first, second, 0.025000000372529030);
    }

    internal static bool ApproximatelyEqual(float first, float second, double tolerance) {
        return System.Math.Abs(first - second) <= tolerance;
    }

    internal static bool ApproximatelyEqual(double first, double second, double tolerance) {
        return System.Math.Abs(first - second) <= tolerance;
    }

    internal static double Distance(System.Drawing.PointF first, System.Drawing.PointF second) {
        double result = 0.0;
        result += System.Math.Pow((double)(first.X - second.X), 2.0);
        result += System.Math.Pow((double)(first.Y - second.Y), 2.0);
        result = System.Math.Sqrt(result);
        return result;
    }

    internal static double Angle(System.Drawing.PointF first, System.Drawing.PointF second) {
        double result;
        double dx = (double)second.X - (double)first.X;
        double dy = (double)second.Y - (double)first.Y;
        result = System.Math.Atan2(dy, dx);
        return result;
    }

    internal static float Area(System.Drawing.RectangleF rectangle) {
        return rectangle.Width * rectangle.Height;
    }

    internal static bool HasSufficientVerticalOverlap(System.Drawing.RectangleF first, System.Drawing.RectangleF second, float height) {
        return System.Drawing.RectangleF.Intersect(first, second).Height > height * 0.75f;
    }

    internal static double HorizontalGap(Block2 first, Block2 second) {
        double result = (double)System.Math.Min(System.Math.Abs(first.__n7902699be42c8a8e46fbbb45().Left - second.__n7902699be42c8a8e46fbbb45().Left), System.Math.Abs(first.__n7902699be42c8a8e46fbbb45().Left - second.__n7902699be42c8a8e46fbbb45().Right));
        result = (double)System.Math.Min((float)result, System.Math.Abs(first.__n7902699be42c8a8e46fbbb45().Right - second.__n7902699be42c8a8e46fbbb45().Left));
        result = (double)System.Math.Min((float)result, System.Math.Abs(first.__n7902699be42c8a8e46fbbb45().Right - second.__n7902699be42c8a8e46fbbb45().Right));
        return result / (double)SpatialRelations.AverageSize(first, second);
    }

    internal static double VerticalGap(Block2 first, Block2 second) {
        double result = (double)System.Math.Min(System.Math.Abs(first.__n7902699be42c8a8e46fbbb45().Top - second.__n7902699be42c8a8e46fbbb45().Top), System.Math.Abs(first.__n7902699be42c8a8e46fbbb45().Top - second.__n7902699be42c8a8e46fbbb45().Bottom));
        result = (double)System.Math.Min((float)result, System.Math.Abs(first.__n7902699be42c8a8e46fbbb45().Bottom - second.__n7902699be42c8a8e46fbbb45().Top));
        result = (double)System.Math.Min((float)result, System.Math.Abs(first.__n7902699be42c8a8e46fbbb45().Bottom - second.__n7902699be42c8a8e46fbbb45().Bottom));
        return result / (double)SpatialRelations.AverageSize(first, second);
    }

    internal static bool IsStackedWith(Block2 first, Block2 second) {
        if (first.__nb7a56873cd771f2c446d369b() != second.__nb7a56873cd771f2c446d369b()) {
            return false;
        }
        if (first.__nb17ef6d19c7a5b1ee83b907c() != second.__nb17ef6d19c7a5b1ee83b907c()) {
            return false;
        }
        if (first is Fragment && second is Fragment) {
            Fragment firstFragment = first as Fragment;
            if (!firstFragment.apcp().Equals((second as Fragment).apcp())) {
                return false;
            }
        }
        float x = first.__n7902699be42c8a8e46fbbb45().X;
        float y = first.__n7902699be42c8a8e46fbbb45().Y;
        float width = first.__n7902699be42c8a8e46fbbb45().Width;
        float height = first.__n7902699be42c8a8e46fbbb45().Height;
        System.Drawing.RectangleF intersection = new System.Drawing.RectangleF(x, y, width, height);
        intersection.Intersect(second.__n7902699be42c8a8e46fbbb45());
        float gap = (float)((double)intersection.Width / SpatialRelations.AverageSize(first, second));
        if (gap == 0f) {
            float afterFirst = System.Math.Abs(second.__n7902699be42c8a8e46fbbb45().Left - first.__n7902699be42c8a8e46fbbb45().Left - first.__n7902699be42c8a8e46fbbb45().Width);
            float afterSecond = System.Math.Abs(first.__n7902699be42c8a8e46fbbb45().Left - second.__n7902699be42c8a8e46fbbb45().Left - second.__n7902699be42c8a8e46fbbb45().Width);
            float distance = System.Math.Min(afterFirst, afterSecond);
            distance = (float)((double)distance / SpatialRelations.AverageSize(first, second));
            gap = distance;
        }
        if (!(gap < 0.41f)) {
            return false;
        }
        System.Drawing.PointF origin = first.__nd4735e3a265e16eee03f5971();
        if (!SpatialRelations.ApproximatelyEqual(origin.Y, second.__nd4735e3a265e16eee03f5971().Y, 0.1)) {
            return false;
        }
        System.Drawing.RectangleF firstBounds = first.__n7902699be42c8a8e46fbbb45();
        System.Drawing.RectangleF secondBounds = second.__n7902699be42c8a8e46fbbb45();
        return SpatialRelations.ApproximatelyEqual(firstBounds.Height, secondBounds.Height, (double)(first.__n7902699be42c8a8e46fbbb45().Height / 10f));
    }

    internal static bool IsSideBySide(Block2 first, Block2 second) {
        float x = first.__n7902699be42c8a8e46fbbb45().X;
        float y = first.__n7902699be42c8a8e46fbbb45().Y;
        float width = first.__n7902699be42c8a8e46fbbb45().Width;
        float height = first.__n7902699be42c8a8e46fbbb45().Height;
        System.Drawing.RectangleF intersection = new System.Drawing.RectangleF(x, y, width, height);
        intersection.Intersect(second.__n7902699be42c8a8e46fbbb45());
        float verticalRatio = (float)((double)intersection.Height / SpatialRelations.AverageSize(first, second));
        float horizontalRatio = (float)((double)intersection.Width / SpatialRelations.AverageSize(first, second));
        if (!(verticalRatio < 0.3f)) {
            return false;
        }
        if (SpatialRelations.ApproximatelyEqual(first.__n7902699be42c8a8e46fbbb45().Y, second.__n7902699be42c8a8e46fbbb45().Y, (double)(first.__n7902699be42c8a8e46fbbb45().Height / 2f))) {
            return false;
        }
        return horizontalRatio > 1f;
    }

    internal static bool IsHorizontallyContained(Block2 first, Block2 second) {
        return SpatialRelations.HorizontalOverlap(first, second) == 1f;
    }

    internal static float VerticalOverlap(Block2 first, Block2 second) {
        return SpatialRelations.VerticalOverlapRatio(first.__n7902699be42c8a8e46fbbb45(), second.__n7902699be42c8a8e46fbbb45());
    }

    internal static float VerticalOverlapRatio(System.Drawing.RectangleF first, System.Drawing.RectangleF second) {
        float result = 0f;
        if (first.IsEmpty || second.IsEmpty) {
            return result;
        }
        if (SpatialRelations.ApproximatelyEqual(first.Y, second.Y)) {
            if (first.Height <= second.Height) {
                result = 1f;
            }
            else
            {
                result = second.Height / first.Height;
            }
            return result;
        }
        System.Drawing.RectangleF upper;
        System.Drawing.RectangleF lower;
        bool firstIsUpper;
        if (first.Y < second.Y) {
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
        float overlap = upper.Bottom - lower.Top;
        if (!(overlap > 0f)) {
            return result;
        }
        if (!(overlap > lower.Height)) {
            result = overlap / first.Height;
        }
        else if (firstIsUpper) {
            result = second.Height / first.Height;
        }
        else
        {
            result = 1f;
        }
        return result;
    }

    internal static float HorizontalOverlap(Block2 first, Block2 second) {
        return SpatialRelations.HorizontalOverlapRatio(first.__n7902699be42c8a8e46fbbb45(), second.__n7902699be42c8a8e46fbbb45());
    }

    internal static float HorizontalOverlapRatio(System.Drawing.RectangleF first, System.Drawing.RectangleF second) {
        float result = 0f;
        if (first.IsEmpty || second.IsEmpty) {
            return result;
        }
        if (SpatialRelations.ApproximatelyEqual(first.X, second.X)) {
            if (first.Width <= second.Width) {
                result = 1f;
            }
            else
            {
                result = second.Width / first.Width;
            }
            return result;
        }
        System.Drawing.RectangleF left;
        System.Drawing.RectangleF right;
        bool firstIsLeft;
        if (first.X < second.X) {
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
        if (!(overlap > 0f)) {
            return result;
        }
        if (!(overlap > right.Width)) {
            result = overlap / first.Width;
        }
        else if (firstIsLeft) {
            result = second.Width / first.Width;
        }
        else
        {
            result = 1f;
        }
        return result;
    }

    internal static bool HasSignificantOverlap(Block2 first, Block2 second) {
        float horizontal = SpatialRelations.HorizontalOverlap(first, second);
        float vertical = SpatialRelations.VerticalOverlap(first, second);
        return horizontal * vertical >= 0.09f;
    }

    internal static bool HasSignificantOverlap(System.Drawing.RectangleF first, System.Drawing.RectangleF second) {
        float horizontal = SpatialRelations.HorizontalOverlapRatio(first, second);
        float vertical = SpatialRelations.VerticalOverlapRatio(first, second);
        return horizontal * vertical >= 0.09f;
    }

    internal static bool IsHorizontallyInside(Block2 first, Block2 second) {
        return SpatialRelations.HorizontalOverlap(second, first) > 0.95f;
    }

    internal static bool IsHorizontallyInside(System.Drawing.RectangleF first, System.Drawing.RectangleF second) {
        return SpatialRelations.HorizontalOverlapRatio(second, first) > 0.95f;
    }

    internal static bool IsMostlyHorizontallyInside(Block2 first, Block2 second) {
        return SpatialRelations.HorizontalOverlap(second, first) > 0.75f;
    }

    internal static bool IsMostlyHorizontallyInside(System.Drawing.RectangleF first, System.Drawing.RectangleF second) {
        return SpatialRelations.HorizontalOverlapRatio(second, first) > 0.75f;
    }

    internal static bool IsMostlyVerticallyInside(Block2 first, Block2 second) {
        return SpatialRelations.VerticalOverlap(second, first) > 0.75f;
    }

    internal static bool IsMostlyVerticallyInside(System.Drawing.RectangleF first, System.Drawing.RectangleF second) {
        return SpatialRelations.VerticalOverlapRatio(second, first) > 0.75f;
    }

    internal static bool HasNoHorizontalOverlap(Block2 first, Block2 second) {
        return SpatialRelations.HorizontalOverlap(first, second) < 0.09f;
    }

    internal static bool HasNoHorizontalOverlap(System.Drawing.RectangleF first, System.Drawing.RectangleF second) {
        return SpatialRelations.HorizontalOverlapRatio(first, second) < 0.09f;
    }

    internal static bool HasNoVerticalOverlap(Block2 first, Block2 second) {
        return SpatialRelations.VerticalOverlap(first, second) < 0.09f;
    }

    internal static bool HasNoVerticalOverlap(System.Drawing.RectangleF first, System.Drawing.RectangleF second) {
        return SpatialRelations.VerticalOverlapRatio(first, second) < 0.09f;
    }

    internal static bool IsMutuallyVertical(Block2 first, Block2 second) {
        if (SpatialRelations.IsMostlyVerticallyInside(first, second)) {
            return SpatialRelations.IsMostlyVerticallyInside(second, first);
        }
        return false;
    }

    internal static bool IsMutuallyHorizontal(Block2 first, Block2 second) {
        if (SpatialRelations.IsHorizontallyInside(first, second)) {
            return SpatialRelations.IsHorizontallyInside(second, first);
        }
        return false;
    }

    internal static bool IsTall(Block2 block) {
        System.Drawing.RectangleF bounds = block.__n7902699be42c8a8e46fbbb45();
        return bounds.Height > 2f * block.__n535fa30d7e25dd8a49f15367();
    }

    internal static bool IsPortrait(Block2 block) {
        System.Drawing.RectangleF bounds = block.__n7902699be42c8a8e46fbbb45();
        if (bounds.Width > 0f) {
            System.Drawing.RectangleF current = block.__n7902699be42c8a8e46fbbb45();
            return current.Height / block.__n7902699be42c8a8e46fbbb45().Width > 1.05f;
        }
        return false;
    }

    internal static float AspectRatio(Block2 block) {
        if (block.__n535fa30d7e25dd8a49f15367() != 0f) {
            System.Drawing.RectangleF bounds = block.__n7902699be42c8a8e46fbbb45();
            return bounds.Height / block.__n535fa30d7e25dd8a49f15367();
        }
        return 0f;
    }

    internal static bool IsVerticallyNear(Block2 first, Block2 second) {
        if (SpatialRelations.VerticalGap(first, second) <= 0.30000001192092896) {
            return true;
        }
        return SpatialRelations.HasVerticalOverlap(first, second);
    }

    internal static bool HasHorizontalOverlap(Block2 first, Block2 second) {
        return SpatialRelations.HorizontalOverlap(first, second) > 0f;
    }

    internal static bool HasVerticalOverlap(Block2 first, Block2 second) {
        return SpatialRelations.VerticalOverlap(first, second) > 0f;
    }

    internal static bool HasSimilarSize(Block2 first, Block2 second) {
        return System.Math.Abs(first.__n535fa30d7e25dd8a49f15367() - second.__n535fa30d7e25dd8a49f15367()) < 1f;
    }

    internal static bool HasLargeOverlap(Block2 first, Block2 second) {
        return SpatialRelations.HasLargeHorizontalOverlap(first, second) && SpatialRelations.HasLargeVerticalOverlap(first, second);
    }

    internal static bool HasLargeHorizontalOverlap(Block2 first, Block2 second) {
        return SpatialRelations.HorizontalOverlap(first, second) > 0.75f;
    }

    internal static bool HasLargeVerticalOverlap(Block2 first, Block2 second) {
        return SpatialRelations.VerticalOverlap(first, second) > 0.75f;
    }

    internal static bool IsWide(Block2 block) {
        System.Drawing.RectangleF bounds = block.__n7902699be42c8a8e46fbbb45();
        return bounds.Width / block.__n7902699be42c8a8e46fbbb45().Height > 2f;
    }

    internal static float MeasureWidth(BorderFlags font) {
        int tag = 18;
        float result;
        try {
            System.Drawing.SizeF size = SpatialRelations.measurer.aebs(LanvoDex.Actions.PdfNamedAction.b("", tag), font);
            result = size.Width * 0.35f;
        } catch (System.Exception) {
            BorderFlags fallback = ((FontFactory)ServiceLocator.wkb()).__n5feceb66ffc86f38d952786c(font.yiq(), font.yir(), System.Drawing.FontStyle.Regular);
            System.Drawing.SizeF size = SpatialRelations.measurer.aebs(LanvoDex.Actions.PdfNamedAction.b("", tag), fallback);
            result = size.Width * 0.35f;
        }
        return result;
    }

    private static double AverageSize(Block2 first, Block2 second) {
        double firstSize;
        if (first.__n535fa30d7e25dd8a49f15367() == 0f) {
            firstSize = 1.0;
        }
        else
        {
            firstSize = (double)first.__n535fa30d7e25dd8a49f15367();
        }
        double secondSize;
        if (second.__n535fa30d7e25dd8a49f15367() == 0f) {
            secondSize = 1.0;
        }
        else
        {
            secondSize = (double)second.__n535fa30d7e25dd8a49f15367();
        }
        if (firstSize + secondSize == 0.0) {
            return 1.0;
        }
        return (firstSize + secondSize) / 2.0;
    }
}
