/*
 * Draws a shape from fixed template tables laid out in a 21600 by 21600 unit space, with four
 * adjustment values read from the element's Adjustments list. Draw follows the same sequence as
 * the block arrow renderer. It takes the integer bounds and turns on antialiasing. It overrides
 * the adjustment values when items exist, builds a ShapeGeometry from the static tables, and
 * renders it through ShapeRenderer6 with its own shape kind. Then it runs RenderShape and restores
 * the smoothing mode.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedArrowShape : ElementRenderer
{
	internal const int Unbounded = int.MinValue;

	private static readonly Point[] Vertices;

	private static readonly ushort[] Commands;

	private static readonly Point[] ConnectionPoints;

	private static readonly ShapeGuide[] Segments;

	private static readonly PointPair[] TextRectangles;

	/// <summary>
	/// Defaults used until Draw sees a non-empty Adjustments list; after that, the last override
	/// persists for later calls that find the list empty.
	/// </summary>
	private int[] adjustValues = new int[4]
	{
		-8280,
		24300,
		-1800,
		4050
	};

	internal NotchedArrowShape(Canvas context, float x, float y, DiagramShape shape)
		: base(context, x, y, shape)
	{
	}

	internal override void Draw()
	{
		int num = (int)element.X();
		int num2 = (int)element.Y();
		int num3 = (int)element.Width();
		int num4 = (int)element.Height();
		RectangleF rect = new RectangleF(num, num2, num3, num4);
		SmoothingMode smoothingMode = canvas.SmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList dJObjectCollection = element.Adjustments.Items;
		int x = -8280;
		int y = 24300;
		int z = -1800;
		int aAdjust = 4050;

		// Each override pass restarts from the defaults, so any code from 327 to 330 that is
		// missing reverts to its default. Other ids are skipped, and for duplicates the last one
		// wins. Example: id 329 with value -900 gives {-8280, 24300, -900, 4050}.
		if (dJObjectCollection.Count > 0)
		{
			// Items must be ShapeProperty or the foreach cast throws InvalidCastException.
			foreach (ShapeProperty item in dJObjectCollection)
			{
				switch (item.GetId())
				{
				case 327:
					// Convert.ToInt32 rounds fractional numbers and throws on text that is not
					// numeric.
					x = Convert.ToInt32(item.GetValue());
					break;
				case 328:
					y = Convert.ToInt32(item.GetValue());
					break;
				case 329:
					z = Convert.ToInt32(item.GetValue());
					break;
				case 330:
					aAdjust = Convert.ToInt32(item.GetValue());
					break;
				}
			}

			adjustValues = new int[4]
			{
				x,
				y,
				z,
				aAdjust
			};
		}

		// The width and height of 21600 set the reference box the template is scaled from.
		ShapeGeometry geometry = new ShapeGeometry(Vertices, Commands, Segments, adjustValues, TextRectangles, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);

		// Sets white on the element's fill settings themselves before they are read, so later
		// draws see white too.
		if (element.Handles().IsAutomatic())
		{
			element.Handles().FillColor(Color.White);
		}

		ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind6.AccentCallout1, num, num2, num3, num4, element.Spacing().LineColor(), element.Spacing().LineWidth(), element.Handles().FillColor(), geometry);
		renderer.AssignAngle((float)element.Angle());
		renderer.Render(canvas, element, rect);
		
		base.RenderShape();
		canvas.SetSmoothingMode(smoothingMode);
	}

	static NotchedArrowShape()
	{
		// Points in the 21600-unit space; the later entries use values starting at int.MinValue in
		// place of plain coordinates.
		Vertices = new Point[9]
		{
			new Point(0, 0),
			new Point(21600, 0),
			new Point(21600, 21600),
			new Point(0, 21600),
			new Point(0, 0),
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645),
			new Point(-2147483646, 0),
			new Point(-2147483646, 21600)
		};
		Commands = new ushort[9]
		{
			4,
			24576,
			32784,
			1,
			43520,
			32768,
			1,
			43520,
			32803
		};
		// Edge midpoints in the order top, left, bottom, right.
		ConnectionPoints = new Point[5]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(int.MinValue, -2147483647)
		};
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
		TextRectangles = new PointPair[1]
		{
			new PointPair(0, 0, 21600, 21600)
		};
	}
}
