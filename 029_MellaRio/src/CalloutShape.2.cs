/*
 * Draws a shape built from fixed static tables of vertices, segment codes, guide formulas, a text
 * rectangle and connection points, plus a pair of adjust values. Render reads the item's position
 * and size and picks the adjust values from the path tokens in the item's cursor. It packs
 * everything into a ShapeGeometry, hands that to a ShapeRenderer3 to draw, and then runs the base
 * item rendering. Antialiasing is on for the whole call, and the earlier smoothing mode is put
 * back at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutShape : ShapeRenderer2
{
	internal const Int32 NegativeLimit = Int32.MinValue;

	/// <summary>
	/// These static tables are shared by every instance and are passed to ShapeGeometry unchanged
	/// on each Render; only adjustValues varies per instance.
	/// </summary>
	private static readonly Point[] Vertices = new Point[]
	{
		new Point(0, 21600),
		new Point(0, 12160),
		new Point(12427, -2147483647),
		new Point(Int32.MinValue, -2147483647),
		new Point(Int32.MinValue, 0),
		new Point(21600, 6079),
		new Point(Int32.MinValue, 12158),
		new Point(Int32.MinValue, -2147483646),
		new Point(12427, -2147483646),
		new Point(-2147483644, 12160),
		new Point(-2147483644, 21600)
	};

	private static readonly UInt16[] SegmentInfo = new UInt16[]
	{
		1, 43009, 6, 42753, 1, 24576, 32768
	};

	private static readonly Point[] ConnectionPoints = new Point[]
	{
		new Point(Int32.MinValue, 0),
		new Point(Int32.MinValue, 12158),
		new Point(-2147483645, 21600),
		new Point(21600, 6079)
	};

	private static readonly ShapeGuide[] Formulas = new ShapeGuide[]
	{
		new ShapeGuide(8192, 327, 0, 0),
		new ShapeGuide(8192, 328, 0, 0),
		new ShapeGuide(32768, 12158, 0, 328),
		new ShapeGuide(32768, 6079, 0, 328),
		new ShapeGuide(8193, 1027, 2, 1),
		new ShapeGuide(32768, 21600, 0, 1030),
		new ShapeGuide(24576, 1032, 1031, 6079),
		new ShapeGuide(32768, 6079, 0, 328),
		new ShapeGuide(32768, 21600, 0, 327)
	};

	/// <summary>
	/// Holds the defaults until a Render finds tokens. Once replaced, the new pair stays for later
	/// Render calls, even if the cursor is empty by then, because the assignment only happens when
	/// tokens exist.
	/// </summary>
	private Int32[] adjustValues = new Int32[]
	{
		15100,
		2900
	};

	private static readonly TextRect[] TextRects = new TextRect[]
	{
		new TextRect(12427, -2147483647, -2147483643, -2147483646)
	};

	private static readonly PathSegmentKind[] ConnectionDirections = new PathSegmentKind[]
	{
		PathSegmentKind.Top,
		PathSegmentKind.Bottom,
		PathSegmentKind.Bottom,
		PathSegmentKind.Right
	};

	internal CalloutShape(Canvas context, Single x, Single y, ShapeNode node)
		: base(context, x, y, node)
	{
	}

	internal override void Render()
	{
		ShapeGeometry geometry;
		Int32 left = (Int32)Item.GetLeft();
		Int32 top = (Int32)Item.GetTop();
		Int32 width = (Int32)Item.GetWidth();
		Int32 height = (Int32)Item.GetHeight();
		RectangleF bounds = new RectangleF(left, top, width, height);
		Canvas.BeginShape();
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Int32 first = 0;
		Int32 second = 0;
		// A token with code 327 supplies the first value and 328 the second, and a missing partner
		// takes 15100 or 2100. Example: a single token {327, 9000} gives {9000, 2100}.
		// Convert.ToInt32 throws if a token value cannot be converted.
		if (Item.Cursor.Items.Count > 0)
		{
			Int32 count = Item.Cursor.Items.Count;
			if (count == 1)
			{
				if (((PathToken)Item.Cursor.Items[0]).Code == 327)
				{
					first = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
					second = 2100;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 328)
				{
					first = 15100;
					second = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
				}
			}
			else if (count == 2)
			{
				// Tokens are matched by position. 327 then 328 supplies both values, while a
				// trailing 329 adds no value and its partner is defaulted. Any order or code
				// combination not listed here leaves first and second at zero, and those zeros are
				// still stored.
				if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 328)
				{
					first = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
					second = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 329)
				{
					first = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
					second = 2100;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 328 && ((PathToken)Item.Cursor.Items[1]).Code == 329)
				{
					first = 15100;
					second = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
				}
			}
			else
			{
				// Three or more tokens are not read at all, and both values fall back to 15100 and
				// 2100.
				first = 15100;
				second = 2100;
			}
			adjustValues = new Int32[] { first, second };
		}
		geometry = new ShapeGeometry(Vertices, SegmentInfo, Formulas, adjustValues, TextRects, 21600, 21600, Int32.MinValue, Int32.MinValue, ConnectionPoints, ConnectionDirections);
		// When the fill has a border, the tint is set to white ahead of the GetTint call that
		// supplies the renderer's fill colour.
		if (Item.Fill.HasBorder())
		{
			Item.Fill.SetTint(Color.White);
		}
		var renderer = new ShapeRenderer3(ShapeKind.BentArrow, left, top, width, height, Item.GetLine().GetColor(), Item.GetLine().GetWidth(), Item.Fill.GetTint(), geometry);
		renderer.SetRotation((Single)Item.Rotation);
		renderer.Draw(Canvas, Item, bounds);
		base.RenderItem();
		// Restores the mode saved before antialiasing was forced, so later drawing on the canvas
		// keeps its own setting.
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
