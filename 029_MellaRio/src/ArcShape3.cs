/*
 * Draws an arc-style shape either as a plain ellipse or through a guide-driven path, then lays out
 * the shape's label. Render reads up to two adjustment tokens from the canvas's aefw list and
 * keeps them in adjustValues. It then checks whether the scaled sizes fit inside the bounds: if
 * they do, it strokes and fills an ellipse; otherwise it builds a PathGeometry2 from the shared
 * static tables and hands it to ShapeRenderer9. Both paths switch to anti-aliasing, call
 * RenderContent, and restore the previous smoothing mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcShape3 : ShapeRenderer4
{
	/// <summary>
	/// Equal to int.MinValue, the value that opens the marker entries at the end of the vertex
	/// table and that is passed twice to PathGeometry2.
	/// </summary>
	internal const int UnboundedMarker = -2147483648;

	private static readonly Point[] vertices;

	private static readonly ushort[] segmentInfo;

	private static readonly Point[] connectionPoints;

	private static readonly ShapeGuide[] guides;

	private static readonly PointPair[] textRects;

	/// <summary>
	/// Per-instance adjustment pair fed to PathGeometry2. It is replaced only when the token list
	/// is non-empty, so an empty list reuses the values from the last call that had tokens, or
	/// these defaults.
	/// </summary>
	private int[] adjustValues = new int[2]
	{
		1350,
		25920
	};

	static ArcShape3()
	{
		vertices = new Point[5]
		{
			new Point(0, 0),
			new Point(21600, 21600),
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645),
			new Point(-2147483644, -2147483643)
		};
		segmentInfo = new ushort[4]
		{
			46340,
			1,
			24576,
			32768
		};
		// Eight attachment points in the 21600-unit space, at the edge midpoints and near the four
		// diagonals of the inscribed circle, followed by one marker entry.
		connectionPoints = new Point[9]
		{
			new Point(10800, 0),
			new Point(3160, 3160),
			new Point(0, 10800),
			new Point(3160, 18440),
			new Point(10800, 21600),
			new Point(18440, 18440),
			new Point(21600, 10800),
			new Point(18440, 3160),
			new Point(-2147483644, -2147483643)
		};
		guides = new ShapeGuide[15]
		{
			new ShapeGuide(16384, 10800, 1030, 0),
			new ShapeGuide(16384, 10800, 1031, 0),
			new ShapeGuide(16384, 10800, 1032, 0),
			new ShapeGuide(16384, 10800, 1033, 0),
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(8192, 328, 0, 0),
			new ShapeGuide(16393, 10800, 1034, 0),
			new ShapeGuide(16394, 10800, 1034, 0),
			new ShapeGuide(16393, 10800, 1035, 0),
			new ShapeGuide(16394, 10800, 1035, 0),
			new ShapeGuide(8206, 1036, 0, 11),
			new ShapeGuide(8206, 1036, 11, 0),
			new ShapeGuide(24584, 1038, 1037, 0),
			new ShapeGuide(8192, 327, 0, 10800),
			new ShapeGuide(8192, 328, 0, 10800)
		};
		// Text area inset 3200 units from each edge of the 21600 square.
		textRects = new PointPair[1]
		{
			new PointPair(new Point(3200, 3200), new Point(18400, 18400))
		};
	}

	internal ArcShape3(Canvas canvas, float offsetX, float offsetY, Shape shape)
		: base(canvas, offsetX, offsetY, shape)
	{
	}

	internal override void Render()
	{
		int num = (int)Shape.arxk();
		int num2 = (int)Shape.getY();
		int num3 = (int)Shape.getWidth();
		int num4 = (int)Shape.getHeight();
		RectangleF rect = new RectangleF((int)num, (int)num2, (int)num3, (int)num4);
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// Both stay zero when the token list is empty, which fails the num5 > 0 test below and
		// sends control to the path branch with the stored adjustValues.
		int num5 = 0;
		int num6 = 0;
		if (Shape.canvas.aefw.Count > 0)
		{
			int num7 = Shape.canvas.aefw.Count;
			PathToken first = (PathToken)Shape.canvas.aefw[0];
			// One token sets one value and defaults the other. Two tokens are read as 327 then
			// 328, or as one value followed by a 329 token. A single token with another code, or a
			// two-token pair outside these cases, leaves both at zero, and that zero pair is still
			// stored. Three or more tokens reset both values to the defaults.
			if (1 == num7)
			{
				if (first.Code == 327)
				{
					num5 = Convert.ToInt32(first.Value);
					num6 = 25920;
				}
				else if (first.Code == 328)
				{
					num5 = 1350;
					num6 = Convert.ToInt32(first.Value);
				}
			}
			else if (2 == num7)
			{
				PathToken second = (PathToken)Shape.canvas.aefw[1];
				if (first.Code == 327)
				{
					if (second.Code == 328)
					{
						num5 = Convert.ToInt32(first.Value);
						num6 = Convert.ToInt32(second.Value);
					}
					else if (second.Code == 329)
					{
						num5 = Convert.ToInt32(first.Value);
						num6 = 25920;
					}
				}
				else if (first.Code == 328 && second.Code == 329)
				{
					num5 = 1350;
					num6 = Convert.ToInt32(first.Value);
				}
			}
			else
			{
				num5 = 1350;
				num6 = 25920;
			}
			this.adjustValues = new int[2]
			{
				num5,
				num6
			};
		}
		// Scales the bounds by each value over 21600. For example, the default 25920 on a
		// 100-unit-high shape gives a height of 120, which exceeds the bounds and rules out the
		// ellipse branch.
		float width = Math.Abs((float)rect.Width * (num5 / 21600f));
		float height = Math.Abs((float)rect.Height * (num6 / 21600f));
		Pen myPen = GraphicsHelper.CreatePen(Shape.arxi());
		// For positive bounds, this test holds only when both values lie between 1 and 21600.
		if (num5 > 0 && num6 > 0 && width <= (float)rect.Width && height <= (float)rect.Height)
		{
			// When avic() returns true, the outline is skipped.
			if (!Shape.arxi().avic())
			{
				Canvas.DrawEllipse(myPen, rect);
			}
			if (!Shape.getSelectionHandler().IsVisible)
			{
				// The fill brush is derived from a rectangular path covering the same bounds as
				// the ellipse.
				GraphicsPath graphicsPath = new GraphicsPath();
				graphicsPath.AddRectangle(rect);
				Brush brush = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), graphicsPath);
				Canvas.FillEllipse(brush, rect);
			}
			RenderContent();
			// Restores the caller's smoothing mode before the early return, matching the end of
			// the method.
			Canvas.SetSmoothingMode(smoothingMode);
			return;
		}
		PathGeometry2 geometry = new PathGeometry2(vertices, segmentInfo, guides, adjustValues, textRects, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
		// Setting OutlineColor changes the handler's state, so the white colour remains after this
		// call and is what ShapeRenderer9 receives below.
		if (Shape.getSelectionHandler().HasFill())
		{
			Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 renderer = new ShapeRenderer9((ShapeKind3)63, num, num2, num3, num4, Shape.arxi().avif(), Shape.arxi().avij(), Shape.getSelectionHandler().OutlineColor, geometry);
		renderer.Rotation = Shape.getAngle();
		renderer.Draw(Canvas, Shape, rect);
		RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	internal override void RenderContent()
	{
		// Clears any transform left on the canvas before the label is placed.
		Canvas.ResetTransform();
		RectangleF r = Shape.getBoundsRect();
		// The label box starts a quarter of the width and height into the bounds but keeps the
		// full size. For example, bounds at (0,0) sized 100x80 give a box at (25,20) sized 100x80.
		r.X += (float)(r.Width / 4f);
		r.Y += (float)(r.Height / 4f);
		RectangleF rect = Shape.getBoundsRect();
		rect = new RectangleF(r.X, r.Y, rect.Width, rect.Height);
		if (!Shape.arxi().avic())
		{
			// When avic() is false, the same test that enables the ellipse outline, each side
			// shrinks by half of avij().
			rect.Inflate((float)(-Shape.arxi().avij() / 2f), (float)(-Shape.arxi().avij() / 2f));
		}
		float num = GraphicsHelper.GetFontScale(Shape.getFont());
		// Start caps 7 and 9 move the box right by the font scale, while 0 and 8 narrow it by the
		// same amount. Other values leave the box unchanged.
		if (Shape.getStartCap() == (ShapeStyleKind)7 || Shape.getStartCap() == (ShapeStyleKind)9)
		{
			rect.X += num;
		}
		else if (Shape.getStartCap() == 0 || Shape.getStartCap() == (ShapeStyleKind)8)
		{
			rect.Width -= num;
		}
		// Shadow offsets are applied last, after the inset and cap adjustments.
		rect.X += (float)Shape.getShadow().GetLeft();
		rect.Y += (float)Shape.getShadow().GetTop();
		GraphicsHelper.DrawTextInBounds(Canvas, Shape, rect, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
	}
}
