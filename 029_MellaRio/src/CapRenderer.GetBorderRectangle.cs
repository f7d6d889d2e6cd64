/*
 * Computes drawing bounds and endpoint positions for shapes and connector lines from a
 * ShapeStyle5. GetBorderRectangle and GetArrowBounds scale adjustment values from aorn.ktl (on a
 * 100000 base) by aosb() and aosd(), grow the aosf()/aosg() rectangle when those points fall
 * outside its size, then inflate it by half of aosk().Scale(). AdjustConnectorPoints writes aori
 * and endPoint back onto the shape, picking corners by aora and pulling the ends in for line-end
 * styles. The other helpers turn point lists into arrays, snap point sets to whole-number boxes,
 * measure a preset path, and find the ends of a perpendicular segment.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct CapRenderer
{
	internal static RectangleF GetBorderRectangle(ShapeStyle5 shapePosition)
	{
		float scaleX1 = 0;
		float scaleY1 = 0;
		float scaleX2 = 0;
		float scaleY2 = 0;
		float scaleX3 = 0;
		float scaleY3 = 0;
		float scaleX4 = 0;
		float scaleY4 = 0;

		// With aorn set, ktl must hold at least one entry because index 0 is read with no count
		// check. Odd indices feed X and even indices feed Y, and any index past the list end falls
		// back to a default; 100000 equals the full aosb() or aosd().
		if (shapePosition.aorn != null)
		{
			scaleX1 = (shapePosition.aorn.ktl.Count > 1 ? System.Convert.ToSingle(shapePosition.aorn.ktl[1]) : -8333f)/ 100000 * shapePosition.aosb();
			scaleY1 = System.Convert.ToSingle(shapePosition.aorn.ktl[0])/ 100000 * shapePosition.aosd();
			scaleX2 = (shapePosition.aorn.ktl.Count > 3 ? System.Convert.ToSingle(shapePosition.aorn.ktl[3]) : -8333f) / 100000 * shapePosition.aosb();
			scaleY2 = (shapePosition.aorn.ktl.Count > 2 ? System.Convert.ToSingle(shapePosition.aorn.ktl[2]) : 18750f) / 100000 * shapePosition.aosd();
			scaleX3 = (shapePosition.aorn.ktl.Count > 5 ? System.Convert.ToSingle(shapePosition.aorn.ktl[5]) : -16667f) / 100000 * shapePosition.aosb();
			scaleY3 = (shapePosition.aorn.ktl.Count > 4 ? System.Convert.ToSingle(shapePosition.aorn.ktl[4]) : 100000f) / 100000 * shapePosition.aosd();
			scaleX4 = (shapePosition.aorn.ktl.Count > 7 ? System.Convert.ToSingle(shapePosition.aorn.ktl[7]) : -8918f) / 100000 * shapePosition.aosb();
			scaleY4 = (shapePosition.aorn.ktl.Count > 6 ? System.Convert.ToSingle(shapePosition.aorn.ktl[6]) : 112963f) / 100000 * shapePosition.aosd();
		}
		else
		{
			// Same point set as the aorn defaults, already divided by 100000. With aosb() = 100
			// and aosd() = 80, X values are -8.333, -8.333, -16.667 and -8.918, and Y values are
			// 15, 15, 80 and 90.37.
			scaleX1 = -0.08333f * shapePosition.aosb();
			scaleY1 = 0.1875f * shapePosition.aosd();
			scaleX2 = -0.08333f * shapePosition.aosb();
			scaleY2 = 0.1875f * shapePosition.aosd();
			scaleX3 = -0.16667f * shapePosition.aosb();
			scaleY3 = 1 * shapePosition.aosd();
			scaleX4 = -0.08918f * shapePosition.aosb();
			scaleY4 = 1.12963f * shapePosition.aosd();
		}

		float WidthExtension = 0;

		float minX = scaleX1 > scaleX2 ? scaleX2 : scaleX1;
		minX = scaleX3 > minX ? minX : scaleX3;
		minX = scaleX4 > minX ? minX : scaleX4;

		float maxX = scaleX1 < scaleX2 ? scaleX2 : scaleX1;
		maxX = scaleX3 < maxX ? maxX : scaleX3;
		maxX = scaleX4 < maxX ? maxX : scaleX4;

		// Only overhang counts. In the default example minX = -16.667 adds 16.667 to the width,
		// maxX = -8.333 adds nothing, and maxY = 90.37 > 80 adds 10.37 to the height.
		if (minX < 0)
		{
			WidthExtension += -minX;
		}

		if (maxX > shapePosition.aosb())
		{
			WidthExtension += maxX - shapePosition.aosb();
		}

		float heightExtension = 0;

		float minY = scaleY1 > scaleY2 ? scaleY2 : scaleY1;
		minY = scaleY3 > minY ? minY : scaleY3;
		minY = scaleY4 > minY ? minY : scaleY4;

		float maxY = scaleY1 < scaleY2 ? scaleY2 : scaleY1;
		maxY = scaleY3 < maxY ? maxY : scaleY3;
		maxY = scaleY4 < maxY ? maxY : scaleY4;

		if (minY < 0)
		{
			heightExtension += -minY;
		}

		if (maxY > shapePosition.aosd())
		{
			heightExtension += maxY - shapePosition.aosd();
		}

		RectangleF r;

		// The origin stays at aosf()/aosg(); only width and height grow. Inflating by half the
		// aosk().Scale() value on each side leaves room for half the stroke outside the path.
		r = new RectangleF(shapePosition.aosf(), shapePosition.aosg(),
						   shapePosition.aosb() + WidthExtension, shapePosition.aosd() + heightExtension);

		r.Inflate(shapePosition.aosk().Scale() / 2, shapePosition.aosk().Scale() / 2);

		return r;
	}

	internal static RectangleF GetArrowBounds(ShapeStyle5 shapePosition)
	{
		float a = shapePosition.aosb();
		float b = shapePosition.aosd();

		float scaleX1 = 0, scaleY1 = 0;

		float WidthExtension = 0;

		float heightExtension = 0;

		// Here ktl[0] is again read without a count check. Index 1 defaults to 62500, which is
		// 0.625 of the height.
		if (shapePosition.aorn != null)
		{
			scaleX1 = System.Convert.ToSingle(shapePosition.aorn.ktl[0])/ 100000 * a;
			scaleY1 = (shapePosition.aorn.ktl.Count > 1 ? System.Convert.ToSingle(shapePosition.aorn.ktl[1]) : 62500f)/ 100000 * b;
		}
		else
		{
			scaleX1 = -0.20833f * a;
			scaleY1 = 0.625f * b;
		}

		// Growth starts only once the point is farther than half the size from the base, and then
		// adds an extra 1/36 of that size. With b = 80 and scaleY1 = 50: 50 - 40 + 2.222 = 12.222.
		// With a = 100 and scaleX1 = -20.833, the point stays inside 50, so the width is
		// unchanged.
		if (Math.Abs(scaleY1) > b / 2)
		{
			heightExtension = Math.Abs(scaleY1) - b / 2 + b / 36;
		}
		else
		{
			heightExtension = 0;
		}

		if (Math.Abs(scaleX1) > a / 2)
		{
			WidthExtension = Math.Abs(scaleX1) - a / 2 + a / 36;
		}
		else
		{
			WidthExtension = 0;
		}

		RectangleF r;

		r = new RectangleF(shapePosition.aosf(), shapePosition.aosg(),
					   shapePosition.aosb() + WidthExtension, shapePosition.aosd() + heightExtension);

		r.Inflate(shapePosition.aosk().Scale() / 2, shapePosition.aosk().Scale() / 2);

		return r;
	}

	/// <summary>
	/// Returns the two ends of a segment of length width, centred on (centerX, centerY) and
	/// perpendicular to the direction from (startX, startY) to (startX1, startY1). The axis-aligned
	/// cases return early, which also avoids dividing by zero in the slope.
	/// </summary>
	private static PointF[] ComputeLineEndpoints(double startX, double startY, double centerX, double centerY, double width, double startX1, double startY1)
	{
		if (startY1 == startY)
		{
			PointF[] p2 = new PointF[2];

			p2[0] = new PointF((float)centerX, (float)(centerY - width / 2));

			p2[1] = new PointF((float)centerX, (float)(centerY + width / 2));

			return p2;
		}

		if (startX1 == startX)
		{
			PointF[] p = new PointF[2];

			p[0] = new PointF((float)(centerX - width / 2), (float)centerY);

			p[1] = new PointF((float)(centerX + width / 2), (float)centerY);

			return p;
		}

		// Otherwise it intersects the perpendicular line y = centerK·x + centerB with the circle
		// of radius width/2 around the centre. That gives the quadratic a·x² + b·x + c = 0.
		// Example: direction (0,0)→(1,1), centre (0,0), width 2 gives a = 2, b = 0, c = -1, so the
		// points are (-0.707, 0.707) and (0.707, -0.707).
		double k = (startY1 - startY) / (startX1 - startX);

		double centerK = -1 / k, centerB = centerY - centerK * centerX;

		double a = 1 + centerK * centerK,
	   b = 2 * centerK * centerB - 2 * centerX - 2 * centerY * centerK,
	   c = centerX * centerX + centerY * centerY + centerB * centerB - width / 2 * width / 2 - 2 * centerY * centerB;

	   double x1 = (-b - System.Math.Sqrt(b * b - 4 * a * c)) / (2 * a), x2 = (-b + System.Math.Sqrt(b * b - 4 * a * c)) / (2 * a);

	   double y1 = centerK * x1 + centerB, y2 = centerK * x2 + centerB;

		PointF[] p1 = new PointF[2];

		p1[0] = new PointF((float)x1, (float)y1);

		p1[1] = new PointF((float)x2, (float)y2);

		return p1;
	}

	internal static RectangleF GetBoundingRectangle(PointF[] points)
	{
		// An empty array leaves every edge at 0, and the minimum size below then yields (0, 0, 1,
		// 1).
		float left = 0;

		float top = 0;

		float right = 0;

		float bottom = 0;

		if (points.Length > 0)
		{
			left = points[0].X;

			right = points[0].X;

			top = points[0].Y;

			bottom = points[0].Y;
		}

		for (int i = 1; i < points.Length; i++)
		{
			PointF point = points[i];

			// Points equal to PointF.Empty, i.e. (0,0), are ignored here after the first one, so
			// they do not pull the box toward the origin.
			if (point == PointF.Empty)
			{
				continue;
			}

			if (point.X < left)
			{
				left = point.X;
			}

			if (point.X > right)
			{
				right = point.X;
			}

			if (point.Y < top)
			{
				top = point.Y;
			}

			if (point.Y > bottom)
			{
				bottom = point.Y;
			}
		}

		// Left and top are truncated by the int cast, and the size is rounded up from that
		// truncated origin. Example: points (1.5, 2.7) and (4.2, 3.1) give x = 1, y = 2, width
		// ceil(3.2) = 4, height ceil(1.1) = 2.
		int x = (int)left;

		float y = (int)top;

		float width = (int)Math.Ceiling((double)(right - x));

		// A single point, or points on one vertical or horizontal line, still gets a box at least
		// 1 unit wide and high.
		if (width == 0)
		{
			width = 1;
		}

		float height = (int)Math.Ceiling((double)(bottom - y));

		if (height == 0)
		{
			height = 1;
		}

		return new RectangleF(x, y, width, height);
	}

	internal static PointF[] ToPointArray(System.Collections.ArrayList arrayList)
	{
		// Nulls are removed from the caller's list in place. Decrementing i re-checks the element
		// that shifted into the removed slot, so runs of consecutive nulls are all removed.
		for (int i = 0; i < arrayList.Count; i++)
		{
			if (arrayList[i] == null)
			{
				arrayList.RemoveAt(i);

				i--;
			}
		}

		PointF[] ss = new PointF[arrayList.Count];

		for (int j = 0; j < arrayList.Count; j++)
		{
			// Unboxing needs every remaining element to be a boxed PointF; anything else throws
			// InvalidCastException.
			ss[j] = (PointF)arrayList[j];
		}

		return ss;
	}

	internal static void AdjustConnectorPoints(ShapeStyle5 shapePosition)
	{
		ShapeStyle2 lineStyle = shapePosition.aosk();

		if (lineStyle.IsVisible)
		{
			return;
		}

		float nLineWidth = lineStyle.Scale();

		var width = shapePosition.aotf().Width;

		var height = shapePosition.aotf().Height;

		// Half the line width is projected by the diagonal's angle. With aotf() 30 x 40 and line
		// width 2, the diagonal is 50 and sin/cos are 0.8/0.6, so topOffsetX = 0.8 and topOffsetY
		// = 0.6.
		double angle = Math.Atan(height / shapePosition.aotf().Width);

		var diagonal = Math.Sqrt(Math.Pow(shapePosition.aotf().Width, 2) + Math.Pow(shapePosition.aotf().Height, 2));

		double topOffsetX = nLineWidth / 2 * Math.Sin(angle), topOffsetY = nLineWidth / 2 * Math.Cos(angle);

		double startHead = 0;

		// Fill() sets how far the start point moves back along the diagonal. Oval uses √2 times
		// the line width. Any value without a case keeps 0.
		switch (lineStyle.Fill())
		{
			case StateKind.Triangle:
			case StateKind.Stealth:
			case StateKind.Open:
			{
				startHead = nLineWidth;

				break;
			}
			case StateKind.Diamond:
			{
				startHead = nLineWidth;

				break;
			}
			case StateKind.Oval:
			{
				startHead = Math.Sqrt(2) * nLineWidth;

				break;
			}
		}

		// This splits the head length along the diagonal. With a head length of 2 in the 30 x 40
		// example, the offsets are 1.2 and 1.6.
		double startOffsetX = shapePosition.aotf().Width * startHead / diagonal;

		double startOffsetY = shapePosition.aotf().Height * startHead / diagonal;

		double startX, startY, startHeadX, startHeadY;

		// aora picks the corners. 1 runs top-left to bottom-right, 2 bottom-left to top-right, 3
		// bottom-right to top-left, and 4 top-right to bottom-left.
		if (shapePosition.aora == 1 || shapePosition.aora == 2)
		{
			startX = shapePosition.aotf().X + topOffsetX;

			startHeadX = shapePosition.aotf().X + startOffsetX;
		}
		else
		{
			startX = shapePosition.aotf().Right - topOffsetX;

			startHeadX = shapePosition.aotf().Right - startOffsetX;
		}

		if (shapePosition.aora == 1 || shapePosition.aora == 4)
		{
			startY = shapePosition.aotf().Y + topOffsetY;

			startHeadY = shapePosition.aotf().Y + startOffsetY;
		}
		else
		{
			startY = shapePosition.aotf().Bottom - topOffsetY;

			startHeadY = shapePosition.aotf().Bottom - startOffsetY;
		}

		// A start point with a line-end style uses the head offset; without one it uses the
		// half-width offset. The result is stored on the shape as aori.
		if (lineStyle.Fill() != StateKind.None)
		{
			shapePosition.aori = new PointF((float)startHeadX, (float)startHeadY);
		}
		else
		{
			shapePosition.aori = new PointF((float)startX, (float)startY);
		}

		double endHead = 0;

		// Highlight() sets the head length at the end point, using the same rule as Fill() at the
		// start.
		switch (lineStyle.Highlight())
		{
			case StateKind.Triangle:
			case StateKind.Stealth:
			case StateKind.Open:
			{
				endHead = nLineWidth;

				break;
			}
			case StateKind.Diamond:
			{
				endHead = nLineWidth;

				break;
			}
			case StateKind.Oval:
			{
				endHead = Math.Sqrt(2) * nLineWidth;

				break;
			}
		}

		double offsetX = shapePosition.aotf().Width * endHead / diagonal;

		double offsetY = shapePosition.aotf().Height * endHead / diagonal;

		double endX, endY, endHeadX, endHeadY;

		if (shapePosition.aora == 3 || shapePosition.aora == 4)
		{
			endX = shapePosition.aotf().X + topOffsetX;

			endHeadX = shapePosition.aotf().X + offsetX;
		}
		else
		{
			endX = shapePosition.aotf().Right - topOffsetX;

			endHeadX = shapePosition.aotf().Right - offsetX;
		}

		if (shapePosition.aora == 3 || shapePosition.aora == 2)
		{
			endY = shapePosition.aotf().Y + topOffsetY;

			endHeadY = shapePosition.aotf().Y + offsetY;
		}
		else
		{
			endY = shapePosition.aotf().Bottom - topOffsetY;

			endHeadY = shapePosition.aotf().Bottom - offsetY;
		}

		// The end point is stored on the shape as endPoint. It uses the same choice as the start:
		// the head offset when a style is set, otherwise the half-width offset.
		if (lineStyle.Highlight() != StateKind.None)
		{
			shapePosition.endPoint = new PointF((float)endHeadX, (float)endHeadY);
		}
		else
		{
			shapePosition.endPoint = new PointF((float)endX, (float)endY);
		}
	}

	internal static RectangleF BuildShapeBounds(ShapeStyle5 shapePosition)
	{
		// The single adjustment value defaults to 50000 when aorn is null; otherwise it is ktl[0]
		// converted to Int64.
		long adjustCoff = 0;

		if (shapePosition.aorn == null)
		{
			adjustCoff = 50000;
		}
		else
		{
			adjustCoff = System.Convert.ToInt64(shapePosition.aorn.ktl[0]);
		}

		// One named value carries adjustCoff into a preset geometry. That geometry has one
		// formula, one text-rectangle record and one path of a move plus three lines through four
		// coordinate pairs.
		PresetGeometry all = new PresetGeometry(new NamedValue[]
{
    new NamedValue(RecordTableEnumerator.b("", 9), adjustCoff)
}, new FormulaToken5[]
{
    new FormulaToken5(RecordTableEnumerator.b("", 9), SegmentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false)
}, null, new FontMetricsData[]
{
    new FontMetricsData(false, 27273042316901L, -2147483647L, 2147483647L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329612L, -27273042329607L)
}, new PathGeometry[]
{
    new PathGeometry(new PathPointType[]
    {
        PathPointType.MoveTo,
        PathPointType.LineTo,
        PathPointType.LineTo,
        PathPointType.LineTo
    }, new long[]
    {
        -27273042329608L,
        -27273042329609L,
        -27273042329612L,
        -27273042329609L,
        -27273042329612L,
        -27273042329611L,
        -27273042329610L,
        -27273042329611L
    }, 0L, 0L, FillMode2.Normal, true, true)
}, new SegmentBounds(-27273042329608L, -27273042329609L), new SegmentBounds(-27273042329610L, -27273042329611L));

		// Kind is set before BuildPaths so the paths are built with RenderFlags.None.
		all.Kind(RenderFlags.None);

		float left = shapePosition.aosf(), top = shapePosition.aosg();

		float width = shapePosition.aosi().Width, height = shapePosition.aosi().Height;

		RectangleF r = new RectangleF(left, top, width, height);

		// The paths are laid over the aosf()/aosg() origin and the aosi() size. Only the first
		// path's bounds are returned.
		System.Drawing.Drawing2D.GraphicsPath[] n = all.BuildPaths(r.X, r.Y, r.Width, r.Height);

		return GraphicsUtilities.GetPathBounds(n[0]);
	}
}
