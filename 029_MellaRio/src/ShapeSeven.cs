/*
 * Renders a fixed outline defined by static geometry tables, with three adjustable integers whose
 * third default is 7200. Render takes the integers from PathToken entries in the canvas's aefw
 * list, keyed by codes 327, 328 and 329, and keeps defaults where no matching token is given. It
 * combines them with the tables into a PathGeometry2 and passes that to a ShapeRenderer9 along
 * with the shape's position, size, outline color and angle. The tables live in static fields
 * filled once, whereas adjustValues belongs to the instance and survives between calls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeSeven : ShapeRenderer4
{
	internal const int MinIntValue = -2147483648;
	private static readonly Point[] Vertices;
	private static readonly ushort[] SegmentInfo;
	private static readonly Point[] ConnectionSites;
	private static readonly ShapeGuide[] Guides;
	/// <summary>
	/// Starting values, and also what a later call keeps using when aefw is empty, because the
	/// array is replaced only when tokens are present.
	/// </summary>
	private int[] adjustValues = new int[3] { 13000, 19400, 7200 };
	private static readonly PointPair[] TextRects;

	internal ShapeSeven(Canvas canvas, float startX, float startY, Shape shape)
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
		// The mode in effect before drawing is restored at the end of Render, so callers see their
		// own setting again once the shape and its content are done.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int adjust1 = 13000;
		int adjust2 = 19400;
		int adjust3 = 7200;
		if (Shape.canvas.aefw.Count > 0)
		{
			// A single token is routed by its Code. 327 sets the first value and 328 the second,
			// and anything else, including 329, sets the third. For instance, one token with code
			// 328 and value 20000 gives 13000, 20000, 7200.
			switch (Shape.canvas.aefw.Count)
			{
			case 1:
				if (((PathToken)Shape.canvas.aefw[0]).Code == 327)
				{
					adjust1 = Convert.ToInt32(((PathToken)Shape.canvas.aefw[0]).Value);
					adjust2 = 19400;
					adjust3 = 7200;
				}
				else if (((PathToken)Shape.canvas.aefw[0]).Code == 328)
				{
					adjust1 = 13000;
					adjust2 = Convert.ToInt32(((PathToken)Shape.canvas.aefw[0]).Value);
					adjust3 = 7200;
				}
				else
				{
					adjust1 = 13000;
					adjust2 = 19400;
					adjust3 = Convert.ToInt32(((PathToken)Shape.canvas.aefw[0]).Value);
				}
				break;
			// Only the three ascending code pairs are recognised; any other pair leaves all three
			// values at their defaults, and those are stored below.
			case 2:
				if (((PathToken)Shape.canvas.aefw[0]).Code == 327 && ((PathToken)Shape.canvas.aefw[1]).Code == 328)
				{
					adjust1 = Convert.ToInt32(((PathToken)Shape.canvas.aefw[0]).Value);
					adjust2 = Convert.ToInt32(((PathToken)Shape.canvas.aefw[1]).Value);
					adjust3 = 7200;
				}
				else if (((PathToken)Shape.canvas.aefw[0]).Code == 327 && ((PathToken)Shape.canvas.aefw[1]).Code == 329)
				{
					adjust1 = Convert.ToInt32(((PathToken)Shape.canvas.aefw[0]).Value);
					adjust2 = 19400;
					adjust3 = Convert.ToInt32(((PathToken)Shape.canvas.aefw[1]).Value);
				}
				else if (((PathToken)Shape.canvas.aefw[0]).Code == 328 && ((PathToken)Shape.canvas.aefw[1]).Code == 329)
				{
					adjust1 = 13000;
					adjust2 = Convert.ToInt32(((PathToken)Shape.canvas.aefw[0]).Value);
					adjust3 = Convert.ToInt32(((PathToken)Shape.canvas.aefw[1]).Value);
				}
				break;
			// With three tokens each value comes from its list position, whatever codes the tokens
			// carry.
			case 3:
				adjust1 = Convert.ToInt32(((PathToken)Shape.canvas.aefw[0]).Value);
				adjust2 = Convert.ToInt32(((PathToken)Shape.canvas.aefw[1]).Value);
				adjust3 = Convert.ToInt32(((PathToken)Shape.canvas.aefw[2]).Value);
				break;
			// Lists longer than three tokens fall back to all defaults. Those defaults are then
			// stored, replacing values from an earlier call.
			default:
				adjust1 = 13000;
				adjust2 = 19400;
				adjust3 = 7200;
				break;
			}
			// A fresh array is stored, so the geometry below and any later Render call with an
			// empty aefw both use these values.
			adjustValues = new int[3] { adjust1, adjust2, adjust3 };
		}
		PathGeometry2 geometry = new PathGeometry2(Vertices, SegmentInfo, Guides, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);
		// The White outline is written into the selection handler before it is read for the
		// renderer, so filled shapes always get a White outline here. The handler also keeps that
		// color afterwards.
		if (Shape.getSelectionHandler().HasFill())
		{
			Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 renderer = new ShapeRenderer9((ShapeKind3)104, x, y, width, height, Shape.arxi().avif(), Shape.arxi().avij(), Shape.getSelectionHandler().OutlineColor, geometry);
		// The angle is applied before Draw runs, so the geometry is drawn rotated.
		renderer.Rotation = Shape.getAngle();
		renderer.Draw(Canvas, Shape, bounds);
		// Content is rendered while anti-aliasing is still on, and after the outline, so anything
		// it draws goes on top.
		base.RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	/// <summary>
	/// Executed once per program run before the class is first used. The tables are shared by every
	/// ShapeSeven, and their 22 vertices, 11 segment codes, 5 sites, 23 guides and 1 text rectangle
	/// are fed unchanged to each geometry.
	/// </summary>
	static ShapeSeven()
	{
		Vertices = new Point[22]
		{
			new Point(0, -21600),
			new Point(-2147483643, 21600),
			new Point(0, 0),
			new Point(-2147483639, 21600),
			new Point(-2147483640, 21600),
			new Point(-2147483642, -21600),
			new Point(-2147483634, 21600),
			new Point(-2147483640, 21600),
			new Point(-2147483642, 0),
			new Point(0, 0),
			new Point(0, -21600),
			new Point(-2147483643, 21600),
			new Point(-2147483633, -2147483636),
			new Point(-2147483637, -2147483646),
			new Point(-2147483631, -2147483646),
			new Point(-2147483629, 0),
			new Point(-2147483630, -2147483646),
			new Point(-2147483632, -2147483646),
			new Point(-2147483642, -21600),
			new Point(-2147483634, 21600),
			new Point(-2147483632, -2147483646),
			new Point(-2147483633, -2147483636)
		};
		SegmentInfo = new ushort[11]
		{
			41732, 1, 42244, 1, 24576, 32770, 41732, 4, 42244, 24576,
			32768
		};
		ConnectionSites = new Point[5]
		{
			new Point(-2147483629, 0),
			new Point(-2147483631, -2147483646),
			new Point(-2147483626, 0),
			new Point(-2147483633, 21600),
			new Point(-2147483630, -2147483646)
		};
		Guides = new ShapeGuide[23]
		{
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(8192, 328, 0, 0),
			new ShapeGuide(8192, 329, 0, 0),
			new ShapeGuide(32768, 21600, 0, 328),
			new ShapeGuide(8192, 329, 0, 0),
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
