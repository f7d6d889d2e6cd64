/*
 * Builds drawing paths and text rectangles for document shapes, and evaluates a shape's guide
 * formulas into an integer array. ComputeGuideValues runs the formulas in order, and each one can
 * read earlier results and shape properties through ResolveOperand. Coordinate helpers index the
 * resulting array whenever a coordinate is flagged as a formula. BuildPath fills a PathGeometry2
 * with generated segments and points for lines, rectangles, rounded rectangles and ellipses; other
 * shapes get their own vertices plus supplied points. GetTextRectangle picks a wrap-polygon
 * rectangle or blends two of them, based on rectangle count, layout flow and the shape's first
 * adjust value.
 */
using System;
using System.Drawing;
using WelriTec.Fields.Shape;

internal class ShapeGeometry
{
	/// <summary>
	/// Passes no guide values, so a coordinate flagged as a formula keeps its raw stored number as
	/// its position.
	/// </summary>
	internal static PointF[] ConvertToPoints(CoordinatePair[] coordinates)
	{
		return ShapeGeometry.ConvertToPoints(coordinates, null);
	}

	private static PointF[] ConvertToPoints(CoordinatePair[] coordinates, int[] guideValues)
	{
		if (coordinates == null)
		{
			return null;
		}
		PointF[] points = new PointF[coordinates.Length];
		for (int i = 0; i < coordinates.Length; i++)
		{
			CoordinatePair coordinate = coordinates[i];
			int x = coordinate.GetX().GetValue();
			int y = coordinate.GetY().GetValue();
			// With guides, a formula coordinate's stored value is an index into guideValues. For
			// example, a formula X of 2 with guides {0, 50, 120} gives x = 120. An index past the
			// array's end throws.
			if (guideValues != null)
			{
				if (coordinate.GetX().IsFormula())
				{
					x = guideValues[coordinate.GetX().GetValue()];
				}
				if (coordinate.GetY().IsFormula())
				{
					y = guideValues[coordinate.GetY().GetValue()];
				}
			}
			points[i] = new PointF((float)x, (float)y);
		}
		return points;
	}

	/// <summary>
	/// One rectangle is used as is. With two, the first serves horizontal flow and the second
	/// vertical. Three or six rectangles go to the interpolating overload. Any other count falls
	/// back to the whole shape extent from the origin.
	/// </summary>
	private static RectangleF GetTextRectangle(DocumentShape shape, int[] guideValues)
	{
		bool horizontal = ShapeGeometry.IsHorizontal(shape);
		RectSpec[] rects = shape.GetWrapPolygon();
		int count = rects.Length;
		switch (count)
		{
		case 1:
			return ShapeGeometry.ToRectangle(rects[0], guideValues);
		case 2:
			return ShapeGeometry.ToRectangle(horizontal ? rects[0] : rects[1], guideValues);
		case 3:
			return ShapeGeometry.GetTextRectangle(shape, rects, guideValues);
		case 6:
			return ShapeGeometry.GetTextRectangle(shape, rects, guideValues);
		case 4:
		case 5:
		default:
			return new RectangleF(0f, 0f, (float)shape.ExtentWidth(), (float)shape.ExtentHeight());
		}
	}

	/// <summary>
	/// With six rectangles, vertical flow uses the second triple, starting at index 3. Without
	/// anchors, the triple's first rectangle is returned unblended.
	/// </summary>
	private static RectangleF GetTextRectangle(DocumentShape shape, RectSpec[] rects, int[] guideValues)
	{
		int index = 0;
		if (rects.Length == 6 && !ShapeGeometry.IsHorizontal(shape))
		{
			index = 3;
		}
		FormatFlags[] anchors = shape.GetShapeAnchors();
		if (anchors == null || anchors.Length == 0)
		{
			return ShapeGeometry.ToRectangle(rects[index], guideValues);
		}
		FormatFlags anchor = anchors[0];
		int adjust = shape.MapPropertyId(1);
		float start;
		float end;
		// Which pair of anchor fields bounds the adjust range depends on the primary border's
		// position types.
		if (anchor.primaryBorder.GetYPositionType() == HandlePositionType.Adjust && anchor.primaryBorder.GetXPositionType() == 0)
		{
			start = ShapeGeometry.GetGuideOrValue(anchor.shadow, guideValues);
			end = ShapeGeometry.GetGuideOrValue(anchor.glow, guideValues);
		}
		else
		{
			start = ShapeGeometry.GetGuideOrValue(anchor.reflection, guideValues);
			end = ShapeGeometry.GetGuideOrValue(anchor.emboss, guideValues);
		}
		// For example, start 0 and end 21600 give a middle of 10800. An adjust of 5400 blends
		// rects[index] and rects[index+1] at 5400/10800 = 0.5. An adjust of 16200 blends
		// rects[index+1] and rects[index+2] at (16200-10800)/(21600-10800) = 0.5.
		float middle = start + (float)((end - start) / 2f);
		RectangleF first;
		RectangleF second;
		float ratio;
		if ((float)adjust < middle)
		{
			first = ShapeGeometry.ToRectangle(rects[index], guideValues);
			second = ShapeGeometry.ToRectangle(rects[index + 1], guideValues);
			ratio = ShapeGeometry.GetRatio(start, middle, (float)adjust);
		}
		else
		{
			first = ShapeGeometry.ToRectangle(rects[index + 1], guideValues);
			second = ShapeGeometry.ToRectangle(rects[index + 2], guideValues);
			ratio = ShapeGeometry.GetRatio(middle, end, (float)adjust - middle);
		}
		return ShapeGeometry.Interpolate(first, second, ratio);
	}

	private static bool IsHorizontal(DocumentShape shape)
	{
		return shape.GetPictureFormat().GetLayoutFlow() == LayoutFlow.Horizontal || shape.GetPictureFormat().GetLayoutFlow() == LayoutFlow.HorizontalIdeographic;
	}

	/// <summary>
	/// Divides the value by the span alone without subtracting start, so callers pass the distance
	/// they want scaled. A zero span yields infinity or NaN instead of throwing.
	/// </summary>
	private static float GetRatio(float start, float end, float value)
	{
		return value / (end - start);
	}

	/// <summary>
	/// Blends the left, top, right and bottom edges separately and then rebuilds the size, so every
	/// edge moves linearly. A ratio of 0 returns from, and 1 returns to.
	/// </summary>
	private static RectangleF Interpolate(RectangleF from, RectangleF to, float ratio)
	{
		float x = ShapeGeometry.Lerp(from.X, to.X, ratio);
		float y = ShapeGeometry.Lerp(from.Y, to.Y, ratio);
		float width = ShapeGeometry.Lerp(from.Right, to.Right, ratio) - x;
		float height = ShapeGeometry.Lerp(from.Bottom, to.Bottom, ratio) - y;
		return new RectangleF(x, y, width, height);
	}

	private static float Lerp(float from, float to, float ratio)
	{
		return from + (float)((to - from) * ratio);
	}

	/// <summary>
	/// RectSpec holds edges rather than a size, so width and height are right minus left and bottom
	/// minus top. Formula edges without guides resolve to 0.
	/// </summary>
	private static RectangleF ToRectangle(RectSpec rect, int[] guideValues)
	{
		float left = ShapeGeometry.ResolveCoordinate(rect.Left, guideValues);
		float top = ShapeGeometry.ResolveCoordinate(rect.Top, guideValues);
		float width = ShapeGeometry.ResolveCoordinate(rect.Right, guideValues) - left;
		float height = ShapeGeometry.ResolveCoordinate(rect.Bottom, guideValues) - top;
		return new RectangleF(left, top, width, height);
	}

	/// <summary>
	/// The supplied points are used only by the default branch; the built-in kinds generate their
	/// own points from the shape extent.
	/// </summary>
	private static void BuildPath(PathGeometry2 path, PointF[] points)
	{
		switch (path.GetShape().ShapeKind())
		{
		case ShapeType.Line:
			ShapeGeometry.BuildLine(path);
			return;
		case ShapeType.Rectangle:
			ShapeGeometry.BuildRectangle(path);
			return;
		case ShapeType.RoundRectangle:
		{
			SizeF size = path.GetShape().Extent();
			int cornerRadius = path.GetShape().MapPropertyId(1);
			// A zero corner radius would give degenerate arcs, so a plain rectangle is built
			// instead.
			if (cornerRadius == 0)
			{
				ShapeGeometry.BuildRectangle(path);
				return;
			}
			ShapeGeometry.BuildRoundRectangle(path, cornerRadius, size);
			return;
		}
		case ShapeType.Ellipse:
			path.SetTextBounds(ShapeGeometry.BuildEllipse(path));
			return;
		default:
			path.SetSegments(path.GetShape().GetVertices());
			path.SetPoints(points);
			return;
		}
	}

	/// <summary>
	/// Four corners run clockwise from the local origin. The LineTo entry's 3 matches the three
	/// corners after the MoveTo point.
	/// </summary>
	private static void BuildRectangle(PathGeometry2 path)
	{
		SizeF size = path.GetShape().Extent();
		path.SetSegments(new PathSegment[]
		{
			new PathSegment(PathType.MoveTo, 0),
			new PathSegment(PathType.LineTo, 3),
			new PathSegment(PathType.Close, 0)
		});
		path.SetPoints(new PointF[]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		});
		path.GetPoints()[0] = new PointF(0f, 0f);
		path.GetPoints()[1] = new PointF(size.Width, 0f);
		path.GetPoints()[2] = new PointF(size.Width, size.Height);
		path.GetPoints()[3] = new PointF(0f, size.Height);
	}

	/// <summary>
	/// Point 0 stays at the empty point (0,0), so the line always runs from the top-left to the
	/// bottom-right of the extent.
	/// </summary>
	private static void BuildLine(PathGeometry2 path)
	{
		SizeF size = path.GetShape().Extent();
		path.SetSegments(new PathSegment[]
		{
			new PathSegment(PathType.MoveTo, 0),
			new PathSegment(PathType.LineTo, 1)
		});
		path.SetPoints(new PointF[]
		{
			PointF.Empty,
			PointF.Empty
		});
		path.GetPoints()[1] = new PointF(size.Width, size.Height);
	}

	/// <summary>
	/// The centre is stored twice, followed by a fixed constant point. The text box is computed
	/// separately from the extent.
	/// </summary>
	private static RectangleF BuildEllipse(PathGeometry2 path)
	{
		SizeF size = path.GetShape().Extent();
		path.SetSegments(new PathSegment[]
		{
			new PathSegment(PathType.AngleEllipse, 3),
			new PathSegment(PathType.Close, 0)
		});
		path.SetPoints(new PointF[]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		});
		float halfWidth = size.Width * 0.5f;
		float halfHeight = size.Height * 0.5f;
		path.GetPoints()[0] = new PointF(halfWidth, halfHeight);
		path.GetPoints()[1] = new PointF(halfWidth, halfHeight);
		path.GetPoints()[2] = new PointF(0f, -2.359296E+07f);
		return ShapeGeometry.GetEllipseTextRectangle(size);
	}

	/// <summary>
	/// Intersects the ellipse with its diagonal y = (h/w)x through the centre to get the largest
	/// axis-aligned box with corners on the curve. For example, 200x100 gives half-axes 100 and 50,
	/// a corner offset of sqrt(25000000/5000) ≈ 70.71 by 35.36, and a box at (29.29, 14.64) sized
	/// 141.42 x 70.71. A zero width makes the aspect ratio non-finite.
	/// </summary>
	private static RectangleF GetEllipseTextRectangle(SizeF size)
	{
		float aspect = size.Height / size.Width;
		float halfWidth = size.Width * 0.5f;
		float halfHeight = size.Height * 0.5f;
		float halfHeightSquared = halfHeight * halfHeight;
		float halfWidthSquared = halfWidth * halfWidth;
		float right = (float)Math.Sqrt((double)(halfWidthSquared * halfHeightSquared / (halfHeightSquared + aspect * aspect * halfWidthSquared)));
		float bottom = aspect * right;
		float left = -right;
		float top = aspect * left;
		PointF location = new PointF(left + halfWidth, top + halfHeight);
		PointF corner = new PointF(right + halfWidth, bottom + halfHeight);
		SizeF rectSize = new SizeF(corner.X - location.X, corner.Y - location.Y);
		return new RectangleF(location, rectSize);
	}

	/// <summary>
	/// The ratio is taken from path.GetSize(), while positions use the extent. When the path is
	/// 200x100 and the radius is 20, radiusY = 20 and radiusX = (int)(0.5*20) = 10. Results are
	/// truncated to whole units.
	/// </summary>
	private static void BuildRoundRectangle(PathGeometry2 path, int cornerRadius, SizeF size)
	{
		int radiusX;
		int radiusY;
		if (path.GetSize().Width > path.GetSize().Height)
		{
			radiusY = cornerRadius;
			radiusX = (int)(path.GetSize().Height / path.GetSize().Width * (float)cornerRadius);
		}
		else
		{
			radiusX = cornerRadius;
			radiusY = (int)(path.GetSize().Width / path.GetSize().Height * (float)cornerRadius);
		}
		path.SetSegments(new PathSegment[]
		{
			new PathSegment(PathType.MoveTo, 0),
			new PathSegment(PathType.EllipticalQuadrantY, 1),
			new PathSegment(PathType.LineTo, 1),
			new PathSegment(PathType.EllipticalQuadrantX, 1),
			new PathSegment(PathType.LineTo, 1),
			new PathSegment(PathType.EllipticalQuadrantY, 1),
			new PathSegment(PathType.LineTo, 1),
			new PathSegment(PathType.EllipticalQuadrantX, 1),
			new PathSegment(PathType.Close, 1),
			new PathSegment(PathType.End, 0)
		});
		path.SetPoints(new PointF[]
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
		// Two points per corner, one on each adjoining edge, starting on the left edge below the
		// top-left arc and going clockwise. Arcs and straight edges alternate between them.
		path.GetPoints()[0] = new PointF(0f, (float)radiusY);
		path.GetPoints()[1] = new PointF((float)radiusX, 0f);
		path.GetPoints()[2] = new PointF((float)(size.Width - (float)radiusX), 0f);
		path.GetPoints()[3] = new PointF(size.Width, (float)radiusY);
		path.GetPoints()[4] = new PointF(size.Width, size.Height - (float)radiusY);
		path.GetPoints()[5] = new PointF(size.Width - (float)radiusX, size.Height);
		path.GetPoints()[6] = new PointF((float)radiusX, size.Height);
		path.GetPoints()[7] = new PointF(0f, size.Height - (float)radiusY);
	}

	/// <summary>
	/// The formula index is offset by 3 before lookup, so a stored 5 reads guideValues[2]. Unlike
	/// ResolveCoordinate, this method has no null check, so null guides throw here.
	/// </summary>
	private static float GetGuideOrValue(FlagToggle value, int[] guideValues)
	{
		if (value.IsFormula())
		{
			return (float)guideValues[value.GetValue() - 3];
		}
		return (float)value.GetValue();
	}

	/// <summary>
	/// Formula coordinates resolve to 0 when no guides are available.
	/// </summary>
	private static float ResolveCoordinate(FlagToggle value, int[] guideValues)
	{
		if (value.IsFormula())
		{
			if (guideValues == null)
			{
				return 0f;
			}
			return (float)guideValues[value.GetValue()];
		}
		return (float)value.GetValue();
	}

	/// <summary>
	/// Results fill values in formula order. An operand referring to a guide reads whatever that
	/// slot holds, so later slots still read 0 from the fresh array. Returns null when the shape
	/// has no formulas. An unknown operation throws.
	/// </summary>
	internal static int[] ComputeGuideValues(DocumentShape shape)
	{
		FontSpec[] formulas = shape.GetSubShapes();
		if (formulas == null || formulas.Length == 0)
		{
			return null;
		}
		int[] values = new int[formulas.Length];
		for (int i = 0; i < formulas.Length; i++)
		{
			FontSpec formula = formulas[i];
			int first = formula.IsFirstFormula() ? ShapeGeometry.ResolveOperand(shape, values, formula.First) : formula.First;
			int second = formula.IsSecondFormula() ? ShapeGeometry.ResolveOperand(shape, values, formula.Second) : formula.Second;
			int third = formula.IsThirdFormula() ? ShapeGeometry.ResolveOperand(shape, values, formula.Third) : formula.Third;
			Operation operation = formula.Operator;
			int result;
			switch (operation)
			{
			// For example, 10, 5 and 3 give 12.
			case Operation.Sum:
				result = first + second - third;
				break;
			// A zero third operand skips the division. Integer division truncates, so 7*3/2 gives
			// 10.
			case Operation.Prod:
				result = first * second;
				if (third != 0)
				{
					result /= third;
				}
				break;
			case Operation.Mid:
				result = (first + second) / 2;
				break;
			case Operation.Abs:
				result = Math.Abs(first);
				break;
			case Operation.Min:
				result = Math.Min(first, second);
				break;
			case Operation.Max:
				result = Math.Max(first, second);
				break;
			case Operation.If:
				if (first > 0)
				{
					result = second;
				}
				else
				{
					result = third;
				}
				break;
			// Vector length of the three operands; 3, 4 and 0 give 5.
			case Operation.Mod:
				result = (int)Math.Sqrt((double)(first * first + second * second + third * third));
				break;
			// Angles are fixed-point degrees scaled by 65536. Arguments 1 and 1 give 45 degrees,
			// which is 2949120. The second operand is the y argument.
			case Operation.Atan2:
				result = (int)(AngleConverter.RadiansToDegrees(Math.Atan2((double)second, (double)first)) * 65536.0);
				break;
			case Operation.Sin:
				// The angle operand is unscaled from fixed point before conversion, and the
				// product is truncated to int.
				result = (int)((double)first * Math.Sin(AngleConverter.DegreesToRadians((double)(second / 65536f))));
				break;
			case Operation.Cos:
				result = (int)((double)first * Math.Cos(AngleConverter.DegreesToRadians((double)(second / 65536f))));
				break;
			case Operation.Sqrt:
				result = (int)Math.Floor(Math.Sqrt((double)first));
				break;
			case Operation.SumAngle:
				// The second and third operands are whole degrees, scaled to fixed point before
				// they are combined with the first.
				result = first + second * 65536 - third * 65536;
				break;
			case Operation.Ellipse:
				// Scales the third operand by the ellipse height factor at first/second. Ratios
				// above 1 leave the square root without a real result.
				result = (int)((double)third * Math.Sqrt(1.0 - Math.Pow((double)first / (double)second, 2.0)));
				break;
			case Operation.Tan:
				result = (int)((double)first * Math.Tan(AngleConverter.DegreesToRadians((double)(second / 65536f))));
				break;
			// The angle comes from atan2(third, second), and the first operand only scales the
			// result.
			case Operation.SinAtan2:
				result = (int)((double)first * Math.Sin(Math.Atan2((double)third, (double)second)));
				break;
			case Operation.CosAtan2:
				result = (int)((double)first * Math.Cos(Math.Atan2((double)third, (double)second)));
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
			values[i] = result;
		}
		return values;
	}

	/// <summary>
	/// Codes 1024 to 1151 address guide slots, so 1026 reads guideValues[2], and a slot past the
	/// array's length throws. Codes 327 to 334 map to adjust properties 1 to 8. Any unlisted code
	/// throws ArgumentOutOfRangeException.
	/// </summary>
	private static int ResolveOperand(DocumentShape shape, int[] guideValues, int value)
	{
		if (value >= 1024 && value <= 1151)
		{
			return guideValues[value - 1024];
		}
		switch (value)
		{
		// Integer division, so a shape at x 10 with width 5 gives a centre of 12.
		case 320:
			return shape.LocationX() + shape.ExtentWidth() / 2;
		case 321:
			return shape.LocationY() + shape.ExtentHeight() / 2;
		case 322:
			return shape.ExtentWidth();
		case 323:
			return shape.ExtentHeight();
		case 327:
			return shape.MapPropertyId(1);
		case 328:
			return shape.MapPropertyId(2);
		case 329:
			return shape.MapPropertyId(3);
		case 330:
			return shape.MapPropertyId(4);
		case 331:
			return shape.MapPropertyId(5);
		case 332:
			return shape.MapPropertyId(6);
		case 333:
			return shape.MapPropertyId(7);
		case 334:
			return shape.MapPropertyId(8);
		case 339:
			return shape.GetZOrder();
		case 340:
			return shape.GetLeftMargin();
		case 508:
			return shape.IsHorizontallyFlipped() ? 1 : 0;
		// The rotation is cast to int first, so fractional degrees are dropped before the
		// fixed-point conversion.
		case 1271:
			return (int)ValueConverter.ToFixed((int)shape.GetRotation());
		case 1272:
			return (int)FloatMath.RoundValue(shape.Width());
		case 1273:
			return (int)FloatMath.RoundValue(shape.Height());
		case 1276:
			return ValueConverter.ToFixed(shape.Width());
		case 1277:
			return ValueConverter.ToFixed(shape.Height());
		case 1278:
			return ValueConverter.ToFixed(shape.Width() * 0.5);
		case 1279:
			return ValueConverter.ToFixed(shape.Height() * 0.5);
		default:
			throw new ArgumentOutOfRangeException("value", string.Format("Unsupported value {0}.", value));
		}
	}
}
