/*
 * Renders the shape through PathGeometry2 and ShapeRenderer9. Render reads the shape's bounds,
 * takes up to four adjust values from tokens on the canvas, and builds the geometry from static
 * tables in a 21600 by 21600 space. The renderer then draws it at the shape's angle, with
 * anti-aliasing switched on for the draw and the previous smoothing mode restored afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ComplexPathShape : ShapeRenderer4
{
	/// <summary>
	/// Replaced only when the canvas supplies tokens, so with an empty token list Render reuses
	/// whatever an earlier call stored here.
	/// </summary>
	private int[] adjustValues = new int[4] { -1800, 24300, -1800, 4050 };

	internal const int MinIntValue = int.MinValue;

	/// <summary>
	/// The first five points trace the 21600-unit square and return to the origin.
	/// </summary>
	private static readonly Point[] vertices = new Point[7]
	{
		new Point(0, 0),
		new Point(21600, 0),
		new Point(21600, 21600),
		new Point(0, 21600),
		new Point(0, 0),
		new Point(int.MinValue, -2147483647),
		new Point(-2147483646, -2147483645)
	};

	private static readonly ushort[] segmentInfo = new ushort[6] { 4, 24576, 32784, 1, 43520, 32768 };

	private static readonly Point[] connectionPoints = new Point[5]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800),
		new Point(int.MinValue, -2147483647)
	};

	private static readonly ShapeGuide[] guides = new ShapeGuide[8]
	{
		new ShapeGuide(8192, 327, 0, 0),
		new ShapeGuide(8192, 328, 0, 0),
		new ShapeGuide(8192, 329, 0, 0),
		new ShapeGuide(8192, 330, 0, 0),
		new ShapeGuide(8192, 331, 0, 0),
		new ShapeGuide(8192, 332, 0, 0),
		new ShapeGuide(8192, 333, 0, 0),
		new ShapeGuide(8192, 334, 0, 0)
	};

	private static readonly PointPair[] textRectangles = new PointPair[1]
	{
		new PointPair(0, 0, 21600, 21600)
	};

	internal ComplexPathShape(Canvas canvas, float startX, float startY, Shape shape)
		: base(canvas, startX, startY, shape)
	{
	}

	internal override void Render()
	{
		// Coordinates are truncated to whole units before forming the bounds; for example, 10.7
		// becomes 10.
		int x = (int)Shape.getX();
		int y = (int)Shape.getY();
		int width = (int)Shape.getWidth();
		int height = (int)Shape.getHeight();
		RectangleF bounds = new RectangleF(x, y, width, height);
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		if (Shape.canvas.AdjustValues.Count > 0)
		{
			ArrayList adjustList = Shape.canvas.AdjustValues;
			int adjust1 = -1800;
			int adjust2 = 24300;
			int adjust3 = -1800;
			int adjust4 = 4050;
			// Tokens are matched by code: 327 to 330 set the first to fourth value. A code that
			// appears twice keeps its last value, and a list element that is not a PathToken
			// throws in the loop's cast.
			foreach (PathToken item in adjustList)
			{
				if (item.Code == 328)
				{
					adjust2 = Convert.ToInt32(item.Value);
				}
				if (item.Code == 327)
				{
					adjust1 = Convert.ToInt32(item.Value);
				}
				if (item.Code == 329)
				{
					adjust3 = Convert.ToInt32(item.Value);
				}
				if (item.Code == 330)
				{
					adjust4 = Convert.ToInt32(item.Value);
				}
			}
			adjustValues = new int[4] { adjust1, adjust2, adjust3, adjust4 };
		}
		PathGeometry2 geometry = new PathGeometry2(vertices, segmentInfo, guides, adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
		// The outline colour is changed before the renderer is built, because the constructor call
		// below reads it.
		if (Shape.getSelectionHandler().HasFill())
		{
			Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.Callout90, x, y, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
		renderer.Rotation = Shape.getAngle();
		renderer.Draw(Canvas, Shape, bounds);
		base.RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
