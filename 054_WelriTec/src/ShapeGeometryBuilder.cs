/*
 * Computes a shape's outline and text rectangle from a DefaultDocumentItem and passes them to a
 * LayoutContext through its ruz overloads. ApplyGeometry drives the flow: EvaluateFormulas runs
 * the item's formula list in order, and the results feed point resolution, text rectangle
 * selection and path building. Rectangle, round rectangle, ellipse and line shapes get fixed paths
 * built from the item's size. Any other shape type passes the item's own segments and resolved
 * points. The text rectangle is handed over before the path, so the ellipse case's own rectangle
 * comes after the general one.
 */
using System;
using System.Drawing;

internal class ShapeGeometryBuilder
{
	/// <summary>
	/// Formula results must exist before points or guide rectangles are resolved, because both may
	/// index into them.
	/// </summary>
	internal static void ApplyGeometry(LayoutContext context)
	{
		if (context.rvp() == null)
		{
			throw new ArgumentNullException();
		}
		DefaultDocumentItem item = context.rvp();
		int[] values = EvaluateFormulas(item);
		Coordinate[] coordinates = item.evk();
		PointF[] points = ResolvePoints(coordinates, values);
		context.ruz(GetTextRectangle(item, values));
		BuildPath(context, points);
	}

	/// <summary>
	/// Without formula results, each coordinate keeps its raw rwg() value even when rwf() is set.
	/// </summary>
	internal static PointF[] ResolvePoints(Coordinate[] coordinates)
	{
		return ResolvePoints(coordinates, (int[])null);
	}

	/// <summary>
	/// When rwf() is set on an axis and values is given, rwg() is read as an index into the formula
	/// results instead of a literal. Null coordinates give null, not an empty array.
	/// </summary>
	private static PointF[] ResolvePoints(Coordinate[] coordinates, int[] values)
	{
		if (coordinates == null)
		{
			return null;
		}
		PointF[] array = new PointF[coordinates.Length];
		for (int i = 0; i < coordinates.Length; i++)
		{
			Coordinate coordinate = coordinates[i];
			int x = coordinate.fqa().rwg();
			int y = coordinate.fqb().rwg();
			if (values != null)
			{
				if (coordinate.fqa().rwf())
				{
					x = values[coordinate.fqa().rwg()];
				}
				if (coordinate.fqb().rwf())
				{
					y = values[coordinate.fqb().rwg()];
				}
			}
			array[i] = new PointF(x, y);
		}
		return array;
	}

	/// <summary>
	/// The rectangle count selects the rule. With one, it is used as is. With two, the flow
	/// direction picks one. Counts of three or six are interpolated by the first handle's adjust
	/// value. Any other count, including zero, gives the rectangle (0, 0, est(), esu()).
	/// </summary>
	private static RectangleF GetTextRectangle(DefaultDocumentItem item, int[] values)
	{
		bool horizontal = IsHorizontalFlow(item);
		ShapeStyleSet[] array = item.ewk();
		switch (array.Length)
		{
		case 1:
			return GetRectangle(array[0], values);
		case 2:
		{
			ShapeStyleSet style = horizontal ? array[0] : array[1];
			return GetRectangle(style, values);
		}
		case 3:
		case 6:
			return GetInterpolatedTextRectangle(item, array, values);
		default:
			return new RectangleF(0f, 0f, item.est(), item.esu());
		}
	}

	/// <summary>
	/// Six rectangles hold two sets of three; non-horizontal flow uses the second set. The handle's
	/// range is split at its midpoint, and the adjust value evm(1) blends rectangles 0 and 1 below
	/// it or rectangles 1 and 2 above it. For example, with start 0 and end 100, middle is 50. An
	/// adjust of 25 gives ratio 25 / 50 = 0.5 between the first pair, and an adjust of 75 gives (75
	/// - 50) / (100 - 50) = 0.5 between the second pair.
	/// </summary>
	private static RectangleF GetInterpolatedTextRectangle(DefaultDocumentItem item, ShapeStyleSet[] rectangles, int[] values)
	{
		int index = 0;
		if (rectangles.Length == 6 && !IsHorizontalFlow(item))
		{
			index = 3;
		}
		// With no handles there is no range to interpolate over, so the first rectangle of the
		// chosen set is used.
		if (item.ewj() == null || item.ewj().Length == 0)
		{
			return GetRectangle(rectangles[index], values);
		}
		HandleInfo handle = item.ewj()[0];
		int adjust = item.evm(1);
		float start;
		float end;
		// Only an Adjust-type position whose ijm() is zero takes the range from pll/plm; every
		// other handle uses pln/plo.
		if (handle.plh.ijl() == WelriTec.Fields.Shape.HandlePositionType.Adjust && handle.plh.ijm() == 0)
		{
			start = GetHandleValue(handle.pll, values);
			end = GetHandleValue(handle.plm, values);
		}
		else
		{
			start = GetHandleValue(handle.pln, values);
			end = GetHandleValue(handle.plo, values);
		}
		float middle = start + (float)((end - start) / 2f);
		RectangleF first;
		RectangleF second;
		float ratio;
		if (adjust < middle)
		{
			first = GetRectangle(rectangles[index], values);
			second = GetRectangle(rectangles[index + 1], values);
			ratio = GetRatio(start, middle, adjust);
		}
		else
		{
			first = GetRectangle(rectangles[index + 1], values);
			second = GetRectangle(rectangles[index + 2], values);
			ratio = GetRatio(middle, end, adjust - middle);
		}
		return Interpolate(first, second, ratio);
	}

	/// <summary>
	/// A zero flow value counts as horizontal; any nonzero value is horizontal only when it is
	/// HorizontalIdeographic.
	/// </summary>
	private static bool IsHorizontalFlow(DefaultDocumentItem item)
	{
		if (item.evd().iuy() != 0)
		{
			return item.evd().iuy() == WelriTec.Fields.Shape.LayoutFlow.HorizontalIdeographic;
		}
		return true;
	}

	/// <summary>
	/// Divides the offset by the span length only, so callers choose what the offset is measured
	/// from.
	/// </summary>
	private static float GetRatio(float start, float end, float offset)
	{
		return offset / (end - start);
	}

	/// <summary>
	/// Interpolates the right and bottom edges rather than the sizes, then derives width and height
	/// from them, so both edges move linearly.
	/// </summary>
	private static RectangleF Interpolate(RectangleF first, RectangleF second, float ratio)
	{
		float x = Interpolate(first.X, second.X, ratio);
		float y = Interpolate(first.Y, second.Y, ratio);
		float width = Interpolate(first.Right, second.Right, ratio) - x;
		float height = Interpolate(first.Bottom, second.Bottom, ratio) - y;
		return new RectangleF(x, y, width, height);
	}

	private static float Interpolate(float start, float end, float ratio)
	{
		return start + (end - start) * ratio;
	}

	/// <summary>
	/// The first two guides give left and top, and the last two give right and bottom, which are
	/// then turned into a width and height.
	/// </summary>
	private static RectangleF GetRectangle(ShapeStyleSet style, int[] values)
	{
		float num = ResolveGuide(style.FillStyle, values);
		float num2 = ResolveGuide(style.LineStyle, values);
		float width = ResolveGuide(style.ShadowStyle, values) - num;
		float height = ResolveGuide(style.TextBoxStyle, values) - num2;
		return new RectangleF(num, num2, width, height);
	}

	/// <summary>
	/// A RoundRectangle whose evm(1) radius is zero falls out of the switch and gets the plain
	/// rectangle path.
	/// </summary>
	private static void BuildPath(LayoutContext context, PointF[] points)
	{
		Size size;
		int radius;
		switch (context.rvp().eqh())
		{
		case WelriTec.Fields.Shape.ShapeType.Rectangle:
			break;
		case WelriTec.Fields.Shape.ShapeType.RoundRectangle:
			size = context.rvp().ess();
			radius = context.rvp().evm(1);
			if (radius != 0)
			{
				BuildRoundRectanglePath(context, radius, size);
				return;
			}
			break;
		case WelriTec.Fields.Shape.ShapeType.Ellipse:
			context.ruz(BuildEllipsePath(context));
			return;
		case WelriTec.Fields.Shape.ShapeType.Line:
			BuildLinePath(context);
			return;
		default:
			// Any other shape type uses the item's own segment list from evj() together with the
			// points resolved from evk().
			context.ruz(context.rvp().evj());
			context.ruz(points);
			return;
		}
		BuildRectanglePath(context);
	}

	/// <summary>
	/// The path is a move to point 0, a line segment with count 3 through the other corners, and a
	/// close. Points run clockwise from the origin over the item's size.
	/// </summary>
	private static void BuildRectanglePath(LayoutContext context)
	{
		Size size = context.rvp().ess();
		context.ruz(new PathSegment[3]
		{
			new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0),
			new PathSegment(WelriTec.Fields.Shape.PathType.LineTo, 3),
			new PathSegment(WelriTec.Fields.Shape.PathType.Close, 0)
		});
		context.ruz(new PointF[4]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		});
		// These writes go through rvg() into the four-point array passed just before, so they
		// depend on that call order.
		context.rvg()[0] = new PointF(0f, 0f);
		context.rvg()[1] = new PointF(size.Width, 0f);
		context.rvg()[2] = new PointF(size.Width, size.Height);
		context.rvg()[3] = new PointF(0f, size.Height);
	}

	/// <summary>
	/// Point 0 stays PointF.Empty, so the line always runs from the origin to the opposite corner
	/// of the size.
	/// </summary>
	private static void BuildLinePath(LayoutContext context)
	{
		Size size = context.rvp().ess();
		context.ruz(new PathSegment[2]
		{
			new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0),
			new PathSegment(WelriTec.Fields.Shape.PathType.LineTo, 1)
		});
		context.ruz(new PointF[2]
		{
			PointF.Empty,
			PointF.Empty
		});
		context.rvg()[1] = new PointF(size.Width, size.Height);
	}

	/// <summary>
	/// Both the first and second points are set to the centre of the size. The third point's
	/// constant is written as it stands.
	/// </summary>
	private static RectangleF BuildEllipsePath(LayoutContext context)
	{
		Size size = context.rvp().ess();
		context.ruz(new PathSegment[2]
		{
			new PathSegment(WelriTec.Fields.Shape.PathType.AngleEllipse, 3),
			new PathSegment(WelriTec.Fields.Shape.PathType.Close, 0)
		});
		context.ruz(new PointF[3]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		});
		float num = size.Width * 0.5f;
		float num2 = size.Height * 0.5f;
		context.rvg()[0] = new PointF(num, num2);
		context.rvg()[1] = new PointF(num, num2);
		context.rvg()[2] = new PointF(0f, -2.359296E+07f);
		return GetEllipseTextRectangle(size);
	}

	/// <summary>
	/// Returns the rectangle whose corners lie on the ellipse along its diagonal, with slope height
	/// / width. For example, with a size of 200 × 100, the slope is 0.5, the semi-axes are 100 and
	/// 50, and x = sqrt(10000·2500 / (2500 + 0.25·10000)) ≈ 70.71. That gives a location of about
	/// (29.29, 14.64) and a size of about (141.42, 70.71).
	/// </summary>
	private static RectangleF GetEllipseTextRectangle(Size size)
	{
		float num = (float)size.Height / (float)size.Width;
		float num2 = (float)size.Width * 0.5f;
		float num3 = (float)size.Height * 0.5f;
		float num4 = num3 * num3;
		float num5 = num2 * num2;
		// Solves x²/a² + (kx)²/b² = 1 for x, where k is the slope, giving the half-width of the
		// inscribed rectangle.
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
	/// The radius stays as given on the axis of the larger rvr() side and is scaled on the other
	/// axis by the ratio of the sides. For example, with rvr() of 200 × 100 and a radius 20,
	/// radiusY is 20 and radiusX is (int)(0.5 · 20) = 10.
	/// </summary>
	private static void BuildRoundRectanglePath(LayoutContext context, int radius, Size size)
	{
		int radiusX;
		int radiusY;
		if (context.rvr().Width > context.rvr().Height)
		{
			radiusY = radius;
			radiusX = (int)(context.rvr().Height / context.rvr().Width * radius);
		}
		else
		{
			radiusX = radius;
			radiusY = (int)(context.rvr().Width / context.rvr().Height * radius);
		}
		// Straight edges alternate with quadrant arcs, each taking one point, starting on the left
		// edge just below the top-left corner.
		context.ruz(new PathSegment[10]
		{
			new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0),
			new PathSegment(WelriTec.Fields.Shape.PathType.EllipticalQuadrantY, 1),
			new PathSegment(WelriTec.Fields.Shape.PathType.LineTo, 1),
			new PathSegment(WelriTec.Fields.Shape.PathType.EllipticalQuadrantX, 1),
			new PathSegment(WelriTec.Fields.Shape.PathType.LineTo, 1),
			new PathSegment(WelriTec.Fields.Shape.PathType.EllipticalQuadrantY, 1),
			new PathSegment(WelriTec.Fields.Shape.PathType.LineTo, 1),
			new PathSegment(WelriTec.Fields.Shape.PathType.EllipticalQuadrantX, 1),
			new PathSegment(WelriTec.Fields.Shape.PathType.Close, 1),
			new PathSegment(WelriTec.Fields.Shape.PathType.End, 0)
		});
		context.ruz(new PointF[8]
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
		// Each corner contributes two points, where its arc meets the adjacent straight edges,
		// going clockwise around the size.
		context.rvg()[0] = new PointF(0f, radiusY);
		context.rvg()[1] = new PointF(radiusX, 0f);
		context.rvg()[2] = new PointF(size.Width - radiusX, 0f);
		context.rvg()[3] = new PointF(size.Width, radiusY);
		context.rvg()[4] = new PointF(size.Width, size.Height - radiusY);
		context.rvg()[5] = new PointF(size.Width - radiusX, size.Height);
		context.rvg()[6] = new PointF(radiusX, size.Height);
		context.rvg()[7] = new PointF(0f, size.Height - radiusY);
	}

	/// <summary>
	/// Formula references are offset by 3 here. Unlike ResolveGuide, there is no check for null
	/// values.
	/// </summary>
	private static float GetHandleValue(GuideValue value, int[] values)
	{
		if (value.rwf())
		{
			return values[value.rwg() - 3];
		}
		return value.rwg();
	}

	/// <summary>
	/// A formula reference with no formula results resolves to 0 rather than failing.
	/// </summary>
	private static float ResolveGuide(GuideValue value, int[] values)
	{
		if (value.rwf())
		{
			if (values == null)
			{
				return 0f;
			}
			return values[value.rwg()];
		}
		return value.rwg();
	}

	/// <summary>
	/// Each result may depend on earlier results through ResolveArgument. Results are computed
	/// strictly in list order, and a reference to a later entry reads the array's default of 0.
	/// Null or empty formula lists give null. The int arithmetic wraps on overflow outside a
	/// checked context.
	/// </summary>
	internal static int[] EvaluateFormulas(DefaultDocumentItem item)
	{
		ShapeOperationState[] operations = item.evl();
		if (operations == null || operations.Length == 0)
		{
			return null;
		}
		int[] array = new int[operations.Length];
		for (int i = 0; i < operations.Length; i++)
		{
			ShapeOperationState operation = operations[i];
			// Flags 32, 64 and 128 mark the first, second and third argument, respectively, as a
			// reference to resolve rather than a literal.
			int first = operation.HasFlag32() ? ResolveArgument(item, array, operation.Argument1) : operation.Argument1;
			int second = operation.HasFlag64() ? ResolveArgument(item, array, operation.Argument2) : operation.Argument2;
			int third = operation.HasFlag128() ? ResolveArgument(item, array, operation.Argument3) : operation.Argument3;
			int result;
			switch (operation.Operation)
			{
			case WelriTec.Fields.Shape.Operation.Sum:
				// Sum adds the first two arguments and subtracts the third. For example, 10 + 5 -
				// 3 gives 12.
				result = first + second - third;
				break;
			case WelriTec.Fields.Shape.Operation.Prod:
				result = first * second;
				// A zero divisor leaves the plain product instead of dividing by zero.
				if (third != 0)
				{
					result /= third;
				}
				break;
			case WelriTec.Fields.Shape.Operation.Mid:
				result = (first + second) / 2;
				break;
			case WelriTec.Fields.Shape.Operation.Abs:
				result = Math.Abs(first);
				break;
			case WelriTec.Fields.Shape.Operation.Min:
				result = Math.Min(first, second);
				break;
			case WelriTec.Fields.Shape.Operation.Max:
				result = Math.Max(first, second);
				break;
			case WelriTec.Fields.Shape.Operation.If:
				result = (first > 0) ? second : third;
				break;
			case WelriTec.Fields.Shape.Operation.Mod:
				// Despite the operation name, the result is the integer length of the
				// three-argument vector. For example, (3, 4, 0) gives 5.
				result = (int)Math.Sqrt((double)(first * first + second * second + third * third));
				break;
			case WelriTec.Fields.Shape.Operation.Atan2:
				// The angle is stored with 16 fractional bits, which is why Sin, Cos and Tan
				// divide their second argument by 65536.
				result = (int)(AngleMath.__n4e07408562bedb8b60ce05c1(Math.Atan2((double)second, (double)first)) * 65536.0);
				break;
			case WelriTec.Fields.Shape.Operation.Sin:
				result = (int)(first * Math.Sin(AngleMath.__n4b227777d4dd1fc61c6f884f((double)(second / 65536f))));
				break;
			case WelriTec.Fields.Shape.Operation.Cos:
				result = (int)(first * Math.Cos(AngleMath.__n4b227777d4dd1fc61c6f884f((double)(second / 65536f))));
				break;
			case WelriTec.Fields.Shape.Operation.CosAtan2:
				result = (int)(first * Math.Cos(Math.Atan2((double)third, (double)second)));
				break;
			case WelriTec.Fields.Shape.Operation.SinAtan2:
				result = (int)(first * Math.Sin(Math.Atan2((double)third, (double)second)));
				break;
			case WelriTec.Fields.Shape.Operation.Sqrt:
				result = (int)Math.Floor(Math.Sqrt((double)first));
				break;
			case WelriTec.Fields.Shape.Operation.SumAngle:
				// Only the angle arguments are scaled by 65536, so the first argument must already
				// be in that fixed-point form.
				result = first + second * 65536 - third * 65536;
				break;
			case WelriTec.Fields.Shape.Operation.Ellipse:
				// Scales the third argument by the ellipse height at first along an axis of
				// half-length second. For example, (3, 5, 100) gives 100 · sqrt(1 - 0.36) = 80.
				result = (int)(third * Math.Sqrt(1.0 - Math.Pow((double)first / (double)second, 2.0)));
				break;
			case WelriTec.Fields.Shape.Operation.Tan:
				result = (int)(first * Math.Tan(AngleMath.__n4b227777d4dd1fc61c6f884f((double)(second / 65536f))));
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
			array[i] = result;
		}
		return array;
	}

	/// <summary>
	/// Arguments 1024 to 1151 refer to earlier formula results by offset. For example, 1026 reads
	/// values[2]. Fixed codes read the item's geometry, adjust values or converted measurements,
	/// and any other code throws.
	/// </summary>
	private static int ResolveArgument(DefaultDocumentItem item, int[] values, int argument)
	{
		if (argument >= 1024 && argument <= 1151)
		{
			return values[argument - 1024];
		}
		switch (argument)
		{
		// Codes 320 and 321 give the centre on each axis, and 322 and 323 give the same extents
		// used as the default text rectangle's size.
		case 320:
			return item.esq() + item.est() / 2;
		case 321:
			return item.esr() + item.esu() / 2;
		case 322:
			return item.est();
		case 323:
			return item.esu();
		// Codes 327 to 334 map in order to adjust values 1 to 8.
		case 327:
			return item.evm(1);
		case 328:
			return item.evm(2);
		case 329:
			return item.evm(3);
		case 330:
			return item.evm(4);
		case 331:
			return item.evm(5);
		case 332:
			return item.evm(6);
		case 333:
			return item.evm(7);
		case 334:
			return item.evm(8);
		case 339:
			return item.evq();
		case 340:
			return item.evr();
		case 508:
			return item.evo() ? 1 : 0;
		// Codes 1271 to 1279 pass item measurements through converters. The last two pairs halve
		// the value before conversion.
		case 1271:
			return (int)UnitConverter2.fsn((int)item.evp());
		case 1272:
			return (int)DoubleConverter.ivj(item.erb());
		case 1273:
			return (int)DoubleConverter.ivj(item.erd());
		case 1276:
			return UnitConverter2.fsn(item.erb());
		case 1277:
			return UnitConverter2.fsn(item.erd());
		case 1278:
			return UnitConverter2.fsn(item.erb() * 0.5);
		case 1279:
			return UnitConverter2.fsn(item.erd() * 0.5);
		}
		throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("Øìç÷âÕÜÝÛÉÞÝÛÖÛÐßÒÝÜìä´§", 9), string.Format(Spire.CompoundFile.Doc.ClipboardData.b("Áĺ¼½øÁ¾½»¸ÀĻ¼áÊÍËÆÌËÆÔÆÈí¸±½¸É¿¸·£¦¨ª§­ª«ª²¦¨º", 9), argument));
	}
}
