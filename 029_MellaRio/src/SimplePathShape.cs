/*
 * Draws a shape from a fixed path template on a 0 to 21600 grid, scaled to the shape's
 * whole-number bounds, with four adjustment values taken from the canvas token list under codes
 * 327 to 330. Render merges those tokens over built-in defaults and stores the result in the
 * instance field. It then builds a PathGeometry2 from the template and the adjustments and passes
 * it to a ShapeRenderer9 with the outline colour and rotation, before the shared content is drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

class SimplePathShape : ShapeRenderer4
{
	internal const int MinCoordinate = -2147483648;

	/// <summary>
	/// Holds the four current adjustments, in the order of codes 327 to 330. They persist between
	/// calls when the canvas list is empty.
	/// </summary>
	private int[] adjustValues = new int[4] { -8280, 24300, -1800, 4050 };

	private static readonly Point[] pathVertices = new Point[9]
	{
		new Point(0, 0),
		new Point(21600, 0),
		new Point(21600, 21600),
		new Point(0, 21600),
		new Point(0, 0),
		new Point(-2147483648, -2147483647),
		new Point(-2147483646, -2147483645),
		new Point(-2147483646, 0),
		new Point(-2147483646, 21600)
	};

	private static readonly ushort[] pathSegments = new ushort[9] { 4, 24576, 32784, 1, 43520, 32768, 1, 43520, 32803 };

	private static readonly Point[] connectionSites = new Point[5]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800),
		new Point(-2147483648, -2147483647)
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

	internal SimplePathShape(Canvas A_0, float A_1, float A_2, Shape A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Render()
	{
		// Truncation to int drops fractions, so a width of 99.9 draws as 99.
		int left = (int)base.Shape.arxk();
		int top = (int)base.Shape.getY();
		int width = (int)base.Shape.getWidth();
		int height = (int)base.Shape.getHeight();
		RectangleF rect = new RectangleF(left, top, width, height);
		SmoothingMode smoothingMode = base.Canvas.SmoothingMode();
		base.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList adjs = base.Shape.canvas.aefw;
		int num = -8280;
		int num2 = 24300;
		int num3 = -1800;
		int num4 = 4050;
		// Codes other than 327 to 330 are ignored, since only four adjustments are kept. Among
		// duplicate codes, the last token wins.
		if (base.Shape.canvas.aefw.Count > 0)
		{
			IEnumerator enumerator = adjs.GetEnumerator();
			using (IDisposable disposable = enumerator as IDisposable)
			{
				while (enumerator.MoveNext())
				{
					PathToken obj = (PathToken)enumerator.Current;
					switch (obj.Code)
					{
					case 327:
						num = Convert.ToInt32(obj.Value);
						break;
					case 328:
						num2 = Convert.ToInt32(obj.Value);
						break;
					case 329:
						num3 = Convert.ToInt32(obj.Value);
						break;
					case 330:
						num4 = Convert.ToInt32(obj.Value);
						break;
					}
				}
			}
			// The array is replaced even when no code matched, which resets it to the defaults.
			adjustValues = new int[4] { num, num2, num3, num4 };
		}
		PathGeometry2 geometry = new PathGeometry2(pathVertices, pathSegments, guides, adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
		// Setting White on the handler is lasting, and it feeds the outline colour argument below.
		if (base.Shape.getSelectionHandler().HasFill())
		{
			base.Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 shapeRenderer = new ShapeRenderer9(ShapeKind3.AccentCallout1, left, top, width, height, base.Shape.arxi().avif(), base.Shape.arxi().avij(), base.Shape.getSelectionHandler().OutlineColor, geometry);
		shapeRenderer.Rotation = base.Shape.getAngle();
		shapeRenderer.Draw(base.Canvas, base.Shape, rect);
		base.RenderContent();
		base.Canvas.SetSmoothingMode(smoothingMode);
	}
}
