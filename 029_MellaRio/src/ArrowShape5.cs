/*
 * Draws an arrow-style shape from a square outline with four adjustment values, always through the
 * guide-driven path renderer. Render collects adjustments from the canvas's aefw token list into
 * adjustValues and builds a PathGeometry2 from static tables shared by every instance. It passes
 * that geometry to ShapeRenderer9 with the shape's stroke, outline colour and rotation, then draws
 * the label with the inherited RenderContent. The previous smoothing mode is restored once drawing
 * finishes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape5 : ShapeRenderer4
{
	internal const int UnboundedMarker = -2147483648;

	private static readonly Point[] vertices;

	private static readonly ushort[] segmentInfo;

	private static readonly Point[] connectionPoints;

	private static readonly ShapeGuide[] guides;

	private static readonly PointPair[] textRects;

	/// <summary>
	/// Per-instance values that are replaced only when tokens exist, so they persist across calls
	/// that have an empty list.
	/// </summary>
	private int[] adjustValues = new int[4]
	{
		-1800,
		24300,
		-1800,
		4050
	};

	static ArrowShape5()
	{
		// The first five points trace the corners of the 21600 square and close back at the
		// origin. The last two are marker entries.
		vertices = new Point[7]
		{
			new Point(0, 0),
			new Point(21600, 0),
			new Point(21600, 21600),
			new Point(0, 21600),
			new Point(0, 0),
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645)
		};
		segmentInfo = new ushort[6]
		{
			4,
			24576,
			32768,
			1,
			43520,
			32768
		};
		// Midpoints of the top, left, bottom and right edges, followed by one marker entry.
		connectionPoints = new Point[5]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(int.MinValue, -2147483647)
		};
		guides = new ShapeGuide[8]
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
		textRects = new PointPair[1]
		{
			new PointPair(0, 0, 21600, 21600)
		};
	}

	internal ArrowShape5(Canvas canvas, float offsetX, float offsetY, Shape shape)
		: base(canvas, offsetX, offsetY, shape)
	{
	}

	internal override void Render()
	{
		int num = (int)Shape.arxk();
		int num2 = (int)Shape.getY();
		int num3 = (int)Shape.getWidth();
		int num4 = (int)Shape.getHeight();
		RectangleF rect = new RectangleF((int)num, (int)num2, (int)num3, (int)num4);
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList tokens = Shape.canvas.aefw;
		// The locals start from the defaults on each call. A token list that names only some codes
		// therefore leaves the others at the defaults rather than at the previous call's values.
		int num5 = -1800;
		int num6 = 24300;
		int num7 = -1800;
		int num8 = 4050;
		if (Shape.canvas.aefw.Count > 0)
		{
			foreach (PathToken token in tokens)
			{
				// Codes 327 to 330 fill the four slots in order, and other codes are ignored. When
				// a code repeats, the last token wins.
				switch (token.Code)
				{
				case 327:
					num5 = Convert.ToInt32(token.Value);
					break;
				case 328:
					num6 = Convert.ToInt32(token.Value);
					break;
				case 329:
					num7 = Convert.ToInt32(token.Value);
					break;
				case 330:
					num8 = Convert.ToInt32(token.Value);
					break;
				}
			}
			this.adjustValues = new int[4]
			{
				num5,
				num6,
				num7,
				num8
			};
		}
		PathGeometry2 geometry = new PathGeometry2(vertices, segmentInfo, guides, adjustValues, textRects, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
		// Forces a white outline on filled shapes, and the handler keeps this colour after the
		// call.
		if (Shape.getSelectionHandler().HasFill())
		{
			Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 renderer = new ShapeRenderer9((ShapeKind3)180, num, num2, num3, num4, Shape.arxi().avif(), Shape.arxi().avij(), Shape.getSelectionHandler().OutlineColor, geometry);
		renderer.Rotation = Shape.getAngle();
		renderer.Draw(Canvas, Shape, rect);
		RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
