/*
 * Draws a shape from fixed template tables laid out in a 21600 by 21600 unit space, with up to six
 * adjustment values taken from the element's parameter list. Draw reads the element's bounds as
 * whole numbers and turns on antialiasing. It replaces the stored adjustment values when
 * parameters are present, then builds a ShapeGeometry from the static tables plus those values. It
 * hands that geometry to ShapeRenderer6 together with the element's line and fill settings, then
 * runs the base RenderShape and restores the caller's smoothing mode.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BlockArrowShape : ElementRenderer
{
	internal const int Unbounded = int.MinValue;

	/// <summary>
	/// Template points in the 21600-unit space, built once in the static constructor and shared by
	/// every instance.
	/// </summary>
	private static readonly Point[] Vertices;

	private static readonly ushort[] Commands;

	private static readonly Point[] ConnectionPoints;

	private static readonly ShapeGuide[] Segments;

	private static readonly PointPair[] TextRectangles;

	/// <summary>
	/// Defaults that Draw passes to ShapeGeometry; if a later Draw finds an empty parameter list,
	/// the array from the last override stays in use.
	/// </summary>
	private int[] adjustValues = new int[6]
	{
		-10080,
		24300,
		-3600,
		4050,
		-1800,
		4050
	};

	internal BlockArrowShape(Canvas context, float x, float y, DiagramShape shape)
		: base(context, x, y, shape)
	{
	}

	internal override void Draw()
	{
		// Bounds are cut to whole numbers, so an X of 10.7 is drawn from 10.
		int num = (int)element.X();
		int num2 = (int)element.Y();
		int num3 = (int)element.Width();
		int num4 = (int)element.Height();
		RectangleF rect = new RectangleF(num, num2, num3, num4);
		SmoothingMode smoothingMode = canvas.SmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList dJObjectCollection = element.Parameters.Items;
		int x = -10080;
		int y = 24300;
		int z = -3600;
		int xayAdjust = 4050;
		int aAdjust = -1800;
		int xayAdjust2 = 4050;

		// Each Draw with parameters starts every local from its default, so a code that is absent
		// falls back to the default, not to an earlier override. Codes other than 327 to 332 are
		// ignored, and a repeated code keeps its last value. Example: a single item with code 328
		// and value 20000 gives {-10080, 20000, -3600, 4050, -1800, 4050}.
		if (dJObjectCollection.Count > 0)
		{
			// The foreach casts every item to PathToken, so an item of any other type throws
			// InvalidCastException.
			foreach (PathToken item in dJObjectCollection)
			{
				switch (item.Code)
				{
				case 327:
					x = Convert.ToInt32(item.Value);
					break;
				case 328:
					y = Convert.ToInt32(item.Value);
					break;
				case 329:
					z = Convert.ToInt32(item.Value);
					break;
				case 330:
					xayAdjust = Convert.ToInt32(item.Value);
					break;
				case 331:
					aAdjust = Convert.ToInt32(item.Value);
					break;
				case 332:
					xayAdjust2 = Convert.ToInt32(item.Value);
					break;
				}
			}

			adjustValues = new int[6]
			{
				x,
				y,
				z,
				xayAdjust,
				aAdjust,
				xayAdjust2
			};
		}

		// The geometry is scaled from a 21600 by 21600 reference box; the two int.MinValue
		// arguments equal Unbounded.
		ShapeGeometry geometry = new ShapeGeometry(Vertices, Commands, Segments, adjustValues, TextRectangles, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);

		// This writes white into the element's own fill settings before the next line reads the
		// fill color, so the change outlives this call.
		if (element.Handles().IsAutomatic())
		{
			element.Handles().FillColor(Color.White);
		}

		ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind6.BorderCallout2, num, num2, num3, num4, element.Spacing().LineColor(), element.Spacing().LineWidth(), element.Handles().FillColor(), geometry);
		renderer.AssignAngle((float)element.Angle());
		renderer.Render(canvas, element, rect);
		
		base.RenderShape();
		// Restored only after the base rendering, so RenderShape also draws with antialiasing.
		canvas.SetSmoothingMode(smoothingMode);
	}

	static BlockArrowShape()
	{
		Vertices = new Point[8]
		{
			new Point(0, 0),
			new Point(21600, 0),
			new Point(21600, 21600),
			new Point(0, 21600),
			new Point(0, 0),
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645),
			new Point(-2147483644, -2147483643)
		};
		Commands = new ushort[6]
		{
			4,
			24576,
			32768,
			2,
			43520,
			32768
		};
		// Midpoints of the top, left, bottom and right edges in the 21600-unit space, followed by
		// one entry starting at int.MinValue.
		ConnectionPoints = new Point[5]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(int.MinValue, -2147483647)
		};
		// One guide for each code from 327 through 334.
		Segments = new ShapeGuide[8]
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
		// A single text area covering the whole reference box.
		TextRectangles = new PointPair[1]
		{
			new PointPair(0, 0, 21600, 21600)
		};
	}
}
