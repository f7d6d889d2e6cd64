/*
 * Draws a shape on a fixed 21600×21600 grid, using static tables for vertices, segments, formulas,
 * text area and connection points. Draw reads up to six adjustment values from the item's tokens
 * by code, replacing the defaults it finds. It then hands the geometry, outline, fill and rotation
 * to a renderer and draws the item's text. Smoothing is switched to anti-aliasing for the drawing
 * and restored at the end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GuidedPresetShape : ShapeRenderer2
{
	internal GuidedPresetShape(Canvas context, float x, float y, ShapeNode node) : base(context, x, y, node)
	{
	}

	internal override void Draw()
	{
		// Bounds are truncated to whole units, so a left of 10.7 becomes 10.
		int x = (int)Item.GetLeft();
		int y = (int)Item.GetTop();
		int width = (int)Item.GetWidth();
		int height = (int)Item.GetHeight();
		RectangleF rect = new RectangleF((float)x, (float)y, (float)width, (float)height);
		SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList adjustValueList = Item.Cursor.Items;
		int adjust1 = -10080;
		int adjust2 = 24300;
		int adjust3 = -3600;
		int adjust4 = 4050;
		int adjust5 = -1800;
		int adjust6 = 4050;
		// The array is rebuilt from the defaults on each call, so values from an earlier call
		// never carry over. Unknown codes are ignored, and a repeated code keeps its last value.
		// With no tokens, the field's initial values, which equal these defaults, are used.
		if (Item.Cursor.Items.Count > 0)
		{
			foreach (PathToken command in adjustValueList)
			{
				switch (command.Code)
				{
				case 327:
					adjust1 = Convert.ToInt32(command.Value);
					break;
				case 328:
					adjust2 = Convert.ToInt32(command.Value);
					break;
				case 329:
					adjust3 = Convert.ToInt32(command.Value);
					break;
				case 330:
					adjust4 = Convert.ToInt32(command.Value);
					break;
				case 331:
					adjust5 = Convert.ToInt32(command.Value);
					break;
				case 332:
					adjust6 = Convert.ToInt32(command.Value);
					break;
				}
			}
			this.adjustValues = new int[]
			{
				adjust1,
				adjust2,
				adjust3,
				adjust4,
				adjust5,
				adjust6
			};
		}
		ShapeGeometry shape = new ShapeGeometry(GuidedPresetShape.vertices, GuidedPresetShape.segmentInfo, GuidedPresetShape.formulas, this.adjustValues, GuidedPresetShape.textRects, 21600, 21600, int.MinValue, int.MinValue, GuidedPresetShape.connectionPoints);
		// An automatic fill is replaced with white on the item itself before its color is read.
		if (Item.GetFill().IsAutomatic())
		{
			Item.GetFill().SetColor(Color.White);
		}
		ShapeRenderer3 renderer = new ShapeRenderer3(ShapeKind.Callout2, x, y, width, height, Item.GetLine().GetColor(), Item.GetLine().GetWidth(), Item.GetFill().GetColor(), shape);
		renderer.SetRotation((float)Item.GetRotation());
		renderer.Render(Canvas, Item, rect);
		// The base text rendering runs after the shape so the text is drawn over it.
		base.RenderItem();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	static GuidedPresetShape()
	{
		// The first five vertices trace the grid square and return to the origin. The remaining
		// three use consecutive values starting at int.MinValue, the value of FormulaMarker.
		GuidedPresetShape.vertices = new Point[]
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
		GuidedPresetShape.segmentInfo = new ushort[]
		{
			4,
			24576,
			32784,
			2,
			43520,
			32768
		};
		// The first four connection points are the midpoints of the square's edges.
		GuidedPresetShape.connectionPoints = new Point[]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(int.MinValue, -2147483647)
		};
		GuidedPresetShape.formulas = new ShapeGuide[]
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
		GuidedPresetShape.textRects = new TextRect[]
		{
			new TextRect(0, 0, 21600, 21600)
		};
	}

	internal const int FormulaMarker = -2147483648;

	private static readonly Point[] vertices;

	private static readonly ushort[] segmentInfo;

	private static readonly Point[] connectionPoints;

	private static readonly ShapeGuide[] formulas;

	private static readonly TextRect[] textRects;

	private int[] adjustValues = new int[]
	{
		-10080,
		24300,
		-3600,
		4050,
		-1800,
		4050
	};
}
