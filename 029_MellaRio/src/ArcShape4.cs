/*
 * Draws an arc-kind shape by combining fixed static path tables with three adjust values. Render
 * reads the shape's bounds as integers and turns the canvas's AdjustValues tokens into a
 * three-slot array. It hands that array and the tables to PathGeometry2, whose result goes to a
 * ShapeRenderer9 of kind Arc that draws it rotated by the shape's angle. The static constructor
 * fills the tables once for the type, so every instance shares them; only mAdjData belongs to an
 * instance, and it survives between Render calls. Smoothing is forced to anti-aliasing for the
 * drawing and for RenderContent, then set back.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcShape4 : ShapeRenderer4
{
	/// <summary>
	/// Path vertices shared by all instances. Many coordinates lie near int.MinValue and are passed
	/// to PathGeometry2 unchanged, which decides how they are read.
	/// </summary>
	private static readonly Point[] shapePoints;

	/// <summary>
	/// The one point pair handed to PathGeometry2 along with the points. Unlike the other tables it
	/// is not readonly, so it can be reassigned after the static constructor runs.
	/// </summary>
	private static PointPair[] shapeSeg;

	/// <summary>
	/// Guide entries passed to PathGeometry2 as they stand, together with the adjust values they
	/// are evaluated with.
	/// </summary>
	private static readonly ShapeGuide[] shapeParam;

	/// <summary>
	/// Command stream passed with shapePoints to PathGeometry2.
	/// </summary>
	private static readonly ushort[] shapeSegInfo;

	/// <summary>
	/// Adjust-handle points passed as the last PathGeometry2 argument.
	/// </summary>
	private static readonly Point[] shapeAdj;

	/// <summary>
	/// The three adjust values in slot order. They start at 5400, 16200 and 2700, the same defaults
	/// Render uses. Render replaces this array only when the canvas supplies at least one token, so
	/// with an empty AdjustValues the values from the previous call are reused.
	/// </summary>
	private int[] mAdjData = new int[]
	{
		5400,
		16200,
		2700
	};

	/// <summary>
	/// Equals int.MinValue.
	/// </summary>
	internal const int MinSentinel = -2147483648;

	internal ArcShape4(Canvas canvas, float x, float y, Shape shape) : base(canvas, x, y, shape)
	{
	}

	internal override void Render()
	{
		// Bounds are truncated to int. The same integers feed both the RectangleF and the
		// ShapeRenderer9 position and size.
		int num = (int)base.Shape.getX();
		int num2 = (int)base.Shape.getY();
		int w = (int)base.Shape.getWidth();
		int h = (int)base.Shape.getHeight();
		RectangleF bounds = new RectangleF((float)num, (float)num2, (float)w, (float)h);
		// The current mode is saved here so it can be restored once drawing and RenderContent are
		// done.
		var smoothingMode = base.Canvas.SmoothingMode();
		base.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// The locals start at the defaults, so any path through the switch that doesn't assign a
		// slot keeps 5400, 16200 or 2700.
		int x = 5400;
		int num3 = 16200;
		int num4 = 2700;
		ArrayList adjustValues = base.Shape.canvas.AdjustValues;
		if (adjustValues.Count > 0)
		{
			// The first token's code picks the slot for one- and two-token lists. The cast throws
			// if an element isn't a PathToken, and Convert.ToInt32 throws if a Value can't be
			// converted.
			int code = ((PathToken)adjustValues[0]).Code;
			switch (adjustValues.Count)
			{
			// With one token, code 327 sets slot one, 328 sets slot two and any other code sets
			// slot three. For example, a single token with code 329 and value 5000 yields {5400,
			// 16200, 5000}.
			case 1:
				if (code == 327)
				{
					x = Convert.ToInt32(((PathToken)adjustValues[0]).Value);
					num3 = 16200;
					num4 = 2700;
				}
				else if (code == 328)
				{
					x = 5400;
					num3 = Convert.ToInt32(((PathToken)adjustValues[0]).Value);
					num4 = 2700;
				}
				else
				{
					x = 5400;
					num3 = 16200;
					num4 = Convert.ToInt32(((PathToken)adjustValues[0]).Value);
				}
				break;
			// Two tokens are matched only as the ordered pairs (327,328), (327,329) and (328,329).
			// Reversed or other pairs fall through with all three defaults.
			case 2:
			{
				int code2 = ((PathToken)adjustValues[1]).Code;
				if (code == 327 && code2 == 328)
				{
					x = Convert.ToInt32(((PathToken)adjustValues[0]).Value);
					num3 = Convert.ToInt32(((PathToken)adjustValues[1]).Value);
					num4 = 2700;
				}
				else if (code == 327 && code2 == 329)
				{
					x = Convert.ToInt32(((PathToken)adjustValues[0]).Value);
					num3 = 16200;
					num4 = Convert.ToInt32(((PathToken)adjustValues[1]).Value);
				}
				else if (code == 328 && code2 == 329)
				{
					x = 5400;
					num3 = Convert.ToInt32(((PathToken)adjustValues[0]).Value);
					num4 = Convert.ToInt32(((PathToken)adjustValues[1]).Value);
				}
				break;
			}
			// Three tokens are taken by position; their codes are not checked.
			case 3:
				x = Convert.ToInt32(((PathToken)adjustValues[0]).Value);
				num3 = Convert.ToInt32(((PathToken)adjustValues[1]).Value);
				num4 = Convert.ToInt32(((PathToken)adjustValues[2]).Value);
				break;
			// With four or more tokens every value is ignored and the defaults are used.
			default:
				x = 5400;
				num3 = 16200;
				num4 = 2700;
				break;
			}
			// This is written whenever at least one token exists, even when the switch kept the
			// defaults.
			this.mAdjData = new int[]
			{
				x,
				num3,
				num4
			};
		}
		// The tables and the current adjust values go to PathGeometry2, with the numeric arguments
		// passed as they stand.
		PathGeometry2 shapePath = new PathGeometry2(ArcShape4.shapePoints, ArcShape4.shapeSegInfo, ArcShape4.shapeParam, this.mAdjData, ArcShape4.shapeSeg, 21600, 21600, 10800, 10800, ArcShape4.shapeAdj);
		// White is stored on the selection handler before the renderer is built, so ShapeRenderer9
		// receives it as the outline color. The change stays on the handler after Render returns.
		if (base.Shape.getSelectionHandler().HasFill())
		{
			base.Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 shapeRenderer = new ShapeRenderer9(ShapeKind3.Arc, num, num2, w, h, base.Shape.getHandleStyle().BorderColor(), base.Shape.getHandleStyle().BorderWidth(), base.Shape.getSelectionHandler().OutlineColor, shapePath);
		shapeRenderer.Rotation = base.Shape.getAngle();
		shapeRenderer.Draw(base.Canvas, base.Shape, bounds);
		// RenderContent runs while anti-aliasing is still on, so it draws smoothed too.
		base.RenderContent();
		// Restores the mode saved before drawing.
		base.Canvas.SetSmoothingMode(smoothingMode);
	}

	/// <summary>
	/// Runs once before the type is first used and fills the shared tables that every Render reads.
	/// </summary>
	static ArcShape4()
	{
		ArcShape4.shapeAdj = new Point[]
		{
			new Point(10800, 0),
			new Point(2700, -2147483635),
			new Point(10800, -2147483612),
			new Point(18900, -2147483635)
		};
		ArcShape4.shapeSeg = new PointPair[]
		{
			new PointPair(-2147483643, -2147483619, -2147483632, -2147483641)
		};
		ArcShape4.shapeParam = new ShapeGuide[]
		{
			new ShapeGuide(24576, 329, 1061, 0),
			new ShapeGuide(8193, 327, 1, 3),
			new ShapeGuide(24576, 1024, 1063, 0),
			new ShapeGuide(8193, 327, 2, 3),
			new ShapeGuide(40960, 1030, 0, 1072),
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(24576, 1053, 1061, 0),
			new ShapeGuide(24576, 1053, 328, 0),
			new ShapeGuide(8192, 327, 2700, 0),
			new ShapeGuide(24576, 1081, 328, 0),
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
			new ShapeGuide(24576, 1097, 328, 0),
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
			new ShapeGuide(24576, 328, 1055, 0),
			new ShapeGuide(8192, 328, 0, 0),
			new ShapeGuide(32768, 21600, 0, 1062),
			new ShapeGuide(24576, 328, 329, 0),
			new ShapeGuide(24577, 1064, 1065, 1),
			new ShapeGuide(16385, 10800, 1066, 1),
			new ShapeGuide(8192, 1067, 0, 1),
			new ShapeGuide(24577, 329, 1, 5400),
			new ShapeGuide(32768, 1, 0, 1068),
			new ShapeGuide(8193, 1025, 1, 10800),
			new ShapeGuide(32768, 1, 0, 1070),
			new ShapeGuide(8193, 327, 1, 10800),
			new ShapeGuide(32769, 1, 1, 329),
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
			new ShapeGuide(8193, 328, 1, 2),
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
			new ShapeGuide(32768, 10800, 0, 1047)
		};
		ArcShape4.shapeSegInfo = new ushort[]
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
		ArcShape4.shapePoints = new Point[]
		{
			new Point(0, -2147483648),
			new Point(-2147483647, -2147483646),
			new Point(-2147483645, -2147483644),
			new Point(-2147483643, -2147483642),
			new Point(-2147483643, -2147483641),
			new Point(-2147483640, -2147483639),
			new Point(-2147483643, -2147483638),
			new Point(-2147483647, -2147483637),
			new Point(0, 21600),
			new Point(2700, -2147483635),
			new Point(0, -2147483648),
			new Point(21600, -2147483648),
			new Point(-2147483634, -2147483646),
			new Point(-2147483633, -2147483644),
			new Point(-2147483632, -2147483642),
			new Point(-2147483632, -2147483641),
			new Point(-2147483631, -2147483639),
			new Point(-2147483632, -2147483638),
			new Point(-2147483634, -2147483637),
			new Point(21600, 21600),
			new Point(18900, -2147483635),
			new Point(21600, -2147483648),
			new Point(-2147483643, -2147483641),
			new Point(-2147483629, -2147483628),
			new Point(-2147483627, -2147483626),
			new Point(-2147483625, -2147483624),
			new Point(-2147483625, -2147483623),
			new Point(-2147483643, -2147483641),
			new Point(-2147483632, -2147483641),
			new Point(-2147483622, -2147483628),
			new Point(-2147483621, -2147483626),
			new Point(-2147483620, -2147483624),
			new Point(-2147483620, -2147483623),
			new Point(-2147483632, -2147483641),
			new Point(-2147483643, -2147483619),
			new Point(-2147483618, -2147483617),
			new Point(-2147483616, 0),
			new Point(10800, 0),
			new Point(-2147483615, 0),
			new Point(-2147483614, -2147483617),
			new Point(-2147483632, -2147483619),
			new Point(-2147483632, -2147483641),
			new Point(-2147483614, -2147483613),
			new Point(-2147483615, -2147483612),
			new Point(10800, -2147483612),
			new Point(-2147483616, -2147483612),
			new Point(-2147483618, -2147483613),
			new Point(-2147483643, -2147483641),
			new Point(-2147483643, -2147483619)
		};
	}
}
