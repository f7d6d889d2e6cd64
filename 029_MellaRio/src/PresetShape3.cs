/*
 * Draws one fixed preset shape. Its static vertex, segment, guide, text-rectangle and
 * connection-point tables, plus one adjustment value, are packed into a PathGeometry2 on a
 * 21600-by-21600 coordinate space and passed to a ShapeRenderer9 of kind NoSmoking. Render takes
 * the adjustment from the shape's canvas adjustments, using 2700 when there are none. It draws
 * with anti-aliasing, then renders the base content and restores the previous smoothing mode.
 */
using System;
using System.Drawing;

internal class PresetShape3 : ShapeRenderer4
{
	internal const int MinimumValue = -2147483648;
	private static readonly Point[] Vertices = new Point[]
	{
		new Point(0, 0),
		new Point(21600, 21600),
		new Point(-2147483648, -2147483648),
		new Point(-2147483647, -2147483647),
		new Point(-2147483639, -2147483638),
		new Point(-2147483637, -2147483636),
		new Point(-2147483648, -2147483648),
		new Point(-2147483647, -2147483647),
		new Point(-2147483635, -2147483634),
		new Point(-2147483633, -2147483632)
	};
	private static readonly ushort[] Segments = new ushort[]
	{
		41730,
		41988,
		24576,
		41988,
		24576,
		32768
	};
	/// <summary>
	/// Eight connection points on the 21600 square: the four edge midpoints, and four points at
	/// 3160 or 18440 between them.
	/// </summary>
	private static readonly Point[] ConnectionPoints = new Point[]
	{
		new Point(10800, 0),
		new Point(3160, 3160),
		new Point(0, 10800),
		new Point(3160, 18440),
		new Point(10800, 21600),
		new Point(18440, 18440),
		new Point(21600, 10800),
		new Point(18440, 3160)
	};
	private static readonly ShapeGuide[] Guides = new ShapeGuide[]
	{
		new ShapeGuide(8192, 327, 0, 0),
		new ShapeGuide(32768, 21600, 0, 327),
		new ShapeGuide(32768, 10800, 0, 327),
		new ShapeGuide(8193, 327, 1, 2),
		new ShapeGuide(41088, 1027, 0, 1026),
		new ShapeGuide(32768, 10800, 0, 1027),
		new ShapeGuide(16384, 10800, 1027, 0),
		new ShapeGuide(32768, 10800, 0, 1028),
		new ShapeGuide(16384, 10800, 1028, 0),
		new ShapeGuide(24705, 1029, 1031, 450),
		new ShapeGuide(24706, 1029, 1031, 450),
		new ShapeGuide(24705, 1029, 1032, 450),
		new ShapeGuide(24706, 1029, 1032, 450),
		new ShapeGuide(24705, 1030, 1032, 450),
		new ShapeGuide(24706, 1030, 1032, 450),
		new ShapeGuide(24705, 1030, 1031, 450),
		new ShapeGuide(24706, 1030, 1031, 450)
	};
	/// <summary>
	/// Text area inset 3200 units from each side of the 21600 square.
	/// </summary>
	private static readonly PointPair[] TextRectangles = new PointPair[]
	{
		new PointPair(3200, 3200, 18400, 18400)
	};
	/// <summary>
	/// The single adjustment value; Render restores the default 2700 whenever the canvas supplies
	/// none.
	/// </summary>
	private int[] adjustments = new int[]
	{
		2700
	};
	internal PresetShape3(Canvas canvas, float left, float top, Shape shape) : base(canvas, left, top, shape)
	{
	}
	internal override void Render()
	{
		// Position and size are truncated to whole units before drawing.
		int x = (int)this.Shape.getX();
		int y = (int)this.Shape.getY();
		int width = (int)this.Shape.getWidth();
		int height = (int)this.Shape.getHeight();
		RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
		// The current smoothing mode is saved so it can be restored after the anti-aliased
		// drawing.
		System.Drawing.Drawing2D.SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
		this.Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		// Only the first canvas adjustment is used, and the array is reset on each call so a value
		// from an earlier render does not carry over.
		if (this.Shape.canvas.Adjustments.Count > 0)
		{
			this.adjustments = new int[]
			{
				Convert.ToInt32(((PathToken)this.Shape.canvas.Adjustments[0]).Value)
			};
		}
		else
		{
			this.adjustments = new int[]
			{
				2700
			};
		}
		PathGeometry2 textShapeGeometry = new PathGeometry2(PresetShape3.Vertices, PresetShape3.Segments, PresetShape3.Guides, this.adjustments, PresetShape3.TextRectangles, 21600, 21600, -2147483648, -2147483648, PresetShape3.ConnectionPoints);
		// When the shape has a fill, its outline colour is set to white before it is passed to the
		// renderer.
		if (this.Shape.getSelectionHandler().HasFill())
		{
			this.Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.NoSmoking, x, y, width, height, this.Shape.getHandleStyle().BorderColor(), this.Shape.getHandleStyle().BorderWidth(), this.Shape.getSelectionHandler().OutlineColor, textShapeGeometry);
		renderer.Rotation = this.Shape.getAngle();
		renderer.FlipHorizontal = this.Shape.getIsHidden();
		renderer.FlipVertical = this.Shape.getIsLocked();
		renderer.Draw(this.Canvas, this.Shape, bounds);
		// Base content is drawn after the shape, so it lies on top of it.
		base.RenderContent();
		this.Canvas.SetSmoothingMode(smoothingMode);
	}
}
