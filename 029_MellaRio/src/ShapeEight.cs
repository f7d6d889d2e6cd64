/*
 * Draws a fixed vector outline built from static tables of vertices, segment codes, guides,
 * connection sites and one text rectangle, adjusted by three integer values. Render reads those
 * values from PathToken entries in the canvas's aefw list, matching them by code 327, 328 or 329
 * and falling back to defaults. It then builds a PathGeometry2 from the tables plus the values and
 * hands it to a ShapeRenderer9, which draws it anti-aliased at the shape's angle. The tables are
 * built once and shared by every instance, while the adjustment array is per-instance state that
 * carries over between Render calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeEight : ShapeRenderer4
{
	internal const int MinIntValue = -2147483648;
	private static readonly Point[] Vertices;
	private static readonly ushort[] SegmentInfo;
	private static readonly Point[] ConnectionSites;
	private static readonly ShapeGuide[] Guides;
	/// <summary>
	/// Default adjustment values. They are replaced only when aefw has entries, so values chosen by
	/// one Render call stay in force for later calls on this instance if aefw is empty by then.
	/// </summary>
	private int[] adjustValues = new int[3] { 13000, 19400, 14400 };
	private static readonly PointPair[] TextRects;

	internal ShapeEight(Canvas canvas, float startX, float startY, Shape shape)
		: base(canvas, startX, startY, shape)
	{
	}

	internal override void Render()
	{
		int x = (int)Shape.arxk();
		int y = (int)Shape.getY();
		int width = (int)Shape.getWidth();
		int height = (int)Shape.getHeight();
		RectangleF bounds = new RectangleF(x, y, width, height);
		// The caller's smoothing mode is saved here and put back as the last step. Everything in
		// between, the shape and its content, is drawn anti-aliased.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int adjust1 = 13000;
		int adjust2 = 19400;
		int adjust3 = 14400;
		ArrayList adjustments = Shape.canvas.aefw;
		if (adjustments.Count > 0)
		{
			// Tokens are matched by position and Code. With one token, code 327 sets the first
			// value, 328 sets the second, and any other code sets the third. For example, a single
			// token with code 400 and value 5000 yields 13000, 19400, 5000.
			switch (adjustments.Count)
			{
			case 1:
				if (((PathToken)adjustments[0]).Code == 327)
				{
					adjust1 = Convert.ToInt32(((PathToken)adjustments[0]).Value);
					adjust2 = 19400;
					adjust3 = 14400;
				}
				else if (((PathToken)adjustments[0]).Code == 328)
				{
					adjust1 = 13000;
					adjust2 = Convert.ToInt32(((PathToken)adjustments[0]).Value);
					adjust3 = 14400;
				}
				else
				{
					adjust1 = 13000;
					adjust2 = 19400;
					adjust3 = Convert.ToInt32(((PathToken)adjustments[0]).Value);
				}
				break;
			// A pair of codes outside the three ascending combinations leaves all three values at
			// their defaults.
			case 2:
				if (((PathToken)adjustments[0]).Code == 327 && ((PathToken)adjustments[1]).Code == 328)
				{
					adjust1 = Convert.ToInt32(((PathToken)adjustments[0]).Value);
					adjust2 = Convert.ToInt32(((PathToken)adjustments[1]).Value);
					adjust3 = 14400;
				}
				else if (((PathToken)adjustments[0]).Code == 327 && ((PathToken)adjustments[1]).Code == 329)
				{
					adjust1 = Convert.ToInt32(((PathToken)adjustments[0]).Value);
					adjust2 = 19400;
					adjust3 = Convert.ToInt32(((PathToken)adjustments[1]).Value);
				}
				else if (((PathToken)adjustments[0]).Code == 328 && ((PathToken)adjustments[1]).Code == 329)
				{
					adjust1 = 13000;
					adjust2 = Convert.ToInt32(((PathToken)adjustments[0]).Value);
					adjust3 = Convert.ToInt32(((PathToken)adjustments[1]).Value);
				}
				break;
			// Three tokens fill the values in list order, and their codes are not checked.
			case 3:
				adjust1 = Convert.ToInt32(((PathToken)adjustments[0]).Value);
				adjust2 = Convert.ToInt32(((PathToken)adjustments[1]).Value);
				adjust3 = Convert.ToInt32(((PathToken)adjustments[2]).Value);
				break;
			// Four or more tokens are ignored in favour of the defaults. That result is still
			// stored below, overwriting any earlier values.
			default:
				adjust1 = 13000;
				adjust2 = 19400;
				adjust3 = 14400;
				break;
			}
			adjustValues = new int[3] { adjust1, adjust2, adjust3 };
		}
		// The static tables are passed unchanged on every call, so adjustValues is the only input
		// that differs between renders.
		PathGeometry2 geometry = new PathGeometry2(Vertices, SegmentInfo, Guides, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);
		// With a fill, the outline color is set to White on the selection handler itself. The
		// change persists after Render, and the renderer built next reads it back and receives
		// White.
		if (Shape.getSelectionHandler().HasFill())
		{
			Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 renderer = new ShapeRenderer9((ShapeKind3)105, x, y, width, height, Shape.arxi().avif(), Shape.arxi().avij(), Shape.getSelectionHandler().OutlineColor, geometry);
		// Rotation has to be set before Draw for the shape to be drawn at the shape's angle.
		renderer.Rotation = Shape.getAngle();
		renderer.Draw(Canvas, Shape, bounds);
		// This runs after the outline is drawn and before the smoothing mode is restored, so
		// anything it paints is also anti-aliased.
		base.RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	/// <summary>
	/// Runs once before the class is first used. The arrays it builds are shared by all instances
	/// and handed by reference to each new PathGeometry2.
	/// </summary>
	static ShapeEight()
	{
		Vertices = new Point[22]
		{
			new Point(0, 0),
			new Point(-2147483643, 43200),
			new Point(0, 21600),
			new Point(-2147483633, -2147483635),
			new Point(-2147483642, 0),
			new Point(-2147483634, 43200),
			new Point(-2147483633, -2147483635),
			new Point(-2147483642, 21600),
			new Point(0, 21600),
			new Point(0, 0),
			new Point(-2147483643, 43200),
			new Point(-2147483639, 0),
			new Point(-2147483637, -2147483646),
			new Point(-2147483631, -2147483646),
			new Point(-2147483629, 21600),
			new Point(-2147483630, -2147483646),
			new Point(-2147483632, -2147483646),
			new Point(-2147483642, 0),
			new Point(-2147483634, 43200),
			new Point(-2147483632, -2147483646),
			new Point(-2147483640, 0),
			new Point(-2147483639, 0)
		};
		SegmentInfo = new ushort[11]
		{
			42244, 41732, 1, 24576, 32770, 42244, 4, 41732, 1, 24576,
			32768
		};
		ConnectionSites = new Point[5]
		{
			new Point(-2147483633, 0),
			new Point(-2147483626, 21600),
			new Point(-2147483631, -2147483646),
			new Point(-2147483629, 21600),
			new Point(-2147483630, -2147483646)
		};
		Guides = new ShapeGuide[23]
		{
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(8192, 328, 0, 0),
			new ShapeGuide(8192, 329, 0, 0),
			new ShapeGuide(32768, 21600, 0, 328),
			new ShapeGuide(32768, 21600, 0, 329),
			new ShapeGuide(24576, 327, 1027, 0),
			new ShapeGuide(57344, 328, 328, 1031),
			new ShapeGuide(8192, 327, 21600, 0),
			new ShapeGuide(24576, 1033, 1030, 0),
			new ShapeGuide(8193, 1029, 1, 2),
			new ShapeGuide(40975, 1028, 21600, 1033),
			new ShapeGuide(24576, 1034, 1033, 0),
			new ShapeGuide(24591, 1030, 1029, 21600),
			new ShapeGuide(32768, 21600, 0, 1036),
			new ShapeGuide(24576, 1029, 1030, 0),
			new ShapeGuide(8193, 1038, 1, 2),
			new ShapeGuide(24576, 1035, 1030, 0),
			new ShapeGuide(40960, 1035, 0, 1027),
			new ShapeGuide(24576, 1040, 1027, 0),
			new ShapeGuide(24576, 1039, 1033, 0),
			new ShapeGuide(8193, 327, 2, 7),
			new ShapeGuide(40960, 328, 0, 1044),
			new ShapeGuide(8193, 1030, 1, 2)
		};
		TextRects = new PointPair[1]
		{
			new PointPair(-2147483628, 2900, -2147483627, 18700)
		};
	}
}
