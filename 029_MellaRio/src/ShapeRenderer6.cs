/*
 * Draws a curved left arrow on a Canvas. Render reads the shape's bounds as integers and turns on
 * anti-aliasing. It fills three adjustment values from PathToken entries with codes 327, 328 and
 * 329. It then builds a PathGeometry2 from these values and the static tables, has a
 * ShapeRenderer9 draw it, renders the base content, and restores the earlier smoothing mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ShapeRenderer6 : ShapeRenderer4
{
	internal const int NoValue = -2147483648;

	/// <summary>
	/// Starts at the defaults and is replaced only when the token list is non-empty. A later Render
	/// with no tokens therefore reuses the last values.
	/// </summary>
	private int[] Adjustments = new int[]
	{
		13000,
		19400,
		7200
	};

	private static readonly Point[] Handles;

	private static readonly PointPair[] TextRects;

	private static readonly ShapeGuide[] Guides;

	private static readonly ushort[] Segments;

	private static readonly Point[] Vertices;

	internal ShapeRenderer6(Canvas A_0, float A_1, float A_2, Shape A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Render()
	{
		PathGeometry2 geometry;
		int a = (int)this.Shape.arxk();
		int b = (int)this.Shape.getY();
		int c = (int)this.Shape.getWidth();
		int d = (int)this.Shape.getHeight();
		RectangleF rectangleF = new RectangleF((float)a, (float)b, (float)c, (float)d);
		// The current mode is saved here and set back at the end of Render, so anti-aliasing
		// covers both the arrow and the base content.
		SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
		this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// These defaults match the field's initial array. Each branch below replaces only the
		// values its tokens supply.
		int a2 = 13000;
		int y2 = 19400;
		int x = 7200;
		if (this.Shape.canvas.aefw.Count > 0)
		{
			int count = this.Shape.canvas.aefw.Count;
			// With one token, its Code picks the slot: 327 the first, 328 the second, and any
			// other code the third. For example, a single token with code 500 and value 9000 gives
			// 13000, 19400, 9000.
			if (count == 1)
			{
				if (((PathToken)this.Shape.canvas.aefw[0]).Code == 327)
				{
					// Value goes through Convert.ToInt32, so a value that cannot be converted
					// throws before anything is drawn.
					a2 = Convert.ToInt32(((PathToken)this.Shape.canvas.aefw[0]).Value);
					y2 = 19400;
					x = 7200;
				}
				else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 328)
				{
					a2 = 13000;
					y2 = Convert.ToInt32(((PathToken)this.Shape.canvas.aefw[0]).Value);
					x = 7200;
				}
				else
				{
					a2 = 13000;
					y2 = 19400;
					x = Convert.ToInt32(((PathToken)this.Shape.canvas.aefw[0]).Value);
				}
			}
			else if (count == 2)
			{
				// Two tokens must come in one of these ordered code pairs. Any other pair, such as
				// 328 then 327, matches no branch and keeps all three defaults.
				if (((PathToken)this.Shape.canvas.aefw[0]).Code == 327 && ((PathToken)this.Shape.canvas.aefw[1]).Code == 328)
				{
					a2 = Convert.ToInt32(((PathToken)this.Shape.canvas.aefw[0]).Value);
					y2 = Convert.ToInt32(((PathToken)this.Shape.canvas.aefw[1]).Value);
					x = 7200;
				}
				else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 327 && ((PathToken)this.Shape.canvas.aefw[1]).Code == 329)
				{
					a2 = Convert.ToInt32(((PathToken)this.Shape.canvas.aefw[0]).Value);
					y2 = 19400;
					x = Convert.ToInt32(((PathToken)this.Shape.canvas.aefw[1]).Value);
				}
				else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 328 && ((PathToken)this.Shape.canvas.aefw[1]).Code == 329)
				{
					a2 = 13000;
					y2 = Convert.ToInt32(((PathToken)this.Shape.canvas.aefw[0]).Value);
					x = Convert.ToInt32(((PathToken)this.Shape.canvas.aefw[1]).Value);
				}
			}
			else if (count == 3)
			{
				// With three tokens, the values are taken by position and their codes are not
				// checked.
				a2 = Convert.ToInt32(((PathToken)this.Shape.canvas.aefw[0]).Value);
				y2 = Convert.ToInt32(((PathToken)this.Shape.canvas.aefw[1]).Value);
				x = Convert.ToInt32(((PathToken)this.Shape.canvas.aefw[2]).Value);
			}
			else
			{
				a2 = 13000;
				y2 = 19400;
				x = 7200;
			}
			this.Adjustments = new int[]
			{
				a2,
				y2,
				x
			};
		}
		// When the selection handler reports a fill, its outline color is set to White. That is
		// the color ShapeRenderer9 receives.
		if (this.Shape.getSelectionHandler().HasFill())
		{
			this.Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		// Every instance shares the static tables, and only Adjustments differs per shape. Both
		// int.MinValue arguments equal NoValue.
		geometry = new PathGeometry2(ShapeRenderer6.Vertices, ShapeRenderer6.Segments, ShapeRenderer6.Guides, this.Adjustments, ShapeRenderer6.TextRects, 21600, 21600, int.MinValue, int.MinValue, ShapeRenderer6.Handles);
		ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.CurvedLeftArrow, a, b, c, d, this.Shape.arxi().avif(), this.Shape.arxi().avij(), this.Shape.getSelectionHandler().OutlineColor, geometry);
		renderer.Rotation = this.Shape.getAngle();
		renderer.Draw(this.Canvas, this.Shape, rectangleF);
		base.RenderContent();
		this.Canvas.SetSmoothingMode(smoothingMode);
	}

	static ShapeRenderer6()
	{
		ShapeRenderer6.Handles = new Point[]
		{
			new Point(0, -2147483626),
			new Point(-2147483646, -2147483631),
			new Point(0, -2147483629),
			new Point(-2147483646, -2147483630),
			new Point(21600, -2147483633)
		};
		ShapeRenderer6.TextRects = new PointPair[]
		{
			new PointPair(2900, -2147483628, 18700, -2147483627)
		};
		// The first three guides name 327, 328 and 329, the same codes Render matches on tokens.
		ShapeRenderer6.Guides = new ShapeGuide[]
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
		ShapeRenderer6.Segments = new ushort[]
		{
			42244,
			1,
			41732,
			1,
			24576,
			32770,
			42244,
			4,
			41732,
			24576,
			32768
		};
		ShapeRenderer6.Vertices = new Point[]
		{
			new Point(-21600, 0),
			new Point(21600, -2147483643),
			new Point(0, 0),
			new Point(21600, -2147483639),
			new Point(21600, -2147483640),
			new Point(-21600, -2147483642),
			new Point(21600, -2147483634),
			new Point(21600, -2147483640),
			new Point(0, -2147483642),
			new Point(0, 0),
			new Point(-21600, 0),
			new Point(21600, -2147483643),
			new Point(-2147483636, -2147483633),
			new Point(-2147483646, -2147483637),
			new Point(-2147483646, -2147483631),
			new Point(0, -2147483629),
			new Point(-2147483646, -2147483630),
			new Point(-2147483646, -2147483632),
			new Point(-21600, -2147483642),
			new Point(21600, -2147483634),
			new Point(-2147483646, -2147483632),
			new Point(-2147483636, -2147483633)
		};
	}
}
