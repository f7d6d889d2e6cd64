/*
 * Draws the AccentCallout3 preset shape through the same steps as the border callout. Position and
 * size come from Shape, and the canvas is switched to anti-aliasing. Adjustment tokens coded 327
 * to 334 override eight default adjust values. A PathGeometry2 is built in a 21600 by 21600 space,
 * and ShapeRenderer9 draws it rotated by the shape's angle. Content follows, and the saved
 * smoothing mode is restored last.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Collections;

internal class PresetShapeTwo : ShapeRenderer4
{
	internal const Int32 MinimumValue = Int32.MinValue;

	/// <summary>
	/// The first five points close the 21600 square. The last two share the x value of the point
	/// before them, paired with y values 0 and 21600.
	/// </summary>
	private static readonly Point[] vertices = new Point[]
	{
		new Point(0, 0),
		new Point(21600, 0),
		new Point(21600, 21600),
		new Point(0, 21600),
		new Point(0, 0),
		new Point(Int32.MinValue, -2147483647),
		new Point(-2147483646, -2147483645),
		new Point(-2147483644, -2147483643),
		new Point(-2147483642, -2147483641),
		new Point(-2147483642, 0),
		new Point(-2147483642, 21600)
	};

	/// <summary>
	/// This table has nine entries and uses the two extra vertices listed above.
	/// </summary>
	private static readonly ushort[] segments = new ushort[]
	{
		4,
		24576,
		32784,
		3,
		43520,
		32768,
		1,
		43520,
		32803
	};

	private static readonly Point[] connectionSites = new Point[]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800),
		new Point(Int32.MinValue, -2147483647)
	};

	/// <summary>
	/// The eight guides carry codes 327 to 334, matched in the same order by the token loop in
	/// Render.
	/// </summary>
	private static readonly ShapeGuide[] guides = new ShapeGuide[]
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

	private static readonly PointPair[] textRectangles = new PointPair[]
	{
		new PointPair(0, 0, 21600, 21600)
	};
	/// <summary>
	/// This instance field is overwritten only when adjustments exist, so an empty list reuses the
	/// values from the previous call.
	/// </summary>
	private int[] adjustValues = new int[] { 23400, 24400, 25200, 21600, 25200, 4050, 23400, 4050 };

	internal PresetShapeTwo(Canvas canvas, float left, float top, Shape shape) : base(canvas, left, top, shape)
	{
	}

	internal override void Render()
	{
		int x = (Int32)Shape.getX();
		int y = (Int32)Shape.getY();
		int width = (Int32)Shape.getWidth();
		int height = (Int32)Shape.getHeight();
		RectangleF bounds = new RectangleF(x, y, width, height);
		// The mode is saved so the final statement can undo the anti-aliasing switch.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList adjustments = Shape.canvas.adjustments;
		int adjust1 = 23400;
		int adjust2 = 24400;
		int adjust3 = 25200;
		int adjust4 = 21600;
		int adjust5 = 25200;
		int adjust6 = 4050;
		int adjust7 = 23400;
		int adjust8 = 4050;
		if (Shape.canvas.adjustments.Count > 0)
		{
			// A repeated code overwrites the earlier value, and unknown codes are skipped. A Value
			// that Convert.ToInt32 cannot convert throws.
			foreach (PathToken token in adjustments)
			{
				if (token.Code == 327)
				{
					adjust1 = System.Convert.ToInt32(token.Value);
				}
				else if (token.Code == 328)
				{
					adjust2 = System.Convert.ToInt32(token.Value);
				}
				else if (token.Code == 329)
				{
					adjust3 = System.Convert.ToInt32(token.Value);
				}
				else if (token.Code == 330)
				{
					adjust4 = System.Convert.ToInt32(token.Value);
				}
				else if (token.Code == 331)
				{
					adjust5 = System.Convert.ToInt32(token.Value);
				}
				else if (token.Code == 332)
				{
					adjust6 = System.Convert.ToInt32(token.Value);
				}
				else if (token.Code == 333)
				{
					adjust7 = System.Convert.ToInt32(token.Value);
				}
				else if (token.Code == 334)
				{
					adjust8 = System.Convert.ToInt32(token.Value);
				}
			}
			// The position in this array follows guide order, so adjust1 feeds code 327.
			this.adjustValues = new int[] { adjust1, adjust2, adjust3, adjust4, adjust5, adjust6, adjust7, adjust8 };
		}
		PathGeometry2 geometry = new PathGeometry2(vertices, segments, guides, adjustValues, textRectangles, 21600, 21600, Int32.MinValue, Int32.MinValue, connectionSites);
		// The white outline is written to the selection handler before ShapeRenderer9 is built, so
		// it reaches the renderer and stays set.
		if (Shape.getSelectionHandler().HasFill())
		{
			Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.AccentCallout3, x, y, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
		renderer.Rotation = Shape.getAngle();
		renderer.Draw(Canvas, Shape, bounds);
		// Content is drawn after the shape and while anti-aliasing is still on. The restore comes
		// only after it.
		base.RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
