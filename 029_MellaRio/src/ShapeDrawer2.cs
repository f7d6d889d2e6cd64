/*
 * Draws one preset shape whose static vertex tables span 0 to 21600 on each axis, with a single
 * adjust value. That value comes from the canvas's first aefw token, or is 1800 when there is
 * none. Render hands the tables and the shape's truncated bounds to ShapeRenderer9, draws the
 * shape and then its content, and finally restores the caller's smoothing mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeDrawer2 : ShapeRenderer4
{
	/// <summary>
	/// Equals int.MinValue, which is the value passed for two arguments of PathGeometry2 in Render.
	/// </summary>
	internal const int UnsetValue = -2147483648;

	private static readonly Point[] Vertices;

	private static readonly ushort[] Segments;

	private static readonly Point[] ConnectionPoints;

	private static readonly ShapeGuide[] Guides;

	private static readonly PointPair[] TextRectangles;

	/// <summary>
	/// Replaced on every Render call, so this initial value matters only before the first render.
	/// </summary>
	private int[] adjustValues = new int[1] { 1800 };

	internal ShapeDrawer2(Canvas canvas, float startX, float startY, Shape shape)
		: base(canvas, startX, startY, shape)
	{
	}

	internal override void Render()
	{
		// The casts to int truncate the float bounds toward zero.
		int num2 = (int)Shape.arxk();
		int num3 = (int)Shape.getY();
		int num4 = (int)Shape.getWidth();
		int num5 = (int)Shape.getHeight();
		RectangleF rect = new RectangleF(num2, num3, num4, num5);
		// Saved so that the anti-alias setting below does not outlive this call.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		if (Shape.canvas.aefw.Count <= 0)
		{
			this.adjustValues = new int[1] { 1800 };
		}
		else
		{
			int adjustValue = Convert.ToInt32(((PathToken)Shape.canvas.aefw[0]).Value);
			this.adjustValues = new int[1] { adjustValue };
		}
		PathGeometry2 shapePath = new PathGeometry2(ShapeDrawer2.Vertices, ShapeDrawer2.Segments, ShapeDrawer2.Guides, this.adjustValues, ShapeDrawer2.TextRectangles, 21600, 21600, int.MinValue, int.MinValue, ShapeDrawer2.ConnectionPoints);
		// Sets the selection handler's own outline color, so white stays after this call and also
		// reaches the renderer below.
		if (Shape.getSelectionHandler().HasFill())
		{
			Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 renderer = new ShapeRenderer9((ShapeKind3)86, num2, num3, num4, num5, Shape.arxi().avif(), Shape.arxi().avij(), Shape.getSelectionHandler().OutlineColor, shapePath);
		renderer.Rotation = Shape.getAngle();
		renderer.Draw(Canvas, Shape, rect);
		// Content is drawn after the shape and still anti-aliased, before the old smoothing mode
		// comes back.
		base.RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	static ShapeDrawer2()
	{
		// Vertices 9 through 16 repeat vertices 0 through 7, and vertex 8 is an extra origin
		// point.
		Vertices = new Point[17]
		{
			new Point(0, 0),
			new Point(10800, 0),
			new Point(21600, -2147483645),
			new Point(21600, -2147483647),
			new Point(21600, -2147483646),
			new Point(21600, -2147483644),
			new Point(10800, 21600),
			new Point(0, 21600),
			new Point(0, 0),
			new Point(0, 0),
			new Point(10800, 0),
			new Point(21600, -2147483645),
			new Point(21600, -2147483647),
			new Point(21600, -2147483646),
			new Point(21600, -2147483644),
			new Point(10800, 21600),
			new Point(0, 21600)
		};
		Segments = new ushort[10] { 8193, 1, 8193, 1, 24576, 32788, 8193, 1, 8193, 32768 };
		ConnectionPoints = new Point[3]
		{
			new Point(0, 0),
			new Point(0, 21600),
			new Point(21600, 10800)
		};
		Guides = new ShapeGuide[5]
		{
			new ShapeGuide(8193, 327, 1, 2),
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(32768, 21600, 0, 327),
			new ShapeGuide(8192, 1024, 0, 0),
			new ShapeGuide(32768, 21600, 0, 1024)
		};
		TextRectangles = new PointPair[1] { new PointPair(new Point(0, -2147483645), new Point(15150, -2147483644)) };
	}
}
