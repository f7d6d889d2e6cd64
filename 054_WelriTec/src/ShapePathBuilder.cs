/*
 * Turns a ShapeObject into drawing data on a PathBuilder: it evaluates the shape's formula list
 * into integers, uses those results to resolve the vertices and text-box edges that refer to them,
 * and passes the text-box bounds, path segments and points to the builder. BuildShapePath is the
 * entry point and fixes the order. EvaluateFormulas runs first because every coordinate lookup
 * after it indexes into its result array. Rectangle, round-rectangle, ellipse and line shapes get
 * generated paths sized from CoordSize; all other shapes use their stored SegmentInfo and the
 * converted vertices.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;

internal class ShapePathBuilder
{
	internal static void BuildShapePath(PathBuilder builder)
	{
		if (builder.qhc() == null)
		{
			throw new ArgumentNullException();
		}
		ShapeObject shapeObject = builder.qhc();
		int[] avList = EvaluateFormulas(shapeObject);
		CoordinatePair[] vertices = shapeObject.Vertices;
		PointF[] vecPoints = ConvertVertices(vertices, avList);
		// The ellipse branch of BuildSegments passes a second rectangle to qgm after this one.
		builder.qgm(GetTextBoxBounds(shapeObject, avList));
		BuildSegments(builder, vecPoints);
	}

	internal static PointF[] ConvertVertices(CoordinatePair[] vertices)
	{
		return ConvertVertices(vertices, null);
	}

	/// <summary>
	/// A coordinate whose pfi() is true uses pfj() as an index into formulaResults, so pfj() 2
	/// yields formulaResults[2]. With no results, the raw pfj() value is kept even for flagged
	/// coordinates.
	/// </summary>
	private static PointF[] ConvertVertices(CoordinatePair[] vertices, int[] formulaResults)
	{
		if (vertices == null)
		{
			return null;
		}
		PointF[] array = new PointF[vertices.Length];
		for (int i = 0; i < vertices.Length; i++)
		{
			CoordinatePair vertex = vertices[i];
			int x = vertex.yqp().pfj();
			int y = vertex.yqq().pfj();
			if (formulaResults != null)
			{
				if (vertex.yqp().pfi())
				{
					x = formulaResults[vertex.yqp().pfj()];
				}
				if (vertex.yqq().pfi())
				{
					y = formulaResults[vertex.yqq().pfj()];
				}
			}
			array[i] = new PointF(x, y);
		}
		return array;
	}

	internal static RectangleF GetTextBoxBounds(ShapeObject shape, int[] formulaResults)
	{
		bool horizontal = IsHorizontalFlow(shape);
		TextBoxRect[] array = shape.TextBoxRects;
		// One rect is used as is. With two, the first is for horizontal flow and the second
		// otherwise. Three or six are interpolated. Any other count, including zero, gives the
		// whole coordinate area from (0,0).
		switch (array.Length)
		{
		case 1:
			return ToRectangle(array[0], formulaResults);
		case 2:
			return ToRectangle(horizontal ? array[0] : array[1], formulaResults);
		case 3:
		case 6:
			return InterpolateTextBoxBounds(shape, array, formulaResults);
		default:
			return new RectangleF(0f, 0f, shape.CoordSizeWidth, shape.CoordSizeHeight);
		}
	}

	/// <summary>
	/// Six rects hold two triples, and vertical flow uses rects 3 to 5. The first handle's range is
	/// split at its midpoint, and rj(1) selects the half. For start 0 and end 100 the middle is 50:
	/// a value of 20 blends rects 0 and 1 with t = 20/50 = 0.4, and 70 blends rects 1 and 2 with t
	/// = (70-50)/(100-50) = 0.4.
	/// </summary>
	private static RectangleF InterpolateTextBoxBounds(ShapeObject shape, TextBoxRect[] rects, int[] formulaResults)
	{
		int index = 0;
		if (rects.Length == 6 && !IsHorizontalFlow(shape))
		{
			index = 3;
		}
		if (shape.Handles == null || shape.Handles.Length == 0)
		{
			return ToRectangle(rects[index], formulaResults);
		}
		EdgeFlags handle = shape.Handles[0];
		int value = shape.rj(1);
		float start;
		float end;
		// When cuj() is HandleType.Range and cuk() is 0, the range comes from the left and right
		// edges; otherwise it comes from the inside and outside edges.
		if (handle.PrimaryOptions.cuj() == HandleType.Range && handle.PrimaryOptions.cuk() == 0)
		{
			start = ResolveHandleCoordinate(handle.LeftEdge, formulaResults);
			end = ResolveHandleCoordinate(handle.RightEdge, formulaResults);
		}
		else
		{
			start = ResolveHandleCoordinate(handle.InsideEdge, formulaResults);
			end = ResolveHandleCoordinate(handle.OutsideEdge, formulaResults);
		}
		float middle = start + (end - start) / 2f;
		RectangleF left;
		RectangleF right;
		float t;
		if (value < middle)
		{
			left = ToRectangle(rects[index], formulaResults);
			right = ToRectangle(rects[index + 1], formulaResults);
			t = GetRatio(start, middle, value);
		}
		else
		{
			left = ToRectangle(rects[index + 1], formulaResults);
			right = ToRectangle(rects[index + 2], formulaResults);
			t = GetRatio(middle, end, value - middle);
		}
		return Interpolate(left, right, t);
	}

	/// <summary>
	/// An unset (default) LayoutFlow counts as horizontal; a set flow counts as horizontal only
	/// when it is HorizontalIdeographic.
	/// </summary>
	private static bool IsHorizontalFlow(ShapeObject shape)
	{
		if (shape.TextBox.aeid() != default(Shape.LayoutFlow))
		{
			return shape.TextBox.aeid() == Shape.LayoutFlow.HorizontalIdeographic;
		}
		return true;
	}

	private static float GetRatio(float start, float end, float value)
	{
		return value / (end - start);
	}

	/// <summary>
	/// The left/top and right/bottom edges are blended separately, and width and height are taken
	/// from the blended edges. The ratio is not clamped, so values outside 0 to 1 extrapolate.
	/// </summary>
	private static RectangleF Interpolate(RectangleF from, RectangleF to, float ratio)
	{
		float num = Lerp(from.X, to.X, ratio);
		float num2 = Lerp(from.Y, to.Y, ratio);
		float width = Lerp(from.Right, to.Right, ratio) - num;
		float height = Lerp(from.Bottom, to.Bottom, ratio) - num2;
		return new RectangleF(num, num2, width, height);
	}

	private static float Lerp(float from, float to, float ratio)
	{
		return from + (to - from) * ratio;
	}

	/// <summary>
	/// cub and cuc give left and top, cud and cue give right and bottom, so left 100 and right 300
	/// give width 200.
	/// </summary>
	private static RectangleF ToRectangle(TextBoxRect rect, int[] formulaResults)
	{
		float num = ResolveCoordinate(rect.cub, formulaResults);
		float num2 = ResolveCoordinate(rect.cuc, formulaResults);
		float width = ResolveCoordinate(rect.cud, formulaResults) - num;
		float height = ResolveCoordinate(rect.cue, formulaResults) - num2;
		return new RectangleF(num, num2, width, height);
	}

	private static void BuildSegments(PathBuilder builder, PointF[] points)
	{
		ShapeType shapeType = builder.qhc().ShapeType;
		switch (shapeType)
		{
		case ShapeType.Rectangle:
			BuildRectanglePath(builder);
			return;
		case ShapeType.RoundRectangle:
		{
			Size coordSize = builder.qhc().CoordSize;
			// A zero rj(1) falls back to a square-cornered rectangle.
			int radius = builder.qhc().rj(1);
			if (radius != 0)
			{
				BuildRoundRectanglePath(builder, radius, coordSize);
			}
			else
			{
				BuildRectanglePath(builder);
			}
			return;
		}
		case ShapeType.Ellipse:
			builder.qgm(BuildEllipsePath(builder));
			return;
		case ShapeType.Line:
			BuildLinePath(builder);
			return;
		}
		// Only shapes that are not one of the four generated types reach this point, and only they
		// use the vertices converted in BuildShapePath.
		builder.qgm(builder.qhc().SegmentInfo);
		builder.qgm(points);
	}

	/// <summary>
	/// Corners run (0,0), (W,0), (W,H), (0,H) in coordinate units. Each index written through qgs()
	/// and qgt() must stay inside the array lengths passed to qgm just before.
	/// </summary>
	private static void BuildRectanglePath(PathBuilder builder)
	{
		Size coordSize = builder.qhc().CoordSize;
		builder.qgm(new PathSegment[3]);
		builder.qgs()[0] = new PathSegment(SegmentType.MoveTo, 0);
		builder.qgs()[1] = new PathSegment(SegmentType.LineTo, 3);
		builder.qgm(new PointF[4]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		});
		builder.qgt()[0] = new PointF(0f, 0f);
		builder.qgt()[1] = new PointF(coordSize.Width, 0f);
		builder.qgt()[2] = new PointF(coordSize.Width, coordSize.Height);
		builder.qgt()[3] = new PointF(0f, coordSize.Height);
		builder.qgs()[2] = new PathSegment(SegmentType.Close, 0);
	}

	private static void BuildLinePath(PathBuilder builder)
	{
		Size coordSize = builder.qhc().CoordSize;
		builder.qgm(new PathSegment[2]);
		builder.qgs()[0] = new PathSegment(SegmentType.MoveTo, 0);
		builder.qgs()[1] = new PathSegment(SegmentType.LineTo, 1);
		builder.qgm(new PointF[2]
		{
			PointF.Empty,
			PointF.Empty
		});
		// Point 0 stays PointF.Empty, so the line runs from the origin to the far corner (W,H).
		builder.qgt()[1] = new PointF(coordSize.Width, coordSize.Height);
	}

	private static RectangleF BuildEllipsePath(PathBuilder builder)
	{
		Size coordSize = builder.qhc().CoordSize;
		builder.qgm(new PathSegment[2]);
		builder.qgs()[0] = new PathSegment(SegmentType.ArcTo, 3);
		builder.qgm(new PointF[3]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		});
		float num = coordSize.Width * 0.5f;
		float num2 = coordSize.Height * 0.5f;
		// Points 0 and 1 are both the centre (W/2, H/2).
		builder.qgt()[0] = new PointF(num, num2);
		builder.qgt()[1] = new PointF(num, num2);
		builder.qgt()[2] = new PointF(0f, -2.359296E+07f);
		builder.qgs()[1] = new PathSegment(SegmentType.Close, 0);
		return GetEllipseInnerBounds(coordSize);
	}

	/// <summary>
	/// Finds where the ellipse meets the diagonal through its centre with slope k = H/W, using x =
	/// sqrt(a²b²/(b² + k²a²)). It returns the rectangle between (-x, -kx) and (x, kx), shifted to
	/// the centre. For 200×200, a = b = 100 and x = sqrt(1e8/2e4) ≈ 70.71, which gives origin
	/// (29.29, 29.29) and size 141.42 square.
	/// </summary>
	private static RectangleF GetEllipseInnerBounds(Size size)
	{
		float num = (float)size.Height / (float)size.Width;
		float num2 = size.Width * 0.5f;
		float num3 = size.Height * 0.5f;
		float num4 = num3 * num3;
		float num5 = num2 * num2;
		float num6 = (float)Math.Sqrt(num5 * num4 / (num4 + num * num * num5));
		float num7 = num * num6;
		float num8 = 0f - num6;
		float num9 = num * num8;
		PointF pointF = new PointF(num8 + num2, num9 + num3);
		PointF pointF2 = new PointF(num6 + num2, num7 + num3);
		SizeF sizeF = new SizeF(pointF2.X - pointF.X, pointF2.Y - pointF.Y);
		return new RectangleF(pointF, sizeF);
	}

	private static void BuildRoundRectanglePath(PathBuilder builder, int radius, Size coordSize)
	{
		int val;
		int val2;
		SizeF sizeF = builder.qhe();
		// The radius is kept on the axis of the longer qhe() side and shortened on the other axis
		// by the aspect ratio. For qhe() 200×100 and radius 1000, the y offset val2 is 1000 and
		// the x offset val is (int)(0.5×1000) = 500. The cast truncates.
		if (sizeF.Width > sizeF.Height)
		{
			val2 = radius;
			val = (int)(sizeF.Height / sizeF.Width * radius);
		}
		else
		{
			val = radius;
			val2 = (int)(sizeF.Width / sizeF.Height * radius);
		}
		builder.qgm(new PathSegment[10]);
		builder.qgm(new PointF[8]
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
		// The path starts on the left edge at (0, val2) and goes clockwise: a quadrant to the top
		// edge, a line along it, and the same for each corner. The closing segments take no
		// points, which is why 10 segments share 8 points.
		builder.qgs()[0] = new PathSegment(SegmentType.MoveTo, 0);
		builder.qgt()[0] = new PointF(0f, val2);
		builder.qgs()[1] = new PathSegment(SegmentType.EllipticalQuadrantX, 1);
		builder.qgt()[1] = new PointF(val, 0f);
		builder.qgs()[2] = new PathSegment(SegmentType.LineTo, 1);
		builder.qgt()[2] = new PointF(coordSize.Width - val, 0f);
		builder.qgs()[3] = new PathSegment(SegmentType.EllipticalQuadrantY, 1);
		builder.qgt()[3] = new PointF(coordSize.Width, val2);
		builder.qgs()[4] = new PathSegment(SegmentType.LineTo, 1);
		builder.qgt()[4] = new PointF(coordSize.Width, coordSize.Height - val2);
		builder.qgs()[5] = new PathSegment(SegmentType.EllipticalQuadrantX, 1);
		builder.qgt()[5] = new PointF(coordSize.Width - val, coordSize.Height);
		builder.qgs()[6] = new PathSegment(SegmentType.LineTo, 1);
		builder.qgt()[6] = new PointF(val, coordSize.Height);
		builder.qgs()[7] = new PathSegment(SegmentType.EllipticalQuadrantY, 1);
		builder.qgt()[7] = new PointF(0f, coordSize.Height - val2);
		builder.qgs()[8] = new PathSegment(SegmentType.Close, 1);
		builder.qgs()[9] = new PathSegment(SegmentType.End, 0);
	}

	/// <summary>
	/// Unlike ResolveCoordinate, this index is offset by 3, so pfj() 5 reads formulaResults[2].
	/// </summary>
	private static float ResolveHandleCoordinate(EdgeStyle value, int[] formulaResults)
	{
		if (value.pfi())
		{
			return formulaResults[value.pfj() - 3];
		}
		return value.pfj();
	}

	private static float ResolveCoordinate(EdgeStyle value, int[] formulaResults)
	{
		if (value.pfi())
		{
			// A flagged coordinate with no formula results resolves to 0.
			if (formulaResults == null)
			{
				return 0f;
			}
			return formulaResults[value.pfj()];
		}
		return value.pfj();
	}

	internal static int[] EvaluateFormulas(ShapeObject shape)
	{
		DrawingState[] formulas = shape.Formulas;
		// Null is returned for no formulas, so later lookups fall back to raw values.
		if (formulas == null || formulas.Length == 0)
		{
			return null;
		}
		int[] avFormulaeResults = new int[formulas.Length];
		for (int i = 0; i < formulas.Length; i++)
		{
			DrawingState formula = formulas[i];
			// The three operands are resolved in order, and each formula can reference results of
			// earlier formulas. A reference to its own or a later slot reads 0, because the new
			// int array starts zeroed.
			int num2 = formula.IsVisible() ? ResolveArgument(shape, avFormulaeResults, formula.PositionX) : formula.PositionX;
			int num3 = formula.IsLocked() ? ResolveArgument(shape, avFormulaeResults, formula.PositionY) : formula.PositionY;
			int num4 = formula.IsSelected() ? ResolveArgument(shape, avFormulaeResults, formula.Order) : formula.Order;
			int result;
			switch (formula.Owner)
			{
			case DrawingObject.Sum:
				// Arguments 10, 5 and 3 give 12.
				result = num2 + num3 - num4;
				break;
			case DrawingObject.Product:
				result = num2 * num3;
				// A zero divisor skips the division and leaves the plain product.
				if (num4 != 0)
				{
					result /= num4;
				}
				break;
			case DrawingObject.Mid:
				result = (num2 + num3) / 2;
				break;
			case DrawingObject.Abs:
				result = Math.Abs(num2);
				break;
			case DrawingObject.Min:
				result = Math.Min(num2, num3);
				break;
			case DrawingObject.Max:
				result = Math.Max(num2, num3);
				break;
			case DrawingObject.If:
				result = (num2 > 0) ? num3 : num4;
				break;
			case DrawingObject.Mod:
				// The result is the truncated length of the three-argument vector, so 3, 4 and 0
				// give 5.
				result = (int)Math.Sqrt(num2 * num2 + num3 * num3 + num4 * num4);
				break;
			case DrawingObject.ATan2:
				// The angle is in degrees scaled by 65536, so atan2(1,1) = 45° gives 2949120. Sin,
				// Cos and Tan read their angle argument in the same scaled degrees.
				result = (int)(MathUtil.ToDegrees(Math.Atan2(num3, num2)) * 65536.0);
				break;
			case DrawingObject.Sin:
				result = (int)(num2 * Math.Sin(MathUtil.ToRadians(num3 / 65536f)));
				break;
			case DrawingObject.Cos:
				result = (int)(num2 * Math.Cos(MathUtil.ToRadians(num3 / 65536f)));
				break;
			case DrawingObject.CosATan2:
				// Here the angle is taken straight from Math.Atan2 in radians, with no degree
				// conversion.
				result = (int)(num2 * Math.Cos(Math.Atan2(num4, num3)));
				break;
			case DrawingObject.SinATan2:
				result = (int)(num2 * Math.Sin(Math.Atan2(num4, num3)));
				break;
			case DrawingObject.Sqrt:
				result = (int)Math.Floor(Math.Sqrt(num2));
				break;
			case DrawingObject.SumAngle:
				// Equals the first argument plus (b − c) × 65536.
				result = num2 + num3 * 65536 - num4 * 65536;
				break;
			case DrawingObject.Ellipse:
				// Computes c × sqrt(1 − (a/b)²), done in double precision and then truncated.
				result = (int)(num4 * Math.Sqrt(1.0 - Math.Pow((double)num2 / (double)num3, 2.0)));
				break;
			case DrawingObject.Tan:
				result = (int)(num2 * Math.Tan(MathUtil.ToRadians(num3 / 65536f)));
				break;
			default:
				// An unrecognised Owner aborts the whole evaluation.
				throw new ArgumentOutOfRangeException();
			}
			avFormulaeResults[i] = result;
		}
		return avFormulaeResults;
	}

	private static int ResolveArgument(ShapeObject shape, int[] formulaResults, int id)
	{
		// IDs 1024 to 1151 address formula results by slot, so 1026 reads result 2. A slot past
		// the end of the array throws IndexOutOfRangeException.
		if (id >= 1024 && id <= 1151)
		{
			return formulaResults[id - 1024];
		}
		switch (id)
		{
		case 320:
			return shape.CoordOriginX + shape.CoordSizeWidth / 2;
		case 321:
			return shape.CoordOriginY + shape.CoordSizeHeight / 2;
		case 322:
			return shape.CoordSizeWidth;
		case 323:
			return shape.CoordSizeHeight;
		case 327:
			// IDs 327 to 334 pass 1 to 8 to rj.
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
			return shape.IsStroked ? 1 : 0;
		case 1271:
			return (int)UnitConverter2.abnp((int)shape.LineWidth);
		case 1272:
			return (int)PointConverter.llv(shape.Width);
		case 1273:
			return (int)PointConverter.llv(shape.Height);
		case 1276:
			return UnitConverter2.abnq(shape.Width);
		case 1277:
			return UnitConverter2.abnq(shape.Height);
		case 1278:
			return UnitConverter2.abnq(shape.Width * 0.5);
		case 1279:
			return UnitConverter2.abnq(shape.Height * 0.5);
		default:
			// Any ID not listed here throws ArgumentOutOfRangeException.
			throw new ArgumentOutOfRangeException("", string.Format("", id));
		}
	}
}
