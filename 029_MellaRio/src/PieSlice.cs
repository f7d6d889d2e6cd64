// One slice of the 3D pie (PieChart, ChartLayout2): written from its callers, with the member names of its twin PieChart.2.cs.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// A slice is the sector of an ellipse (the top face) and the same sector moved down by the
/// thickness (the bottom face), joined by two radial walls and the rim. Angles are GDI+ angles in
/// degrees, clockwise from the positive x axis, as AddPie takes them, so 0 to 180 is the front
/// (lower) half. The start angle is kept in 0 to 360 by the chart; start plus sweep may pass 360.
/// SliceStyle picks the side shading in its order (none, uniform, gradual); ContrastMode picks the
/// edge colour through ContrastColorHelper; the last float is the edge line width.
/// </summary>
internal class PieSlice : IDisposable
{
	private float x;

	private float y;

	private float width;

	private float height;

	private float depth;

	private float startAngle;

	private float sweepAngle;

	private Color surfaceColor;

	private SliceStyle shading;

	private ContrastMode edgeMode;

	private float edgeWidth;

	private LayoutNode dataPoint;

	private string text = "";

	// A piece made by SplitAt has no wall at the cut.
	private bool startWall = true;

	private bool endWall = true;

	private Brush topBrush;

	private Brush sideBrush;

	private Pen edgePen;

	public PieSlice(float x, float y, float width, float height, float depth, float startAngle, float sweepAngle, Color color, SliceStyle style, ContrastMode edgeMode, float edgeWidth)
		: this(x, y, width, height, depth, startAngle, sweepAngle, color, style, edgeMode, edgeWidth, null)
	{
	}

	public PieSlice(float x, float y, float width, float height, float depth, float startAngle, float sweepAngle, Color color, SliceStyle style, ContrastMode edgeMode, float edgeWidth, LayoutNode node)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
		this.depth = depth;
		this.startAngle = startAngle;
		this.sweepAngle = sweepAngle;
		surfaceColor = color;
		shading = style;
		this.edgeMode = edgeMode;
		this.edgeWidth = edgeWidth;
		dataPoint = node;
	}

	public void Dispose()
	{
		ReleaseTools();
	}

	private void ReleaseTools()
	{
		if (topBrush != null)
		{
			topBrush.Dispose();
			topBrush = null;
		}
		if (sideBrush != null)
		{
			sideBrush.Dispose();
			sideBrush = null;
		}
		if (edgePen != null)
		{
			edgePen.Dispose();
			edgePen = null;
		}
	}

	/// <summary>
	/// The data point the slice shows (null for a slice made without one).
	/// </summary>
	internal LayoutNode DataPoint()
	{
		return dataPoint;
	}

	/// <summary>
	/// The slice's label text; the chart skips slices whose text is empty.
	/// </summary>
	internal string LabelLines()
	{
		return text;
	}

	internal void SetText(string value)
	{
		text = value ?? "";
	}

	/// <summary>
	/// The rectangle of the top ellipse.
	/// </summary>
	internal RectangleF Bounds()
	{
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// The top ellipse together with the bottom one, that is the rectangle grown by the thickness.
	/// </summary>
	internal RectangleF FullBounds()
	{
		return new RectangleF(x, y, width, height + depth);
	}

	/// <summary>
	/// Moves and resizes the slice; the angles stay.
	/// </summary>
	internal void SetBounds(float x, float y, float width, float height, float depth)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
		this.depth = depth;
		// The side brush of a gradual shading spans the bounds.
		ReleaseTools();
	}

	internal float Depth()
	{
		return depth;
	}

	internal float StartAngle()
	{
		return startAngle;
	}

	internal float SweepAngle()
	{
		return sweepAngle;
	}

	/// <summary>
	/// The angle where the slice ends, in 0 to 360.
	/// </summary>
	internal float DisplayAngle()
	{
		return Normalize(startAngle + sweepAngle);
	}

	/// <summary>
	/// The angle of the slice's bisector, not wrapped, so that a slice turned by Rotate compares
	/// against the unturned one without a jump at 360.
	/// </summary>
	internal float CentralAngle()
	{
		return startAngle + sweepAngle / 2f;
	}

	internal float ArcSpan()
	{
		return sweepAngle;
	}

	/// <summary>
	/// The point of the top rim where the slice starts.
	/// </summary>
	internal PointF StartPoint
	{
		get
		{
			return RimPoint(startAngle);
		}
	}

	/// <summary>
	/// The point of the top rim where the slice ends.
	/// </summary>
	internal PointF EndPoint
	{
		get
		{
			return RimPoint(startAngle + sweepAngle);
		}
	}

	/// <summary>
	/// A point on the slice's bisector of the top face. ratio is taken against the ellipse size:
	/// 0.5 is on the rim, 0.25 half way from the centre. angle is the bisector's angle in 0 to 360.
	/// </summary>
	internal PointF GetPointAt(float ratio, out float angle)
	{
		angle = Normalize(startAngle + sweepAngle / 2f);
		PointF center = Center();
		PointF rim = RimPoint(angle);
		float factor = ratio * 2f;
		return new PointF(center.X + (rim.X - center.X) * factor, center.Y + (rim.Y - center.Y) * factor);
	}

	/// <summary>
	/// A copy of the slice turned by angle degrees.
	/// </summary>
	internal PieSlice Rotate(float angle)
	{
		PieSlice copy = Copy(startAngle + angle, sweepAngle);
		copy.startWall = startWall;
		copy.endWall = endWall;
		return copy;
	}

	/// <summary>
	/// Cuts the slice at angle into the piece before it and the piece after it. When the angle is
	/// outside the slice the first piece is the whole slice and the second has no sweep.
	/// </summary>
	internal PieSlice[] SplitAt(float angle)
	{
		float offset = Normalize(angle - startAngle);
		if (offset > sweepAngle)
		{
			offset = sweepAngle;
		}
		PieSlice first = Copy(startAngle, offset);
		first.startWall = startWall;
		first.endWall = false;
		PieSlice second = Copy(Normalize(startAngle + offset), sweepAngle - offset);
		second.startWall = false;
		second.endWall = endWall;
		return new PieSlice[2] { first, second };
	}

	/// <summary>
	/// Paints the bottom face, the first step of the painter's order (bottoms, sides, tops).
	/// </summary>
	internal void DrawShadow(Canvas canvas)
	{
		if (sweepAngle == 0f)
		{
			return;
		}
		using (GraphicsPath path = new GraphicsPath())
		{
			path.AddPie(x, y + depth, width, height, startAngle, sweepAngle);
			canvas.FillPath(SideBrush(), path);
			DrawEdges(canvas, path);
		}
	}

	/// <summary>
	/// Paints the radial walls and the part of the rim that faces the viewer (0 to 180 degrees).
	/// Nothing is painted for a slice without thickness.
	/// </summary>
	internal void DrawSides(Canvas canvas)
	{
		if (depth <= 0f || sweepAngle == 0f)
		{
			return;
		}
		if (startWall)
		{
			DrawWall(canvas, startAngle);
		}
		if (endWall)
		{
			DrawWall(canvas, startAngle + sweepAngle);
		}
		// The rim is seen from 0 to 180 degrees, and again from 360 to 540 for a slice that
		// passes 360.
		float from = Math.Min(startAngle, startAngle + sweepAngle);
		float to = Math.Max(startAngle, startAngle + sweepAngle);
		DrawRim(canvas, Math.Max(from, 0f), Math.Min(to, 180f));
		DrawRim(canvas, Math.Max(from, 360f), Math.Min(to, 540f));
	}

	/// <summary>
	/// Paints the top face and its edges, the last step of the painter's order.
	/// </summary>
	internal void DrawTop(Canvas canvas)
	{
		if (sweepAngle == 0f)
		{
			return;
		}
		using (GraphicsPath path = new GraphicsPath())
		{
			path.AddPie(x, y, width, height, startAngle, sweepAngle);
			canvas.FillPath(TopBrush(), path);
			DrawEdges(canvas, path);
		}
	}

	private void DrawWall(Canvas canvas, float angle)
	{
		PointF center = Center();
		PointF rim = RimPoint(angle);
		using (GraphicsPath path = new GraphicsPath())
		{
			path.AddPolygon(new PointF[4]
			{
				center,
				rim,
				new PointF(rim.X, rim.Y + depth),
				new PointF(center.X, center.Y + depth)
			});
			canvas.FillPath(SideBrush(), path);
			DrawEdges(canvas, path);
		}
	}

	private void DrawRim(Canvas canvas, float from, float to)
	{
		if (to <= from)
		{
			return;
		}
		using (GraphicsPath path = new GraphicsPath())
		{
			path.AddArc(x, y, width, height, from, to - from);
			path.AddArc(x, y + depth, width, height, to, from - to);
			path.CloseFigure();
			canvas.FillPath(SideBrush(), path);
			DrawEdges(canvas, path);
		}
	}

	private void DrawEdges(Canvas canvas, GraphicsPath path)
	{
		Pen pen = EdgePen();
		if (pen != null)
		{
			canvas.DrawPath(pen, path);
		}
	}

	private Brush TopBrush()
	{
		if (topBrush == null)
		{
			topBrush = new SolidBrush(surfaceColor);
		}
		return topBrush;
	}

	private Brush SideBrush()
	{
		if (sideBrush == null)
		{
			switch (shading)
			{
			case SliceStyle.Style1:
				sideBrush = new SolidBrush(ColorShade.AdjustBrightness(surfaceColor, -ColorShade.SoftAmount));
				break;
			case SliceStyle.Style2:
			{
				// Lit from the left: softly darkened there, strongly darkened on the right.
				RectangleF area = FullBounds();
				if (area.Width > 0f && area.Height > 0f)
				{
					sideBrush = new LinearGradientBrush(area, ColorShade.AdjustBrightness(surfaceColor, -ColorShade.SoftAmount), ColorShade.AdjustBrightness(surfaceColor, -ColorShade.StrongAmount), LinearGradientMode.Horizontal);
				}
				else
				{
					sideBrush = new SolidBrush(ColorShade.AdjustBrightness(surfaceColor, -ColorShade.SoftAmount));
				}
				break;
			}
			default:
				sideBrush = new SolidBrush(surfaceColor);
				break;
			}
		}
		return sideBrush;
	}

	/// <summary>
	/// Null when the edge colour is transparent or the width is not positive: no edges are drawn.
	/// </summary>
	private Pen EdgePen()
	{
		if (edgePen == null)
		{
			Color color = ContrastColorHelper.ResolveColor(edgeMode, surfaceColor);
			if (color.A == 0 || edgeWidth <= 0f)
			{
				return null;
			}
			edgePen = new Pen(color, edgeWidth);
			edgePen.LineJoin = LineJoin.Round;
		}
		return edgePen;
	}

	private PieSlice Copy(float start, float sweep)
	{
		PieSlice copy = new PieSlice(x, y, width, height, depth, start, sweep, surfaceColor, shading, edgeMode, edgeWidth, dataPoint);
		copy.text = text;
		return copy;
	}

	private PointF Center()
	{
		return new PointF(x + width / 2f, y + height / 2f);
	}

	/// <summary>
	/// Where the ray from the centre at angle meets the ellipse, the way AddPie and AddArc take
	/// their angles.
	/// </summary>
	private PointF RimPoint(float angle)
	{
		PointF center = Center();
		double a = width / 2d;
		double b = height / 2d;
		double radians = angle * Math.PI / 180d;
		double cos = Math.Cos(radians);
		double sin = Math.Sin(radians);
		double divisor = Math.Sqrt(b * cos * (b * cos) + a * sin * (a * sin));
		double radius = divisor > 0d ? a * b / divisor : 0d;
		return new PointF((float)(center.X + radius * cos), (float)(center.Y + radius * sin));
	}

	private static float Normalize(float angle)
	{
		angle %= 360f;
		if (angle < 0f)
		{
			angle += 360f;
		}
		return angle;
	}
}
