/*
 * Draws the BorderCallout3 preset shape. Render reads the shape's position and size and switches
 * the canvas to anti-aliasing. It replaces eight default adjust values with any canvas adjustment
 * tokens coded 327 to 334. It then builds a PathGeometry2 in a 21600 by 21600 coordinate space
 * from the static tables, and ShapeRenderer9 draws it with the border style, outline colour and
 * rotation. Content is drawn afterwards, and the saved smoothing mode is restored last.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Collections;

internal class PresetShapeOne : ShapeRenderer4
{
	internal const Int32 MinimumValue = Int32.MinValue;

	/// <summary>
	/// The first five points trace the corners of the 21600 square and return to the origin.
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
		new Point(-2147483642, -2147483641)
	};

	private static readonly ushort[] segments = new ushort[]
	{
		4,
		24576,
		32768,
		3,
		43520,
		32768,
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
	/// The eight guides carry codes 327 to 334, the same codes Render matches in adjustment tokens.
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
	/// When the adjustments list is empty, Render keeps whatever this field holds. That means
	/// values from an earlier call survive instead of falling back to these defaults.
	/// </summary>
	private int[] adjustValues = new int[] { 23400, 24400, 25200, 21600, 25200, 4050, 23400, 4050 };

	internal PresetShapeOne(Canvas canvas, float left, float top, Shape shape) : base(canvas, left, top, shape)
	{
	}

	internal override void Render()
	{
		int x = (Int32)Shape.getX();
		int y = (Int32)Shape.getY();
		int width = (Int32)Shape.getWidth();
		int height = (Int32)Shape.getHeight();
		RectangleF bounds = new RectangleF(x, y, width, height);
		// The current mode is saved here and restored after drawing, so the anti-aliasing does not
		// leak to later drawing on the canvas.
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
			// If two tokens share a code, the later one wins, and tokens with other codes are
			// ignored. A Value that Convert.ToInt32 cannot convert throws.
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
			// The order adjust1 to adjust8 follows the guide order, codes 327 to 334.
			this.adjustValues = new int[] { adjust1, adjust2, adjust3, adjust4, adjust5, adjust6, adjust7, adjust8 };
		}
		PathGeometry2 geometry = new PathGeometry2(vertices, segments, guides, adjustValues, textRectangles, 21600, 21600, Int32.MinValue, Int32.MinValue, connectionSites);
		// A filled shape gets a white outline. This is set on the selection handler itself before
		// the renderer reads it, so it persists.
		if (Shape.getSelectionHandler().HasFill())
		{
			Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.BorderCallout3, x, y, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
		// Rotation must be set before Draw for the geometry to be drawn rotated.
		renderer.Rotation = Shape.getAngle();
		renderer.Draw(Canvas, Shape, bounds);
		base.RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
