/*
 * Turns a shape's stored geometry data into usable numbers: it evaluates the shape's formula list
 * into an int array, resolves coordinates and text-box rectangles against that array, and writes
 * path segments and points into an IShapeContext. EvaluateFormulas has to run first, because its
 * results are the values array that ToRectangle, ResolveValue and the private BuildPoints read by
 * index. Angles inside the formulas are fixed-point, with 65536 units per degree. BuildPath either
 * emits fixed geometry for rectangle, round-rectangle, ellipse and line shapes or passes the
 * shape's own segments and the computed points through unchanged.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

internal class ShapeGeometry
{
	/// <summary>
	/// Calls the overload with no values array, so a coordinate flagged by pgi() keeps its raw
	/// pgj() number instead of being looked up.
	/// </summary>
	internal static PointF[] BuildPoints(AttributePair[] pairs)
	{
		return BuildPoints(pairs, null);
	}

	/// <summary>
	/// Returns null for null pairs. When values is given, each axis whose pgi() is true uses
	/// values[pgj()] in place of pgj(); the x and y axes are resolved independently.
	/// </summary>
	private static PointF[] BuildPoints(AttributePair[] pairs, int[] values)
	{
		if (pairs == null)
		{
			return null;
		}
		PointF[] points = new PointF[pairs.Length];
		for (int i = 0; i < pairs.Length; i++)
		{
			AttributePair pair = pairs[i];
			int x = pair.yrq().pgj();
			int y = pair.yrr().pgj();
			if (values != null)
			{
				if (pair.yrq().pgi())
				{
					x = values[pair.yrq().pgj()];
				}
				if (pair.yrr().pgi())
				{
					y = values[pair.yrr().pgj()];
				}
			}
			points[i] = new PointF((float)x, (float)y);
		}
		return points;
	}

	/// <summary>
	/// Picks a text rectangle based on how many text-box rects the shape has. One rect is used as
	/// it is, three or six are interpolated along the first handle, and any other count falls back
	/// to the full coordinate area at origin 0,0.
	/// </summary>
	private static RectangleF GetTextRect(ShapeObject shape, int[] values)
	{
		bool vertical = IsVerticalFlow(shape);
		TextBoxRect[] textBoxRects = shape.TextBoxRects;
		switch (textBoxRects.Length)
		{
		case 1:
			return ToRectangle(textBoxRects[0], values);
		case 2:
			if (!vertical)
			{
				TextBoxRect lastRect = textBoxRects[3];
				return ToRectangle(lastRect, values);
			}
			else
			{
				// With two rects and vertical or ideographic flow, the first rect is used.
				TextBoxRect firstRect = textBoxRects[0];
				return ToRectangle(firstRect, values);
			}
		case 3:
			return GetInterpolatedTextRect(shape, textBoxRects, values);
		case 6:
			return GetInterpolatedTextRect(shape, textBoxRects, values);
		}
		return new RectangleF(0f, 0f, (float)shape.CoordSizeWidth, (float)shape.CoordSizeHeight);
	}

	/// <summary>
	/// With six rects and horizontal flow, offset 3 selects the second group of three. Otherwise
	/// the first group is used.
	/// </summary>
	private static RectangleF GetInterpolatedTextRect(ShapeObject shape, TextBoxRect[] rects, int[] values)
	{
		int offset = 0;
		if (rects.Length == 6 && !IsVerticalFlow(shape))
		{
			offset = 3;
		}
		// With no handles there is nothing to interpolate against, so the first rect of the chosen
		// group is returned.
		if (shape.Handles != null && shape.Handles.Length > 0)
		{
			FlaggedRecord handle = shape.Handles[0];
			int adjust = shape.re(1);
			float start;
			float end;
			// The handle's range comes from ubu/ubv when ubq reports DimensionKind.top with cux()
			// equal to 0; any other handle uses ubw/ubx.
			if (handle.ubq.cuw() == DimensionKind.top && handle.ubq.cux() == 0)
			{
				start = ResolveHandleValue(handle.ubu, values);
				end = ResolveHandleValue(handle.ubv, values);
			}
			else
			{
				start = ResolveHandleValue(handle.ubw, values);
				end = ResolveHandleValue(handle.ubx, values);
			}
			// Splits the range at its midpoint. For example, start 0 and end 100 give a middle of
			// 50.
			float middle = start + (float)((end - start) / 2f);
			if (adjust < middle)
			{
				RectangleF fromRect = ToRectangle(rects[offset], values);
				RectangleF toRect = ToRectangle(rects[offset + 1], values);
				// Below the middle, the result blends rect 0 into rect 1. With adjust 25, GetRatio
				// returns 25 / 50, so t is 0.5.
				float t = GetRatio(start, middle, (float)adjust);
				return Lerp(fromRect, toRect, t);
			}
			RectangleF fromRect2 = ToRectangle(rects[offset + 1], values);
			RectangleF toRect2 = ToRectangle(rects[offset + 2], values);
			// At or above the middle, the result blends rect 1 into rect 2 using the distance past
			// the middle. With adjust 75, t is 25 / 50 = 0.5.
			float t2 = GetRatio(middle, end, adjust - middle);
			return Lerp(fromRect2, toRect2, t2);
		}
		return ToRectangle(rects[offset], values);
	}

	private static bool IsVerticalFlow(ShapeObject shape)
	{
		return shape.TextBox.aejd() == Shape.LayoutFlow.Vertical || shape.TextBox.aejd() == Shape.LayoutFlow.HorizontalIdeographic;
	}

	/// <summary>
	/// Divides value by the span as given; start is not subtracted from value, so callers pass an
	/// offset.
	/// </summary>
	private static float GetRatio(float start, float end, float value)
	{
		return value / (end - start);
	}

	/// <summary>
	/// Interpolates the edges rather than the sizes, so the right and bottom edges move linearly.
	/// For example, blending (0,0,10,10) into (10,0,30,10) at t 0.5 gives x 5 and right 25, which
	/// is a width of 20.
	/// </summary>
	private static RectangleF Lerp(RectangleF from, RectangleF to, float t)
	{
		float x = Lerp(from.X, to.X, t);
		float y = Lerp(from.Y, to.Y, t);
		float width = Lerp(from.Right, to.Right, t) - x;
		float height = Lerp(from.Bottom, to.Bottom, t) - y;
		return new RectangleF(x, y, width, height);
	}

	private static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * t;
	}

	/// <summary>
	/// Reads cuo, cup, cuq and cur as left, top, right and bottom. A left of 100 with a right of
	/// 400 gives a width of 300.
	/// </summary>
	private static RectangleF ToRectangle(TextBoxRect rect, int[] values)
	{
		float left = ResolveValue(rect.cuo, values);
		float top = ResolveValue(rect.cup, values);
		float width = ResolveValue(rect.cuq, values) - left;
		float height = ResolveValue(rect.cur, values) - top;
		return new RectangleF(left, top, width, height);
	}

	/// <summary>
	/// For the default case, the shape's own segment info is paired with the points passed in. The
	/// fixed shapes ignore those points and build their own.
	/// </summary>
	private static void BuildPath(IShapeContext context, PointF[] points)
	{
		WelriTec.Documents.ShapeType shapeType = context.qic().ShapeType;
		switch (shapeType)
		{
		case ShapeType.Rectangle:
			BuildRectanglePath(context);
			return;
		case ShapeType.RoundRectangle:
		{
			Size coordSize = context.qic().CoordSize;
			int arcSize = context.qic().re(1);
			// A round rectangle with a zero arc value is drawn as a plain rectangle.
			if (arcSize != 0)
			{
				BuildRoundRectanglePath(context, arcSize, coordSize);
				return;
			}
			BuildRectanglePath(context);
			return;
		}
		case ShapeType.Ellipse:
			context.qhm(BuildEllipsePath(context));
			return;
		case ShapeType.Line:
			BuildLinePath(context);
			return;
		default:
			context.qhm(context.qic().SegmentInfo);
			context.qhm(points);
			return;
		}
	}

	/// <summary>
	/// Makes one MoveTo to the origin and one LineTo covering three points, then closes. The arrays
	/// are created first and their slots are filled afterwards through qhs() and qht().
	/// </summary>
	private static void BuildRectanglePath(IShapeContext context)
	{
		Size coordSize = context.qic().CoordSize;
		context.qhm(new ScoreCalculator[3]);
		context.qhs()[0] = new ScoreCalculator(CharacterCode2.MoveTo, 0);
		context.qhs()[1] = new ScoreCalculator(CharacterCode2.LineTo, 3);
		context.qhm(new PointF[]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		});
		// The corners run from the origin along the top, down the right side and back along the
		// bottom.
		context.qht()[0] = new PointF(0f, 0f);
		context.qht()[1] = new PointF((float)coordSize.Width, 0f);
		context.qht()[2] = new PointF((float)coordSize.Width, (float)coordSize.Height);
		context.qht()[3] = new PointF(0f, (float)coordSize.Height);
		context.qhs()[2] = new ScoreCalculator(CharacterCode2.Close, 0);
	}

	/// <summary>
	/// The first point stays PointF.Empty, which is (0,0), so the line runs from the origin to the
	/// opposite corner of the coordinate size.
	/// </summary>
	private static void BuildLinePath(IShapeContext context)
	{
		Size coordSize = context.qic().CoordSize;
		context.qhm(new ScoreCalculator[]
		{
			new ScoreCalculator(CharacterCode2.MoveTo, 0),
			new ScoreCalculator(CharacterCode2.LineTo, 1)
		});
		context.qhm(new PointF[]
		{
			PointF.Empty,
			PointF.Empty
		});
		context.qht()[1] = new PointF((float)coordSize.Width, (float)coordSize.Height);
	}

	/// <summary>
	/// Emits a single AngleEllipse segment followed by Close, with the centre given twice, and
	/// returns the ellipse's inner rectangle for context.qhm.
	/// </summary>
	private static RectangleF BuildEllipsePath(IShapeContext context)
	{
		Size coordSize = context.qic().CoordSize;
		context.qhm(new ScoreCalculator[2]);
		context.qhs()[0] = new ScoreCalculator(CharacterCode2.AngleEllipse, 3);
		context.qhm(new PointF[]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		});
		float halfWidth = (float)coordSize.Width * 0.5f;
		float halfHeight = (float)coordSize.Height * 0.5f;
		context.qht()[0] = new PointF(halfWidth, halfHeight);
		context.qht()[1] = new PointF(halfWidth, halfHeight);
		context.qht()[2] = new PointF(0f, -23592960f);
		context.qhs()[1] = new ScoreCalculator(CharacterCode2.Close, 0);
		return GetEllipseInnerRect(coordSize);
	}

	/// <summary>
	/// Builds eight points, two on each side, that are joined alternately by quadrant arcs and
	/// straight lines.
	/// </summary>
	private static void BuildRoundRectanglePath(IShapeContext context, int arcSize, Size size)
	{
		int arcX;
		int arcY;
		// The full arcSize goes to the axis of the shorter dimension, and the other axis is scaled
		// by the ratio of width to height taken from qie().
		if (context.qie().Width <= context.qie().Height)
		{
			arcX = arcSize;
			arcY = (int)(context.qie().Width / context.qie().Height * arcSize);
		}
		else
		{
			arcY = arcSize;
			arcX = (int)(context.qie().Height / context.qie().Width * arcSize);
		}
		context.qhm(new ScoreCalculator[]
		{
			new ScoreCalculator(CharacterCode2.MoveTo, 0),
			new ScoreCalculator(CharacterCode2.EllipticalQuadrantY, 1),
			new ScoreCalculator(CharacterCode2.LineTo, 1),
			new ScoreCalculator(CharacterCode2.EllipticalQuadrantX, 1),
			new ScoreCalculator(CharacterCode2.LineTo, 1),
			new ScoreCalculator(CharacterCode2.EllipticalQuadrantY, 1),
			new ScoreCalculator(CharacterCode2.LineTo, 1),
			new ScoreCalculator(CharacterCode2.EllipticalQuadrantX, 1),
			new ScoreCalculator(CharacterCode2.Close, 1),
			new ScoreCalculator(CharacterCode2.End, 0)
		});
		context.qhm(new PointF[]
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
		// Each point sits arcX or arcY in from a corner. The order starts on the left edge and
		// moves clockwise: top, right, bottom, then back to left.
		context.qht()[0] = new PointF(0f, (float)arcY);
		context.qht()[1] = new PointF((float)arcX, 0f);
		context.qht()[2] = new PointF((float)(size.Width - arcX), 0f);
		context.qht()[3] = new PointF((float)size.Width, (float)arcY);
		context.qht()[4] = new PointF((float)size.Width, (float)(size.Height - arcY));
		context.qht()[5] = new PointF((float)(size.Width - arcX), (float)size.Height);
		context.qht()[6] = new PointF((float)arcX, (float)size.Height);
		context.qht()[7] = new PointF(0f, (float)(size.Height - arcY));
	}

	/// <summary>
	/// Finds where the diagonal through the centre meets the ellipse and returns the rectangle with
	/// those corners. For 200 by 100, the slope is 0.5 and x = sqrt(10000 × 2500 / 5000) ≈ 70.71,
	/// so the result is about (29.29, 14.64) with a size of 141.42 by 70.71.
	/// </summary>
	private static RectangleF GetEllipseInnerRect(Size size)
	{
		float slope = (float)size.Height / (float)size.Width;
		float radiusX = (float)size.Width * 0.5f;
		float radiusY = (float)size.Height * 0.5f;
		float radiusYSquared = radiusY * radiusY;
		float radiusXSquared = radiusX * radiusX;
		float x = (float)Math.Sqrt((double)(radiusXSquared * radiusYSquared / (radiusYSquared + slope * slope * radiusXSquared)));
		float y = slope * x;
		float negativeX = -x;
		float negativeY = slope * negativeX;
		PointF topLeft = new PointF(negativeX + radiusX, negativeY + radiusY);
		PointF bottomRight = new PointF(x + radiusX, y + radiusY);
		SizeF sizeF = new SizeF(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
		return new RectangleF(topLeft, sizeF);
	}

	/// <summary>
	/// A flagged handle value reads values at pgj() minus 3, not at pgj() itself.
	/// </summary>
	private static float ResolveHandleValue(CoordinateValue value, int[] values)
	{
		if (value.pgi())
		{
			int index = value.pgj();
			return (float)values[index - 3];
		}
		return (float)value.pgj();
	}

	/// <summary>
	/// A flagged value with no values array resolves to 0. An unflagged value is used as the
	/// literal pgj().
	/// </summary>
	private static float ResolveValue(CoordinateValue value, int[] values)
	{
		if (value.pgi())
		{
			if (values == null)
			{
				return 0f;
			}
			int index = value.pgj();
			return (float)values[index];
		}
		return (float)value.pgj();
	}

	/// <summary>
	/// Evaluates formulas in order, storing each result at its own index. An argument can refer to
	/// an earlier result; a reference to the current or a later one reads 0 from the freshly zeroed
	/// array. Returns null when there are no formulas.
	/// </summary>
	internal static int[] EvaluateFormulas(ShapeObject shape)
	{
		FormulaEntry[] formulas = shape.Formulas;
		if (formulas == null || formulas.Length == 0)
		{
			return null;
		}
		int[] results = new int[formulas.Length];
		for (int i = 0; i < formulas.Length; i++)
		{
			FormulaEntry formula = formulas[i];
			int x = formula.kca() ? ResolveArgument(shape, results, formula.kbx) : formula.kbx;
			int y = formula.kcb() ? ResolveArgument(shape, results, formula.kby) : formula.kby;
			int z = formula.kcc() ? ResolveArgument(shape, results, formula.kbz) : formula.kbz;
			int result;
			switch (formula.kbv)
			{
			case GlyphKind.Sum:
				// For example, x 10, y 5 and z 3 give 12.
				result = x + y - z;
				break;
			case GlyphKind.Product:
				result = x * y;
				// A zero divisor leaves the plain product x × y.
				if (z != 0)
				{
					result /= z;
				}
				break;
			case GlyphKind.Mid:
				result = (x + y) / 2;
				break;
			case GlyphKind.Abs:
				result = Math.Abs(x);
				break;
			case GlyphKind.Min:
				result = Math.Min(x, y);
				break;
			case GlyphKind.Max:
				result = Math.Max(x, y);
				break;
			case GlyphKind.If:
				result = (x > 0) ? y : z;
				break;
			case GlyphKind.Mod:
				// Returns the length of the vector (x, y, z), truncated to an int.
				result = (int)Math.Sqrt((double)(x * x + y * y + z * z));
				break;
			case GlyphKind.Atan2:
				// Converts the angle to fixed-point degrees. With x 1 and y 1 the angle is 45°,
				// which gives 2949120.
				result = (int)(MathUtil.RadToDeg(Math.Atan2((double)y, (double)x)) * 65536.0);
				break;
			case GlyphKind.Sin:
				// y is an angle in 65536ths of a degree. The int cast truncates toward zero.
				result = (int)(x * Math.Sin(MathUtil.DegToRad((float)y / 65536f)));
				break;
			case GlyphKind.Cos:
				result = (int)(x * Math.Cos(MathUtil.DegToRad((float)y / 65536f)));
				break;
			case GlyphKind.CosAtan2:
				result = (int)(x * Math.Cos(Math.Atan2((double)z, (double)y)));
				break;
			case GlyphKind.SinAtan2:
				result = (int)(x * Math.Sin(Math.Atan2((double)z, (double)y)));
				break;
			case GlyphKind.Sqrt:
				result = (int)Math.Floor(Math.Sqrt((double)x));
				break;
			case GlyphKind.SumAngle:
				// Adds y minus z, scaled by 65536, to x. For example, x 0, y 2 and z 1 give 65536.
				result = x + y * 65536 - z * 65536;
				break;
			case GlyphKind.Ellipse:
				// Computes z × sqrt(1 − (x / y)²), which is a half-chord height on an ellipse.
				result = (int)(z * Math.Sqrt(1.0 - Math.Pow((double)x / (double)y, 2.0)));
				break;
			case GlyphKind.Tan:
				result = (int)(x * Math.Tan(MathUtil.DegToRad((float)y / 65536f)));
				break;
			// Any unknown formula kind throws, so a single bad entry stops the whole evaluation.
			default:
				throw new ArgumentOutOfRangeException();
			}
			results[i] = result;
		}
		return results;
	}

	/// <summary>
	/// Maps a formula argument code to a number. Codes 1024 through 1151 reference results[code −
	/// 1024], so an index past the evaluated formulas throws.
	/// </summary>
	private static int ResolveArgument(ShapeObject shape, int[] results, int index)
	{
		if (1024 <= index && index <= 1151)
		{
			return results[index - 1024];
		}
		switch (index)
		{
		case 320:
			// Codes 320 and 321 give the centre of the coordinate space. For example, origin 0
			// with width 21600 gives 10800.
			return shape.CoordOriginX + shape.CoordSizeWidth / 2;
		case 321:
			return shape.CoordOriginY + shape.CoordSizeHeight / 2;
		case 322:
			return shape.CoordSizeWidth;
		case 323:
			return shape.CoordSizeHeight;
		// Codes 327 through 334 pass 1 through 8 to shape.re.
		case 327:
			return shape.re(1);
		case 328:
			return shape.re(2);
		case 329:
			return shape.re(3);
		case 330:
			return shape.re(4);
		case 331:
			return shape.re(5);
		case 332:
			return shape.re(6);
		case 333:
			return shape.re(7);
		case 334:
			return shape.re(8);
		case 339:
			return shape.LimoX;
		case 340:
			return shape.LimoY;
		// Returns 1 for a stroked shape and 0 otherwise.
		case 508:
			if (shape.IsStroked)
			{
				return 1;
			}
			return 0;
		case 1271:
			return (int)UnitConverter3.aboq((int)shape.LineWidth);
		case 1272:
			return (int)TextDecoder.Evaluate(shape.Width);
		case 1273:
			return (int)TextDecoder.Evaluate(shape.Height);
		case 1276:
			return UnitConverter3.abor(shape.Width);
		case 1277:
			return UnitConverter3.abor(shape.Height);
		case 1278:
			return UnitConverter3.abor(shape.Width * 0.5);
		case 1279:
			return UnitConverter3.abor(shape.Height * 0.5);
		}
		// Any code not listed above throws ArgumentOutOfRangeException.
		throw new ArgumentOutOfRangeException(BookmarkStart.b("", 2), string.Format(BookmarkStart.b("", 2), index));
	}
}
