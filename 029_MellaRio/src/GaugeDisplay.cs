/*
 * Draws a curved up-arrow through a table-driven geometry. Render reads the item's bounds and up
 * to three adjustment tokens. It builds a ShapeGeometry from the static vertex, segment, formula,
 * handle and text-rectangle tables plus those adjustments, and hands it to ShapeRenderer3 with the
 * item's line and fill settings. The canvas is switched to antialiasing for the draw and set back
 * afterwards. Resolved adjustments are kept in a field, so a later Render with no tokens reuses
 * the last ones.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GaugeDisplay : ShapeRenderer2
{
	/// <summary>
	/// Equals int.MinValue, the same value Render passes for two of the ShapeGeometry arguments.
	/// </summary>
	internal const int UnsetValue = -2147483648;

	/// <summary>
	/// The static tables are filled once in the static constructor, shared by every instance and
	/// passed as they are to ShapeGeometry in Render.
	/// </summary>
	private static readonly Point[] Vertices;

	private static readonly ushort[] Segments;

	private static readonly Point[] Handles;

	private static readonly ShapeGuide[] Formulas;

	private static readonly TextRect[] TextRects;

	/// <summary>
	/// Current three adjustments, starting at the same defaults Render falls back to; replaced only
	/// when the item has at least one token.
	/// </summary>
	private int[] adjustValues = new int[3] { 13000, 19400, 7200 };

	internal GaugeDisplay(Canvas context, float offsetX, float offsetY, ShapeNode node)
		: base(context, offsetX, offsetY, node)
	{
	}

	internal override void Render()
	{
		// Bounds are converted to whole numbers before use, both for the rectangle and for the
		// renderer.
		int left = Convert.ToInt32(Item.GetLeft());
		int top = Convert.ToInt32(Item.GetTop());
		int width = Convert.ToInt32(Item.GetWidth());
		int height = Convert.ToInt32(Item.GetHeight());
		RectangleF bounds = new RectangleF(left, top, width, height);
		// The previous smoothing mode is saved so it can be restored once drawing is done.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int adjust1 = 13000;
		int adjust2 = 19400;
		int adjust3 = 7200;
		if (Item.Cursor.Items.Count > 0)
		{
			switch (Item.Cursor.Items.Count)
			{
			// A single token is routed by its code: 327 fills the first adjustment, 328 the second
			// and any other code the third; one token 328 with value 20000 gives (13000, 20000,
			// 7200).
			case 1:
				if (((PathToken)Item.Cursor.Items[0]).Code == 327)
				{
					adjust1 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
					adjust2 = 19400;
					adjust3 = 7200;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 328)
				{
					adjust1 = 13000;
					adjust2 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
					adjust3 = 7200;
				}
				else
				{
					adjust1 = 13000;
					adjust2 = 19400;
					adjust3 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
				}
				break;
			case 2:
				// Two tokens are matched as an ordered pair of codes; each recognised pair sets
				// its two slots and leaves the third at its default.
				if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 328)
				{
					adjust1 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
					adjust2 = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
					adjust3 = 7200;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 329)
				{
					adjust1 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
					adjust2 = 19400;
					adjust3 = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 328 && ((PathToken)Item.Cursor.Items[1]).Code == 329)
				{
					adjust1 = 13000;
					adjust2 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
					adjust3 = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
				}
				// Two adjustments in an unmatched index pair leave all three values at their
				// defaults, and those are stored.
				break;
			case 3:
				// Three tokens are taken by position, without checking their codes.
				adjust1 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
				adjust2 = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
				adjust3 = Convert.ToInt32(((PathToken)Item.Cursor.Items[2]).Value);
				break;
			// More than three tokens are ignored and all three defaults are used.
			default:
				adjust1 = 13000;
				adjust2 = 19400;
				adjust3 = 7200;
				break;
			}
			adjustValues = new int[3] { adjust1, adjust2, adjust3 };
		}
		// adjustValues is read after any update above, so this call's tokens take effect at once.
		ShapeGeometry geometry = new ShapeGeometry(Vertices, Segments, Formulas, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, Handles);
		// With a border, the fill tint is set to white on the item itself before the renderer
		// reads it back, so the change stays on the item.
		if (Item.Fill.HasBorder())
		{
			Item.Fill.SetTint(Color.White);
		}
		ShapeRenderer3 renderer = new ShapeRenderer3(ShapeKind.CurvedUpArrow, left, top, width, height, Item.GetLine().GetWeight(), Item.GetLine().GetColor(), Item.Fill.GetTint(), geometry);
		// Rotation is set before Draw so the drawing uses it.
		renderer.SetRotation(Item.Rotation);
		renderer.Draw(Canvas, Item, bounds);
		// The base pass runs after the shape is drawn and still under antialiasing.
		base.RenderItem();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	/// <summary>
	/// Runs once before first use and fills the tables every instance passes to ShapeGeometry.
	/// </summary>
	static GaugeDisplay()
	{
		Vertices = new Point[22]
		{
			new Point(0, -21600),
			new Point(-2147483643, 21600),
			new Point(0, 0),
			new Point(-2147483639, 21600),
			new Point(-2147483640, 21600),
			new Point(-2147483642, -21600),
			new Point(-2147483634, 21600),
			new Point(-2147483640, 21600),
			new Point(-2147483642, 0),
			new Point(0, 0),
			new Point(0, -21600),
			new Point(-2147483643, 21600),
			new Point(-2147483633, -2147483636),
			new Point(-2147483637, -2147483646),
			new Point(-2147483631, -2147483646),
			new Point(-2147483629, 0),
			new Point(-2147483630, -2147483646),
			new Point(-2147483632, -2147483646),
			new Point(-2147483642, -21600),
			new Point(-2147483634, 21600),
			new Point(-2147483632, -2147483646),
			new Point(-2147483633, -2147483636)
		};
		Segments = new ushort[11]
		{
			41732, 1, 42244, 1, 24576, 32770, 41732, 4, 42244, 24576,
			32768
		};
		Handles = new Point[5]
		{
			new Point(-2147483629, 0),
			new Point(-2147483631, -2147483646),
			new Point(-2147483626, 0),
			new Point(-2147483633, 21600),
			new Point(-2147483630, -2147483646)
		};
		Formulas = new ShapeGuide[23]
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
		TextRects = new TextRect[1]
		{
			new TextRect(-2147483628, 2900, -2147483627, 18700)
		};
	}
}
