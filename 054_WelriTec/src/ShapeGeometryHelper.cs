/*
 * Turns a shape description into drawing geometry. ToPoints converts stored path points to PointF.
 * BuildPath and its builders hand a GameContext the path segments and points for lines,
 * rectangles, rounded rectangles, ellipses or a custom path. GetTextRect picks or blends a text
 * box inside the coordinate space. A coordinate is either a literal number or, when IsMarked() is
 * true, an index into the int array from EvaluateFormulas, so that array must be built first and
 * passed along. EvaluateFormulas runs the formulas in order, and each can read earlier results and
 * shape properties through GetFormulaArgument.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;

internal class ShapeGeometryHelper
{
	internal static PointF[] ToPoints(PathPoint2[] points)
	{
		return ToPoints(points, null);
	}

	/// <summary>
	/// Returns null for null input. Each coordinate starts as its own Level() value. When values is
	/// given, a marked coordinate is replaced by values[Level()]. The public overload passes null,
	/// so marked coordinates keep their raw Level() number.
	/// </summary>
	private static PointF[] ToPoints(PathPoint2[] points, int[] values)
	{
		PointF[] array = null;
		if (points != null)
		{
			array = new PointF[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				PathPoint2 point = points[i];
				int x = point.ysl().Level();
				int y = point.ysm().Level();
				if (values != null)
				{
					if (point.ysl().IsMarked())
					{
						x = values[point.ysl().Level()];
					}
					if (point.ysm().IsMarked())
					{
						y = values[point.ysm().Level()];
					}
				}
				array[i] = new PointF((float)x, (float)y);
			}
		}
		return array;
	}

	/// <summary>
	/// With one text box it is used directly. With two, the first is used for horizontal text and
	/// the second for vertical. Three or six boxes are blended by handle position. Any other count
	/// yields the whole coordinate space from (0,0).
	/// </summary>
	private static RectangleF GetTextRect(ShapeObject shape, int[] values)
	{
		bool flag = IsHorizontal(shape);
		TextBoxRect[] textBoxRects = shape.TextBoxRects;
		switch (textBoxRects.Length)
		{
		case 1:
			return ToRectangle(textBoxRects[0], values);
		case 2:
			if (flag)
			{
				return ToRectangle(textBoxRects[0], values);
			}
			return ToRectangle(textBoxRects[1], values);
		case 3:
		case 6:
			return GetInterpolatedTextRect(shape, textBoxRects, values);
		default:
			return new RectangleF(0f, 0f, (float)shape.CoordSizeWidth, (float)shape.CoordSizeHeight);
		}
	}

	/// <summary>
	/// Six boxes hold two triples: the first for horizontal text and the second, from index 3, for
	/// vertical. Without handles, the first box of the triple is used unchanged.
	/// </summary>
	private static RectangleF GetInterpolatedTextRect(ShapeObject shape, TextBoxRect[] rects, int[] values)
	{
		int first = 0;
		if (rects.Length == 6 && !IsHorizontal(shape))
		{
			first = 3;
		}
		if (shape.Handles == null || shape.Handles.Length == 0)
		{
			return ToRectangle(rects[first], values);
		}
		FormulaState handle = shape.Handles[0];
		int position = shape.rb(1);
		float min;
		float max;
		// The handle's range comes from the ucp/ucq pair when ucl reports XRange with cvo() equal
		// to 0, and from ucr/ucs otherwise.
		if (handle.ucl.cvn() == FillMode.XRange && handle.ucl.cvo() == 0)
		{
			min = GetHandleValue(handle.ucp, values);
			max = GetHandleValue(handle.ucq, values);
		}
		else
		{
			min = GetHandleValue(handle.ucr, values);
			max = GetHandleValue(handle.ucs, values);
		}
		// Below the middle of the range, the first two boxes are blended; at or above it, the last
		// two are. For example, with min 0, max 100 and position 25, the middle is 50 and the
		// ratio is 25/50 = 0.5, halfway between rects[first] and rects[first + 1].
		float middle = min + (max - min) / 2f;
		if (position < middle)
		{
			RectangleF rectangleF = ToRectangle(rects[first], values);
			RectangleF rectangleF2 = ToRectangle(rects[first + 1], values);
			float tresh = GetRatio(min, middle, (float)position);
			return Interpolate(rectangleF, rectangleF2, tresh);
		}
		RectangleF rectangleF3 = ToRectangle(rects[first + 1], values);
		RectangleF rectangleF4 = ToRectangle(rects[first + 2], values);
		// In this branch the offset passed is position minus middle, not the raw position used in
		// the lower branch.
		float tresh2 = GetRatio(middle, max, position - middle);
		return Interpolate(rectangleF3, rectangleF4, tresh2);
	}

	/// <summary>
	/// A layout flow equal to the enum's zero value counts as horizontal. Among the other values,
	/// only HorizontalIdeographic does.
	/// </summary>
	private static bool IsHorizontal(ShapeObject shape)
	{
		Shape.LayoutFlow layoutFlow = shape.TextBox.aeka();
		if (layoutFlow != 0)
		{
			return layoutFlow == Shape.LayoutFlow.HorizontalIdeographic;
		}
		return true;
	}

	private static float GetRatio(float start, float end, float offset)
	{
		return (float)((double)offset / (double)(end - start));
	}

	/// <summary>
	/// Blends the four edges rather than the width and height, then turns right and bottom back
	/// into a size. For example, X going from 10 to 30 at ratio 0.25 gives 15.
	/// </summary>
	private static RectangleF Interpolate(RectangleF from, RectangleF to, float ratio)
	{
		float x = Interpolate(from.X, to.X, ratio);
		float num = Interpolate(from.Y, to.Y, ratio);
		float num2 = Interpolate(from.Right, to.Right, ratio) - x;
		float num3 = Interpolate(from.Bottom, to.Bottom, ratio) - num;
		return new RectangleF(x, num, num2, num3);
	}

	private static float Interpolate(float from, float to, float ratio)
	{
		return from + (float)((double)(to - from) * (double)ratio);
	}

	/// <summary>
	/// The four values are read as left, top, right and bottom edges. For example, cvf 10 and cvh
	/// 40 give x 10 and width 30.
	/// </summary>
	private static RectangleF ToRectangle(TextBoxRect rect, int[] values)
	{
		float x = GetValue(rect.cvf, values);
		float y = GetValue(rect.cvg, values);
		float num = GetValue(rect.cvh, values) - x;
		float num2 = GetValue(rect.cvi, values) - y;
		return new RectangleF(x, y, num, num2);
	}

	/// <summary>
	/// A round rectangle whose rb(1) value is 0 is drawn as a plain rectangle. Ellipses also pass
	/// their computed text rectangle to qih. Any other shape type uses its stored SegmentInfo
	/// together with the supplied points.
	/// </summary>
	private static void BuildPath(GameContext context, PointF[] points)
	{
		switch (context.qix().ShapeType)
		{
		case ShapeType.Line:
			BuildLine(context);
			break;
		case ShapeType.Rectangle:
			BuildRectangle(context);
			break;
		case ShapeType.RoundRectangle:
		{
			Size coordSize = context.qix().CoordSize;
			int num = context.qix().rb(1);
			if (num == 0)
			{
				BuildRectangle(context);
				break;
			}
			BuildRoundRectangle(context, num, coordSize);
			break;
		}
		case ShapeType.Ellipse:
			context.qih(BuildEllipse(context));
			break;
		default:
			context.qih(context.qix().SegmentInfo);
			context.qih(points);
			break;
		}
	}

	/// <summary>
	/// Each builder calls qih with a fresh array before writing through qin() or qio() at indices
	/// that fit that array's length. Here the corners run (0,0), (w,0), (w,h), (0,h), followed by a
	/// closing segment.
	/// </summary>
	private static void BuildRectangle(GameContext context)
	{
		Size coordSize = context.qix().CoordSize;
		context.qih(new PathSegment[3]);
		context.qin()[0] = new PathSegment(PathSegmentType.MoveTo, 0);
		context.qin()[1] = new PathSegment(PathSegmentType.LineTo, 3);
		context.qih(new PointF[4]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		});
		context.qio()[0] = new PointF(0f, 0f);
		context.qio()[1] = new PointF((float)coordSize.Width, 0f);
		context.qio()[2] = new PointF((float)coordSize.Width, (float)coordSize.Height);
		context.qio()[3] = new PointF(0f, (float)coordSize.Height);
		context.qin()[2] = new PathSegment(PathSegmentType.Close, 0);
	}

	private static void BuildLine(GameContext context)
	{
		Size coordSize = context.qix().CoordSize;
		context.qih(new PathSegment[2]);
		context.qin()[0] = new PathSegment(PathSegmentType.MoveTo, 0);
		context.qin()[1] = new PathSegment(PathSegmentType.LineTo, 1);
		context.qih(new PointF[2]
		{
			PointF.Empty,
			PointF.Empty
		});
		// Point 0 stays PointF.Empty, that is (0,0), so the line runs from the origin to the far
		// corner of the coordinate size.
		context.qio()[1] = new PointF((float)coordSize.Width, (float)coordSize.Height);
	}

	private static RectangleF BuildEllipse(GameContext context)
	{
		Size coordSize = context.qix().CoordSize;
		context.qih(new PathSegment[2]);
		context.qin()[0] = new PathSegment(PathSegmentType.AngleEllipse, 3);
		context.qih(new PointF[3]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		});
		float num = (float)coordSize.Width * 0.5f;
		float num2 = (float)coordSize.Height * 0.5f;
		// Points 0 and 1 are both the centre of the coordinate size.
		context.qio()[0] = new PointF(num, num2);
		context.qio()[1] = new PointF(num, num2);
		context.qio()[2] = new PointF(0f, -2.359296E+07f);
		context.qin()[1] = new PathSegment(PathSegmentType.Close, 0);
		return GetEllipseTextRect(coordSize);
	}

	/// <summary>
	/// The corner radius is scaled along the shorter side of qiz(). For example, with qiz() 200 by
	/// 100 and radius 20, the vertical extent num2 is 20 and the horizontal extent num is (int)(100
	/// / 200 * 20) = 10.
	/// </summary>
	private static void BuildRoundRectangle(GameContext context, int radius, Size size)
	{
		int num;
		int num2;
		if (context.qiz().Width > context.qiz().Height)
		{
			num2 = radius;
			num = (int)(context.qiz().Height / context.qiz().Width * (float)radius);
		}
		else
		{
			num = radius;
			num2 = (int)(context.qiz().Width / context.qiz().Height * (float)radius);
		}
		context.qih(new PathSegment[10]);
		context.qih(new PointF[8]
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
		context.qin()[0] = new PathSegment(PathSegmentType.MoveTo, 0);
		// Eight points go round the outline starting on the left edge below the top-left corner.
		// Each corner is an elliptical quadrant segment and each straight edge a LineTo, followed
		// by Close and End.
		context.qio()[0] = new PointF(0f, (float)num2);
		context.qin()[1] = new PathSegment(PathSegmentType.EllipticalQuadrantY, 1);
		context.qio()[1] = new PointF((float)num, 0f);
		context.qin()[2] = new PathSegment(PathSegmentType.LineTo, 1);
		context.qio()[2] = new PointF((float)(size.Width - num), 0f);
		context.qin()[3] = new PathSegment(PathSegmentType.EllipticalQuadrantX, 1);
		context.qio()[3] = new PointF((float)size.Width, (float)num2);
		context.qin()[4] = new PathSegment(PathSegmentType.LineTo, 1);
		context.qio()[4] = new PointF((float)size.Width, (float)(size.Height - num2));
		context.qin()[5] = new PathSegment(PathSegmentType.EllipticalQuadrantY, 1);
		context.qio()[5] = new PointF((float)(size.Width - num), (float)size.Height);
		context.qin()[6] = new PathSegment(PathSegmentType.LineTo, 1);
		context.qio()[6] = new PointF((float)num, (float)size.Height);
		context.qin()[7] = new PathSegment(PathSegmentType.EllipticalQuadrantX, 1);
		context.qio()[7] = new PointF(0f, (float)(size.Height - num2));
		context.qin()[8] = new PathSegment(PathSegmentType.Close, 1);
		context.qin()[9] = new PathSegment(PathSegmentType.End, 0);
	}

	/// <summary>
	/// Finds where the diagonal through the centre, with slope height/width, meets the ellipse, and
	/// uses those two points as opposite corners. For 200 by 100, half-axes are 100 and 50 and x =
	/// sqrt(10000 * 2500 / (2500 + 0.25 * 10000)) ≈ 70.71, giving corners (29.29, 14.64) and
	/// (170.71, 85.36).
	/// </summary>
	private static RectangleF GetEllipseTextRect(Size size)
	{
		float num = (float)size.Height / (float)size.Width;
		float num2 = (float)size.Width * 0.5f;
		float num3 = (float)size.Height * 0.5f;
		float num4 = num3 * num3;
		float num5 = num2 * num2;
		float num6 = (float)Math.Sqrt(num5 * num4 / (num4 + num * num * num5));
		float num7 = num * num6;
		float num8 = 0f - num6;
		float num9 = num * num8;
		PointF location = new PointF(num8 + num2, num9 + num3);
		PointF pointF = new PointF(num6 + num2, num7 + num3);
		SizeF sizeF = new SizeF(pointF.X - location.X, pointF.Y - location.Y);
		return new RectangleF(location, sizeF);
	}

	/// <summary>
	/// A marked handle value reads values at Level() minus 3, not at Level() itself. Unlike
	/// GetValue, it does not check values for null.
	/// </summary>
	private static float GetHandleValue(TitledValue value, int[] values)
	{
		if (value.IsMarked())
		{
			return values[value.Level() - 3];
		}
		return value.Level();
	}

	/// <summary>
	/// A marked value with no formula results gives 0. An unmarked value is its Level() taken as a
	/// literal.
	/// </summary>
	private static float GetValue(TitledValue value, int[] values)
	{
		if (value.IsMarked())
		{
			if (values == null)
			{
				return 0f;
			}
			return values[value.Level()];
		}
		return value.Level();
	}

	/// <summary>
	/// Returns null when the shape has no formulas. Formulas run in index order, so a reference to
	/// a later formula reads the default 0 still in the array.
	/// </summary>
	internal static int[] EvaluateFormulas(ShapeObject shape)
	{
		BorderSpec2[] formulas = shape.Formulas;
		if (formulas == null || formulas.Length == 0)
		{
			return null;
		}
		int[] array = new int[formulas.Length];
		for (int num = 0; num < formulas.Length; num++)
		{
			BorderSpec2 formula = formulas[num];
			int x = formula.kcv() ? GetFormulaArgument(shape, array, formula.kcs) : formula.kcs;
			int y = formula.kcw() ? GetFormulaArgument(shape, array, formula.kct) : formula.kct;
			int z = formula.kcx() ? GetFormulaArgument(shape, array, formula.kcu) : formula.kcu;
			int num2;
			switch (formula.kcq)
			{
			case FormulaOperation.Sum:
				// For example, x 10, y 5 and z 3 give 12.
				num2 = x + y - z;
				break;
			case FormulaOperation.Product:
				// For example, 6 * 4 with z 3 gives 8. A z of 0 skips the division and leaves the
				// plain product.
				num2 = x * y;
				if (z != 0)
				{
					num2 /= z;
				}
				break;
			case FormulaOperation.Mid:
				num2 = (x + y) / 2;
				break;
			case FormulaOperation.Abs:
				num2 = Math.Abs(x);
				break;
			case FormulaOperation.Min:
				num2 = Math.Min(x, y);
				break;
			case FormulaOperation.Max:
				num2 = Math.Max(x, y);
				break;
			case FormulaOperation.If:
				num2 = (x > 0) ? y : z;
				break;
			case FormulaOperation.Mod:
				// The length of the vector (x, y, z), truncated to an integer.
				num2 = (int)Math.Sqrt((double)(x * x + y * y + z * z));
				break;
			case FormulaOperation.Atan2:
				// Angles are stored scaled by 65536, so the converted Atan2 result is multiplied
				// by that factor and y is divided by it in the trigonometric cases.
				num2 = (int)(AngleMath.ahcy(Math.Atan2((double)y, (double)x)) * 65536.0);
				break;
			case FormulaOperation.Sin:
				num2 = (int)((double)x * Math.Sin(AngleMath.ahcx((float)y / 65536f)));
				break;
			case FormulaOperation.Cos:
				num2 = (int)((double)x * Math.Cos(AngleMath.ahcx((float)y / 65536f)));
				break;
			case FormulaOperation.CosAtan2:
				num2 = (int)((double)x * Math.Cos(Math.Atan2((double)z, (double)y)));
				break;
			case FormulaOperation.SinAtan2:
				num2 = (int)((double)x * Math.Sin(Math.Atan2((double)z, (double)y)));
				break;
			case FormulaOperation.Sqrt:
				num2 = (int)Math.Floor(Math.Sqrt((double)x));
				break;
			case FormulaOperation.SumAngle:
				// Equals x plus (y - z) scaled by 65536.
				num2 = x + y * 65536 - z * 65536;
				break;
			case FormulaOperation.Ellipse:
				num2 = (int)((double)z * Math.Sqrt(1.0 - Math.Pow((double)x / (double)y, 2.0)));
				break;
			case FormulaOperation.Tan:
				num2 = (int)((double)x * Math.Tan(AngleMath.ahcx((float)y / 65536f)));
				break;
			default:
				// An unknown operation stops the whole evaluation with an exception.
				throw new ArgumentOutOfRangeException();
			}
			array[num] = num2;
		}
		return array;
	}

	/// <summary>
	/// Arguments 1024 to 1151 refer to the 128 earlier formula slots; for example, 1026 reads
	/// values[2]. Other arguments are fixed codes for shape properties. Values 320 and 321 give the
	/// centre of the coordinate space. Any code not listed throws, naming the argument.
	/// </summary>
	private static int GetFormulaArgument(ShapeObject shape, int[] values, int argument)
	{
		if (argument >= 1024 && argument <= 1151)
		{
			return values[argument - 1024];
		}
		switch (argument)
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
			return shape.rb(1);
		case 328:
			return shape.rb(2);
		case 329:
			return shape.rb(3);
		case 330:
			return shape.rb(4);
		case 331:
			return shape.rb(5);
		case 332:
			return shape.rb(6);
		case 333:
			return shape.rb(7);
		case 334:
			return shape.rb(8);
		case 339:
			return shape.LimoX;
		case 340:
			return shape.LimoY;
		case 508:
			return shape.IsStroked ? 1 : 0;
		case 1271:
			return (int)UnitConverter2.abpn((int)shape.LineWidth);
		case 1272:
			return (int)LengthConverter.lno(shape.Width);
		case 1273:
			return (int)LengthConverter.lno(shape.Height);
		case 1276:
			return UnitConverter2.abpo(shape.Width);
		case 1277:
			return UnitConverter2.abpo(shape.Height);
		case 1278:
			return UnitConverter2.abpo(shape.Width * 0.5);
		case 1279:
			return UnitConverter2.abpo(shape.Height * 0.5);
		default:
			throw new ArgumentOutOfRangeException("argument", string.Format("Unsupported formula argument: {0}", argument));
		}
	}
}
