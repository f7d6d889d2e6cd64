/*
 * Renders the shape through PathGeometry2 and ShapeRenderer9, using one adjust value and static
 * tables in a 21600 by 21600 space. Render reads the shape's bounds and sets the adjust value from
 * the canvas, or resets it to 5400. It then builds the geometry and passes it to the renderer with
 * the shape's colours and angle. Last, it renders the shape's content and restores the smoothing
 * mode it had switched to anti-aliasing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class WaveShape2 : ShapeRenderer4
{
	/// <summary>
	/// Render overwrites this on every call, so no value carries over between calls.
	/// </summary>
	private int[] adjustValues = new int[1] { 5400 };

	internal const int MinIntValue = int.MinValue;

	/// <summary>
	/// Only the first vertex, (0, 10800), is a literal coordinate. The other 25 are values at or
	/// just above int.MinValue, which this file passes on unchanged.
	/// </summary>
	private static readonly Point[] vertices = new Point[26]
	{
		new Point(0, 10800),
		new Point(-2147483644, -2147483640),
		new Point(-2147483644, -2147483639),
		new Point(-2147483638, -2147483637),
		new Point(-2147483636, -2147483635),
		new Point(-2147483634, -2147483633),
		new Point(-2147483632, -2147483631),
		new Point(-2147483630, -2147483629),
		new Point(-2147483628, -2147483627),
		new Point(-2147483626, -2147483625),
		new Point(-2147483624, -2147483623),
		new Point(-2147483622, -2147483621),
		new Point(-2147483620, -2147483619),
		new Point(-2147483618, -2147483617),
		new Point(-2147483616, -2147483615),
		new Point(-2147483614, -2147483613),
		new Point(-2147483612, -2147483611),
		new Point(-2147483610, -2147483609),
		new Point(-2147483608, -2147483607),
		new Point(-2147483606, -2147483605),
		new Point(-2147483604, -2147483603),
		new Point(-2147483602, -2147483601),
		new Point(-2147483600, -2147483599),
		new Point(-2147483598, -2147483597),
		new Point(int.MinValue, int.MinValue),
		new Point(-2147483647, -2147483647)
	};

	/// <summary>
	/// Eight repeats of the triple 2, 24576, 32768, then a final triple that starts with 41730
	/// instead of 2.
	/// </summary>
	private static readonly ushort[] segmentInfo = new ushort[27]
	{
		2, 24576, 32768, 2, 24576, 32768, 2, 24576, 32768, 2,
		24576, 32768, 2, 24576, 32768, 2, 24576, 32768, 2, 24576,
		32768, 2, 24576, 32768, 41730, 24576, 32768
	};

	/// <summary>
	/// These sit at the midpoints of the top, left, bottom and right edges of the 21600 square.
	/// </summary>
	private static readonly Point[] connectionPoints = new Point[4]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800)
	};

	/// <summary>
	/// The 54 entries are ten leading guides, then seven groups of six whose last argument steps by
	/// 450 from 450 to 3150, then two closing guides that use 327 with 450 and 2250.
	/// </summary>
	private static readonly ShapeGuide[] guides = new ShapeGuide[54]
	{
		new ShapeGuide(8192, 327, 0, 0),
		new ShapeGuide(32768, 21600, 0, 327),
		new ShapeGuide(8192, 327, 0, 2700),
		new ShapeGuide(8193, 1026, 5080, 7425),
		new ShapeGuide(8192, 1027, 2540, 0),
		new ShapeGuide(32768, 10125, 0, 327),
		new ShapeGuide(8193, 1029, 2120, 7425),
		new ShapeGuide(8192, 1030, 210, 0),
		new ShapeGuide(16384, 10800, 1031, 0),
		new ShapeGuide(32768, 10800, 0, 1031),
		new ShapeGuide(129, 0, 10800, 450),
		new ShapeGuide(130, 0, 10800, 450),
		new ShapeGuide(24705, 1028, 1032, 450),
		new ShapeGuide(24706, 1028, 1032, 450),
		new ShapeGuide(24705, 1028, 1033, 450),
		new ShapeGuide(24706, 1028, 1033, 450),
		new ShapeGuide(129, 0, 10800, 900),
		new ShapeGuide(130, 0, 10800, 900),
		new ShapeGuide(24705, 1028, 1032, 900),
		new ShapeGuide(24706, 1028, 1032, 900),
		new ShapeGuide(24705, 1028, 1033, 900),
		new ShapeGuide(24706, 1028, 1033, 900),
		new ShapeGuide(129, 0, 10800, 1350),
		new ShapeGuide(130, 0, 10800, 1350),
		new ShapeGuide(24705, 1028, 1032, 1350),
		new ShapeGuide(24706, 1028, 1032, 1350),
		new ShapeGuide(24705, 1028, 1033, 1350),
		new ShapeGuide(24706, 1028, 1033, 1350),
		new ShapeGuide(129, 0, 10800, 1800),
		new ShapeGuide(130, 0, 10800, 1800),
		new ShapeGuide(24705, 1028, 1032, 1800),
		new ShapeGuide(24706, 1028, 1032, 1800),
		new ShapeGuide(24705, 1028, 1033, 1800),
		new ShapeGuide(24706, 1028, 1033, 1800),
		new ShapeGuide(129, 0, 10800, 2250),
		new ShapeGuide(130, 0, 10800, 2250),
		new ShapeGuide(24705, 1028, 1032, 2250),
		new ShapeGuide(24706, 1028, 1032, 2250),
		new ShapeGuide(24705, 1028, 1033, 2250),
		new ShapeGuide(24706, 1028, 1033, 2250),
		new ShapeGuide(129, 0, 10800, 2700),
		new ShapeGuide(130, 0, 10800, 2700),
		new ShapeGuide(24705, 1028, 1032, 2700),
		new ShapeGuide(24706, 1028, 1032, 2700),
		new ShapeGuide(24705, 1028, 1033, 2700),
		new ShapeGuide(24706, 1028, 1033, 2700),
		new ShapeGuide(129, 0, 10800, 3150),
		new ShapeGuide(130, 0, 10800, 3150),
		new ShapeGuide(24705, 1028, 1032, 3150),
		new ShapeGuide(24706, 1028, 1032, 3150),
		new ShapeGuide(24705, 1028, 1033, 3150),
		new ShapeGuide(24706, 1028, 1033, 3150),
		new ShapeGuide(8321, 327, 10800, 450),
		new ShapeGuide(8321, 327, 10800, 2250)
	};

	/// <summary>
	/// The single text rectangle is given by two points near int.MinValue, not by literal
	/// coordinates.
	/// </summary>
	private static readonly PointPair[] textRectangles = new PointPair[1]
	{
		new PointPair(new Point(-2147483596, -2147483596), new Point(-2147483595, -2147483595))
	};

	internal WaveShape2(Canvas canvas, float startX, float startY, Shape shape)
		: base(canvas, startX, startY, shape)
	{
	}

	internal override void Render()
	{
		int x = (int)Shape.getX();
		int y = (int)Shape.getY();
		int width = (int)Shape.getWidth();
		int height = (int)Shape.getHeight();
		RectangleF bounds = new RectangleF(x, y, width, height);
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int adjust = 0;
		if (Shape.canvas.AdjustValues.Count > 0)
		{
			// The first token is used whatever its code. A value Convert.ToInt32 cannot convert
			// throws, and a fractional double is rounded to the nearest even number; for example,
			// 5400.5 becomes 5400.
			adjust = Convert.ToInt32(((PathToken)Shape.canvas.AdjustValues[0]).Value);
			adjustValues = new int[1] { adjust };
		}
		else
		{
			// With no tokens the value goes back to its default, so an earlier call's adjustment
			// does not persist.
			adjustValues = new int[1] { 5400 };
		}
		PathGeometry2 geometry = new PathGeometry2(vertices, segmentInfo, guides, adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
		// The outline colour is set here because the renderer constructor below reads it.
		if (Shape.getSelectionHandler().HasFill())
		{
			Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.Sun, x, y, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
		renderer.Rotation = Shape.getAngle();
		renderer.Draw(Canvas, Shape, bounds);
		// Content is rendered after the geometry and before the smoothing mode is restored, so
		// both run with anti-aliasing.
		base.RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
