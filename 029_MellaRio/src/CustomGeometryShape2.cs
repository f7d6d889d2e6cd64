/*
 * Draws an item through a general custom-geometry renderer: the static tables, eight adjustment
 * values and the item's box go into a ShapeGeometry, and a ShapeRenderer3 built from that geometry
 * does the drawing. The render method scans the item's tokens for ids 327 through 334 and rebuilds
 * adjustValues from them, using a built-in default for each id that is absent. Antialiasing is
 * switched on for the whole draw, and the earlier smoothing mode is put back only after the base
 * class has rendered too.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CustomGeometryShape2 : ShapeRenderer2 {
	internal const int UnsetValue = int.MinValue;

	private static readonly Point[] Vertices = {
		new Point(0, 0),
		new Point(21600, 0),
		new Point(21600, 21600),
		new Point(0, 21600),
		new Point(0, 0),
		new Point(int.MinValue, (int)int.MinValue + 1),
		new Point((int)int.MinValue + 2, (int)int.MinValue + 3),
		new Point((int)int.MinValue + 4, (int)int.MinValue + 5),
		new Point((int)int.MinValue + 6, (int)int.MinValue + 7),
	};

	private static readonly ushort[] SegmentInfo = {
		4, 0x6000, 0x8010,
		3, 0xAA00, 0x8000,
	};

	private static readonly Point[] ConnectionPoints = {
		new Point(0x2A30, 0x0000),
		new Point(0x0000, 0x2A30),
		new Point(0x2A30, 0x5460),
		new Point(0x5460, 0x2A30),
		new Point(int.MinValue, (int)int.MinValue + 1),
	};

	/// <summary>
	/// Each entry holds one of 327 through 334, the same ids the render method reads from the
	/// item's tokens, in the same order as adjustValues.
	/// </summary>
	private static readonly ShapeGuide[] Formulas = {
		new ShapeGuide(0x2000, 327, 0, 0),
		new ShapeGuide(0x2000, 328, 0, 0),
		new ShapeGuide(0x2000, 329, 0, 0),
		new ShapeGuide(0x2000, 330, 0, 0),
		new ShapeGuide(0x2000, 331, 0, 0),
		new ShapeGuide(0x2000, 332, 0, 0),
		new ShapeGuide(0x2000, 333, 0, 0),
		new ShapeGuide(0x2000, 334, 0, 0),
	};

	private static readonly TextRect[] TextRects = { new TextRect(0x00000000, 0x00000000, 0x00005460, 0x00005460)};

	/// <summary>
	/// Same eight numbers as the defaults in the render method, with index 0 for id 327 up to index
	/// 7 for id 334.
	/// </summary>
	private int[] adjustValues = new int[]{
						   23400, 24400, 25200, 21600,
						   25200, 4050, 23400, 4050 };

	internal CustomGeometryShape2(Canvas context, float x, float y, ShapeNode node)
		: base(context, x, y, node) {
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		int left, top, width, height;
		RectangleF bounds;
		ArrayList adjustments;
		int adjust1;
		int adjust2;
		int adjust3;
		int adjust4;
		int adjust5;
		int adjust6;
		int adjust7;
		int adjust8;
		ShapeGeometry geometry;
		ShapeRenderer3 renderer;
		// Position and size are truncated to int, so a width of 10.7 becomes 10, and bounds is
		// built from the truncated values.
		left = (int)Item.apvh();
		top = (int)Item.apvj();
		width = (int)Item.apve();
		height = (int)Item.apvg();
		bounds = new RectangleF(left, top, width, height);
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

		adjustments = Item.Cursor.Items;
		adjust1 = 23400;
		adjust2 = 24400;
		adjust3 = 25200;
		adjust4 = 21600;
		adjust5 = 25200;
		adjust6 = 4050;
		adjust7 = 23400;
		adjust8 = 4050;
		// Ids outside 327–334 are ignored, and a repeated id keeps its last value. An empty list
		// leaves the field as it was, from construction or an earlier call. A non-empty list
		// resets every id it lacks to the default above.
		if (adjustments.Count > 0) {
			foreach (PathToken command in adjustments) {
				switch (command.Code) {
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
					case 333:
						adjust7 = Convert.ToInt32(command.Value);
						break;
					case 334:
						adjust8 = Convert.ToInt32(command.Value);
						break;
				}
			}
			adjustValues = new int[8] { adjust1, adjust2, adjust3, adjust4, adjust5, adjust6, adjust7, adjust8 };
		}

		geometry = new ShapeGeometry(CustomGeometryShape2.Vertices, CustomGeometryShape2.SegmentInfo, CustomGeometryShape2.Formulas, adjustValues, CustomGeometryShape2.TextRects,
						21600, 21600, int.MinValue, int.MinValue,
						CustomGeometryShape2.ConnectionPoints);
		// The fill is set to white when HasBorder() reports true, before GetTint() is read for the renderer
		// below.
		if (Item.Fill.HasBorder())
			Item.Fill.SetTint(Color.White);

		renderer = new ShapeRenderer3(ShapeKind.Callout3, left, top, width, height,
						Item.apvf().afur(), Item.apvf().afuv(),
						Item.Fill.GetTint(), geometry);
		renderer.afxm((float)Item.Rotation);
		renderer.afxm(Canvas, Item, bounds);
		// The base rendering also runs with antialiasing, because the saved mode is restored only
		// after it.
		base.RenderItem();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
