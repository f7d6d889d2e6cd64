/*
 * Works out a shape's outline and text rectangle and stores them on a renderer. ApplyShapeGeometry
 * first evaluates the shape's formula list into an array of integer guide values. It then resolves
 * the shape's path points against those guides, sets the text bounds from the wrap-polygon groups,
 * and last builds path segments and points. Rectangle, round rectangle, ellipse and line get fixed
 * paths built from the shape size, while any other type takes the shape's own segments with the
 * resolved points. The ellipse case replaces the bounds set earlier with the rectangle inscribed
 * in the ellipse.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class ShapePathBuilder2
{
	/// <summary>
	/// The order of steps matters: guides are evaluated before points and bounds are resolved
	/// against them, and BuildPath runs last, so the ellipse case can overwrite the bounds set
	/// here.
	/// </summary>
	internal static void ApplyShapeGeometry(ShapeRenderer renderer)
	{
		// A missing shape throws before anything is written to the renderer.
		if (renderer.GetShape() == null)
		{
			throw new ArgumentNullException();
		}
		ShapeObject shape = renderer.GetShape();
		int[] guides = EvaluateGuides(shape);
		PathPoint[] pathPoints = shape.TextItems();
		PointF[] points = ToPoints(pathPoints, guides);
		renderer.SetBounds(GetTextRectangle(shape, guides));
		BuildPath(renderer, points);
	}

	/// <summary>
	/// Without guides, coordinates flagged as guides keep their raw value as the coordinate.
	/// </summary>
	internal static PointF[] ToPoints(PathPoint[] pathPoints)
	{
		return ToPoints(pathPoints, null);
	}

	/// <summary>
	/// Returns null for null input and otherwise converts each point one to one. When guides are
	/// given, a coordinate flagged as a guide uses its value as an index into them; for example, an
	/// X flagged with value 2 becomes guides[2].
	/// </summary>
	private static PointF[] ToPoints(PathPoint[] pathPoints, int[] guides)
	{
		PointF[] result;
		if (pathPoints == null)
		{
			result = null;
		}
		else
		{
			PointF[] points = new PointF[pathPoints.Length];
			for (int i = 0; i < pathPoints.Length; i++)
			{
				PathPoint point = pathPoints[i];
				int x = point.GetX().GetValue();
				int y = point.GetY().GetValue();
				if (guides != null)
				{
					if (point.GetX().IsGuide())
					{
						x = guides[point.GetX().GetValue()];
					}
					if (point.GetY().IsGuide())
					{
						y = guides[point.GetY().GetValue()];
					}
				}
				points[i] = new PointF((float)x, (float)y);
			}
			result = points;
		}
		return result;
	}

	/// <summary>
	/// Picks the text rectangle by the number of wrap groups. One group is used directly, two are
	/// chosen by flow direction, and three or six are interpolated by the adjust value. Any other
	/// count falls back to the full shape width and height at the origin.
	/// </summary>
	private static RectangleF GetTextRectangle(ShapeObject shape, int[] guides)
	{
		bool horizontal = IsHorizontalFlow(shape);
		StoreGroup[] groups = shape.WrapPolygons();
		int count = groups.Length;
		switch (count)
		{
		case 1:
			return ToRectangle(groups[0], guides);
		case 2:
			if (horizontal)
			{
				return ToRectangle(groups[0], guides);
			}
			return ToRectangle(groups[3], guides);
		case 3:
			return InterpolateTextRectangle(shape, groups, guides);
		case 6:
			return InterpolateTextRectangle(shape, groups, guides);
		default:
			return new RectangleF(0f, 0f, (float)shape.GetWidth(), (float)shape.GetHeight());
		}
	}

	/// <summary>
	/// With six groups and a non-horizontal flow, the second triple of groups is used (offset 3).
	/// With no handles, the first rectangle of the triple is returned. Otherwise the first handle's
	/// X range is used if its X position is adjust 0, else its Y range.
	/// </summary>
	private static RectangleF InterpolateTextRectangle(ShapeObject shape, StoreGroup[] groups, int[] guides)
	{
		int offset = 0;
		if (groups.Length == 6 && !IsHorizontalFlow(shape))
		{
			offset = 3;
		}
		if (shape.GroupChildren() == null || shape.GroupChildren().Length == 0)
		{
			return ToRectangle(groups[offset], guides);
		}
		AdjustHandle handle = shape.GroupChildren()[0];
		int adjustValue = shape.ResolveResourceId(1);
		float rangeMin;
		float rangeMax;
		if (handle.PositionX.GetKind() == WelriTec.Fields.Shape.HandlePositionType.Adjust && handle.PositionX.GetValue() == 0)
		{
			rangeMin = ResolveHandleCoordinate(handle.XRangeMin, guides);
			rangeMax = ResolveHandleCoordinate(handle.XRangeMax, guides);
		}
		else
		{
			rangeMin = ResolveHandleCoordinate(handle.YRangeMin, guides);
			rangeMax = ResolveHandleCoordinate(handle.YRangeMax, guides);
		}
		// Example: a range of 0 to 21600 gives a middle of 10800. An adjust value of 5400 is below
		// the middle, so the ratio is 5400 / (10800 - 0) = 0.5, halfway between the first and
		// second rectangles.
		float middle = rangeMin + (float)((float)(rangeMax - rangeMin) / 2f);
		if ((float)adjustValue < middle)
		{
			RectangleF first = ToRectangle(groups[offset], guides);
			RectangleF second = ToRectangle(groups[offset + 1], guides);
			float ratio = GetRatio(rangeMin, middle, (float)adjustValue);
			return Lerp(first, second, ratio);
		}
		// At or above the middle, the blend runs between the second and third rectangles.
		RectangleF start = ToRectangle(groups[offset + 1], guides);
		RectangleF end = ToRectangle(groups[offset + 2], guides);
		// The value passed is measured from the middle. For example, 16200 in a 0 to 21600 range
		// gives (16200 - 10800) / (21600 - 10800) = 0.5.
		float factor = GetRatio(middle, rangeMax, (float)adjustValue - middle);
		return Lerp(start, end, factor);
	}

	private static bool IsHorizontalFlow(ShapeObject shape)
	{
		return shape.Shadow().GetLayoutFlow() == WelriTec.Fields.Shape.LayoutFlow.Horizontal || shape.Shadow().GetLayoutFlow() == WelriTec.Fields.Shape.LayoutFlow.HorizontalIdeographic;
	}

	/// <summary>
	/// The value is divided by the span as given; nothing is subtracted from it here.
	/// </summary>
	private static float GetRatio(float start, float end, float value)
	{
		return value / (end - start);
	}

	/// <summary>
	/// The edges (left, top, right, bottom) are interpolated rather than the sizes, so width and
	/// height come from the interpolated right and bottom minus the interpolated left and top. A
	/// ratio of 0 returns the first rectangle and 1 the second.
	/// </summary>
	private static RectangleF Lerp(RectangleF first, RectangleF second, float ratio)
	{
		float x = Lerp(first.X, second.X, ratio);
		float y = Lerp(first.Y, second.Y, ratio);
		float width = Lerp(first.Right, second.Right, ratio) - x;
		float height = Lerp(first.Bottom, second.Bottom, ratio) - y;
		return new RectangleF(x, y, width, height);
	}

	private static float Lerp(float start, float end, float ratio)
	{
		return start + (float)((end - start) * ratio);
	}

	/// <summary>
	/// The four buckets are read as left, top, right and bottom coordinates, and width and height
	/// are their differences.
	/// </summary>
	private static RectangleF ToRectangle(StoreGroup group, int[] guides)
	{
		float left = ResolveCoordinate(group.HeadBucket, guides);
		float top = ResolveCoordinate(group.BodyBucket, guides);
		float width = ResolveCoordinate(group.TailBucket, guides) - left;
		float height = ResolveCoordinate(group.FooterBucket, guides) - top;
		return new RectangleF(left, top, width, height);
	}

	/// <summary>
	/// Round rectangles with an adjust value of 0 fall back to the plain rectangle path.
	/// </summary>
	private static void BuildPath(ShapeRenderer renderer, PointF[] points)
	{
		switch (renderer.GetShape().GetShapeType())
		{
		case WelriTec.Fields.Shape.ShapeType.Rectangle:
			BuildRectanglePath(renderer);
			break;
		case WelriTec.Fields.Shape.ShapeType.RoundRectangle:
		{
			Size size = renderer.GetShape().GetSize();
			int radius = renderer.GetShape().ResolveResourceId(1);
			if (radius != 0)
			{
				BuildRoundRectanglePath(renderer, radius, size);
			}
			else
			{
				BuildRectanglePath(renderer);
			}
			break;
		}
		case WelriTec.Fields.Shape.ShapeType.Ellipse:
			renderer.SetBounds(BuildEllipsePath(renderer));
			break;
		case WelriTec.Fields.Shape.ShapeType.Line:
			BuildLinePath(renderer);
			break;
		default:
			// Other shape types use their own segment list, with points already resolved through
			// the guides.
			renderer.SetSegments(renderer.GetShape().GroupItems());
			renderer.SetPoints(points);
			break;
		}
	}

	/// <summary>
	/// Move to point 0, one LineTo over the remaining three points, then close. The corners run
	/// from the origin to the right, down, then back to the left.
	/// </summary>
	private static void BuildRectanglePath(ShapeRenderer renderer)
	{
		Size size = renderer.GetShape().GetSize();
		renderer.SetSegments(new PathSegment[3]);
		renderer.GetSegments()[0] = new PathSegment(PathType.MoveTo, 0);
		renderer.GetSegments()[1] = new PathSegment(PathType.LineTo, 3);
		renderer.SetPoints(new PointF[]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		});
		renderer.GetPoints()[0] = new PointF(0f, 0f);
		renderer.GetPoints()[1] = new PointF((float)size.Width, 0f);
		renderer.GetPoints()[2] = new PointF((float)size.Width, (float)size.Height);
		renderer.GetPoints()[3] = new PointF(0f, (float)size.Height);
		renderer.GetSegments()[2] = new PathSegment(PathType.Close, 0);
	}

	/// <summary>
	/// Point 0 stays Empty, which is the origin, so the line runs from (0,0) to the far corner of
	/// the size.
	/// </summary>
	private static void BuildLinePath(ShapeRenderer renderer)
	{
		Size size = renderer.GetShape().GetSize();
		renderer.SetSegments(new PathSegment[2]);
		renderer.GetSegments()[0] = new PathSegment(PathType.MoveTo, 0);
		renderer.GetSegments()[1] = new PathSegment(PathType.LineTo, 1);
		renderer.SetPoints(new PointF[]
		{
			PointF.Empty,
			PointF.Empty
		});
		renderer.GetPoints()[1] = new PointF((float)size.Width, (float)size.Height);
	}

	/// <summary>
	/// One AngleEllipse segment takes three points, the first two both at the centre, and a close
	/// segment follows. The returned inscribed rectangle becomes the renderer bounds.
	/// </summary>
	private static RectangleF BuildEllipsePath(ShapeRenderer renderer)
	{
		Size size = renderer.GetShape().GetSize();
		renderer.SetSegments(new PathSegment[2]);
		renderer.GetSegments()[0] = new PathSegment(PathType.AngleEllipse, 3);
		renderer.SetPoints(new PointF[]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		});
		float halfWidth = (float)size.Width * 0.5f;
		float halfHeight = (float)size.Height * 0.5f;
		renderer.GetPoints()[0] = new PointF(halfWidth, halfHeight);
		renderer.GetPoints()[1] = new PointF(halfWidth, halfHeight);
		renderer.GetPoints()[2] = new PointF(0f, -2.359296E+07f);
		renderer.GetSegments()[1] = new PathSegment(PathType.Close, 0);
		return GetEllipseInnerRectangle(size);
	}

	/// <summary>
	/// Intersects the ellipse with its diagonal of slope k = h/w: solving x²/a² + (kx)²/b² = 1
	/// gives x = √(a²b² / (b² + k²a²)). For 200 × 100, a = 100, b = 50 and k = 0.5, so x ≈ 70.71
	/// and y ≈ 35.36. The rectangle then starts at (29.29, 14.64) with size 141.42 × 70.71.
	/// </summary>
	private static RectangleF GetEllipseInnerRectangle(Size size)
	{
		float slope = (float)size.Height / (float)size.Width;
		float halfWidth = (float)size.Width * 0.5f;
		float halfHeight = (float)size.Height * 0.5f;
		float halfHeightSquared = halfHeight * halfHeight;
		float halfWidthSquared = halfWidth * halfWidth;
		float x = (float)Math.Sqrt((double)((float)(halfWidthSquared * halfHeightSquared) / (float)(halfHeightSquared + (float)((float)(slope * slope) * halfWidthSquared))));
		float y = slope * x;
		float negativeX = -x;
		float negativeY = slope * negativeX;
		PointF location = new PointF(negativeX + halfWidth, negativeY + halfHeight);
		PointF corner = new PointF(x + halfWidth, y + halfHeight);
		SizeF rectangleSize = new SizeF(corner.X - location.X, corner.Y - location.Y);
		return new RectangleF(location, rectangleSize);
	}

	/// <summary>
	/// The full radius goes to the axis across the longer outer side, and the other radius is
	/// scaled by the ratio of the outer sides, then truncated to an int.
	/// </summary>
	private static void BuildRoundRectanglePath(ShapeRenderer renderer, int radius, Size size)
	{
		int radiusX;
		int radiusY;
		if (renderer.GetOuterSize().Width > renderer.GetOuterSize().Height)
		{
			radiusY = radius;
			radiusX = (int)(renderer.GetOuterSize().Height / renderer.GetOuterSize().Width * (float)radius);
		}
		else
		{
			radiusX = radius;
			radiusY = (int)(renderer.GetOuterSize().Width / renderer.GetOuterSize().Height * (float)radius);
		}
		// Ten segments over eight points. A move starts on the left edge below the top-left
		// corner, then corner quadrants and straight edges alternate clockwise, each taking one
		// point, and close and end follow.
		renderer.SetSegments(new PathSegment[10]);
		renderer.SetPoints(new PointF[]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		});
		renderer.GetSegments()[0] = new PathSegment(PathType.MoveTo, 0);
		renderer.GetPoints()[0] = new PointF(0f, (float)radiusY);
		renderer.GetSegments()[1] = new PathSegment(PathType.EllipticalQuadrantY, 1);
		renderer.GetPoints()[1] = new PointF((float)radiusX, 0f);
		renderer.GetSegments()[2] = new PathSegment(PathType.LineTo, 1);
		renderer.GetPoints()[2] = new PointF((float)(size.Width - radiusX), 0f);
		renderer.GetSegments()[3] = new PathSegment(PathType.EllipticalQuadrantX, 1);
		renderer.GetPoints()[3] = new PointF((float)size.Width, (float)radiusY);
		renderer.GetSegments()[4] = new PathSegment(PathType.LineTo, 1);
		renderer.GetPoints()[4] = new PointF((float)size.Width, (float)(size.Height - radiusY));
		renderer.GetSegments()[5] = new PathSegment(PathType.EllipticalQuadrantY, 1);
		renderer.GetPoints()[5] = new PointF((float)(size.Width - radiusX), (float)size.Height);
		renderer.GetSegments()[6] = new PathSegment(PathType.LineTo, 1);
		renderer.GetPoints()[6] = new PointF((float)radiusX, (float)size.Height);
		renderer.GetSegments()[7] = new PathSegment(PathType.EllipticalQuadrantX, 1);
		renderer.GetPoints()[7] = new PointF(0f, (float)(size.Height - radiusY));
		renderer.GetSegments()[8] = new PathSegment(PathType.Close, 1);
		renderer.GetSegments()[9] = new PathSegment(PathType.End, 0);
	}

	/// <summary>
	/// Guide-flagged handle coordinates index the guides after subtracting 3. Here the guides must
	/// be non-null whenever the coordinate is a guide, since they are indexed without a check.
	/// </summary>
	private static float ResolveHandleCoordinate(Coordinate coordinate, int[] guides)
	{
		if (coordinate.IsGuide())
		{
			return (float)guides[coordinate.GetValue() - 3];
		}
		return (float)coordinate.GetValue();
	}

	/// <summary>
	/// A guide coordinate with no guides available resolves to 0.
	/// </summary>
	private static float ResolveCoordinate(Coordinate coordinate, int[] guides)
	{
		int value = 0;
		if (!coordinate.IsGuide())
		{
			value = coordinate.GetValue();
		}
		else if (guides != null)
		{
			value = guides[coordinate.GetValue()];
		}
		return (float)value;
	}

	/// <summary>
	/// Returns null when there are no formulas. Each formula's three operands default to the
	/// literal Index, Length and Order, and the flag bits mark which of them are references to be
	/// resolved. Results are stored in order, so a formula can read the values of earlier formulas.
	/// </summary>
	internal static int[] EvaluateGuides(ShapeObject shape)
	{
		ShapeOptions[] formulas = shape.AnchorItems();
		if (formulas == null || formulas.Length == 0)
		{
			return null;
		}
		int[] values = new int[formulas.Length];
		for (int i = 0; i < formulas.Length; i++)
		{
			ShapeOptions formula = formulas[i];
			int first = formula.Index;
			int second = formula.Length;
			if (formula.HasBit32())
			{
				first = ResolveArgument(shape, values, formula.Index);
			}
			if (formula.HasBit64())
			{
				second = ResolveArgument(shape, values, formula.Length);
			}
			int third = formula.Order;
			if (formula.HasBit128())
			{
				third = ResolveArgument(shape, values, formula.Order);
			}
			int value;
			switch (formula.PendingOperation)
			{
			case Operation.Sum:
				// For example, operands 10, 5 and 3 give 12.
				value = first + second - third;
				break;
			case Operation.Prod:
				value = first * second;
				// When the third operand is 0 the division is skipped, leaving the plain product.
				if (third != 0)
				{
					value /= third;
				}
				break;
			case Operation.Mid:
				value = (first + second) / 2;
				break;
			case Operation.Abs:
				value = Math.Abs(first);
				break;
			case Operation.Min:
				value = Math.Min(first, second);
				break;
			case Operation.Max:
				value = Math.Max(first, second);
				break;
			case Operation.If:
				// The third operand is chosen when the first is zero or negative, otherwise the
				// second.
				value = ((first <= 0) ? third : second);
				break;
			case Operation.Mod:
				// The Euclidean length of the three operands; for example, 3, 4 and 0 give 5.
				value = (int)Math.Sqrt((double)(first * first + second * second + third * third));
				break;
			case Operation.Atan2:
				// Angles are degrees scaled by 65536, so Atan2(1, 1) gives 45 × 65536 = 2949120.
				value = (int)(AngleHelper.ToDegrees(Math.Atan2((double)second, (double)first)) * 65536.0);
				break;
			case Operation.Sin:
				// The second operand is a scaled angle, divided by 65536 to get degrees before the
				// conversion to radians. For example, first 100 with second 90 × 65536 gives 100.
				value = (int)((double)first * Math.Sin(AngleHelper.ToRadians((double)(second / 65536f))));
				break;
			case Operation.Cos:
				value = (int)((double)first * Math.Cos(AngleHelper.ToRadians((double)(second / 65536f))));
				break;
			case Operation.CosAtan2:
				value = (int)((double)first * Math.Cos(Math.Atan2((double)third, (double)second)));
				break;
			case Operation.SinAtan2:
				value = (int)((double)first * Math.Sin(Math.Atan2((double)third, (double)second)));
				break;
			case Operation.Sqrt:
				value = (int)Math.Floor(Math.Sqrt((double)first));
				break;
			case Operation.SumAngle:
				// Only the second and third operands are scaled by 65536; the first is added as it
				// is.
				value = first + second * 65536 - third * 65536;
				break;
			case Operation.Ellipse:
				// When first is 0 the result is the third operand; it shrinks as |first|
				// approaches second.
				value = (int)((double)third * Math.Sqrt(1.0 - Math.Pow((double)first / (double)second, 2.0)));
				break;
			case Operation.Tan:
				value = (int)((double)first * Math.Tan(AngleHelper.ToRadians((double)(second / 65536f))));
				break;
			default:
				// Any other operation throws.
				throw new ArgumentOutOfRangeException();
			}
			values[i] = value;
		}
		return values;
	}

	/// <summary>
	/// Arguments 1024 to 1151 index formula results by position. Entries not yet computed read as
	/// 0, since the array starts zeroed. The other listed ids read shape properties or adjust
	/// values 1 to 8, and any other id throws.
	/// </summary>
	private static int ResolveArgument(ShapeObject shape, int[] values, int argument)
	{
		if (argument >= 1024 && argument <= 1151)
		{
			return values[argument - 1024];
		}
		int result;
		switch (argument)
		{
		case 320:
			result = shape.GetLeft() + shape.GetWidth() / 2;
			break;
		case 321:
			result = shape.GetTop() + shape.GetHeight() / 2;
			break;
		case 322:
			result = shape.GetWidth();
			break;
		case 323:
			result = shape.GetHeight();
			break;
		case 327:
			result = shape.ResolveResourceId(1);
			break;
		case 328:
			result = shape.ResolveResourceId(2);
			break;
		case 329:
			result = shape.ResolveResourceId(3);
			break;
		case 330:
			result = shape.ResolveResourceId(4);
			break;
		case 331:
			result = shape.ResolveResourceId(5);
			break;
		case 332:
			result = shape.ResolveResourceId(6);
			break;
		case 333:
			result = shape.ResolveResourceId(7);
			break;
		case 334:
			result = shape.ResolveResourceId(8);
			break;
		case 339:
			result = shape.ZIndex();
			break;
		case 340:
			result = shape.RelativeHeight();
			break;
		case 508:
			result = shape.IsFlippedHorizontal() ? 1 : 0;
			break;
		case 1271:
			result = (int)SizeCalculator.Convert((int)shape.Rotation);
			break;
		case 1272:
			result = (int)AngleConverter.Convert(shape.GetPrimaryLength());
			break;
		case 1273:
			result = (int)AngleConverter.Convert(shape.GetSecondaryLength());
			break;
		case 1276:
			result = SizeCalculator.Convert(shape.GetPrimaryLength());
			break;
		case 1277:
			result = SizeCalculator.Convert(shape.GetSecondaryLength());
			break;
		case 1278:
			result = SizeCalculator.Convert(shape.GetPrimaryLength() * 0.5);
			break;
		case 1279:
			result = SizeCalculator.Convert(shape.GetSecondaryLength() * 0.5);
			break;
		default:
			throw new ArgumentOutOfRangeException("gListType", string.Format("gListType", argument));
		}
		return result;
	}
}
