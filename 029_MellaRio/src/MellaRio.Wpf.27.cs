/*
 * Draws a set of shapes onto a Canvas with GDI+ paths. Renderers derived from ShapeRenderer7
 * either return a closed outline built from fractions of the shape's size through CreateBasePath,
 * or paint directly in DrawShape. Renderers derived from ShapeRenderer4 either build a wave path
 * from property tokens or pass a fixed 21600-unit geometry to ShapeRenderer9. The DrawShape
 * overrides save the canvas smoothing mode, switch to antialiasing and restore the saved mode when
 * they finish. ShapeStyle6 holds style values behind getter and setter method pairs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BadgeShape : ShapeRenderer7
{
	internal BadgeShape(Canvas canvas, float left, float top, ShapeStyle5 shape)
		: base(canvas, left, top, shape)
	{
	}

	/// <summary>
	/// Only Width and Height come from bounds; the origin is OriginalLeft and OriginalTop. Flip 1
	/// or 4 puts a point at top centre and a flat edge at the bottom. Flip 2 or 3 mirrors this
	/// vertically. Any other Flip value leaves every point at (0,0). Example with left 0, top 0,
	/// width 100, height 50 and Flip 1: (50,0), (90,10), (100,32), (72,50), (28,50), (0,32),
	/// (10,10).
	/// </summary>
	internal override GraphicsPath CreateBasePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float left = OriginalLeft;
		float top = OriginalTop;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] points = new PointF[7];
		switch (Shape.Flip)
		{
		case 1:
		case 4:
			points[0] = new PointF(left + 0.5f * width, top);
			points[1] = new PointF(left + 0.9f * width, top + 0.2f * height);
			points[2] = new PointF(left + width, top + 0.64f * height);
			points[3] = new PointF(left + 0.72f * width, top + height);
			points[4] = new PointF(left + 0.28f * width, top + height);
			points[5] = new PointF(left, top + 0.64f * height);
			points[6] = new PointF(left + 0.1f * width, top + 0.2f * height);
			break;
		case 2:
		case 3:
			points[0] = new PointF(left + 0.28f * width, top);
			points[1] = new PointF(left + 0.72f * width, top);
			points[2] = new PointF(left + width, top + 0.36f * height);
			points[3] = new PointF(left + 0.9f * width, top + 0.8f * height);
			points[4] = new PointF(left + 0.5f * width, top + height);
			points[5] = new PointF(left + 0.1f * width, top + 0.8f * height);
			points[6] = new PointF(left, top + 0.36f * height);
			break;
		}
		// Each line starts where the previous one ended, and the last returns to points[0], so the
		// seven edges form one continuous figure.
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
internal class ShapePainter2 : ShapeRenderer7
{
	internal ShapePainter2(Canvas canvas, float left, float top, ShapeStyle5 shape)
		: base(canvas, left, top, shape)
	{
	}

	/// <summary>
	/// Paints the PresetGeometry chosen by RenderFlags.Heart inside the shape's bounds at
	/// OriginalLeft and OriginalTop, then draws the label.
	/// </summary>
	internal override void DrawShape()
	{
		PresetGeometry geometry = new PresetGeometry();
		geometry.Kind(RenderFlags.Heart);
		float x = OriginalLeft;
		float y = OriginalTop;
		float width = Shape.GetBounds().Width;
		float height = Shape.GetBounds().Height;
		RectangleF bounds = new RectangleF(x, y, width, height);
		// The previous smoothing mode is saved so it can be restored after drawing.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = CapRenderer.CreatePen(Shape.GetLineFormat());
		// BuildPaths may return several subpaths. Each one is filled and outlined on its own with
		// the single pen created above.
		GraphicsPath[] paths = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int count = paths.Length;
		// With no subpaths the method restores smoothing, frees the pen and returns before the
		// label is drawn.
		if (count == 0)
		{
			Canvas.SetSmoothingMode(smoothingMode);
			pen.Dispose();
			return;
		}
		for (int i = 0; i < count; i++)
		{
			if (!Shape.GetFill().IsNoFill())
			{
				// A new brush is made for each subpath because CreatePathBrush takes that path as
				// input.
				Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), paths[i]);
				Canvas.FillPath(brush, paths[i]);
				// Texture and hatch brushes are not disposed here; all other brush types are
				// released after the fill.
				if (!(brush is TextureBrush) && !(brush is HatchBrush))
				{
					brush.Dispose();
				}
			}
			if (!Shape.GetLineFormat().IsNoLine())
			{
				Canvas.DrawPath(pen, paths[i]);
			}
			paths[i].Dispose();
		}
		pen.Dispose();
		// The label is drawn after every path, so text sits above the fills and outlines.
		// Smoothing is restored only after that.
		base.DrawLabel();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
internal class DiamondShape : ShapeRenderer7
{
	internal DiamondShape(Canvas canvas, float left, float top, ShapeStyle5 shape)
		: base(canvas, left, top, shape)
	{
	}

	/// <summary>
	/// Places one vertex at the midpoint of each side of the box. Example at (10,20) with width 80
	/// and height 40: (50,20), (90,40), (50,60), (10,40).
	/// </summary>
	internal override GraphicsPath CreateBasePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[4];
		points[0] = new PointF(bounds.Width / 2f + OriginalLeft, OriginalTop);
		points[1] = new PointF(bounds.Width + OriginalLeft, bounds.Height / 2f + OriginalTop);
		points[2] = new PointF(bounds.Width / 2f + OriginalLeft, bounds.Height + OriginalTop);
		points[3] = new PointF(OriginalLeft, bounds.Height / 2f + OriginalTop);
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	internal override void DrawLabel()
	{
		// The text area is the central 40% of the frame, shifted in by 30% on each axis. A frame
		// of 100 by 50 at (0,0) becomes (30,15) with size 40 by 20.
		RectangleF coordinates = Shape.Frame;
		coordinates.X += coordinates.Width * 0.3f;
		coordinates.Y += coordinates.Height * 0.3f;
		coordinates.Width = coordinates.Width * 0.4f;
		coordinates.Height = coordinates.Height * 0.4f;
		if (!Shape.GetLineFormat().IsNoLine())
		{
			// A negative Inflate shrinks each side by half the line weight. A weight of 4 takes 2
			// from every edge, so a 40-wide area becomes 36.
			coordinates.Inflate(-(Shape.GetLineFormat().GetWeight() / 2f), -(Shape.GetLineFormat().GetWeight() / 2f));
		}
		float padding = CapRenderer.MeasureFontPadding(Shape.GetFont());
		// Left alignments move the start right by the font padding, and right alignments trim the
		// width by it. Other alignments keep the area as it is.
		if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Left || Shape.GetHorizontalAlignment() == ShapeStyleKind.LeftJustified)
		{
			coordinates.X += padding;
		}
		else if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Right || Shape.GetHorizontalAlignment() == ShapeStyleKind.RightJustified)
		{
			coordinates.Width -= padding;
		}
		// Margins move only the origin; width and height are not reduced.
		coordinates.X += (float)Shape.GetMargins().GetLeft();
		coordinates.Y += (float)Shape.GetMargins().GetTop();
		CapRenderer.DrawRotatedText(Canvas, Shape, coordinates, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetFontColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
	}
}
internal class ArrowShape3 : ShapeRenderer7
{
	internal ArrowShape3(Canvas canvas, float left, float top, ShapeStyle5 shape)
		: base(canvas, left, top, shape)
	{
	}

	/// <summary>
	/// Fills and outlines four trapezoids that join the outer box to an inset inner rectangle, plus
	/// that inner rectangle, then draws the label.
	/// </summary>
	internal override void DrawShape()
	{
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		float x = OriginalLeft;
		float y = OriginalTop;
		float width = Shape.GetBounds().Width;
		float height = Shape.GetBounds().Height;
		float inset = 0f;
		RectangleF coordinates = new RectangleF(x, y, width, height);
		// The rectangle path covers the whole box and is used only to size the brush, so all five
		// faces share one brush.
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(coordinates);
		Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), graphicsPath);
		Pen pen = CapRenderer.CreatePen(Shape.GetLineFormat());
		// The inset fraction is 0.14 when there are no adjustments. Otherwise it is the first
		// adjustment divided by 100000, so 25000 gives 0.25.
		if (Shape.Adjustments == null)
		{
			inset = 0.14f;
		}
		else if (Shape.Adjustments.Values.Count <= 0)
		{
			inset = 0.14f;
		}
		else
		{
			inset = Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f;
		}
		PointF topLeft = new PointF(x, y);
		PointF topRight = new PointF(x + width, y);
		PointF bottomRight = new PointF(x + width, y + height);
		PointF bottomLeft = new PointF(x, y + height);
		// Example with x 0, y 0, width 200, height 100 and inset 0.14: the inner rectangle runs
		// from (28,14) to (172,86).
		PointF innerTopLeft = new PointF(x + inset * width, y + inset * height);
		PointF innerTopRight = new PointF(x + (1f - inset) * width, y + inset * height);
		PointF innerBottomRight = new PointF(x + (1f - inset) * width, y + (1f - inset) * height);
		PointF innerBottomLeft = new PointF(x + inset * width, y + (1f - inset) * height);
		PointF[] topFace = new PointF[]
		{
			topLeft,
			topRight,
			innerTopRight,
			innerTopLeft
		};
		PointF[] rightFace = new PointF[]
		{
			topRight,
			bottomRight,
			innerBottomRight,
			innerTopRight
		};
		PointF[] bottomFace = new PointF[]
		{
			bottomRight,
			bottomLeft,
			innerBottomLeft,
			innerBottomRight
		};
		PointF[] leftFace = new PointF[]
		{
			bottomLeft,
			topLeft,
			innerTopLeft,
			innerBottomLeft
		};
		PointF[] centerFace = new PointF[]
		{
			innerTopLeft,
			innerTopRight,
			innerBottomRight,
			innerBottomLeft
		};
		if (!Shape.GetFill().IsNoFill())
		{
			Canvas.FillPolygon(brush, topFace);
			Canvas.FillPolygon(brush, rightFace);
			Canvas.FillPolygon(brush, bottomFace);
			Canvas.FillPolygon(brush, leftFace);
			Canvas.FillPolygon(brush, centerFace);
		}
		// Outlines come after all fills, so no fill covers an edge drawn earlier.
		if (!Shape.GetLineFormat().IsNoLine())
		{
			Canvas.DrawPolygon(pen, topFace);
			Canvas.DrawPolygon(pen, rightFace);
			Canvas.DrawPolygon(pen, bottomFace);
			Canvas.DrawPolygon(pen, leftFace);
			Canvas.DrawPolygon(pen, centerFace);
		}
		if (!(brush is TextureBrush) && !(brush is HatchBrush))
		{
			brush.Dispose();
		}
		pen.Dispose();
		graphicsPath.Dispose();
		base.DrawLabel();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
internal class WaveShape : ShapeRenderer4
{
	internal WaveShape(Canvas canvas, float left, float top, Shape shape)
		: base(canvas, left, top, shape)
	{
	}

	/// <summary>
	/// The bounds argument is ignored; the path uses the shape's own position and size.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = Shape.getX();
		float y = Shape.getY();
		float width = Shape.getWidth();
		float height = Shape.getHeight();
		return CreatePath(x, y, width, height);
	}

	/// <summary>
	/// Wave height and horizontal shift come from property tokens in a 21600-unit space, where
	/// 10800 means no shift.
	/// </summary>
	private GraphicsPath CreatePath(float x, float y, float width, float height)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float waveHeight = 0f;
		float shift = 0f;
		// One token is read as the shift unless its Code is 327, in which case it is the wave
		// height. Two tokens give height, then shift. Any other count uses height 2880 and shift
		// 0. Example with width 432 and height 216: default height gives 28.8, and a shift token
		// of 12960 gives (12960-10800)*432/21600 = 43.2.
		switch (Shape.canvas.Properties.Count)
		{
		case 1:
			if (((PathToken)Shape.canvas.Properties[0]).Code != 327)
			{
				waveHeight = 2880f * height / 21600f;
				shift = (Convert.ToSingle(((PathToken)Shape.canvas.Properties[0]).Value) - 10800f) * width / 21600f;
			}
			else
			{
				waveHeight = Convert.ToSingle(((PathToken)Shape.canvas.Properties[0]).Value) * height / 21600f;
				shift = 0f * width / 21600f;
			}
			break;
		case 2:
			waveHeight = Convert.ToSingle(((PathToken)Shape.canvas.Properties[0]).Value) * height / 21600f;
			shift = (Convert.ToSingle(((PathToken)Shape.canvas.Properties[1]).Value) - 10800f) * width / 21600f;
			break;
		default:
			waveHeight = 2880f * height / 21600f;
			shift = 0f * width / 21600f;
			break;
		}
		// Each wave is as wide as the box minus twice the shift size. With width 432 and shift
		// 43.2 this gives 345.6.
		float span = width - 2f * Math.Abs(shift);
		// An empty path is returned when getIsHidden and getIsLocked differ.
		if (Shape.getIsHidden() != Shape.getIsLocked())
		{
			return graphicsPath;
		}
		// With a positive shift, the top wave runs from x and the bottom wave runs right to left,
		// ending at x plus twice the shift. A negative shift mirrors this. GraphicsPath joins the
		// two Beziers with a straight side, and CloseFigure adds the other side.
		if (shift >= 0f)
		{
			graphicsPath.AddBezier(x, y + waveHeight, x + span / 2f, y - 2f * waveHeight, x + 1f * span / 2f, y + 4f * waveHeight, x + span, y + waveHeight);
			graphicsPath.AddBezier(x + width, y + height - waveHeight, x + 2f * Math.Abs(shift) + 1f * span / 2f, y + height + 2f * waveHeight, x + 2f * Math.Abs(shift) + span / 2f, y + height - 4f * waveHeight, x + 2f * Math.Abs(shift), y + height - waveHeight);
			graphicsPath.CloseFigure();
		}
		else
		{
			graphicsPath.AddBezier(x + 2f * Math.Abs(shift), y + waveHeight, x + 2f * Math.Abs(shift) + span / 2f, y - 2f * waveHeight, x + 2f * Math.Abs(shift) + span / 2f, y + 4f * waveHeight, x + width, y + waveHeight);
			graphicsPath.AddBezier(x + span, y + height - waveHeight, x + span / 2f, y + height + 2f * waveHeight, x + span / 2f, y + height - 4f * waveHeight, x, y + height - waveHeight);
			graphicsPath.CloseFigure();
		}
		return graphicsPath;
	}
}
internal class GuidedShape : ShapeRenderer4
{
	/// <summary>
	/// int.MinValue, passed as minX and minY to mark them unset.
	/// </summary>
	internal const int UnsetCoordinate = -2147483648;

	private static readonly Point[] Vertices;

	private static readonly ushort[] Segments;

	private static readonly Point[] NoPoints;

	static GuidedShape()
	{
		// Vertices and segment commands are in a 21600 by 21600 space and are passed unchanged to
		// PathGeometry2.
		Vertices = new Point[]
		{
			new Point(0, 0),
			new Point(10800, 0),
			new Point(21600, 10800),
			new Point(21600, 21600)
		};
		Segments = new ushort[]
		{
			8193,
			32768
		};
		NoPoints = new Point[0];
	}

	internal GuidedShape(Canvas canvas, float left, float top, Shape shape)
		: base(canvas, left, top, shape)
	{
	}

	/// <summary>
	/// Position and size are truncated to int before the geometry is drawn by ShapeRenderer9 as
	/// CurvedConnector2, using the shape's handle style and outline colour.
	/// </summary>
	internal override void Render()
	{
		int x = (int)Shape.getX();
		int y = (int)Shape.getY();
		int width = (int)Shape.getWidth();
		int height = (int)Shape.getHeight();
		int geometryWidth = 21600;
		int geometryHeight = 21600;
		int minX = UnsetCoordinate;
		int minY = UnsetCoordinate;
		Point[] vertexPoints = NoPoints;
		RectangleF coordinates = new RectangleF((float)x, (float)y, (float)width, (float)height);
		PathGeometry2 geometry = new PathGeometry2(Vertices, Segments, null, null, null, geometryWidth, geometryHeight, minX, minY, vertexPoints);
		ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.CurvedConnector2, x, y, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
		renderer.Rotation = Shape.getAngle();
		// Horizontal flip comes from getIsHidden and vertical flip from getIsLocked, the same pair
		// WaveShape compares.
		renderer.FlipHorizontal = Shape.getIsHidden();
		renderer.FlipVertical = Shape.getIsLocked();
		renderer.Draw(Canvas, Shape, coordinates);
	}
}
/// <summary>
/// Plain mutable holder of style values. Each value has a getter with no arguments and a setter of
/// the same name taking the new value, with no checks.
/// </summary>
internal class ShapeStyle6
{
	private LineStyle4 style;

	private Color fillColor;

	private Color borderColor;

	private double opacity;

	private double angle;

	private double radius;

	private double scale;

	private double threshold;

	private double tension;

	private double spacing;

	private double offset;

	private double thickness;

	private double rotation;

	private double weight;

	private double gap;

	private double margin;

	private double ratio;

	private bool isVisible;

	private bool isLocked;

	internal LineStyle4 Style() { return style; }

	internal void Style(LineStyle4 value) { style = value; }

	internal Color FillColor() { return fillColor; }

	internal void FillColor(Color value) { fillColor = value; }

	internal Color BorderColor() { return borderColor; }

	internal void BorderColor(Color value) { borderColor = value; }

	internal double Opacity() { return opacity; }

	internal void Opacity(double value) { opacity = value; }

	internal double Angle() { return angle; }

	internal void Angle(double value) { angle = value; }

	internal double Radius() { return radius; }

	internal void Radius(double value) { radius = value; }

	internal double Scale() { return scale; }

	internal void Scale(double value) { scale = value; }

	internal double Threshold() { return threshold; }

	internal void Threshold(double value) { threshold = value; }

	internal double Tension() { return tension; }

	internal void Tension(double value) { tension = value; }

	internal double Spacing() { return spacing; }

	internal void Spacing(double value) { spacing = value; }

	internal double Offset() { return offset; }

	internal void Offset(double value) { offset = value; }

	internal double Thickness() { return thickness; }

	internal void Thickness(double value) { thickness = value; }

	internal double Rotation() { return rotation; }

	internal void Rotation(double value) { rotation = value; }

	internal double Weight() { return weight; }

	internal void Weight(double value) { weight = value; }

	internal double Gap() { return gap; }

	internal void Gap(double value) { gap = value; }

	internal double Margin() { return margin; }

	internal void Margin(double value) { margin = value; }

	internal double Ratio() { return ratio; }

	internal void Ratio(double value) { ratio = value; }

	internal bool IsVisible() { return isVisible; }

	internal void IsVisible(bool value) { isVisible = value; }

	internal bool IsLocked() { return isLocked; }

	internal void IsLocked(bool value) { isLocked = value; }
}
