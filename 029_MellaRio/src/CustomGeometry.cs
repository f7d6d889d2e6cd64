/*
 * Renderers that turn a DiagramShape's bounds and parameters into GDI+ drawing on a Canvas. Some
 * classes override CreatePath and only return an outline built from the given bounds. Others
 * override Draw and paint directly: they save the canvas smoothing mode, switch to anti-aliasing,
 * fill with a brush from Handles() unless it is none, stroke with a pen from Spacing() unless it
 * is none, call base.RenderShape and restore the mode. The two preset classes instead build a
 * ShapeGeometry in a 21600-unit space, with adjust values read from parameters coded 327 upward,
 * and hand drawing to ShapeRenderer6.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

class ArcSectorShape : ElementRenderer
{
	internal ArcSectorShape(Canvas context, float left, float top, DiagramShape shape) : base(context, left, top, shape) { }

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		// Builds a four-pointed outline: the tips sit on the ellipse inscribed in the bounds and
		// the notches on a smaller ellipse whose size comes from the first parameter.
		float x = bounds.X, y = bounds.Y, width = bounds.Width, height = bounds.Height;
		float margin = 0;
		// The parameter is read on a 0..10800 scale, and innerHeight works out to 2 * margin. For
		// example, with height 100 and value 5400, margin = 50 * (1 - 0.5) = 25, so innerHeight =
		// 50. Without a parameter, margin is about 12.45, so innerHeight is about 24.9.
		if (element.Parameters.Items.Count > 0)
			margin = height / 2 * (1 - Convert.ToSingle(((PathToken)element.Parameters.Items[0]).Value) / 10800f);
		else
			margin = height / 2 * 0.24898148f;
		float inset = height / 2 - margin;
		float innerHeight = height - 2 * inset;
		// Scaling the inner width by width/height keeps the inner ellipse in the same proportions
		// as the bounds.
		float innerWidth = innerHeight * width / height;

		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[3];
		// The sine is negated because canvas y grows downward, so quadrant 0 is the right tip and
		// quadrant 1 is the top tip. The last tip, at 360 degrees, is the first one again, so the
		// outline ends where it began.
		for (int quadrant = 0; quadrant < 4; quadrant++)
		{
			points[0] = new PointF(
				(float)(x + width / 2 + Math.Cos(AngleConverter.ToRadians(quadrant * 90)) * width / 2),
				(float)(y + height / 2 + -Math.Sin(AngleConverter.ToRadians(quadrant * 90)) * height / 2));
			points[1] = new PointF(
				(float)(x + width / 2 + Math.Cos(AngleConverter.ToRadians(45 + quadrant * 90)) * innerWidth / 2),
				(float)(y + height / 2 + -Math.Sin(AngleConverter.ToRadians(45 + quadrant * 90)) * innerHeight / 2));
			points[2] = new PointF(
				(float)(x + width / 2 + Math.Cos(AngleConverter.ToRadians((quadrant + 1) * 90)) * width / 2),
				(float)(y + height / 2 + -Math.Sin(AngleConverter.ToRadians((quadrant + 1) * 90)) * height / 2));
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		return path;
	}
}
class PathGroupShape : ElementRenderer
{
	internal PathGroupShape(Canvas context, float left, float top, DiagramShape shape) : base(context, left, top, shape) { }

	/// <summary>
	/// Maps each path stored on the element's link from its own Width() by Height() space into the
	/// bounds, using integer arithmetic. Returns null when the element has no link.
	/// </summary>
	GraphicsPath[] CreatePaths(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		if (element.Link() == null)
			return null;

		Link link = element.Link();
		int pathCount = link.Paths().Count;
		GraphicsPath[] result = new GraphicsPath[pathCount];
		int pathWidth = 0, pathHeight = 0, currentX = 0, currentY = 0;
		int pointX = 0, pointY = 0, control2X = 0, control2Y = 0, endX = 0, endY = 0;
		int x = (int)bounds.X, y = (int)bounds.Y, width = (int)bounds.Width, height = (int)bounds.Height;

		for (int index = 0; index < pathCount; index++)
		{
			ShapePathData pathData = (ShapePathData)link.Paths()[index];
			pathWidth = (int)pathData.Width();
			pathHeight = (int)pathData.Height();
			foreach (PathSegmentData segment in pathData.Segments())
			{
				// Only segments with 1, 2 or 4 points are copied. With any other count, the unused
				// slots stay at (0,0).
				Point[] points = new Point[4];
				int count = segment.Points().Count;
				if (count == 1)
				{
					points[0] = (Point)segment.Points()[0];
				}
				else if (count == 2)
				{
					points[0] = (Point)segment.Points()[0];
					points[1] = (Point)segment.Points()[1];
				}
				else if (count == 4)
				{
					points[0] = (Point)segment.Points()[0];
					points[1] = (Point)segment.Points()[1];
					points[2] = (Point)segment.Points()[2];
					points[3] = (Point)segment.Points()[3];
				}

				switch (segment.Kind())
				{
					case SegmentKind2.LineTo:
						// Multiplying before dividing keeps integer precision. For example, X 500
						// in a 1000-wide path drawn 200 wide at x 10 gives 500*200/1000+10 = 110.
						// A pathWidth or pathHeight of 0 throws DivideByZeroException.
						pointX = points[1].X * width / pathWidth + x;
						pointY = points[1].Y * height / pathHeight + y;
						path.AddLine(currentX, currentY, pointX, pointY);
						currentX = pointX;
						currentY = pointY;
						break;
					// The current point is the Bezier start, points[1] and points[2] are the
					// control points, and points[3] becomes the new current point.
					case SegmentKind2.CurveTo:
						pointX = points[1].X * width / pathWidth + x;
						pointY = points[1].Y * height / pathHeight + y;
						control2X = points[2].X * width / pathWidth + x;
						control2Y = points[2].Y * height / pathHeight + y;
						endX = points[3].X * width / pathWidth + x;
						endY = points[3].Y * height / pathHeight + y;
						path.AddBezier(currentX, currentY, pointX, pointY, control2X, control2Y, endX, endY);
						currentX = endX;
						currentY = endY;
						break;
					// MoveTo starts a new figure and only moves the current point, so the next
					// LineTo or CurveTo begins there.
					case SegmentKind2.MoveTo:
						path.StartFigure();
						currentX = points[0].X * width / pathWidth + x;
						currentY = points[0].Y * height / pathHeight + y;
						break;
					case SegmentKind2.Close:
						path.CloseFigure();
						break;
				}
			}
			result[index] = path;
		}
		return result;
	}
	internal override void Draw()
	{
		float x = element.Bounds().X, y = element.Bounds().Y;
		float width = element.Bounds().Width, height = element.Bounds().Height;
		RectangleF bounds = new RectangleF(x, y, width, height);
		SmoothingMode smoothingMode = canvas.SmoothingMode();

		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

		Pen pen = ChartPainter3.CreateLinePen(element.Spacing());

		GraphicsPath[] paths = CreatePaths(bounds);
		if (paths == null || paths.Length == 0)
			return;
		Brush brush = null;
		// A brush is made per path, so a gradient fill follows the extent of the path it fills.
		// The fill comes before the stroke so the outline stays on top.
		for (int index = 0; index < paths.Length; index++)
		{
			if (!element.Handles().IsNone())
			{
				brush = ChartPainter3.CreatePathBrush(element.Handles(), paths[index]);
				canvas.FillPath(brush, paths[index]);
			}
			if (!element.Spacing().IsNone())
				canvas.DrawPath(pen, paths[index]);
		}
		base.RenderShape();

		canvas.SetSmoothingMode(smoothingMode);
	}
}
class GuidedPresetShape : ElementRenderer
{
	internal const int UnsetValue = -2147483648;
	/// <summary>
	/// Coordinates are in a 21600 by 21600 space. The entries near int.MinValue are passed to
	/// ShapeGeometry as they stand.
	/// </summary>
	static readonly Point[] Vertices = new Point[]{new Point(0,0),new Point(UnsetValue,0),new Point(-2147483647,5400),new Point(-2147483647,10800),
		new Point(-2147483647,16200), new Point(-2147483646, 21600),new Point(21600,21600)};
	static readonly ushort[] SegmentInfo = new ushort[]{0x2002,0x8000};
	static readonly ShapeGuide[] Guides = new ShapeGuide[]{new ShapeGuide(8193,327,1,2),new ShapeGuide(8192,327,0,0),new ShapeGuide(8193,1027,1,2),
		new ShapeGuide(8192,327,21600,0)};
	static readonly Point[] HandlePoints = new Point[0];

	internal GuidedPresetShape(Canvas context, float left, float top, DiagramShape shape) : base(context, left, top, shape) { }

	private int[] adjustValues = new int[1];
	internal override void Draw()
	{
		int x = (int)element.X(), y = (int)element.Y(),
			width = (int)element.Width(), height = (int)element.Height();
		RectangleF rect = new RectangleF(x, y, width, height);

		int val = 0;
		ArrayList attrs = element.Parameters.Items;
		// The adjust value is taken only when the first parameter has code 327. Any other first
		// parameter, or none, gives 0.
		if (attrs.Count > 0 && ((PathToken)attrs[0]).Code == 327)
			val = System.Convert.ToInt32(((PathToken)attrs[0]).Value);
		else val = 0;

		adjustValues = new int[] { val, };
		ShapeGeometry boxGeom = new ShapeGeometry(Vertices, SegmentInfo, Guides, adjustValues, null, 21600, 21600, UnsetValue, UnsetValue, HandlePoints);
		// The renderer receives the line color and weight from Spacing() and the fill color from
		// Handles().
		ShapeRenderer6 shp = new ShapeRenderer6(ShapeKind6.CurvedConnector3, x, y, width, height, element.Spacing().ForeColor(), element.Spacing().Weight(), element.Handles().ForeColor(), boxGeom);

		shp.AssignAngle((float)element.Angle());
		// Hidden() drives the horizontal flip and Locked() drives the vertical flip. Unlike the
		// other Draw overrides here, this one neither changes the smoothing mode nor calls
		// base.RenderShape.
		shp.AssignFlipHorizontal(element.Hidden());
		shp.AssignFlipVertical(element.Locked());
		shp.Render(canvas, element, rect);
	}
}
class RectangleShape2 : ElementRenderer
{
	internal RectangleShape2(Canvas context, float left, float top, DiagramShape shape) : base(context, left, top, shape) { }

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		// AddRectangle adds a closed figure covering exactly the bounds.
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(bounds);
		return path;
	}
}
class DoubleArcShape : ElementRenderer
{
	internal DoubleArcShape(Canvas context, float left, float top, DiagramShape shape) : base(context, left, top, shape) { }

	/// <summary>
	/// Draws a horizontal cylinder. The end caps are ellipses one third of the width wide, centred
	/// at x + w/6 and x + 5w/6; for width 300 they are 100 wide, centred at x + 50 and x + 250.
	/// </summary>
	internal override void Draw()
	{
		// The position comes from initialX and initialY passed to the constructor, not from
		// element.Bounds().
		float x = initialX, y = initialY;
		float width = element.Bounds().Width, height = element.Bounds().Height;
		RectangleF bounds = new RectangleF(x, y, width, height);
		SmoothingMode smoothingMode = canvas.SmoothingMode();

		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

		GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(bounds);
		// The brush is built from the whole bounding rectangle, so one gradient spans both the cap
		// and the body.
		Brush brush = ChartPainter3.CreatePathBrush(element.Handles(), boundsPath);
		Pen pen = ChartPainter3.CreateLinePen(element.Spacing());

		if (!element.Handles().IsNone())
		{
			// The right cap is filled first. The body path is then filled from the left half of
			// that cap, along the bottom edge, round the left half of the left cap and back along
			// the top edge.
			canvas.FillEllipse(brush, x + 2 * width / 3, y, width / 3, height);

			GraphicsPath pat3 = new GraphicsPath();
			// GDI+ angles run clockwise with 90 at the bottom, so a 180-degree sweep from 90
			// traces the left half of the ellipse from bottom to top.
			pat3.AddArc(x + 2 * width / 3, y, width / 3, height, 90, 180);
			pat3.AddLine(x + 5 * width / 6, y + height, x + width / 6, y + height);
			pat3.AddArc(x, y, width / 3, height, 90, 180);
			pat3.AddLine(x + width / 6, y, x + 5 * width / 6, y);
			pat3.CloseFigure();

			canvas.FillPath(brush, pat3);
		}

		if (!element.Spacing().IsNone())
		{
			// The full right ellipse is stroked, so its front face shows. Only the left half of
			// the left cap is drawn, which leaves the body's far side hidden.
			canvas.DrawEllipse(pen, x + 2 * width / 3, y, width / 3, height);
			canvas.DrawArc(pen, x + 2 * width / 3, y, width / 3, height, 90, 180);
			canvas.DrawLine(pen, x + 5 * width / 6, y + height, x + width / 6, y + height);
			canvas.DrawArc(pen, x, y, width / 3, height, 90, 180);
			canvas.DrawLine(pen, x + width / 6, y, x + 5 * width / 6, y);
		}

		base.RenderShape();

		canvas.SetSmoothingMode(smoothingMode);
	}
}
class QuadrilateralShape : ElementRenderer
{
	internal QuadrilateralShape(Canvas context, float left, float top, DiagramShape shape) : base(context, left, top, shape) { }

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = bounds.X, y = bounds.Y, width = bounds.Width, height = bounds.Height;
		PointF[] points = new PointF[4];
		// The corners run clockwise from the top-left, and AddPolygon closes the figure back to
		// the first corner.
		points[0] = new PointF(x, y);
		points[1] = new PointF(x + width, y);
		points[2] = new PointF(x + width, y + height);
		points[3] = new PointF(x, y + height);
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(points);
		return path;
	}
}
class FramedPresetShape : ElementRenderer
{
	internal const int UnsetValue = -2147483648;
	static readonly Point[] Vertices = new Point[]{new Point(0,0), new Point(21600, 0), new Point(21600,21600), new Point(0,21600), new Point(0,0),
	new Point(int.MinValue, -2147483647), new Point(-2147483646, -2147483645), new Point(-2147483644, -2147483643)};
	static readonly ushort[] SegmentInfo = new ushort[]{0x0004,0x6000,0x8010,0x0002,0xaa00,0x8000};
	/// <summary>
	/// Handle positions sit at the midpoints of the four edges, plus one entry near int.MinValue.
	/// </summary>
	static readonly Point[] HandlePoints = new Point[]{new Point(10800,0), new Point(0,10800), new Point(10800,21600), new Point(21600,10800), new Point(int.MinValue, -2147483647)};
	static readonly ShapeGuide[] Guides = new ShapeGuide[]{new ShapeGuide(8192,327,0,0), new ShapeGuide(8192,328,0,0), new ShapeGuide(8192,329,0,0), new ShapeGuide(8192,330,0,0),
	new ShapeGuide(8192,331,0,0), new ShapeGuide(8192,332,0,0), new ShapeGuide(8192,333,0,0), new ShapeGuide(8192,334,0,0)};
	static readonly PointPair[] TextRects = new PointPair[]{new PointPair(0,0,21600,21600)};

	/// <summary>
	/// Six adjust values, matching parameter codes 327 to 332 in order. When the element has no
	/// parameters, whatever array this field holds at that moment is used.
	/// </summary>
	private int[] adjustValues = new int[]{-10080,24300,-3600,4050,-1800,4050,};
	internal FramedPresetShape(Canvas context, float left, float top, DiagramShape shape) : base(context, left, top, shape) { }

	internal override void Draw()
	{
		int x = (int)element.X(), y = (int)element.Y(),
			width = (int)element.Width(), height = (int)element.Height();
		RectangleF rect = new RectangleF(x, y, width, height);
		SmoothingMode smoothingMode = canvas.SmoothingMode();

		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

		ArrayList attrs = element.Parameters.Items;
		// These defaults equal the initial field values, so codes missing from the parameter list
		// keep the default value.
		int gdRef5Adj = -10080, gdRef2Adj = 24300, gdRef8Adj = -3600,
			gdRef7Adj = 4050, gdRef3Adj = -1800, gdRef6Adj = 4050;

		if (element.Parameters.Items.Count > 0)
		{
			foreach (PathToken v in attrs)
			{
				// Unknown codes are ignored. If a code appears twice, the later occurrence wins.
				switch (v.Code)
				{
					#region Select
					case 327:
						gdRef5Adj = Convert.ToInt32(v.Value);
						break;
					case 328:
						gdRef2Adj = Convert.ToInt32(v.Value);
						break;
					case 329:
						gdRef8Adj = Convert.ToInt32(v.Value);
						break;
					case 330:
						gdRef7Adj = Convert.ToInt32(v.Value);
						break;
					case 331:
						gdRef3Adj = Convert.ToInt32(v.Value);
						break;
					case 332:
						gdRef6Adj = Convert.ToInt32(v.Value);
						break;
					#endregion
				}
			}

			adjustValues = new int[] { gdRef5Adj, gdRef2Adj, gdRef8Adj, gdRef7Adj, gdRef3Adj, gdRef6Adj, };
		}

		ShapeGeometry customGeom = new ShapeGeometry(Vertices, SegmentInfo, Guides, adjustValues, TextRects, 21600, 21600, UnsetValue, UnsetValue, HandlePoints);
		// An automatic fill is turned into white on the element itself before its color is read.
		if (element.Handles().IsAutomatic())
			element.Handles().ForeColor(Color.White);

		ShapeRenderer6 shp = new ShapeRenderer6(ShapeKind6.Callout2, x, y, width, height, element.Spacing().ForeColor(), element.Spacing().Weight(), element.Handles().ForeColor(), customGeom);
		shp.AssignAngle((float)element.Angle());
		shp.Render(canvas, element, rect);
		base.RenderShape();
		canvas.SetSmoothingMode(smoothingMode);
	}
}
