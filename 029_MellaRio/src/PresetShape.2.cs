/*
 * Draws a preset shape from static tables in a 21600 by 21600 coordinate space. The tables hold
 * vertices, segment codes, connection sites, eight formulas keyed to adjustment ids 327 to 334,
 * and one text rectangle. Draw overrides default values with the element's adjustment properties
 * by id, packs them into adjustValues and builds a ShapeGeometry from the tables. It passes that
 * geometry with the element's line and handle settings to a ShapeRenderer6, then calls the base
 * RenderShape. Anti-aliasing is switched on for the drawing, and the caller's smoothing mode is
 * restored at the end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShape : ElementRenderer
{
	/// <summary>
	/// Equals int.MinValue, the value passed twice to ShapeGeometry and used as a coordinate in
	/// Vertices and ConnectionSites.
	/// </summary>
	internal const int FormulaMarker = -2147483648;

	private static readonly Point[] Vertices;

	private static readonly ushort[] SegmentInfo;

	private static readonly Point[] ConnectionSites;

	private static readonly ShapeGuide[] Formulas;

	private static readonly PointPair[] TextRects;

	/// <summary>
	/// Draw replaces this array only when the element has adjustments, so otherwise the values from
	/// the last such call are reused.
	/// </summary>
	private int[] adjustValues = new int[8] { 23400, 24400, 25200, 21600, 25200, 4050, 23400, 4050 };

	internal PresetShape(Canvas obj, float left, float top, DiagramShape effList)
		: base(obj, left, top, effList)
	{
	}

	internal override void Draw()
	{
		// Casting to int truncates any fractional position or size.
		int left = (int)element.X();
		int top = (int)element.Y();
		int width = (int)element.Width();
		int height = (int)element.Height();
		RectangleF rc = new RectangleF(left, top, width, height);
		canvas.ResetTransform();
		SmoothingMode smoothingMode = canvas.SmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList adjustments = element.Geometry.Adjustments;
		int value = 23400;
		int value2 = 24400;
		int value3 = 25200;
		int value4 = 21600;
		int value5 = 25200;
		int value6 = 4050;
		int value7 = 23400;
		int value8 = 4050;
		// Ids outside 327 to 334 are ignored, and a repeated id keeps its last value. Ids that are
		// absent fall back to the local defaults, not to the previous adjustValues.
		if (adjustments.Count > 0)
		{
			IEnumerator enumerator = adjustments.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ShapeProperty property = (ShapeProperty)enumerator.Current;
					switch (property.Id())
					{
						case 327:
							value = Convert.ToInt32(property.Value());
							break;
						case 328:
							value2 = Convert.ToInt32(property.Value());
							break;
						case 329:
							value3 = Convert.ToInt32(property.Value());
							break;
						case 330:
							value4 = Convert.ToInt32(property.Value());
							break;
						case 331:
							value5 = Convert.ToInt32(property.Value());
							break;
						case 332:
							value6 = Convert.ToInt32(property.Value());
							break;
						case 333:
							value7 = Convert.ToInt32(property.Value());
							break;
						case 334:
							value8 = Convert.ToInt32(property.Value());
							break;
					}
				}
			}
			finally
			{
				// Disposes the enumerator if it supports IDisposable, as foreach would.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			adjustValues = new int[8] { value, value2, value3, value4, value5, value6, value7, value8 };
		}
		ShapeGeometry pathLst = new ShapeGeometry(Vertices, SegmentInfo, Formulas, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);
		// An element whose handles are at their default gets white handles before the renderer
		// reads the color.
		if (element.Handles().IsDefault())
		{
			element.Handles().SetColor(Color.White);
		}
		ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind6.home, left, top, width, height, element.Spacing().LineColor(), element.Spacing().LineWidth(), element.Handles().GetColor(), pathLst);
		renderer.AssignAngle((float)element.Angle());
		renderer.Render(canvas, element, rc);
		// This runs before the smoothing mode is restored, so it also draws with anti-aliasing.
		base.RenderShape();
		canvas.SetSmoothingMode(smoothingMode);
	}

	static PresetShape()
	{
		// The first five points trace the square's corners and close back at the origin. The later
		// entries use coordinates starting at int.MinValue.
		Vertices = new Point[11]
		{
			new Point(0, 0),
			new Point(21600, 0),
			new Point(21600, 21600),
			new Point(0, 21600),
			new Point(0, 0),
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645),
			new Point(-2147483644, -2147483643),
			new Point(-2147483642, -2147483641),
			new Point(-2147483642, 0),
			new Point(-2147483642, 21600)
		};
		SegmentInfo = new ushort[9] { 4, 24576, 32768, 3, 43520, 32768, 1, 43520, 32803 };
		ConnectionSites = new Point[5]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(int.MinValue, -2147483647)
		};
		// Each entry names one adjustment id in the same order as adjustValues.
		Formulas = new ShapeGuide[8]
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
		TextRects = new PointPair[1]
		{
			new PointPair(0, 0, 21600, 21600)
		};
	}
}
