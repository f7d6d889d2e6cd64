/*
 * Answers geometric questions about pairs of layout elements and their bounding rectangles: how
 * much they overlap on each axis, how far apart their edges are, and whether they line up. Most
 * predicates are thin threshold tests over two core ratios, HorizontalOverlapRatio and
 * VerticalOverlapRatio. Each Element3 overload reads Box() and forwards to the matching RectangleF
 * version. Distances are normalised by AverageLineSpacing, so thresholds are in line-spacing units
 * rather than raw coordinates. A static MeasureContext, created once in the static constructor,
 * serves MeasureTextWidth.
 */
using System;
using System.Drawing;

internal class BoxRelations
{
	internal const float WideAspectRatio = 2f;

	internal const float OverlapTolerance = 0.3f;

	/// <summary>
	/// Tolerance used by ApproximatelyEqual when deciding whether two rectangles start at the same
	/// X or Y in the overlap ratios.
	/// </summary>
	internal const float DefaultTolerance = 0.025f;

	internal const float MinOverlapRatio = 0.75f;

	internal const float SeparationThreshold = 0.09f;

	internal const float MinSeparationScore = 0.15f;

	internal const float ContainmentThreshold = 0.95f;

	internal const float MostlyContainedThreshold = 0.75f;

	internal const float AlignmentTolerance = 0.3f;

	internal const float StackTolerance = 0.3f;

	internal const float TallAspectRatio = 1.05f;

	internal const float WidthScale = 0.35f;

	private static readonly MeasureContext measureContext;

	internal static bool ApproximatelyEqual(float first, float second)
	{
		return BoxRelations.ApproximatelyEqualWithin(first, second, DefaultTolerance);
	}

	internal static bool ApproximatelyEqualWithin(float first, float second, double tolerance)
	{
		return Math.Abs(first - second) <= tolerance;
	}

	internal static bool ApproximatelyEqualDoubles(double first, double second, double tolerance)
	{
		return Math.Abs(first - second) <= tolerance;
	}

	/// <summary>
	/// Euclidean distance, computed as the square root of the summed squared X and Y differences.
	/// </summary>
	internal static double PointDistance(PointF first, PointF second)
	{
		double num = 0.0;
		num += Math.Pow(first.X - second.X, 2.0);
		num += Math.Pow(first.Y - second.Y, 2.0);
		return Math.Sqrt(num);
	}

	/// <summary>
	/// Angle in radians of the vector from first to second, in the range -π to π as returned by
	/// Atan2.
	/// </summary>
	internal static double PointAngle(PointF first, PointF second)
	{
		return Math.Atan2(second.Y - first.Y, second.X - first.X);
	}

	internal static float RectangleArea(RectangleF rectangle)
	{
		return rectangle.Width * rectangle.Height;
	}

	/// <summary>
	/// RectangleF.Intersect yields an empty rectangle when there is no intersection, so disjoint
	/// inputs give height 0 and return false.
	/// </summary>
	internal static bool HasVerticalOverlap(RectangleF first, RectangleF second, float height)
	{
		return RectangleF.Intersect(first, second).Height > height * 0.75f;
	}

	/// <summary>
	/// Takes the smallest distance between any left or right edge of one box and any left or right
	/// edge of the other. For boxes spanning 0..10 and 12..20 with average spacing 10, the closest
	/// pair is 10 and 12, so the result is 2 / 10 = 0.2.
	/// </summary>
	internal static double HorizontalGapRatio(Element3 first, Element3 second)
	{
		double num;
		num = Math.Min(Math.Abs(first.Box().Left - second.Box().Left), Math.Abs(first.Box().Left - second.Box().Right));
		num = Math.Min(num, Math.Abs(first.Box().Right - second.Box().Left));
		num = Math.Min(num, Math.Abs(first.Box().Right - second.Box().Right));
		return num / BoxRelations.AverageLineSpacing(first, second);
	}

	/// <summary>
	/// Same edge-pair minimum as HorizontalGapRatio, using top and bottom edges.
	/// </summary>
	internal static double VerticalGapRatio(Element3 first, Element3 second)
	{
		double num = Math.Min(Math.Abs(first.Box().Top - second.Box().Top), Math.Abs(first.Box().Top - second.Box().Bottom));
		num = Math.Min(num, Math.Abs(first.Box().Bottom - second.Box().Top));
		num = Math.Min(num, Math.Abs(first.Box().Bottom - second.Box().Bottom));
		return num / BoxRelations.AverageLineSpacing(first, second);
	}

	/// <summary>
	/// The elements must share font name and style. When both are FontRunEnumerator, their layouts
	/// must also be equal. They must then be horizontally close, share a Y location within 0.1, and
	/// have heights within a tenth of the first height.
	/// </summary>
	internal static bool IsAligned(Element3 first, Element3 second)
	{
		bool result = false;
		if (!(first.FontName() == second.FontName()))
		{
			return result;
		}
		if (first.FontStyle() != second.FontStyle())
		{
			return result;
		}
		if (first is FontRunEnumerator && second is FontRunEnumerator && !((FontRunEnumerator)first).Layout().Equals(((FontRunEnumerator)second).Layout()))
		{
			return false;
		}
		// Intersect modifies the rectangle in place, so it works on a new rectangle built from
		// first's box.
		RectangleF rectangleF = new RectangleF(first.Box().X, first.Box().Y, first.Box().Width, first.Box().Height);
		rectangleF.Intersect(second.Box());
		float num2 = (float)(rectangleF.Width / BoxRelations.AverageLineSpacing(first, second));
		// A zero width means the boxes do not intersect. The test then falls back to the gap
		// between one box's right edge and the other's left edge. With spacing 10 and a gap of 3,
		// the ratio is 0.3, which passes the 0.41 limit.
		if (num2 == 0f)
		{
			float num = Math.Min(Math.Abs(second.Box().Left - first.Box().Left - first.Box().Width), Math.Abs(first.Box().Left - second.Box().Left - second.Box().Width));
			num = (float)(num / BoxRelations.AverageLineSpacing(first, second));
			num2 = num;
		}
		if (!(num2 < 0.41f))
		{
			return false;
		}
		PointF pointF = first.Location();
		if (!BoxRelations.ApproximatelyEqualWithin(pointF.Y, second.Location().Y, 0.1))
		{
			return false;
		}
		RectangleF rectangleF2 = first.Box();
		return BoxRelations.ApproximatelyEqualWithin(rectangleF2.Height, second.Box().Height, first.Box().Height / 10f);
	}

	/// <summary>
	/// True only when the boxes share little height (under 0.3 spacing units), their tops differ by
	/// at least half the first height, and their horizontal intersection exceeds one spacing unit.
	/// </summary>
	internal static bool IsSameRow(Element3 first, Element3 second)
	{
		RectangleF rectangleF = new RectangleF(first.Box().X, first.Box().Y, first.Box().Width, first.Box().Height);
		rectangleF.Intersect(second.Box());
		float num = (float)(rectangleF.Height / BoxRelations.AverageLineSpacing(first, second));
		float num2 = (float)(rectangleF.Width / BoxRelations.AverageLineSpacing(first, second));
		if (!(num < 0.3f))
		{
			return false;
		}
		if (BoxRelations.ApproximatelyEqualWithin(first.Box().Y, second.Box().Y, first.Box().Height / 2f))
		{
			return false;
		}
		return num2 > 1f;
	}

	internal static bool IsHorizontallyAligned(Element3 first, Element3 second)
	{
		// Exactly 1 is returned only when the boxes start at the same X and the first is no wider,
		// or when the first lies wholly inside the second horizontally.
		return BoxRelations.HorizontalOverlap(first, second) == 1f;
	}

	internal static float VerticalOverlap(Element3 first, Element3 second)
	{
		return BoxRelations.VerticalOverlapRatio(first.Box(), second.Box());
	}

	/// <summary>
	/// Returns the fraction of first's height that second covers, in 0..1. For first (Y=0, H=10)
	/// and second (Y=5, H=10), the overlap is 10 - 5 = 5, giving 0.5. Empty rectangles return 0,
	/// which avoids dividing by a zero height.
	/// </summary>
	internal static float VerticalOverlapRatio(RectangleF first, RectangleF second)
	{
		if (first.IsEmpty || second.IsEmpty)
		{
			return 0f;
		}
		// When the tops coincide, the shorter box is covered by the taller one. The result is 1 if
		// first is no taller, otherwise second's share of first's height.
		if (BoxRelations.ApproximatelyEqual(first.Y, second.Y))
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
		float overlap = upper.Bottom - lower.Top;
		if (!(overlap > 0f))
		{
			return 0f;
		}
		// Overlap larger than the lower box's height means the lower box lies entirely inside the
		// upper one. The ratio is then second's full height over first's if first is the outer
		// box, or 1 if first is the inner box.
		if (!(overlap > lower.Height))
		{
			return overlap / first.Height;
		}
		if (firstIsUpper)
		{
			return second.Height / first.Height;
		}
		return 1f;
	}

	internal static float HorizontalOverlap(Element3 first, Element3 second)
	{
		return BoxRelations.HorizontalOverlapRatio(first.Box(), second.Box());
	}

	/// <summary>
	/// Horizontal counterpart of VerticalOverlapRatio, with X, Width, Left and Right in place of Y,
	/// Height, Top and Bottom.
	/// </summary>
	internal static float HorizontalOverlapRatio(RectangleF first, RectangleF second)
	{
		if (first.IsEmpty || second.IsEmpty)
		{
			return 0f;
		}
		if (BoxRelations.ApproximatelyEqual(first.X, second.X))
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
		if (!(overlap > right.Width))
		{
			return overlap / first.Width;
		}
		if (firstIsLeft)
		{
			return second.Width / first.Width;
		}
		return 1f;
	}

	internal static bool OverlapsBothAxes(Element3 first, Element3 second)
	{
		float a = BoxRelations.HorizontalOverlap(first, second);
		float a2 = BoxRelations.VerticalOverlap(first, second);
		// The product of both overlap fractions must reach 0.09, for example 0.3 on each axis.
		return a * a2 >= 0.09f;
	}

	internal static bool OverlapsBothAxesBounds(RectangleF first, RectangleF second)
	{
		float a = BoxRelations.HorizontalOverlapRatio(first, second);
		float a2 = BoxRelations.VerticalOverlapRatio(first, second);
		return a * a2 >= 0.09f;
	}

	internal static bool IsHorizontallyContained(Element3 first, Element3 second)
	{
		// The arguments are swapped, so the ratio is the share of second's width covered by first.
		// A result above 0.95 means second lies almost wholly within first's horizontal span.
		float ratio = BoxRelations.HorizontalOverlap(second, first);
		return ratio > 0.95f;
	}

	internal static bool IsHorizontallyContainedBounds(RectangleF first, RectangleF second)
	{
		float ratio = BoxRelations.HorizontalOverlapRatio(second, first);
		return ratio > 0.95f;
	}

	internal static bool IsHorizontallyMostlyContained(Element3 first, Element3 second)
	{
		// Same swapped-argument ratio as IsHorizontallyContained, with a looser 0.75 cutoff.
		float ratio = BoxRelations.HorizontalOverlap(second, first);
		return ratio > 0.75f;
	}

	internal static bool IsHorizontallyMostlyContainedBounds(RectangleF first, RectangleF second)
	{
		float ratio = BoxRelations.HorizontalOverlapRatio(second, first);
		return ratio > 0.75f;
	}

	internal static bool IsVerticallyMostlyContained(Element3 first, Element3 second)
	{
		// Swapped arguments, so this measures how much of second's height first covers.
		float ratio = BoxRelations.VerticalOverlap(second, first);
		return ratio > 0.75f;
	}

	internal static bool IsVerticallyMostlyContainedBounds(RectangleF first, RectangleF second)
	{
		float ratio = BoxRelations.VerticalOverlapRatio(second, first);
		return ratio > 0.75f;
	}

	internal static bool IsHorizontallySeparate(Element3 first, Element3 second)
	{
		return BoxRelations.HorizontalOverlap(first, second) < 0.09f;
	}

	internal static bool IsHorizontallySeparateBounds(RectangleF first, RectangleF second)
	{
		return BoxRelations.HorizontalOverlapRatio(first, second) < 0.09f;
	}

	internal static bool IsVerticallySeparate(Element3 first, Element3 second)
	{
		return BoxRelations.VerticalOverlap(first, second) < 0.09f;
	}

	internal static bool IsVerticallySeparateBounds(RectangleF first, RectangleF second)
	{
		return BoxRelations.VerticalOverlapRatio(first, second) < 0.09f;
	}

	internal static bool IsMutuallyVerticallyContained(Element3 first, Element3 second)
	{
		// Each box must cover over 75% of the other's height, which in practice means the two have
		// similar vertical extent.
		return BoxRelations.IsVerticallyMostlyContained(first, second) && BoxRelations.IsVerticallyMostlyContained(second, first);
	}

	internal static bool IsMutuallyHorizontallyContained(Element3 first, Element3 second)
	{
		return BoxRelations.IsHorizontallyContained(first, second) && BoxRelations.IsHorizontallyContained(second, first);
	}

	internal static bool IsTallBlock(Element3 element)
	{
		// Taller than two line spacings suggests the element spans more than one line.
		return element.Box().Height > 2f * element.LineSpacing();
	}

	internal static bool IsTallAspect(Element3 element)
	{
		RectangleF rectangleF = element.Box();
		// The width guard avoids dividing by zero for degenerate boxes.
		if (!(rectangleF.Width > 0f))
		{
			return false;
		}
		return element.Box().Height / element.Box().Width > 1.05f;
	}

	internal static float HeightRatio(Element3 element)
	{
		// Zero line spacing yields 0 instead of a division by zero.
		if (element.LineSpacing() == 0f)
		{
			return 0f;
		}
		return element.Box().Height / element.LineSpacing();
	}

	internal static bool IsAlignedVertically(Element3 first, Element3 second)
	{
		// Passes when the closest horizontal edges are within 0.3 spacing units, or when the boxes
		// share any height at all.
		if (BoxRelations.VerticalGapRatio(first, second) <= 0.3f)
		{
			return true;
		}
		return BoxRelations.HasVerticalOverlapItems(first, second);
	}

	internal static bool HasHorizontalOverlap(Element3 first, Element3 second)
	{
		return BoxRelations.HorizontalOverlap(first, second) > 0f;
	}

	internal static bool HasVerticalOverlapItems(Element3 first, Element3 second)
	{
		return BoxRelations.VerticalOverlap(first, second) > 0f;
	}

	internal static bool HaveSimilarFontSize(Element3 first, Element3 second)
	{
		// Line spacing serves as the font-size proxy, and the two must differ by less than one
		// unit.
		return Math.Abs(first.LineSpacing() - second.LineSpacing()) < 1f;
	}

	internal static bool IsTallAndRatioCompatible(Element3 first, Element3 second)
	{
		return BoxRelations.IsHorizontallyAlignedStrongly(first, second) && BoxRelations.IsVerticallyAlignedStrongly(first, second);
	}

	internal static bool IsHorizontallyAlignedStrongly(Element3 first, Element3 second)
	{
		return BoxRelations.HorizontalOverlap(first, second) > 0.75f;
	}

	internal static bool IsVerticallyAlignedStrongly(Element3 first, Element3 second)
	{
		return BoxRelations.VerticalOverlap(first, second) > 0.75f;
	}

	internal static bool IsWide(Element3 element)
	{
		RectangleF rectangleF = element.Box();
		return rectangleF.Width / element.Box().Height > 2f;
	}

	/// <summary>
	/// Measures a decoded sample string in the given font and scales its width by 0.35.
	/// </summary>
	internal static float MeasureTextWidth(ScaledFont font)
	{
		int key = 12;
		float width;
		try
		{
			SizeF sizeF = BoxRelations.measureContext.MeasureString(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), font);
			width = sizeF.Width * 0.35f;
		}
		catch (Exception)
		{
			ScaledFont fallback = ((FontFactory)GraphicsProvider.Current()).CreateFont(font.FamilyName(), font.Size(), FontStyle.Regular);
			SizeF sizeF2 = BoxRelations.measureContext.MeasureString(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), fallback);
			width = sizeF2.Width * 0.35f;
		}
		return width;
	}

	/// <summary>
	/// Zero spacings are replaced by 1 so the divisor is not zero. For spacings 0 and 12, the
	/// result is (1 + 12) / 2 = 6.5. If the two values cancel to a zero sum, 1 is returned.
	/// </summary>
	private static double AverageLineSpacing(Element3 first, Element3 second)
	{
		double a = (first.LineSpacing() == 0f) ? 1f : first.LineSpacing();
		double b = (second.LineSpacing() == 0f) ? 1f : second.LineSpacing();
		if (a + b == 0.0)
		{
			return 1.0;
		}
		return (a + b) / 2.0;
	}

	/// <summary>
	/// Creates the single MeasureContext shared by every MeasureTextWidth call.
	/// </summary>
	static BoxRelations()
	{
		BoxRelations.measureContext = new MeasureContext();
	}
}
