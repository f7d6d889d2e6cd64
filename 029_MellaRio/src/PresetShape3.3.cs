/*
 * Draws one preset shape of kind BorderCallout1. It builds a ShapeGeometry from fixed tables in a
 * 21600 by 21600 coordinate space plus four adjust values read from the item's cursor tokens. It
 * passes that geometry, the item's box and its line and fill settings to a ShapeRenderer3, which
 * applies rotation and draws. Anti-aliasing is switched on only for the duration of the call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShape3 : ShapeRenderer2
{
	/// <summary>
	/// Sentinel base value; the table entries NoValue through NoValue + 3 are kept apart from the
	/// real coordinates, which all lie between 0 and 21600.
	/// </summary>
	internal const int NoValue = int.MinValue;

	/// <summary>
	/// The first five points trace the square's border from (0,0) round and back to (0,0).
	/// </summary>
	private static readonly Point[] Vertices = new Point[]
	{
		new Point(0, 0),
		new Point(21600, 0),
		new Point(21600, 21600),
		new Point(0, 21600),
		new Point(0, 0),
		new Point(NoValue, NoValue + 1),
		new Point(NoValue + 2, NoValue + 3)
	};

	private static readonly ushort[] SegmentInfo = new ushort[] { 0x0004, 0x6000, 0x8000, 0x0001, 0xAA00, 0x8000 };

	/// <summary>
	/// Midpoints of the top, left, bottom and right edges of the 21600 square.
	/// </summary>
	private static readonly Point[] ConnectionSites = new Point[]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800),
		new Point(NoValue, NoValue + 1)
	};

	/// <summary>
	/// One guide for each code from 327 to 334; codes 327 to 330 are the same ones Render reads
	/// from the cursor tokens.
	/// </summary>
	private static readonly ShapeGuide[] Formulas = new ShapeGuide[]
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

	/// <summary>
	/// The text area covers the whole 21600 square.
	/// </summary>
	private static readonly TextRect[] TextRects = new TextRect[] { new TextRect(0, 0, 21600, 21600) };

	/// <summary>
	/// Kept across calls: Render replaces this array only when the item has cursor tokens, so an
	/// item whose tokens later become empty keeps the last values read, not these defaults.
	/// </summary>
	private int[] adjustValues = new int[] { -8280, 24300, -1800, 4050 };

	internal PresetShape3(Canvas context, float x, float y, ShapeNode node) : base(context, x, y, node)
	{
	}

	internal override void Render()
	{
		// Position and size are truncated to whole numbers, so a left of 10.7 becomes 10, and
		// bounds is built from the truncated values.
		int left = (int)Item.GetLeft();
		int top = (int)Item.GetTop();
		int width = (int)Item.GetWidth();
		int height = (int)Item.GetHeight();
		RectangleF bounds = new RectangleF(left, top, width, height);
		Canvas.SaveState();
		// The previous smoothing mode is saved so it can be put back after drawing.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

		// Tokens with codes 327 to 330 each override one default, and when a code repeats the last
		// token wins. Other codes are ignored, but every token must be a PathToken or the foreach
		// cast throws.
		ArrayList adjustments = Item.Cursor.Items;
		int adjust1 = -8280;
		int adjust2 = 24300;
		int adjust3 = -1800;
		int adjust4 = 4050;
		if (adjustments.Count > 0)
		{
			foreach (PathToken command in adjustments)
			{
				if (command.Code == 327)
				{
					// For a double value, Convert.ToInt32 rounds to the nearest even integer (2.5
					// becomes 2) and throws if the value cannot be converted.
					adjust1 = Convert.ToInt32(command.Value);
				}
				if (command.Code == 328)
				{
					adjust2 = Convert.ToInt32(command.Value);
				}
				if (command.Code == 329)
				{
					adjust3 = Convert.ToInt32(command.Value);
				}
				if (command.Code == 330)
				{
					adjust4 = Convert.ToInt32(command.Value);
				}
			}
			// A code missing from the tokens falls back to its default here, not to the previous
			// field value.
			adjustValues = new int[] { adjust1, adjust2, adjust3, adjust4 };
		}

		ShapeGeometry geometry = new ShapeGeometry(Vertices, SegmentInfo, Formulas, adjustValues, TextRects, 21600, 21600, NoValue, NoValue, ConnectionSites);
		// An automatic fill is set to white on the item itself, so the change persists after
		// rendering.
		if (Item.GetFillFormat().IsAutomatic())
		{
			Item.GetFillFormat().SetColor(Color.White);
		}

		ShapeRenderer3 renderer = new ShapeRenderer3(ShapeKind.BorderCallout1, left, top, width, height, Item.GetLine().GetColor(), Item.GetLine().GetWidth(), Item.GetFillFormat().GetColor(), geometry);
		renderer.SetRotation((float)Item.GetRotation());
		renderer.Draw(Canvas, Item, bounds);
		// Base rendering runs after the shape body is drawn, while anti-aliasing is still on.
		base.RenderItem();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
