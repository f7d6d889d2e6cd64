/*
 * Draws a fixed geometry through ShapeRenderer9 as kind BentConnector4. Render reads two
 * adjustment values from the canvas items (codes 327 and 328, each defaulting to 10800) and keeps
 * them in adjustValues. It pairs them with the static vertex, segment and guide tables in a
 * PathGeometry2. The renderer then gets the shape's truncated bounds, colors, rotation and flip
 * flags before Draw is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class ShapeDrawer3 : ShapeRenderer4
{
	internal const int MinimumValue = int.MinValue;

	private static readonly Point[] vertices = new Point[]
	{
		new Point(0, 0),
		new Point(int.MinValue, 0),
		new Point(int.MinValue, -2147483647),
		new Point(21600, -2147483647),
		new Point(21600, 21600)
	};

	private static readonly ushort[] segmentInfo = new ushort[]
	{
		4,
		32768
	};

	private static readonly Point[] extraPoints = new Point[0];

	private static readonly ShapeGuide[] guides = new ShapeGuide[]
	{
		new ShapeGuide(8192, 327, 0, 0),
		new ShapeGuide(8192, 328, 0, 0)
	};

	/// <summary>
	/// These values are kept per instance across calls. Render replaces them only when the item
	/// list is non-empty, so an empty list reuses the last values read, while a non-empty list
	/// without codes 327 or 328 resets both to 10800.
	/// </summary>
	private int[] adjustValues = new int[]
	{
		10800,
		10800
	};

	internal ShapeDrawer3(Canvas A_0, float A_1, float A_2, Shape A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Render()
	{
		// Casting to int truncates each value (an x of 10.7 becomes 10), and the same truncated
		// numbers feed both bounds and the renderer.
		int num = (int)Shape.arxk();
		int num2 = (int)Shape.getY();
		int num3 = (int)Shape.getWidth();
		int num4 = (int)Shape.getHeight();
		RectangleF bounds = new RectangleF((float)num, (float)num2, (float)num3, (float)num4);
		ArrayList list = Shape.canvas.Items;
		int num5 = 10800;
		int num6 = 10800;
		if (list.Count > 0)
		{
			IEnumerator enumerator = list.GetEnumerator();
			try
			{
				// The last item with each code wins, and other codes are ignored.
				while (enumerator.MoveNext())
				{
					PathToken token = (PathToken)enumerator.Current;
					if (token.Code == 327)
					{
						num5 = Convert.ToInt32(token.Value);
					}
					else if (token.Code == 328)
					{
						num6 = Convert.ToInt32(token.Value);
					}
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
			this.adjustValues = new int[]
			{
				num5,
				num6
			};
		}
		PathGeometry2 arLGeomObject = new PathGeometry2(vertices, segmentInfo, guides, this.adjustValues, null, 21600, 21600, int.MinValue, int.MinValue, extraPoints);
		ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.BentConnector4, num, num2, num3, num4, Shape.arxi().avif(), Shape.arxi().avij(), Shape.getSelectionHandler().OutlineColor, arLGeomObject);
		renderer.Rotation = Shape.getAngle();
		renderer.FlipHorizontal = Shape.getIsHidden();
		renderer.FlipVertical = Shape.getIsLocked();
		renderer.Draw(Canvas, Shape, bounds);
	}
}
