/*
 * Draws a preset shape from fixed tables on a 21600 by 21600 grid, then lays out the element's
 * text inside it. Draw reads one adjust value from the element's parameters and packs the tables
 * into a ShapeGeometry. It hands that geometry to a BracePair ShapeRenderer6 along with the
 * element's line and fill settings. Draw saves the canvas state and ends by calling RenderShape,
 * which restores that state before placing the text, so the two calls form one save/restore pair.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PresetGeometry : ElementRenderer
{
	internal const int FormulaBase = int.MinValue;

	/// <summary>
	/// These static tables are shared by every instance and are passed unchanged to ShapeGeometry,
	/// which interprets them.
	/// </summary>
	private static readonly Point[] vertices = new Point[29]
	{
		new Point(-2147483644, 0),
		new Point(int.MinValue, -2147483647),
		new Point(int.MinValue, -2147483642),
		new Point(0, 10800),
		new Point(int.MinValue, -2147483641),
		new Point(int.MinValue, -2147483646),
		new Point(-2147483644, 21600),
		new Point(-2147483640, 21600),
		new Point(-2147483645, -2147483646),
		new Point(-2147483645, -2147483641),
		new Point(21600, 10800),
		new Point(-2147483645, -2147483642),
		new Point(-2147483645, -2147483647),
		new Point(-2147483640, 0),
		new Point(-2147483644, 0),
		new Point(-2147483644, 0),
		new Point(int.MinValue, -2147483647),
		new Point(int.MinValue, -2147483642),
		new Point(0, 10800),
		new Point(int.MinValue, -2147483641),
		new Point(int.MinValue, -2147483646),
		new Point(-2147483644, 21600),
		new Point(-2147483640, 21600),
		new Point(-2147483645, -2147483646),
		new Point(-2147483645, -2147483641),
		new Point(21600, 10800),
		new Point(-2147483645, -2147483642),
		new Point(-2147483645, -2147483647),
		new Point(-2147483640, 0)
	};

	private static readonly ushort[] commands = new ushort[30]
	{
		42753,
		1,
		43009,
		42753,
		1,
		43009,
		1,
		42753,
		1,
		43009,
		42753,
		1,
		43009,
		1,
		24576,
		32784,
		42753,
		1,
		43009,
		42753,
		1,
		43009,
		32768,
		42753,
		1,
		43009,
		42753,
		1,
		43009,
		32768
	};

	private static readonly Point[] connectionPoints = new Point[4]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800)
	};

	private static readonly ShapeGuide[] formulas = new ShapeGuide[15]
	{
		new ShapeGuide(24576, 320, 327, 0),
		new ShapeGuide(24576, 321, 327, 0),
		new ShapeGuide(40960, 323, 0, 327),
		new ShapeGuide(40960, 322, 0, 327),
		new ShapeGuide(8193, 1024, 2, 1),
		new ShapeGuide(8193, 327, 2, 1),
		new ShapeGuide(32768, 10800, 0, 327),
		new ShapeGuide(32768, 21600, 0, 1030),
		new ShapeGuide(40960, 322, 0, 1029),
		new ShapeGuide(8193, 327, 1, 3),
		new ShapeGuide(24576, 1033, 327, 0),
		new ShapeGuide(24576, 320, 1034, 0),
		new ShapeGuide(24576, 321, 1033, 0),
		new ShapeGuide(40960, 322, 0, 1034),
		new ShapeGuide(40960, 323, 0, 1033)
	};

	private static readonly PointPair[] textRectangles = new PointPair[1]
	{
		new PointPair(new Point(-2147483637, -2147483636), new Point(-2147483635, -2147483634))
	};

	/// <summary>
	/// Draw overwrites this on every call, so an adjust value from an earlier draw does not carry
	/// over.
	/// </summary>
	private int[] adjustValues = new int[1] { 1800 };

	internal PresetGeometry(Canvas A_0, float A_1, float A_2, DiagramShape A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Draw()
	{
		// Position and size are truncated to whole numbers before both the renderer and the
		// rectangle passed to Render use them.
		int num = (int)element.X();
		int num2 = (int)element.Y();
		int num3 = (int)element.Width();
		int num4 = (int)element.Height();
		RectangleF rectangleF = new RectangleF(num, num2, num3, num4);
		canvas.SaveState();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// With no parameters the adjust value defaults to 1800; otherwise the first parameter's
		// value is converted to an int.
		if (element.Parameters.Items.Count <= 0)
		{
			adjustValues = new int[1] { 1800 };
		}
		else
		{
			int num5 = Convert.ToInt32(((PathToken)element.Parameters.Items[0]).Value);
			adjustValues = new int[1] { num5 };
		}
		ShapeGeometry geom = new ShapeGeometry(vertices, commands, formulas, adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
		// An empty handle fill is set to white first, because the renderer below reads FillColor
		// for the shape's fill.
		if (element.Handles().IsEmpty())
		{
			element.Handles().FillColor(Color.White);
		}
		ShapeRenderer6 obj = new ShapeRenderer6(ShapeKind6.BracePair, num, num2, num3, num4, element.Spacing().LineColor(), element.Spacing().LineWidth(), element.Handles().FillColor(), geom);
		obj.AssignAngle((float)element.Angle());
		obj.Render(canvas, element, rectangleF);
		RenderShape();
	}

	internal override void RenderShape()
	{
		canvas.RestoreState();
		RectangleF rectangleF = element.Bounds();
		float num = 0f;
		// The text inset starts from the same first parameter, defaulting to 1736 here, and scales
		// by the shorter side over 21600. With bounds of 200x100 and a value of 1800, the result
		// is 1800*100/21600 ≈ 8.3.
		num = ((element.Parameters.Items.Count <= 0) ? 1736f : Convert.ToSingle(((PathToken)element.Parameters.Items[0]).Value));
		RectangleF rectangleF2 = element.Bounds();
		float height = rectangleF2.Width;
		RectangleF rectangleF3 = element.Bounds();
		float height2 = rectangleF3.Height;
		float num2 = ((!(height > height2)) ? (num * height / 21600f) : (num * height2 / 21600f));
		if (!element.Spacing().IsHidden())
		{
			// When the outline is visible, the text box shrinks on each side by half of the inset
			// plus sixteen line widths horizontally, and by half of sixteen line widths
			// vertically.
			rectangleF.Inflate(0f - (num2 + element.Spacing().LineWidth() * 16f) / 2f, 0f - element.Spacing().LineWidth() * 16f / 2f);
		}
		float num3 = ChartPainter3.GetFontScale(element.Font());
		// Left and justified text moves right by the font scale without losing width. Default and
		// right alignment lose that amount from the right edge, and other alignments keep the box
		// unchanged.
		if (element.Alignment() == ShapeKind2.Left || element.Alignment() == ShapeKind2.Justify)
		{
			rectangleF.X += num3;
		}
		else if (element.Alignment() == default(ShapeKind2) || element.Alignment() == ShapeKind2.Right)
		{
			rectangleF.Width -= num3;
		}
		ChartPainter3.DrawAxisLabel(canvas, element, rectangleF, element.Text(), element.Weight(), element.Font(), element.Color(), element.Alignment(), element.Anchor());
	}
}
