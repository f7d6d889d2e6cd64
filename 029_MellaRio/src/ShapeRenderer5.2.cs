/*
 * Draws a rectangle as a bevelled three-dimensional box and then its text label. The main draw
 * method works out a bevel depth from the element's first parameter and fills a front face and two
 * bevel faces for one of four SubShapeIndex layouts. It then strokes every face edge with the
 * element's line pen and calls RenderShape to place the label. The depth field is the state the
 * two share: the draw method writes it, and RenderShape reads it to keep the label off the bevel.
 * Smoothing is switched to anti-aliasing for the whole sequence and restored at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeRenderer5 : ElementRenderer
{
	/// <summary>
	/// Bevel thickness in pixels along both axes. It stays 0 until the draw method runs, so
	/// RenderShape called on its own lays out the label as if there were no bevel.
	/// </summary>
	private float depth;

	internal ShapeRenderer5(Canvas context, float x, float y, DiagramShape shape)
		: base(context, x, y, shape)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		float x = initialX;
		float y = initialY;
		float width = element.Bounds().Width;
		float height = element.Bounds().Height;
		RectangleF bounds = new RectangleF(x, y, width, height);
		// Saves the caller's smoothing mode so it can be put back. The restore is the very last
		// step, after RenderShape, so the label is also drawn anti-aliased.
		SmoothingMode smoothingMode = canvas.SmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = ChartPainter3.CreateLinePen(element.Spacing());
		// Scratch array for the seven corner points. Each case refills it before use, and the fill
		// and outline passes recompute the same coordinates independently.
		PointF[] points = new PointF[7];
		// With no parameters the bevel is 24% of the height. Otherwise the first parameter is read
		// as a fraction of 21600: height 100 and value 5400 give 100*5400/21600 = 25. Width never
		// enters the formula, so a wide, short box gets a thin bevel.
		if (element.Parameters.Items.Count <= 0)
		{
			depth = bounds.Height * 0.24f;
		}
		else
		{
			depth = bounds.Height * Convert.ToSingle(((PathToken)element.Parameters.Items[0]).Value) / 21600f;
		}

		// The fill pass is skipped whenever Handles().vpo() is true. The outline pass below has
		// its own separate test, so a box can be filled without an outline or outlined without a
		// fill.
		if (!element.Handles().vpo())
		{
			// A zero depth, for example from a parameter value of 0, falls back to a flat white
			// rectangle instead of degenerate faces.
			if (depth == 0f)
			{
				canvas.FillRectangle(new SolidBrush(Color.White), bounds);
			}
			else
			{
				// SubShapeIndex chooses which corner the bevel leans toward. Values other than 1
				// to 4 match no case, so nothing is filled.
				switch (element.SubShapeIndex)
				{
				// Layout 1 leans toward the top right. The top face is the parallelogram 0-1-2-3,
				// the front is the rectangle from (x, y+depth) to (x+W-depth, y+H), and the right
				// face is 3-2-4-5.
				case 1:
				{
					points[0] = new PointF(initialX, depth + initialY);
					points[1] = new PointF(depth + initialX, initialY);
					points[2] = new PointF(bounds.Width + initialX, initialY);
					points[3] = new PointF(bounds.Width - depth + initialX, depth + initialY);
					points[4] = new PointF(bounds.Width + initialX, bounds.Height - depth + initialY);
					points[5] = new PointF(bounds.Width - depth + initialX, bounds.Height + initialY);
					points[6] = new PointF(initialX, bounds.Height + initialY);
					GraphicsPath top = new GraphicsPath();
					top.AddLine(points[0], points[1]);
					top.AddLine(points[1], points[2]);
					top.AddLine(points[2], points[3]);
					top.AddLine(points[3], points[0]);
					top.CloseFigure();
					// Top and bottom faces get CreateSizedPathBrush with 1 and 20, side faces get
					// it with 0.8 and 0, and the front gets CreatePathBrush. The three visible
					// faces therefore receive distinct brushes from the same handle settings.
					Brush topBrush = ChartPainter3.CreateSizedPathBrush(element.Handles(), top, 1f, 20f);
					canvas.FillPath(topBrush, top);
					GraphicsPath front = new GraphicsPath();
					front.AddLine(points[0], points[3]);
					front.AddLine(points[3], points[5]);
					front.AddLine(points[5], points[6]);
					front.AddLine(points[6], points[0]);
					front.CloseFigure();
					Brush frontBrush = ChartPainter3.CreatePathBrush(element.Handles(), front);
					canvas.FillPath(frontBrush, front);
					GraphicsPath side = new GraphicsPath();
					side.AddLine(points[3], points[2]);
					side.AddLine(points[2], points[4]);
					side.AddLine(points[4], points[5]);
					side.AddLine(points[5], points[3]);
					side.CloseFigure();
					Brush sideBrush = ChartPainter3.CreateSizedPathBrush(element.Handles(), side, 0.8f, 0f);
					canvas.FillPath(sideBrush, side);
					top.Dispose();
					front.Dispose();
					side.Dispose();
					break;
				}
				// Layout 2 leans toward the bottom right. The front rectangle spans (x, y) to
				// (x+W-depth, y+H-depth), with right face 3-2-4-5 and bottom face 0-3-5-6.
				case 2:
				{
					points[0] = new PointF(initialX, bounds.Height - depth + initialY);
					points[1] = new PointF(initialX, initialY);
					points[2] = new PointF(bounds.Width - depth + initialX, initialY);
					points[3] = new PointF(bounds.Width - depth + initialX, bounds.Height - depth + initialY);
					points[4] = new PointF(bounds.Width + initialX, depth + initialY);
					points[5] = new PointF(bounds.Width + initialX, bounds.Height + initialY);
					points[6] = new PointF(depth + initialX, bounds.Height + initialY);
					GraphicsPath front = new GraphicsPath();
					front.AddLine(points[0], points[1]);
					front.AddLine(points[1], points[2]);
					front.AddLine(points[2], points[3]);
					front.AddLine(points[3], points[0]);
					front.CloseFigure();
					Brush frontBrush = ChartPainter3.CreatePathBrush(element.Handles(), front);
					canvas.FillPath(frontBrush, front);
					GraphicsPath side = new GraphicsPath();
					side.AddLine(points[3], points[2]);
					side.AddLine(points[2], points[4]);
					side.AddLine(points[4], points[5]);
					side.AddLine(points[5], points[3]);
					side.CloseFigure();
					Brush sideBrush = ChartPainter3.CreateSizedPathBrush(element.Handles(), side, 0.8f, 0f);
					canvas.FillPath(sideBrush, side);
					GraphicsPath bottom = new GraphicsPath();
					bottom.AddLine(points[0], points[3]);
					bottom.AddLine(points[3], points[5]);
					bottom.AddLine(points[5], points[6]);
					bottom.AddLine(points[6], points[0]);
					bottom.CloseFigure();
					Brush bottomBrush = ChartPainter3.CreateSizedPathBrush(element.Handles(), bottom, 1f, 20f);
					canvas.FillPath(bottomBrush, bottom);
					front.Dispose();
					side.Dispose();
					bottom.Dispose();
					break;
				}
				// Layout 3 leans toward the bottom left. The front rectangle 1-2-3-4 starts depth
				// in from the left edge, the left face is 1-4-5-0 and the bottom face is 4-5-6-3.
				case 3:
				{
					points[0] = new PointF(initialX, depth + initialY);
					points[1] = new PointF(depth + initialX, initialY);
					points[2] = new PointF(bounds.Width + initialX, initialY);
					points[3] = new PointF(bounds.Width + initialX, bounds.Height - depth + initialY);
					points[4] = new PointF(depth + initialX, bounds.Height - depth + initialY);
					points[5] = new PointF(initialX, bounds.Height + initialY);
					points[6] = new PointF(bounds.Width - depth + initialX, bounds.Height + initialY);
					GraphicsPath front = new GraphicsPath();
					front.AddLine(points[1], points[2]);
					front.AddLine(points[2], points[3]);
					front.AddLine(points[3], points[4]);
					front.AddLine(points[4], points[1]);
					front.CloseFigure();
					Brush frontBrush = ChartPainter3.CreatePathBrush(element.Handles(), front);
					canvas.FillPath(frontBrush, front);
					GraphicsPath side = new GraphicsPath();
					side.AddLine(points[1], points[4]);
					side.AddLine(points[4], points[5]);
					side.AddLine(points[5], points[0]);
					side.AddLine(points[0], points[1]);
					side.CloseFigure();
					Brush sideBrush = ChartPainter3.CreateSizedPathBrush(element.Handles(), side, 0.8f, 0f);
					canvas.FillPath(sideBrush, side);
					GraphicsPath bottom = new GraphicsPath();
					bottom.AddLine(points[4], points[5]);
					bottom.AddLine(points[5], points[6]);
					bottom.AddLine(points[6], points[3]);
					bottom.AddLine(points[3], points[4]);
					bottom.CloseFigure();
					Brush bottomBrush = ChartPainter3.CreateSizedPathBrush(element.Handles(), bottom, 1f, 20f);
					canvas.FillPath(bottomBrush, bottom);
					front.Dispose();
					side.Dispose();
					bottom.Dispose();
					break;
				}
				// Layout 4 leans toward the top left. The top face 0-1-2-3 and left face 3-0-6-5
				// wrap around the front rectangle 3-2-4-5, which fills the lower right.
				case 4:
				{
					points[0] = new PointF(initialX, initialY);
					points[1] = new PointF(bounds.Width - depth + initialX, initialY);
					points[2] = new PointF(bounds.Width + initialX, depth + initialY);
					points[3] = new PointF(depth + initialX, depth + initialY);
					points[4] = new PointF(bounds.Width + initialX, bounds.Height + initialY);
					points[5] = new PointF(depth + initialX, bounds.Height + initialY);
					points[6] = new PointF(initialX, bounds.Height - depth + initialY);
					GraphicsPath top = new GraphicsPath();
					top.AddLine(points[0], points[1]);
					top.AddLine(points[1], points[2]);
					top.AddLine(points[2], points[3]);
					top.AddLine(points[3], points[0]);
					top.CloseFigure();
					Brush topBrush = ChartPainter3.CreateSizedPathBrush(element.Handles(), top, 1f, 20f);
					canvas.FillPath(topBrush, top);
					GraphicsPath side = new GraphicsPath();
					side.AddLine(points[3], points[0]);
					side.AddLine(points[0], points[6]);
					side.AddLine(points[6], points[5]);
					side.AddLine(points[5], points[3]);
					side.CloseFigure();
					Brush sideBrush = ChartPainter3.CreateSizedPathBrush(element.Handles(), side, 0.8f, 0f);
					canvas.FillPath(sideBrush, side);
					GraphicsPath front = new GraphicsPath();
					front.AddLine(points[3], points[2]);
					front.AddLine(points[2], points[4]);
					front.AddLine(points[4], points[5]);
					front.AddLine(points[5], points[3]);
					front.CloseFigure();
					Brush frontBrush = ChartPainter3.CreatePathBrush(element.Handles(), front);
					canvas.FillPath(frontBrush, front);
					top.Dispose();
					side.Dispose();
					front.Dispose();
					break;
				}
				}
			}
		}

		// The outline is skipped when Spacing().avfu() is true. RenderShape applies the same test
		// before shrinking the label area.
		if (!element.Spacing().avfu())
		{
			if (depth == 0f)
			{
				// Coordinates are truncated to whole pixels here, unlike the float paths used for
				// the bevelled outlines.
				canvas.DrawRectangle(pen, (int)x, (int)y, (int)width, (int)height);
			}
			else
			{
				switch (element.SubShapeIndex)
				{
				case 1:
				{
					// Each layout adds the edges of all three faces to one path, in the same order
					// as the fill pass, so shared edges are traced twice. Because every segment
					// lands in one figure, GraphicsPath joins each segment's start to the previous
					// end point, and CloseFigure joins the last point back to the first. In every
					// layout these joins fall on real edges of the box, so reordering the calls
					// can add stray diagonal lines.
					GraphicsPath outline = new GraphicsPath();
					points[0] = new PointF(initialX, depth + initialY);
					points[1] = new PointF(depth + initialX, initialY);
					points[2] = new PointF(bounds.Width + initialX, initialY);
					points[3] = new PointF(bounds.Width - depth + initialX, depth + initialY);
					points[4] = new PointF(bounds.Width + initialX, bounds.Height - depth + initialY);
					points[5] = new PointF(bounds.Width - depth + initialX, bounds.Height + initialY);
					points[6] = new PointF(initialX, bounds.Height + initialY);
					outline.AddLine(points[0], points[1]);
					outline.AddLine(points[1], points[2]);
					outline.AddLine(points[2], points[3]);
					outline.AddLine(points[3], points[0]);
					outline.AddLine(points[0], points[3]);
					outline.AddLine(points[3], points[5]);
					outline.AddLine(points[5], points[6]);
					outline.AddLine(points[6], points[0]);
					outline.AddLine(points[3], points[2]);
					outline.AddLine(points[2], points[4]);
					outline.AddLine(points[4], points[5]);
					outline.AddLine(points[5], points[3]);
					outline.CloseFigure();
					canvas.DrawPath(pen, outline);
					outline.Dispose();
					break;
				}
				case 2:
				{
					GraphicsPath outline = new GraphicsPath();
					points[0] = new PointF(initialX, bounds.Height - depth + initialY);
					points[1] = new PointF(initialX, initialY);
					points[2] = new PointF(bounds.Width - depth + initialX, initialY);
					points[3] = new PointF(bounds.Width - depth + initialX, bounds.Height - depth + initialY);
					points[4] = new PointF(bounds.Width + initialX, depth + initialY);
					points[5] = new PointF(bounds.Width + initialX, bounds.Height + initialY);
					points[6] = new PointF(depth + initialX, bounds.Height + initialY);
					outline.AddLine(points[0], points[1]);
					outline.AddLine(points[1], points[2]);
					outline.AddLine(points[2], points[3]);
					outline.AddLine(points[3], points[0]);
					outline.AddLine(points[3], points[2]);
					outline.AddLine(points[2], points[4]);
					outline.AddLine(points[4], points[5]);
					outline.AddLine(points[5], points[3]);
					outline.AddLine(points[0], points[3]);
					outline.AddLine(points[3], points[5]);
					outline.AddLine(points[5], points[6]);
					outline.AddLine(points[6], points[0]);
					outline.CloseFigure();
					canvas.DrawPath(pen, outline);
					outline.Dispose();
					break;
				}
				case 3:
				{
					GraphicsPath outline = new GraphicsPath();
					points[0] = new PointF(initialX, depth + initialY);
					points[1] = new PointF(depth + initialX, initialY);
					points[2] = new PointF(bounds.Width + initialX, initialY);
					points[3] = new PointF(bounds.Width + initialX, bounds.Height - depth + initialY);
					points[4] = new PointF(depth + initialX, bounds.Height - depth + initialY);
					points[5] = new PointF(initialX, bounds.Height + initialY);
					points[6] = new PointF(bounds.Width - depth + initialX, bounds.Height + initialY);
					outline.AddLine(points[1], points[2]);
					outline.AddLine(points[2], points[3]);
					outline.AddLine(points[3], points[4]);
					outline.AddLine(points[4], points[1]);
					outline.AddLine(points[1], points[4]);
					outline.AddLine(points[4], points[5]);
					outline.AddLine(points[5], points[0]);
					outline.AddLine(points[0], points[1]);
					outline.AddLine(points[4], points[5]);
					outline.AddLine(points[5], points[6]);
					outline.AddLine(points[6], points[3]);
					outline.AddLine(points[3], points[4]);
					outline.CloseFigure();
					canvas.DrawPath(pen, outline);
					outline.Dispose();
					break;
				}
				case 4:
				{
					GraphicsPath outline = new GraphicsPath();
					points[0] = new PointF(initialX, initialY);
					points[1] = new PointF(bounds.Width - depth + initialX, initialY);
					points[2] = new PointF(bounds.Width + initialX, depth + initialY);
					points[3] = new PointF(depth + initialX, depth + initialY);
					points[4] = new PointF(bounds.Width + initialX, bounds.Height + initialY);
					points[5] = new PointF(depth + initialX, bounds.Height + initialY);
					points[6] = new PointF(initialX, bounds.Height - depth + initialY);
					outline.AddLine(points[0], points[1]);
					outline.AddLine(points[1], points[2]);
					outline.AddLine(points[2], points[3]);
					outline.AddLine(points[3], points[0]);
					outline.AddLine(points[3], points[0]);
					outline.AddLine(points[0], points[6]);
					outline.AddLine(points[6], points[5]);
					outline.AddLine(points[5], points[3]);
					outline.AddLine(points[3], points[2]);
					outline.AddLine(points[2], points[4]);
					outline.AddLine(points[4], points[5]);
					outline.AddLine(points[5], points[3]);
					outline.CloseFigure();
					canvas.DrawPath(pen, outline);
					outline.Dispose();
					break;
				}
				}
			}
		}

		// The label is drawn after the faces and outline so it sits on top of them, and before the
		// smoothing mode is restored.
		RenderShape();
		canvas.SetSmoothingMode(smoothingMode);
	}

	/// <summary>
	/// Fits the text into the front-face area and hands it to ChartPainter3.DrawAxisLabel. It uses
	/// depth as left by the last draw, and after resetting the transform it starts from
	/// element.Bounds() rather than from initialX and initialY.
	/// </summary>
	internal override void RenderShape()
	{
		float indent = 0f;
		canvas.ResetTransform();
		RectangleF area = element.Bounds();
		// Taking depth off the width keeps the label clear of the bevel band horizontally. The
		// vertical shift comes later, from adding depth to Y.
		area.Width -= depth;
		if (!element.Spacing().avfu())
		{
			// When an outline is drawn, the area shrinks by half of avgb() on every side: a value
			// of 2 trims 1 from each edge, and 2 from both width and height.
			area.Inflate(-(element.Spacing().avgb() / 2f), -(element.Spacing().avgb() / 2f));
		}
		// The font-derived indent applies to one side only. Left alignments move the left edge
		// right, right alignments pull the right edge in, and any other alignment leaves the area
		// unchanged.
		indent = ChartPainter3.GetFontScale(element.Font());
		if (element.Alignment() == ShapeKind2.Left || element.Alignment() == ShapeKind2.BottomLeft)
		{
			area.X += indent;
		}
		else if (element.Alignment() == ShapeKind2.Right || element.Alignment() == ShapeKind2.BottomRight)
		{
			area.Width -= indent;
		}
		area.X += (float)element.Selection().abwu();
		// Y also moves down by depth while the height stays the same, so the area's bottom edge
		// moves down by depth too.
		area.Y += (float)element.Selection().abww() + depth;
		// When the area is shorter than one line of text, it grows to the font height, centred on
		// the old area. Height 10 with font height 16 gives offset 3, so Y moves up 3 and the
		// height becomes 16.
		if (area.Height < element.Font().Height)
		{
			float offset = (element.Font().Height - area.Height) / 2f;
			area = new RectangleF(area.X, area.Y - offset, area.Width, (float)element.Font().Height);
		}
		ChartPainter3.DrawAxisLabel(canvas, element, area, element.Text(), element.Weight(), element.Font(), element.Color(), element.Alignment(), element.Anchor());
	}
}
