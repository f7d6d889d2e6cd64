/*
 * Draws a shape as a path built from fixed static vertex, segment and guide tables. Each Render
 * reads the shape's bounds and two adjustment values from the canvas tokens, then builds the
 * geometry and passes it to a renderer along with border, outline, rotation and flip settings.
 */
using System;
using System.Collections;
using System.Drawing;

internal class CalloutLayout : ShapeRenderer4
{
	internal const int MinInt = -2147483648;

	private static readonly Point[] Vertices;

	private static readonly ushort[] Segments;

	private static readonly ShapeGuide[] Guides;

	private static readonly Point[] Handles;

	/// <summary>
	/// Replaced on every Render call, with the code-327 value first and the code-328 value second.
	/// </summary>
	private int[] Adjustments = new int[2];

	static CalloutLayout()
	{
		Vertices = new Point[10]
		{
			new Point(0, 0),
			new Point(-2147483648, 0),
			new Point(-2147483647, -2147483646),
			new Point(-2147483647, -2147483645),
			new Point(-2147483647, -2147483644),
			new Point(-2147483643, -2147483642),
			new Point(-2147483641, -2147483642),
			new Point(-2147483640, -2147483642),
			new Point(21600, -2147483639),
			new Point(21600, 21600)
		};
		Segments = new ushort[2] { 8195, 32768 };
		Guides = new ShapeGuide[10]
		{
			new ShapeGuide(8193, 327, 1, 2),
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(8193, 328, 1, 4),
			new ShapeGuide(8193, 328, 1, 2),
			new ShapeGuide(8193, 328, 3, 4),
			new ShapeGuide(24578, 327, 1031, 0),
			new ShapeGuide(8192, 328, 0, 0),
			new ShapeGuide(8194, 327, 21600, 0),
			new ShapeGuide(8194, 1031, 21600, 0),
			new ShapeGuide(8194, 328, 21600, 0)
		};
		Handles = new Point[0];
	}

	internal CalloutLayout(Canvas A_0, float A_1, float A_2, Shape A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Render()
	{
		// The int casts truncate the bounds, so an X of 10.7 becomes 10, and the rectangle given
		// to Draw uses these truncated values.
		int num = (int)Shape.getX();
		int num2 = (int)Shape.getY();
		int num3 = (int)Shape.getWidth();
		int num4 = (int)Shape.getHeight();
		RectangleF rectangleF = new RectangleF(num, num2, num3, num4);
		ArrayList arrayList = Shape.canvas.Tokens;
		// Each value stays 0 when no token has its code, and the last matching token wins when a
		// code repeats.
		int num5 = 0;
		int num6 = 0;
		foreach (PathToken item in arrayList)
		{
			switch (item.Code)
			{
			case 327:
				// If Value is a double, Convert.ToInt32 rounds instead of truncating, so 2.5
				// becomes 2 and 3.5 becomes 4.
				num5 = Convert.ToInt32(item.Value);
				break;
			case 328:
				num6 = Convert.ToInt32(item.Value);
				break;
			}
		}
		Adjustments = new int[2] { num5, num6 };
		PathGeometry2 arg = new PathGeometry2(Vertices, Segments, Guides, Adjustments, null, 21600, 21600, int.MinValue, int.MinValue, Handles);
		ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.Type39, num, num2, num3, num4, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, arg);
		// These are set before Draw, and the flip flags are taken from getIsHidden and
		// getIsLocked.
		renderer.Rotation = Shape.getAngle();
		renderer.FlipHorizontal = Shape.getIsHidden();
		renderer.FlipVertical = Shape.getIsLocked();
		renderer.Draw(Canvas, Shape, rectangleF);
	}
}
