/// <summary>
/// Evaluates a shape's formula list into integer values and uses them to resolve polygon points,
/// text-box rectangles and edge values, where each coordinate is either a literal or an index into
/// that list. ComputeFormulaValues must run first; its array is the formulaValues argument the
/// other methods take. BuildPath either builds fixed outlines for rectangle, round-rectangle,
/// ellipse and line shapes or hands the shape's own SegmentInfo and the given points to the
/// PathBuilder. Preset builders pass fresh arrays to the builder through qgm and then write entries
/// through qgs() and qgt(). Text rectangles come from the shape's TextBoxRects, blended by the
/// first handle's adjust value when three or six are given.
/// </summary>
internal class ShapeGeometry2 {
	/// <summary>
	/// Passes no formula values, so every coordinate's pfj() is used as a literal number even when
	/// its pfi() flag is set.
	/// </summary>
	internal static System.Drawing.PointF[] GetPolygonPoints(CoordinatePair[] points) {
		return GetPolygonPoints(points, (int[])null);
	}
	/// <summary>
	/// Returns null for null points. With formulaValues present, a flagged coordinate reads
	/// formulaValues at its pfj() index: x flagged with pfj() 2 gives x = formulaValues[2], while
	/// unflagged y keeps its literal pfj().
	/// </summary>
	private static System.Drawing.PointF[] GetPolygonPoints(CoordinatePair[] points, int[] formulaValues) {
		if (points == null) {
			return null;
		}
		System.Drawing.PointF[] result = new System.Drawing.PointF[points.Length];
		for (int i = 0; i < points.Length; i++) {
			CoordinatePair pair = points[i];
			int x = pair.yqp().pfj();
			int y = pair.yqq().pfj();
			if (formulaValues != null) {
				if (pair.yqp().pfi()) {
					x = formulaValues[pair.yqp().pfj()];
				}
				if (pair.yqq().pfi()) {
					y = formulaValues[pair.yqq().pfj()];
				}
			}
			result[i] = new System.Drawing.PointF((float)x, (float)y);
		}
		return result;
	}
	/// <summary>
	/// Picks the text rectangle by how many TextBoxRects exist. Three or six go to handle-driven
	/// blending. Any other count gives a rectangle at (0,0) sized CoordSizeWidth by
	/// CoordSizeHeight.
	/// </summary>
	private static System.Drawing.RectangleF GetTextRectangle(WelriTec.Fields.ShapeObject shape, int[] formulaValues) {
		bool horizontal = IsHorizontalFlow(shape);
		TextBoxRect[] rects = shape.TextBoxRects;
		switch (rects.Length) {
		case 1:
			return ToRectangle(rects[0], formulaValues);
		case 2:
			return ToRectangle(horizontal ? rects[0] : rects[3], formulaValues);
		case 3:
		case 6:
			return GetAdjustedTextRectangle(shape, rects, formulaValues);
		default:
			return new System.Drawing.RectangleF(0f, 0f, (float)shape.CoordSizeWidth, (float)shape.CoordSizeHeight);
		}
	}
	/// <summary>
	/// For six rectangles, a non-horizontal flow uses the second triple (offset 3). With no handles
	/// the first rectangle of the triple is returned unblended.
	/// </summary>
	private static System.Drawing.RectangleF GetAdjustedTextRectangle(WelriTec.Fields.ShapeObject shape, TextBoxRect[] rects, int[] formulaValues) {
		EdgeFlags handle;
		int adjust;
		float start;
		float end;
		float middle;
		System.Drawing.RectangleF first;
		System.Drawing.RectangleF second;
		float ratio;
		int offset = 0;
		if (rects.Length == 6 && !IsHorizontalFlow(shape)) {
			offset = 3;
		}
		if (shape.Handles == null || shape.Handles.Length == 0) {
			return ToRectangle(rects[offset], formulaValues);
		}
		// Only the first handle and adjust value 1 decide the blend.
		handle = shape.Handles[0];
		adjust = shape.rj(1);
		// A horizontal handle with cuk() of 0 takes its range from the left and right edges; every
		// other handle uses the inside and outside edges.
		if (handle.PrimaryOptions.cuj() == HandleType.Horizontal && handle.PrimaryOptions.cuk() == 0) {
			start = GetRangeValue(handle.LeftEdge, formulaValues);
			end = GetRangeValue(handle.RightEdge, formulaValues);
		} else {
			start = GetRangeValue(handle.InsideEdge, formulaValues);
			end = GetRangeValue(handle.OutsideEdge, formulaValues);
		}
		// Splits the range at its midpoint. With start 0 and end 21600, the middle is 10800.
		// Adjust 5400 blends rects 0 and 1 at ratio 5400/10800 = 0.5. Adjust 16200 blends rects 1
		// and 2 at (16200-10800)/10800 = 0.5.
		middle = start + (float)((float)(end - start) / 2f);
		if ((float)adjust < middle) {
			first = ToRectangle(rects[offset], formulaValues);
			second = ToRectangle(rects[offset + 1], formulaValues);
			ratio = GetRatio(start, middle, (float)adjust);
		} else {
			first = ToRectangle(rects[offset + 1], formulaValues);
			second = ToRectangle(rects[offset + 2], formulaValues);
			ratio = GetRatio(middle, end, adjust - middle);
		}
		return Interpolate(first, second, ratio);
	}
	/// <summary>
	/// Both the plain and the ideographic horizontal layout flows count as horizontal.
	/// </summary>
	private static bool IsHorizontalFlow(WelriTec.Fields.ShapeObject shape) {
		if (shape.TextBox.aeid() == WelriTec.Fields.Shape.LayoutFlow.Horizontal) {
			return true;
		}
		return shape.TextBox.aeid() == WelriTec.Fields.Shape.LayoutFlow.HorizontalIdeographic;
	}
	/// <summary>
	/// Divides offset by the span. The caller passes the raw adjust for the lower half but adjust
	/// minus middle for the upper half.
	/// </summary>
	private static float GetRatio(float start, float end, float offset) {
		return offset / (float)(end - start);
	}
	/// <summary>
	/// Blends the left, top, right and bottom edges separately, then derives width and height from
	/// the blended corners. Ratio 0.5 between X 0 and X 100 gives left 50; ratio 0 returns first
	/// and 1 returns second.
	/// </summary>
	private static System.Drawing.RectangleF Interpolate(System.Drawing.RectangleF first, System.Drawing.RectangleF second, float ratio) {
		float left = Interpolate(first.X, second.X, ratio);
		float top = Interpolate(first.Y, second.Y, ratio);
		float width = Interpolate(first.Right, second.Right, ratio) - left;
		float height = Interpolate(first.Bottom, second.Bottom, ratio) - top;
		return new System.Drawing.RectangleF(left, top, width, height);
	}
	/// <summary>
	/// Linear blend: start plus ratio times the distance to end, so 10 to 30 at 0.25 gives 15.
	/// </summary>
	private static float Interpolate(float start, float end, float ratio) {
		return start + (float)((float)(end - start) * ratio);
	}
	/// <summary>
	/// Reads cub, cuc, cud and cue as left, top, right and bottom, so width and height are
	/// differences of edges, not stored sizes.
	/// </summary>
	private static System.Drawing.RectangleF ToRectangle(TextBoxRect rect, int[] formulaValues) {
		float left = GetEdgeValue(rect.cub, formulaValues);
		float top = GetEdgeValue(rect.cuc, formulaValues);
		float width = GetEdgeValue(rect.cud, formulaValues) - left;
		float height = GetEdgeValue(rect.cue, formulaValues) - top;
		return new System.Drawing.RectangleF(left, top, width, height);
	}
	/// <summary>
	/// Dispatches on the shape type. A round rectangle with adjust value 1 equal to zero is drawn
	/// as a plain rectangle. Types without a preset use the shape's SegmentInfo and the points
	/// supplied by the caller.
	/// </summary>
	private static void BuildPath(PathBuilder builder, System.Drawing.PointF[] points) {
		System.Drawing.Size size;
		int radius;
		switch (builder.qhc().ShapeType) {
		case WelriTec.Documents.ShapeType.Rectangle:
			BuildRectangle(builder);
			break;
		case WelriTec.Documents.ShapeType.RoundRectangle:
			size = builder.qhc().CoordSize;
			radius = builder.qhc().rj(1);
			if (radius != 0) {
				BuildRoundRectangle(builder, radius, size);
			} else {
				BuildRectangle(builder);
			}
			break;
		case WelriTec.Documents.ShapeType.Ellipse:
			builder.qgm(BuildEllipse(builder));
			break;
		case WelriTec.Documents.ShapeType.Line:
			BuildLine(builder);
			break;
		default:
			builder.qgm(builder.qhc().SegmentInfo);
			builder.qgm(points);
			break;
		}
	}
	/// <summary>
	/// Builds three segments (move, line, close) over four corner points at (0,0), (w,0), (w,h) and
	/// (0,h), using the shape's coordinate size.
	/// </summary>
	private static void BuildRectangle(PathBuilder builder) {
		System.Drawing.Size size;
		size = builder.qhc().CoordSize;
		builder.qgm(new PathSegment[3]);
		builder.qgs()[0] = new PathSegment(SegmentType.MoveTo, 0);
		builder.qgs()[1] = new PathSegment(SegmentType.LineTo, 3);
		builder.qgm(new System.Drawing.PointF[4] {
			System.Drawing.PointF.Empty,
			System.Drawing.PointF.Empty,
			System.Drawing.PointF.Empty,
			System.Drawing.PointF.Empty
		});
		builder.qgt()[0] = new System.Drawing.PointF(0f, 0f);
		builder.qgt()[1] = new System.Drawing.PointF((float)size.Width, 0f);
		builder.qgt()[2] = new System.Drawing.PointF((float)size.Width, (float)size.Height);
		builder.qgt()[3] = new System.Drawing.PointF(0f, (float)size.Height);
		// The close segment is written last, after the points are set, into the third slot
		// reserved above.
		builder.qgs()[2] = new PathSegment(SegmentType.Close, 0);
	}
	/// <summary>
	/// Only the second point is set, to (w,h). The first stays PointF.Empty, which is (0,0), so the
	/// line runs corner to corner across the coordinate space.
	/// </summary>
	private static void BuildLine(PathBuilder builder) {
		System.Drawing.Size size;
		size = builder.qhc().CoordSize;
		builder.qgm(new PathSegment[2]);
		builder.qgs()[0] = new PathSegment(SegmentType.MoveTo, 0);
		builder.qgs()[1] = new PathSegment(SegmentType.LineTo, 1);
		builder.qgm(new System.Drawing.PointF[2] {
			System.Drawing.PointF.Empty,
			System.Drawing.PointF.Empty
		});
		builder.qgt()[1] = new System.Drawing.PointF((float)size.Width, (float)size.Height);
	}
	/// <summary>
	/// Writes an angle-ellipse segment and a close segment over three points. The first two points
	/// are both the centre of the coordinate space. The ellipse path goes to the builder, and the
	/// inscribed text rectangle is returned to BuildPath, which passes it to qgm.
	/// </summary>
	private static System.Drawing.RectangleF BuildEllipse(PathBuilder builder) {
		System.Drawing.Size size;
		float centerX;
		float centerY;
		size = builder.qhc().CoordSize;
		builder.qgm(new PathSegment[2]);
		builder.qgs()[0] = new PathSegment(SegmentType.AngleEllipse, 3);
		builder.qgm(new System.Drawing.PointF[3] {
			System.Drawing.PointF.Empty,
			System.Drawing.PointF.Empty,
			System.Drawing.PointF.Empty
		});
		centerX = size.Width * 0.5f;
		centerY = size.Height * 0.5f;
		builder.qgt()[0] = new System.Drawing.PointF(centerX, centerY);
		builder.qgt()[1] = new System.Drawing.PointF(centerX, centerY);
		builder.qgt()[2] = new System.Drawing.PointF(0f, -2.359296e+07f);
		builder.qgs()[1] = new PathSegment(SegmentType.Close, 0);
		return GetEllipseTextRectangle(size);
	}
	/// <summary>
	/// Scales one radius by the frame's aspect ratio and keeps the other. For a 200 by 100 frame
	/// with radius 40: radiusY = 40 and radiusX = (int)(100/200*40) = 20. A taller frame scales
	/// radiusY the same way.
	/// </summary>
	private static void BuildRoundRectangle(PathBuilder builder, int radius, System.Drawing.Size size) {
		int radiusX;
		int radiusY;
		System.Drawing.SizeF frame;
		System.Drawing.SizeF heightFrame;
		System.Drawing.SizeF widthFrame;
		frame = builder.qhe();
		if (frame.Width > builder.qhe().Height) {
			radiusY = radius;
			heightFrame = builder.qhe();
			float frameHeight = heightFrame.Height;
			widthFrame = builder.qhe();
			radiusX = (int)(frameHeight / widthFrame.Width * radius);
		} else {
			radiusX = radius;
			widthFrame = builder.qhe();
			float frameWidth = widthFrame.Width;
			heightFrame = builder.qhe();
			radiusY = (int)(frameWidth / heightFrame.Height * radius);
		}
		// Ten segments and eight points trace the outline clockwise from (0, radiusY) on the left
		// edge. Each corner is a quarter-ellipse segment, alternating the Y and X variants, joined
		// by straight sides, followed by close and end.
		builder.qgm(new PathSegment[10]);
		builder.qgm(new System.Drawing.PointF[8] {
			System.Drawing.PointF.Empty,
			System.Drawing.PointF.Empty,
			System.Drawing.PointF.Empty,
			System.Drawing.PointF.Empty,
			System.Drawing.PointF.Empty,
			System.Drawing.PointF.Empty,
			System.Drawing.PointF.Empty,
			System.Drawing.PointF.Empty
		});
		builder.qgs()[0] = new PathSegment(SegmentType.MoveTo, 0);
		builder.qgt()[0] = new System.Drawing.PointF(0f, (float)radiusY);
		builder.qgs()[1] = new PathSegment(SegmentType.EllipticalQuadrantY, 1);
		builder.qgt()[1] = new System.Drawing.PointF((float)radiusX, 0f);
		builder.qgs()[2] = new PathSegment(SegmentType.LineTo, 1);
		builder.qgt()[2] = new System.Drawing.PointF((float)(size.Width - radiusX), 0f);
		builder.qgs()[3] = new PathSegment(SegmentType.EllipticalQuadrantX, 1);
		builder.qgt()[3] = new System.Drawing.PointF((float)size.Width, (float)radiusY);
		builder.qgs()[4] = new PathSegment(SegmentType.LineTo, 1);
		builder.qgt()[4] = new System.Drawing.PointF((float)size.Width, (float)(size.Height - radiusY));
		builder.qgs()[5] = new PathSegment(SegmentType.EllipticalQuadrantY, 1);
		builder.qgt()[5] = new System.Drawing.PointF((float)(size.Width - radiusX), (float)size.Height);
		builder.qgs()[6] = new PathSegment(SegmentType.LineTo, 1);
		builder.qgt()[6] = new System.Drawing.PointF((float)radiusX, (float)size.Height);
		builder.qgs()[7] = new PathSegment(SegmentType.EllipticalQuadrantX, 1);
		builder.qgt()[7] = new System.Drawing.PointF(0f, (float)(size.Height - radiusY));
		builder.qgs()[8] = new PathSegment(SegmentType.Close, 1);
		builder.qgs()[9] = new PathSegment(SegmentType.End, 0);
	}
	/// <summary>
	/// Intersects the box's diagonal, y = slope * x through the centre, with the ellipse to find
	/// the largest axis-aligned box whose corners touch the curve. With slope h/w the result is the
	/// box scaled by 1/sqrt(2). For a 200 by 100 size: x = 70.71, y = 35.36, top-left (29.29,
	/// 14.64) and extent 141.42 by 70.71.
	/// </summary>
	private static System.Drawing.RectangleF GetEllipseTextRectangle(System.Drawing.Size size) {
		float slope = (float)size.Height / (float)size.Width;
		float radiusX = size.Width * 0.5f;
		float radiusY = size.Height * 0.5f;
		float radiusYSquared = radiusY * radiusY;
		float radiusXSquared = radiusX * radiusX;
		float x = (float)System.Math.Sqrt((double)((float)(radiusXSquared * radiusYSquared) / (float)(radiusYSquared + (float)((float)(slope * slope) * radiusXSquared))));
		float y = slope * x;
		float negativeX = -x;
		float negativeY = slope * negativeX;
		System.Drawing.PointF topLeft = new System.Drawing.PointF(negativeX + radiusX, negativeY + radiusY);
		System.Drawing.PointF bottomRight = new System.Drawing.PointF(x + radiusX, y + radiusY);
		System.Drawing.SizeF extent = new System.Drawing.SizeF(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
		return new System.Drawing.RectangleF(topLeft, extent);
	}
	/// <summary>
	/// A flagged edge reads formulaValues at pfj() minus 3; an unflagged edge returns pfj() as a
	/// literal.
	/// </summary>
	private static float GetRangeValue(EdgeStyle edge, int[] formulaValues) {
		int value;
		if (edge.pfi()) {
			value = formulaValues[edge.pfj() - 3];
		} else {
			value = edge.pfj();
		}
		return value;
	}
	/// <summary>
	/// A flagged edge resolves to 0 when no formula values exist, so text rectangles still compute
	/// for shapes without formulas.
	/// </summary>
	private static float GetEdgeValue(EdgeStyle edge, int[] formulaValues) {
		if (!edge.pfi()) {
			return edge.pfj();
		}
		if (formulaValues == null) {
			return 0f;
		}
		return formulaValues[edge.pfj()];
	}
	/// <summary>
	/// Returns null when the shape has no formulas. Otherwise each formula is evaluated in order
	/// into a zero-filled array. A guide can read earlier results, while a not-yet-computed slot
	/// still reads 0.
	/// </summary>
	internal static int[] ComputeFormulaValues(WelriTec.Fields.ShapeObject shape) {
		int[] values;
		DrawingState[] formulas = shape.Formulas;
		if (formulas == null || formulas.Length == 0) {
			return null;
		}
		values = new int[formulas.Length];
		for (int i = 0; i < formulas.Length; i++) {
			DrawingState formula = formulas[i];
			int first;
			// Each of the three operands is resolved through GetGuideValue when its flag is set
			// and used literally otherwise. IsVisible, IsLocked and IsSelected supply the flags
			// for PositionX, PositionY and Order.
			if (formula.IsVisible()) {
				first = GetGuideValue(shape, values, formula.PositionX);
			} else {
				first = formula.PositionX;
			}
			int second;
			if (formula.IsLocked()) {
				second = GetGuideValue(shape, values, formula.PositionY);
			} else {
				second = formula.PositionY;
			}
			int third;
			if (formula.IsSelected()) {
				third = GetGuideValue(shape, values, formula.Order);
			} else {
				third = formula.Order;
			}
			int result;
			switch (formula.Owner) {
			case DrawingObject.Sum:
				result = first + second - third;
				break;
			// Divides by third only when third is non-zero, so 10 * 20 with third 0 gives 200.
			case DrawingObject.Product:
				result = first * second;
				if (third != 0) {
					result /= third;
				}
				break;
			case DrawingObject.Mid:
				// Integer division truncates, so (3 + 4) / 2 gives 3.
				result = (first + second) / 2;
				break;
			case DrawingObject.Abs:
				result = System.Math.Abs(first);
				break;
			case DrawingObject.Min:
				result = System.Math.Min(first, second);
				break;
			case DrawingObject.Max:
				result = System.Math.Max(first, second);
				break;
			case DrawingObject.If:
				result = first > 0 ? second : third;
				break;
			case DrawingObject.Mod:
				// Computes the length sqrt(a² + b² + c²), truncated, despite the case name: 3, 4,
				// 0 gives 5.
				result = (int)System.Math.Sqrt((double)(first * first + second * second + third * third));
				break;
			case DrawingObject.Atan2:
				// Angles are degrees times 65536. Atan2 of second 1 and first 1 is 45 degrees,
				// giving 2949120.
				result = (int)(MathUtil.ToDegrees(System.Math.Atan2((double)second, (double)first)) * 65536.0);
				break;
			case DrawingObject.Sin:
				// Reads second as degrees times 65536, so second = 90 * 65536 gives sin 1 and the
				// result equals first.
				result = (int)(first * System.Math.Sin(MathUtil.ToRadians(second / 65536f)));
				break;
			case DrawingObject.Cos:
				result = (int)(first * System.Math.Cos(MathUtil.ToRadians(second / 65536f)));
				break;
			case DrawingObject.CosAtan2:
				// Uses the atan2 angle in radians directly, with no fixed-point scaling.
				result = (int)(first * System.Math.Cos(System.Math.Atan2((double)third, (double)second)));
				break;
			case DrawingObject.SinAtan2:
				result = (int)(first * System.Math.Sin(System.Math.Atan2((double)third, (double)second)));
				break;
			case DrawingObject.Sqrt:
				result = (int)System.Math.Floor(System.Math.Sqrt((double)first));
				break;
			case DrawingObject.SumAngle:
				// Only second and third are scaled by 65536; first is added unscaled.
				result = first + second * 65536 - third * 65536;
				break;
			case DrawingObject.Ellipse:
				// Computes third * sqrt(1 - (first/second)²): first 3, second 5 and third 10 give
				// 10 * 0.8 = 8.
				result = (int)(third * System.Math.Sqrt(1.0 - System.Math.Pow((double)first / (double)second, 2.0)));
				break;
			case DrawingObject.Tan:
				result = (int)(first * System.Math.Tan(MathUtil.ToRadians(second / 65536f)));
				break;
			default:
				// Any operation not listed above throws.
				throw new System.ArgumentOutOfRangeException();
			}
			values[i] = result;
		}
		return values;
	}
	/// <summary>
	/// Guides 1024 to 1151 index the formula results (guide minus 1024, 128 slots). Guides 327 to
	/// 334 return adjust values 1 to 8, and the other listed guides map to coordinate, size, stroke
	/// and line properties. Unlisted guides, and those that only break out of the switch, throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	private static int GetGuideValue(WelriTec.Fields.ShapeObject shape, int[] formulaValues, int guide) {
		int key = 5;
		if (guide >= 1024 && guide <= 1151) {
			return formulaValues[guide - 1024];
		}
		switch (guide) {
		case 320:
			// Centre X is the coordinate origin plus half the width, truncated by integer
			// division.
			return shape.CoordOriginX + shape.CoordSizeWidth / 2;
		case 321:
			return shape.CoordOriginY + shape.CoordSizeHeight / 2;
		case 322:
			return shape.CoordSizeWidth;
		case 323:
			return shape.CoordSizeHeight;
		case 324:
		case 325:
		case 326:
		case 335:
		case 336:
		case 337:
		case 338:
			break;
		case 327:
			return shape.rj(1);
		case 328:
			return shape.rj(2);
		case 329:
			return shape.rj(3);
		case 330:
			return shape.rj(4);
		case 331:
			return shape.rj(5);
		case 332:
			return shape.rj(6);
		case 333:
			return shape.rj(7);
		case 334:
			return shape.rj(8);
		case 339:
			return shape.LimoX;
		case 340:
			return shape.LimoY;
		case 508:
			// The stroke flag becomes 1 or 0 so formulas can use it as a number.
			if (shape.IsStroked) {
				return 1;
			}
			return 0;
		case 1271:
			return (int)UnitConverter2.abnp((int)shape.LineWidth);
		case 1272:
			return (int)PointConverter.llv(shape.Width);
		case 1273:
			return (int)PointConverter.llv(shape.Height);
		case 1274:
		case 1275:
			break;
		case 1276:
			return UnitConverter2.abnq(shape.Width);
		case 1277:
			return UnitConverter2.abnq(shape.Height);
		case 1278:
			return UnitConverter2.abnq(shape.Width * 0.5);
		case 1279:
			return UnitConverter2.abnq(shape.Height * 0.5);
		}
		throw new System.ArgumentOutOfRangeException("name", string.Format(WelriTec.BookmarkStart.b("", key), (object)guide));
	}
}
