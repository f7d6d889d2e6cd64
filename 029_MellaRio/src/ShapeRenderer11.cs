/*
 * Draws a shape of kind Moon by building a path geometry from static vertex, segment, guide,
 * text-rectangle and connection tables plus one adjustment value. The geometry is then handed to a
 * ShapeRenderer9 together with the shape's border, outline and rotation. Render switches the
 * canvas to anti-aliasing for both the drawing and the content pass, then restores the earlier
 * smoothing mode. The adjustment comes from the first canvas adjustment, or is 10800 when there
 * are none.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class ShapeRenderer11 : ShapeRenderer4
{
	/// <summary>
	/// Sentinel placed in the coordinate tables, sometimes plus a small offset, and also passed
	/// twice to PathGeometry2.
	/// </summary>
	internal const int Unset = int.MinValue;
	private static readonly Point[] vertices;
	private static readonly ushort[] segmentInfo;
	private static readonly Point[] connectionSites;
	private static readonly ShapeGuide[] guides;
	private static readonly PointPair[] textRects;
	private static readonly CellBorderStyle[] connectionDirections;
	/// <summary>
	/// Render replaces this array on every call, and its initial value matches the default used
	/// when no adjustment is set.
	/// </summary>
	private int[] adjustValues = new int[]
	{
		10800
	};
	internal ShapeRenderer11(Canvas canvas, float offsetX, float offsetY, Shape shape) : base(canvas, offsetX, offsetY, shape)
	{
	}
	internal override void Render()
	{
		int x = (int)Shape.getX();
		int y = (int)Shape.getY();
		int width = (int)Shape.getWidth();
		int height = (int)Shape.getHeight();
		RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		if (Shape.canvas.Adjustments.Count > 0)
		{
			// Only the first adjustment is read, and Convert.ToInt32 throws if its value is not
			// convertible, such as the string "abc".
			int adjustment = Convert.ToInt32(((PathToken)Shape.canvas.Adjustments[0]).Value);
			adjustValues = new int[] { adjustment };
		}
		else
		{
			adjustValues = new int[] { 10800 };
		}
		PathGeometry2 geometry = new PathGeometry2(vertices, segmentInfo, guides, adjustValues, textRects, 21600, 21600, Unset, Unset, connectionSites, connectionDirections);
		if (Shape.getSelectionHandler().HasFill())
		{
			// A filled shape gets a white outline before the renderer reads OutlineColor, and the
			// change stays on the selection handler.
			Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.Moon, x, y, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
		renderer.Rotation = Shape.getAngle();
		renderer.Draw(Canvas, Shape, bounds);
		base.RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}
	static ShapeRenderer11()
	{
		vertices = new Point[]
		{
			new Point(21600, 0),
			new Point(Unset + 3, Unset + 4),
			new Point(Unset, 5080),
			new Point(Unset, 10800),
			new Point(Unset, 16520),
			new Point(Unset + 3, Unset + 5),
			new Point(21600, 21600),
			new Point(9740, 21600),
			new Point(0, 16730),
			new Point(0, 10800),
			new Point(0, 4870),
			new Point(9740, 0),
			new Point(21600, 0)
		};
		segmentInfo = new ushort[] { 8196, 24576, 32768 };
		connectionSites = new Point[]
		{
			new Point(21600, 0),
			new Point(0, 10800),
			new Point(21600, 21600),
			new Point(Unset, 10800)
		};
		guides = new ShapeGuide[]
		{
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(32768, 21600, 0, 327),
			new ShapeGuide(8193, 1025, 1, 2),
			new ShapeGuide(24576, 1026, 327, 0),
			new ShapeGuide(8193, 327, 1794, 10000),
			new ShapeGuide(32768, 21600, 0, 1028),
			new ShapeGuide(8193, 327, 4000, 18900),
			new ShapeGuide(32897, 0, 10800, 1030),
			new ShapeGuide(32898, 0, 10800, 1030),
			new ShapeGuide(24576, 1031, 1031, 0),
			new ShapeGuide(32768, 21600, 0, 1032)
		};
		textRects = new PointPair[]
		{
			new PointPair(new Point(Unset + 9, Unset + 8), new Point(Unset, Unset + 10))
		};
		// The four entries match the four connection sites by position.
		connectionDirections = new CellBorderStyle[]
		{
			CellBorderStyle.Top,
			CellBorderStyle.Left,
			CellBorderStyle.Bottom,
			CellBorderStyle.Right
		};
	}
}
