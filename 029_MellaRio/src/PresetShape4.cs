/*
 * Draws one preset shape by combining the item's bounds and any adjustment tokens with static
 * outline data laid out in a 21600-unit square. A ShapeRenderer3 then draws the resulting
 * geometry, rotated, into the item's rectangle. Anti-aliasing is on during drawing, and the
 * caller's smoothing mode is restored afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Text;

internal class PresetShape4 : ShapeRenderer2
{
	internal PresetShape4(Canvas context, float offsetX, float offsetY, ShapeNode shape) : base(context, offsetX, offsetY, shape)
	{
	}
	
	internal override void __n5feceb66ffc86f38d952786c()
	{
		// Bounds are truncated to whole units, so an X of 10.7 becomes 10.
		int num = (int)Item.apvh();
		int num2 = (int)Item.apvj();
		int num3 = (int)Item.apve();
		int num4 = (int)Item.apvg();
		RectangleF destRect = new RectangleF(num, num2, num3, num4);
		// Saved so the caller's smoothing mode can be put back once drawing ends.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList aire = Item.Cursor.Items;
		// These defaults follow the order of codes 327 to 334 and equal the field's initial
		// Adjustments.
		int num5 = 23400;
		int num6 = 24400;
		int num7 = 25200;
		int num8 = 21600;
		int num9 = 25200;
		int num10 = 4050;
		int num11 = 23400;
		int num12 = 4050;
		if (Item.Cursor.Items.Count > 0)
		{
			// Each token overrides the default for its code, unknown codes are skipped, and a
			// repeated code keeps its last value.
			foreach (object obj in aire)
			{
				PathToken spr = (PathToken)obj;
				if (spr.Code == 334)
				{
					num12 = Convert.ToInt32(spr.Value);
					continue;
				}
				if (spr.Code == 328)
				{
					num6 = Convert.ToInt32(spr.Value);
					continue;
				}
				if (spr.Code == 329)
				{
					num7 = Convert.ToInt32(spr.Value);
					continue;
				}
				if (spr.Code == 330)
				{
					num8 = Convert.ToInt32(spr.Value);
					continue;
				}
				if (spr.Code == 331)
				{
					num9 = Convert.ToInt32(spr.Value);
					continue;
				}
				if (spr.Code == 332)
				{
					num10 = Convert.ToInt32(spr.Value);
					continue;
				}
				if (spr.Code == 333)
				{
					num11 = Convert.ToInt32(spr.Value);
					continue;
				}
				if (spr.Code == 327)
				{
					num5 = Convert.ToInt32(spr.Value);
					continue;
				}
			}
			// The array is rebuilt only when tokens exist; otherwise the field keeps its current
			// values.
			this.Adjustments = new int[]
			{
				num5,
				num6,
				num7,
				num8,
				num9,
				num10,
				num11,
				num12
			};
		}
		// Outline coordinates live in a 21600 by 21600 space, which is why 21600 is passed for
		// both width and height.
		ShapeGeometry a_ = new ShapeGeometry(Vertices, SegmentInfo, Formulas, this.Adjustments, TextRects, 21600, 21600, -2147483648, -2147483648, ConnectionPoints);
		if (Item.Fill.HasBorder())
		{
			// A bordered fill has its tint set to white before the tint is passed to the renderer.
			Item.Fill.SetTint(Color.White);
		}
		ShapeRenderer3 spr2 = new ShapeRenderer3((ShapeKind)46, num, num2, num3, num4, Item.apvf().afur(), Item.apvf().afuv(), Item.Fill.GetTint(), a_);
		// Rotation is set before the draw call so that it applies to this render.
		spr2.afxm((float)Item.Rotation);
		spr2.afxm(Canvas, Item, destRect);
		// Base rendering runs after the shape itself, still under anti-aliasing.
		base.RenderItem();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	static PresetShape4()
	{
		Vertices = new Point[]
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
		SegmentInfo = new ushort[] { 4, 24576, 32784, 3, 43520, 32768, 1, 43520, 32803 };
		ConnectionPoints = new Point[]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(int.MinValue, -2147483647)
		};
		// Each formula refers to one token code from 327 to 334, in the same order as the
		// Adjustments array.
		Formulas = new ShapeGuide[]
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
		TextRects = new TextRect[] { new TextRect(0, 0, 21600, 21600) };
	}

	internal const int Unset = -2147483648;

	private static readonly Point[] Vertices;

	private static readonly ushort[] SegmentInfo;

	private static readonly Point[] ConnectionPoints;

	private static readonly ShapeGuide[] Formulas;

	private int[] Adjustments = new int[]
	{
		23400,
		24400,
		25200,
		21600,
		25200,
		4050,
		23400,
		4050
	};

	private static readonly TextRect[] TextRects;
}
