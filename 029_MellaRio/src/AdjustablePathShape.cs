/*
 * Draws a shape from a fixed path template on a 0 to 21600 grid, scaled to the shape's
 * whole-number bounds. Render merges PathToken values from the canvas list, keyed by codes 327 to
 * 332, over six built-in defaults and keeps the result in the instance field. The template and the
 * adjustments go into a PathGeometry2, which a ShapeRenderer9 draws with the outline colour and
 * rotation before the shared content rendering runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using System.Drawing.Drawing2D;

class AdjustablePathShape : ShapeRenderer4
{
	internal const int MinCoordinate = -2147483648;

	/// <summary>
	/// Current adjustments, one per code 327 to 332 in order. Render replaces the whole array
	/// whenever the canvas list has entries; otherwise it keeps whatever an earlier call stored.
	/// </summary>
	private int[] adjustValues = new int[6] { -10080, 24300, -3600, 4050, -1800, 4050 };

	private static readonly Point[] pathVertices = new Point[8]
	{
		new Point(0, 0),
		new Point(21600, 0),
		new Point(21600, 21600),
		new Point(0, 21600),
		new Point(0, 0),
		new Point(-2147483648, -2147483647),
		new Point(-2147483646, -2147483645),
		new Point(-2147483644, -2147483643)
	};

	private static readonly ushort[] pathSegments = new ushort[6] { 4, 24576, 32768, 2, 43520, 32768 };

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

	internal AdjustablePathShape(Canvas A_0, float A_1, float A_2, Shape A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Render()
	{
		// Bounds are truncated to whole numbers, so a left of 10.7 becomes 10. The float rectangle
		// is built from the truncated values.
		int left = (int)base.Shape.arxk();
		int top = (int)base.Shape.getY();
		int width = (int)base.Shape.getWidth();
		int height = (int)base.Shape.getHeight();
		RectangleF rect = new RectangleF(left, top, width, height);
		SmoothingMode smoothingMode = base.Canvas.SmoothingMode();
		base.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList adjs = base.Shape.canvas.aefw;
		int num = -10080;
		int num2 = 24300;
		int num3 = -3600;
		int num4 = 4050;
		int num5 = -1800;
		int num6 = 4050;
		// Each token with a known code replaces its default, and a later token overrides an
		// earlier one with the same code. Unknown codes are ignored. A value that Convert.ToInt32
		// cannot convert throws out of Render.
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
					case 331:
						num5 = Convert.ToInt32(obj.Value);
						break;
					case 332:
						num6 = Convert.ToInt32(obj.Value);
						break;
					}
				}
			}
			// The array is rebuilt even when no code matched, so a list holding only other codes
			// resets the field to the defaults.
			adjustValues = new int[6] { num, num2, num3, num4, num5, num6 };
		}
		PathGeometry2 geometry = new PathGeometry2(pathVertices, pathSegments, guides, adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
		// Writing White into the handler lasts beyond this call, and it is the outline colour
		// passed below.
		if (base.Shape.getSelectionHandler().HasFill())
		{
			base.Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 shapeRenderer = new ShapeRenderer9(ShapeKind3.BorderCallout2, left, top, width, height, base.Shape.arxi().avif(), base.Shape.arxi().avij(), base.Shape.getSelectionHandler().OutlineColor, geometry);
		shapeRenderer.Rotation = base.Shape.getAngle();
		shapeRenderer.Draw(base.Canvas, base.Shape, rect);
		base.RenderContent();
		base.Canvas.SetSmoothingMode(smoothingMode);
	}
}
