/*
 * Draws an adjustable shape through ShapeRenderer3. Draw reads up to three handle values from the
 * item's path tokens and bundles them with the static vertex, segment, formula, text-rectangle and
 * glue-point tables into a ShapeGeometry. It then hands that geometry to a renderer sized to the
 * item's bounds. The static tables are built once and shared by every instance, while adjustValues
 * belongs to each instance and survives between Draw calls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class AdjustableShape : ShapeRenderer2
{
	/// <summary>
	/// Equals int.MinValue, the smallest value an Int32 can hold.
	/// </summary>
	internal const int Unbounded = -2147483648;

	/// <summary>
	/// The static tables are filled once in the static constructor and shared by every instance, so
	/// changing an entry changes every shape of this type.
	/// </summary>
	private static readonly Point[] gluePoints;

	/// <summary>
	/// Unlike the other tables this one is not readonly, so the array reference itself can be
	/// replaced at run time.
	/// </summary>
	private static TextRect[] textRects;

	private static readonly ShapeGuide[] formulas;

	private static readonly ushort[] segmentInfo;

	private static readonly Point[] vertices;

	/// <summary>
	/// Handle values passed to ShapeGeometry. They start at the same defaults Draw falls back to,
	/// and they keep the last values Draw stored whenever a later Draw finds no tokens.
	/// </summary>
	private int[] adjustValues = new int[]
	{
		5400,
		5400,
		18900
	};

	internal AdjustableShape(Canvas context, float x, float y, ShapeNode node) : base(context, x, y, node)
	{
	}

	internal override void Draw()
	{
		// The bounds are truncated to whole units, so a left of 10.9 becomes 10. The same
		// truncated values feed both the rectangle passed to renderer.Draw and the renderer's own
		// position and size.
		int left = (int)Item.GetLeft();
		int top = (int)Item.GetTop();
		int width = (int)Item.GetWidth();
		int height = (int)Item.GetHeight();
		RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
		// The current mode is saved so the last line can restore it; an exception in between
		// leaves anti-aliasing switched on.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int adjust1 = 5400;
		int adjust2 = 5400;
		int adjust3 = 18900;
		// With no tokens the switch is skipped entirely and adjustValues keeps whatever an earlier
		// call stored.
		if (Item.Cursor.Items.Count > 0)
		{
			switch (Item.Cursor.Items.Count)
			{
			// A single token is routed by its code: 327 sets the first handle, 328 the second, and
			// any other code sets the third. For example, one token with code 328 and value 7000
			// yields 5400, 7000, 18900.
			case 1:
				if (((PathToken)Item.Cursor.Items[0]).Code == 327)
				{
					adjust1 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
					adjust2 = 5400;
					adjust3 = 18900;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 328)
				{
					adjust1 = 5400;
					adjust2 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
					adjust3 = 18900;
				}
				else
				{
					adjust1 = 5400;
					adjust2 = 5400;
					adjust3 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
				}
				break;
			// A two-value pair in any order not listed below leaves all three handles at the
			// defaults.
			case 2:
				if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 328)
				{
					adjust1 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
					adjust2 = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
					adjust3 = 18900;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 329)
				{
					adjust1 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
					adjust2 = 5400;
					adjust3 = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 328 && ((PathToken)Item.Cursor.Items[1]).Code == 329)
				{
					adjust1 = 5400;
					adjust2 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
					adjust3 = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
				}
				break;
			// Three tokens are taken by position only and their codes are not checked, so token
			// order alone decides which handle each value fills.
			case 3:
				adjust1 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
				adjust2 = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
				adjust3 = Convert.ToInt32(((PathToken)Item.Cursor.Items[2]).Value);
				break;
			// Four or more tokens are all ignored and every handle goes back to its default.
			default:
				adjust1 = 5400;
				adjust2 = 5400;
				adjust3 = 18900;
				break;
			}
			// A new array is stored even when it holds only defaults, replacing the values from
			// earlier calls.
			this.adjustValues = new int[]
			{
				adjust1,
				adjust2,
				adjust3
			};
		}
		// Two instances differ only through adjustValues; everything else in the geometry comes
		// from the shared tables.
		ShapeGeometry geometry = new ShapeGeometry(vertices, segmentInfo, formulas, this.adjustValues, textRects, 21600, 21600, 10800, 10800, gluePoints);
		// The item's own fill tint is overwritten here, before GetTint reads it for the renderer
		// below, so this step must stay ahead of the renderer's construction.
		if (Item.Fill.HasBorder())
		{
			Item.Fill.SetTint(Color.White);
		}
		ShapeRenderer3 renderer = new ShapeRenderer3(ShapeKind.EllipseRibbon, left, top, width, height, Item.GetLine().GetColor(), Item.GetLine().GetWidth(), Item.Fill.GetTint(), geometry);
		// Rotation must be set before renderer.Draw runs.
		renderer.SetRotation((float)Item.Rotation);
		renderer.Draw(Canvas, Item, bounds);
		// base.RenderItem runs after the shape is drawn, so whatever it paints lands on top of the
		// outline, still with anti-aliasing on.
		base.RenderItem();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	/// <summary>
	/// Runs once before the type is first used. The entries are fixed literals that only
	/// ShapeGeometry reads, so vertices, segmentInfo and formulas should be edited together.
	/// </summary>
	static AdjustableShape()
	{
		gluePoints = new Point[]
		{
			new Point(10800, -2147483552),
			new Point(2700, -2147483560),
			new Point(10800, 21600),
			new Point(18900, -2147483560)
		};
		textRects = new TextRect[]
		{
			new TextRect(-2147483643, -2147483564, -2147483632, -2147483555)
		};
		formulas = new ShapeGuide[]
		{
			new ShapeGuide(24576, 1103, 1061, 0),
			new ShapeGuide(8193, 327, 1, 3),
			new ShapeGuide(24576, 1024, 1063, 0),
			new ShapeGuide(8193, 327, 2, 3),
			new ShapeGuide(40960, 1030, 0, 1072),
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(24576, 1053, 1061, 0),
			new ShapeGuide(24576, 1053, 1102, 0),
			new ShapeGuide(8192, 327, 2700, 0),
			new ShapeGuide(24576, 1081, 1102, 0),
			new ShapeGuide(40960, 1033, 0, 1082),
			new ShapeGuide(8192, 1063, 21600, 0),
			new ShapeGuide(57345, 1086, 1086, 1071),
			new ShapeGuide(24576, 1042, 1088, 0),
			new ShapeGuide(32768, 21600, 0, 1025),
			new ShapeGuide(32768, 21600, 0, 1027),
			new ShapeGuide(32768, 21600, 0, 327),
			new ShapeGuide(32768, 21600, 0, 1032),
			new ShapeGuide(24576, 1036, 1061, 0),
			new ShapeGuide(8192, 327, 900, 0),
			new ShapeGuide(24576, 1031, 1093, 0),
			new ShapeGuide(8192, 327, 1800, 0),
			new ShapeGuide(24576, 1048, 1100, 0),
			new ShapeGuide(8192, 327, 2700, 0),
			new ShapeGuide(24576, 1097, 1102, 0),
			new ShapeGuide(24576, 1048, 1061, 0),
			new ShapeGuide(32768, 21600, 0, 1043),
			new ShapeGuide(32768, 21600, 0, 1045),
			new ShapeGuide(32768, 21600, 0, 1047),
			new ShapeGuide(57345, 1069, 1069, 1071),
			new ShapeGuide(8193, 1091, 2, 3),
			new ShapeGuide(24576, 1053, 1094, 0),
			new ShapeGuide(8193, 1092, 1, 3),
			new ShapeGuide(32768, 21600, 0, 1056),
			new ShapeGuide(32768, 21600, 0, 1054),
			new ShapeGuide(24576, 1102, 1055, 0),
			new ShapeGuide(8192, 1102, 0, 0),
			new ShapeGuide(32768, 21600, 0, 1062),
			new ShapeGuide(24576, 1102, 1103, 0),
			new ShapeGuide(24577, 1064, 1065, 1),
			new ShapeGuide(16385, 10800, 1066, 1),
			new ShapeGuide(8192, 1067, 0, 1),
			new ShapeGuide(24577, 1103, 1, 5400),
			new ShapeGuide(32768, 1, 0, 1068),
			new ShapeGuide(8193, 1025, 1, 10800),
			new ShapeGuide(32768, 1, 0, 1070),
			new ShapeGuide(8193, 327, 1, 10800),
			new ShapeGuide(32769, 1, 1, 1103),
			new ShapeGuide(24577, 1073, 1074, 1),
			new ShapeGuide(24577, 1075, 1066, 1),
			new ShapeGuide(40960, 1069, 0, 1076),
			new ShapeGuide(32768, 10800, 0, 327),
			new ShapeGuide(32768, 1, 0, 1077),
			new ShapeGuide(8193, 1027, 1, 10800),
			new ShapeGuide(57345, 1079, 1079, 1071),
			new ShapeGuide(32768, 1, 0, 1080),
			new ShapeGuide(8193, 1032, 1, 10800),
			new ShapeGuide(24576, 1078, 1061, 0),
			new ShapeGuide(24577, 1083, 1084, 1),
			new ShapeGuide(24577, 1085, 1066, 1),
			new ShapeGuide(40960, 1079, 0, 1069),
			new ShapeGuide(32768, 10800, 0, 1032),
			new ShapeGuide(32768, 1, 0, 1087),
			new ShapeGuide(1, 2700, 1, 10800),
			new ShapeGuide(8193, 1102, 1, 2),
			new ShapeGuide(32768, 1, 0, 1090),
			new ShapeGuide(8193, 1054, 1, 10800),
			new ShapeGuide(8192, 327, 5400, 0),
			new ShapeGuide(8192, 327, 21600, 0),
			new ShapeGuide(24577, 1073, 1, -12),
			new ShapeGuide(24577, 1073, 1095, 1),
			new ShapeGuide(40960, 1089, 0, 1069),
			new ShapeGuide(8193, 1043, 1, 10800),
			new ShapeGuide(57345, 1098, 1098, 1071),
			new ShapeGuide(32768, 1, 0, 1099),
			new ShapeGuide(8193, 1047, 1, 10800),
			new ShapeGuide(24577, 1101, 1066, -12),
			new ShapeGuide(32768, 10800, 0, 1047),
			new ShapeGuide(32768, 21600, 0, 328),
			new ShapeGuide(32768, 21600, 0, 329),
			new ShapeGuide(32768, 21600, 0, 1024),
			new ShapeGuide(32768, 21600, 0, 1026),
			new ShapeGuide(32768, 21600, 0, 1028),
			new ShapeGuide(32768, 21600, 0, 1030),
			new ShapeGuide(32768, 21600, 0, 1031),
			new ShapeGuide(32768, 21600, 0, 1033),
			new ShapeGuide(32768, 21600, 0, 1034),
			new ShapeGuide(32768, 21600, 0, 1035),
			new ShapeGuide(32768, 21600, 0, 1037),
			new ShapeGuide(32768, 21600, 0, 1044),
			new ShapeGuide(32768, 21600, 0, 1046),
			new ShapeGuide(32768, 21600, 0, 1048),
			new ShapeGuide(32768, 21600, 0, 1049),
			new ShapeGuide(32768, 21600, 0, 1053),
			new ShapeGuide(32768, 21600, 0, 1055),
			new ShapeGuide(32768, 21600, 0, 1059),
			new ShapeGuide(32768, 21600, 0, 1060)
		};
		segmentInfo = new ushort[]
		{
			8193,
			2,
			8193,
			2,
			24576,
			32768,
			8193,
			2,
			8193,
			2,
			24576,
			32768,
			8193,
			2,
			24576,
			32770,
			8193,
			2,
			24576,
			32770,
			8194,
			1,
			8194,
			1,
			24576,
			32768
		};
		vertices = new Point[]
		{
			new Point(0, -2147483568),
			new Point(-2147483647, -2147483567),
			new Point(-2147483645, -2147483566),
			new Point(-2147483643, -2147483565),
			new Point(-2147483643, -2147483564),
			new Point(-2147483640, -2147483563),
			new Point(-2147483643, -2147483562),
			new Point(-2147483647, -2147483561),
			new Point(0, 0),
			new Point(2700, -2147483560),
			new Point(0, -2147483568),
			new Point(21600, -2147483568),
			new Point(-2147483634, -2147483567),
			new Point(-2147483633, -2147483566),
			new Point(-2147483632, -2147483565),
			new Point(-2147483632, -2147483564),
			new Point(-2147483631, -2147483563),
			new Point(-2147483632, -2147483562),
			new Point(-2147483634, -2147483561),
			new Point(21600, 0),
			new Point(18900, -2147483560),
			new Point(21600, -2147483568),
			new Point(-2147483643, -2147483564),
			new Point(-2147483629, -2147483559),
			new Point(-2147483627, -2147483558),
			new Point(-2147483625, -2147483557),
			new Point(-2147483625, -2147483556),
			new Point(-2147483643, -2147483564),
			new Point(-2147483632, -2147483564),
			new Point(-2147483622, -2147483559),
			new Point(-2147483621, -2147483558),
			new Point(-2147483620, -2147483557),
			new Point(-2147483620, -2147483556),
			new Point(-2147483632, -2147483564),
			new Point(-2147483643, -2147483555),
			new Point(-2147483618, -2147483554),
			new Point(-2147483616, 21600),
			new Point(10800, 21600),
			new Point(-2147483615, 21600),
			new Point(-2147483614, -2147483554),
			new Point(-2147483632, -2147483555),
			new Point(-2147483632, -2147483564),
			new Point(-2147483614, -2147483553),
			new Point(-2147483615, -2147483552),
			new Point(10800, -2147483552),
			new Point(-2147483616, -2147483552),
			new Point(-2147483618, -2147483553),
			new Point(-2147483643, -2147483564),
			new Point(-2147483643, -2147483555)
		};
	}
}
