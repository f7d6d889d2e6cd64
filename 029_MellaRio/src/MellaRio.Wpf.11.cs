/*
 * Supports shape drawing with System.Drawing through a text holder, a stroke comparer and two
 * shape renderers derived from ShapeRenderer4. ShapePainter4 merges adjustment tokens from the
 * shape's canvas with defaults. It builds a path geometry from static tables in a 21600 by 21600
 * space and passes it to ShapeRenderer9 as a BorderCallout90 shape, with antialiasing switched on
 * only while drawing. ShapeOutline turns the shape bounds and up to two adjustment tokens into a
 * closed arrow GraphicsPath whose direction depends on Shape.level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class TextElement
{
	internal TextAlignment2 Mode;

	internal SizeF Size;

	private Font font;

	private Color textColor;

	internal RectangleF Bounds = new RectangleF(0f, 0f, 0f, 0f);

	private string text = "";

	/// <summary>
	/// Justify with null or empty content falls back to Left; SetText later never revisits Mode, so
	/// text set afterwards keeps whatever mode was chosen here.
	/// </summary>
	internal TextElement(string content, Font textFont, Color color, TextAlignment2 mode)
	{
		text = content;
		font = textFont;
		textColor = color;
		Mode = mode;
		if (mode == TextAlignment2.Justify)
		{
			if (content == null || content == "")
			{
				Mode = TextAlignment2.Left;
			}
		}
	}

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}

	public Font GetTextFont()
	{
		return font;
	}

	public void SetTextFont(Font value)
	{
		font = value;
	}

	public Color GetTextColor()
	{
		return textColor;
	}

	public void SetTextColor(Color value)
	{
		textColor = value;
	}
}
/// <summary>
/// Sorts StrokeStyle objects in ascending order of Thickness and returns 0 for equal thickness;
/// either argument not being a StrokeStyle throws InvalidCastException from the cast.
/// </summary>
internal class ValueComparer2 : IComparer
{
	public int Compare(object x, object y)
	{
		StrokeStyle first = (StrokeStyle)x;
		StrokeStyle second = (StrokeStyle)y;
		if (first.Thickness() < second.Thickness())
		{
			return -1;
		}
		if (first.Thickness() > second.Thickness())
		{
			return 1;
		}
		return 0;
	}
}
internal class ShapePainter4 : ShapeRenderer4
{
	internal const int MinimumValue = int.MinValue;

	private static readonly Point[] pathPoints;

	private static readonly ushort[] pathSegments;

	private static readonly Point[] connectionPoints;

	private static readonly ShapeGuide[] guides;

	private static readonly PointPair[] textRects;

	/// <summary>
	/// Same defaults as the locals in Render; the array is replaced only when tokens are present,
	/// so a later Render with no tokens reuses the last replaced values.
	/// </summary>
	private int[] adjustValues = new int[4] { -1800, 24300, -1800, 4050 };

	internal ShapePainter4(Canvas canvas, float startX, float startY, Shape shape)
		: base(canvas, startX, startY, shape)
	{
	}

	internal override void Render()
	{
		int left = (int)Shape.getX();
		int top = (int)Shape.getY();
		int width = (int)Shape.getWidth();
		int height = (int)Shape.getHeight();
		RectangleF rect = new RectangleF(left, top, width, height);
		// The previous smoothing mode is saved here and restored as the last step of Render.
		var smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		ArrayList adjustments = Shape.canvas.Adjustments;
		int adjust1 = -1800;
		int adjust2 = 24300;
		int adjust3 = -1800;
		int adjust4 = 4050;
		// Codes 327, 328, 329 and 330 fill slots 0 to 3 in that order, and other codes are
		// ignored. A code that is absent keeps its default, not an earlier value. For example, one
		// token with code 329 and value 500 gives {-1800, 24300, 500, 4050}.
		if (adjustments.Count > 0)
		{
			foreach (PathToken item in adjustments)
			{
				switch (item.Code)
				{
				case 327:
					adjust1 = Convert.ToInt32(item.Value);
					break;
				case 329:
					adjust3 = Convert.ToInt32(item.Value);
					break;
				case 330:
					adjust4 = Convert.ToInt32(item.Value);
					break;
				case 328:
					adjust2 = Convert.ToInt32(item.Value);
					break;
				}
			}
			adjustValues = new int[4] { adjust1, adjust2, adjust3, adjust4 };
		}
		PathGeometry2 geometry = new PathGeometry2(pathPoints, pathSegments, guides, adjustValues, textRects, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
		// A filled selection has its outline color forced to White before that color is handed to
		// the renderer.
		if (Shape.getSelectionHandler().HasFill())
		{
			Shape.getSelectionHandler().OutlineColor = Color.White;
		}
		ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.BorderCallout90, left, top, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
		renderer.Rotation = Shape.getAngle();
		renderer.Draw(Canvas, Shape, rect);
		// Content is drawn after the shape so that it lands on top.
		RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	static ShapePainter4()
	{
		pathPoints = new Point[7]
		{
			new Point(0, 0),
			new Point(21600, 0),
			new Point(21600, 21600),
			new Point(0, 21600),
			new Point(0, 0),
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645)
		};
		pathSegments = new ushort[6] { 4, 24576, 32768, 1, 43520, 32768 };
		connectionPoints = new Point[5]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(int.MinValue, -2147483647)
		};
		// Each guide uses operation 8192 on one of the codes 327 to 334, so the first four guides
		// read the adjustment values gathered in Render.
		guides = new ShapeGuide[8]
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
		textRects = new PointPair[1] { new PointPair(0, 0, 21600, 21600) };
	}
}
internal class ShapeOutline : ShapeRenderer4
{
	internal ShapeOutline(Canvas canvas, float startX, float startY, Shape shape)
		: base(canvas, startX, startY, shape)
	{
	}

	/// <summary>
	/// Only the size of bounds is used; positions are offset by StartX and StartY. headStart and
	/// shaftHeight come from the tokens. A single code-327 token sets headStart, and any other
	/// single token sets shaftHeight. Two tokens set both in order, and any other count uses
	/// defaults. For example, with width 100, height 50 and one 327 token of 16200: headStart = 100
	/// - 75 = 25 and shaftHeight = 50 - 2 × 11.68 ≈ 26.63.
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(RectangleF bounds)
	{
		float shaftHeight = 1f;
		float headStart = 1f;
		PointF[] points = new PointF[7];
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		ArrayList adjustments = Shape.canvas.Adjustments;
		int count = adjustments.Count;
		switch (count)
		{
		case 1:
			if (((PathToken)adjustments[0]).Code == 327)
			{
				headStart = bounds.Width - Convert.ToSingle(((PathToken)adjustments[0]).Value) / 21600f * bounds.Width;
				shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
			}
			else
			{
				headStart = bounds.Width * 0.74703705f;
				shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((PathToken)adjustments[0]).Value) / 21600f * bounds.Height);
			}
			break;
		case 2:
			headStart = bounds.Width - Convert.ToSingle(((PathToken)adjustments[0]).Value) / 21600f * bounds.Width;
			shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((PathToken)adjustments[1]).Value) / 21600f * bounds.Height);
			break;
		default:
			shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
			headStart = bounds.Width * 0.74703705f;
			break;
		}
		// Degenerate shaft. A head starting at the full width yields three open lines with no
		// CloseFigure, and a head at or below zero yields a plain triangle. Any other headStart
		// falls through to the normal seven-point outline.
		if (shaftHeight <= 0f)
		{
			if (headStart == bounds.Width)
			{
				points[0] = new PointF(StartX, bounds.Height / 2f + StartY);
				points[1] = new PointF(bounds.Width + StartX, StartY);
				points[2] = new PointF(bounds.Width + StartX, bounds.Height / 2f + StartY);
				points[3] = new PointF(bounds.Width + StartX, bounds.Height + StartY);
				graphicsPath.AddLine(points[0], points[2]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				return graphicsPath;
			}
			if (headStart <= 0f)
			{
				points[0] = new PointF(StartX, StartY);
				points[1] = new PointF(bounds.Width + StartX, bounds.Height / 2f + StartY);
				points[2] = new PointF(StartX, bounds.Height + StartY);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[0]);
				return graphicsPath;
			}
		}
		// Centers the shaft vertically; with height 50 and shaftHeight 26.63 the shaft spans y ≈
		// 11.68 to 38.32.
		float shaftTop = (bounds.Height - shaftHeight) / 2f;
		// Levels 1 and 2 put the tip at the left edge with the head base at x = width - headStart.
		// Levels 3 and 4 put the tip at the right edge with the head base at x = headStart. Any
		// other level leaves all seven points at (0,0).
		switch (Shape.level)
		{
		case 1:
		case 2:
			points[0] = new PointF(StartX, bounds.Height / 2f + StartY);
			points[1] = new PointF(bounds.Width - headStart + StartX, StartY);
			points[2] = new PointF(bounds.Width - headStart + StartX, shaftTop + StartY);
			points[3] = new PointF(bounds.Width + StartX, shaftTop + StartY);
			points[4] = new PointF(bounds.Width + StartX, shaftTop + shaftHeight + StartY);
			points[5] = new PointF(bounds.Width - headStart + StartX, bounds.Height - shaftTop + StartY);
			points[6] = new PointF(bounds.Width - headStart + StartX, bounds.Height + StartY);
			break;
		case 3:
		case 4:
			points[0] = new PointF(StartX, shaftTop + StartY);
			points[1] = new PointF(headStart + StartX, shaftTop + StartY);
			points[2] = new PointF(headStart + StartX, StartY);
			points[3] = new PointF(bounds.Width + StartX, bounds.Height / 2f + StartY);
			points[4] = new PointF(headStart + StartX, bounds.Height + StartY);
			points[5] = new PointF(headStart + StartX, bounds.Height - shaftTop + StartY);
			points[6] = new PointF(StartX, bounds.Height - shaftTop + StartY);
			break;
		}
		// Seven segments join the points in order back to points[0], and CloseFigure then marks
		// the outline as one closed figure for filling.
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
