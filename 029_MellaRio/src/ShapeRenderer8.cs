/// <summary>
/// Renders a shape assembled from five separately built sub-paths: a main outline (part 0), a strip
/// with a rounded end along one edge (part 1), a small piece at the strip's end (part 2) and two
/// pieces in the opposite corner (parts 3 and 4). Render builds every path and brush first, then
/// fills, then strokes with one shared pen, and finally hands over to the base class content
/// drawing. CreateBorderPath derives a single thickness from the canvas token list and the shorter
/// side, and Shape.level chooses which of four mirrored layouts the parts use.
/// </summary>
internal class ShapeRenderer8 : ShapeRenderer4
{
    internal ShapeRenderer8(Canvas canvas, float left, float top, Shape shape) : base(canvas, left, top, shape)
	{
	}
    internal override void Render()
	{
		float num = Shape.arxk();
		float num2 = Shape.getY();
		float width = Shape.getWidth();
		float height = Shape.getHeight();
		System.Drawing.Pen p = GraphicsHelper.CreatePen(Shape.arxi());
		// Each part gets its own brush created from its own path; parts 2 and 4 use the scaled
		// helper with 0.8 and 0, the other three the unscaled one.
		System.Drawing.Drawing2D.GraphicsPath path = this.CreateBorderPath(num, num2, width, height, 0);
		System.Drawing.Brush brush = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), path);
		System.Drawing.Drawing2D.GraphicsPath path2 = this.CreateBorderPath(num, num2, width, height, 1);
		System.Drawing.Brush brush2 = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), path2);
		System.Drawing.Drawing2D.GraphicsPath path3 = this.CreateBorderPath(num, num2, width, height, 2);
		System.Drawing.Brush brush3 = GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(), path3, 0.8f, 0f);
		System.Drawing.Drawing2D.GraphicsPath path4 = this.CreateBorderPath(num, num2, width, height, 3);
		System.Drawing.Brush brush4 = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), path4);
		System.Drawing.Drawing2D.GraphicsPath path5 = this.CreateBorderPath(num, num2, width, height, 4);
		System.Drawing.Brush brush5 = GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(), path5, 0.8f, 0f);
		// Fills are skipped entirely when IsVisible is true. Parts 3 and 2 are filled after the rest
		// so they sit on top of the body and the strip.
		if (!Shape.getSelectionHandler().IsVisible) {
			Canvas.FillPath(brush, path);
			Canvas.FillPath(brush2, path2);
			Canvas.FillPath(brush4, path4);
			Canvas.FillPath(brush3, path3);
			Canvas.FillPath(brush5, path5);
		}
		// Stroking comes after all fills so the outlines lie on top, and it runs in plain part
		// order 0 to 4; it is skipped entirely when avic() on the line settings returns true.
		if (!Shape.arxi().avic()) {
			Canvas.DrawPath(p, path);
			Canvas.DrawPath(p, path2);
			Canvas.DrawPath(p, path3);
			Canvas.DrawPath(p, path4);
			Canvas.DrawPath(p, path5);
		}
		// Base content is drawn last, over the fills and outlines.
		base.RenderContent();
	}
    /// <summary>
    /// Returns the path for one part (0 to 3; any other value builds part 4) in the layout chosen
    /// by Shape.level, and a level outside 1 to 4 yields an empty path. x, y, width and height
    /// position the parts, but the thickness comes from Shape's own width and height.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath CreateBorderPath(float x, float y, float width, float height, int part)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float num = 0f;
		// The thickness is in 1/21600 units of the shorter side, 2761 by default: a 200 by 120
		// shape gives 2761 * 120 / 21600 ≈ 15.3, and a first token of 5400 gives 30. The first
		// entry of aefw must be a PathToken, or the cast throws.
		if (Shape.canvas.aefw.Count <= 0) {
			num = 2761f * (Shape.getWidth() > Shape.getHeight() ? Shape.getHeight() : Shape.getWidth()) / 21600f;
		} else {
			num = System.Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) * (Shape.getWidth() > Shape.getHeight() ? Shape.getHeight() : Shape.getWidth()) / 21600f;
		}
		// From the part coordinates: level 1 puts the strip along the top and the corner pieces at
		// bottom-left, level 2 the strip along the bottom and the pieces at top-left, level 3 the
		// strip along the bottom and the pieces at top-right, and level 4 the strip along the top
		// and the pieces at bottom-right.
		switch (Shape.level) {
		case 1:
			switch (part) {
			case 0:
				// GDI+ arc angles run clockwise from the positive x axis and a negative sweep
				// turns counterclockwise, so 0 with -180 traces the upper half of the num-sized
				// circle at the strip's left end.
				graphicsPath.AddArc(x + num, y, num, num, 0f, -180f);
				graphicsPath.AddLine(x + num, y + num / 2f, x + num, y + height - num / 2f);
				graphicsPath.AddArc(x, y + height - num, num, num, 0f, 90f);
				// StartFigure opens a new subpath without joining it to the arc before it, so part
				// 0 is two open figures; filling closes each one implicitly with a straight edge.
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + num / 2f, y + height, x + width - 1.5f * num, y + height);
				graphicsPath.AddArc(x + width - 2f * num, y + height - num, num, num, 90f, -90f);
				graphicsPath.AddLine(x + width - num, y + height - num / 2f, x + width - num, y + num);
				// The half-size arc and the short line end the figure at y + num / 2, halfway down
				// the strip height, running from x + 1.5 * num to x + 2 * num.
				graphicsPath.AddArc(x + 1.25f * num, y + num / 2f, num / 2f, num / 2f, 90f, 180f);
				graphicsPath.AddLine(x + 1.5f * num, y + num / 2f, x + 2f * num, y + num / 2f);
				break;
			case 1:
				// Part 1 is a right half-circle at the strip's left end plus an open strip num
				// high that runs from x + 1.5 * num to its rounded right end.
				graphicsPath.AddArc(x + num, y, num, num, -90f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + 1.5f * num, y + num, x + width - num / 2f, y + num);
				graphicsPath.AddArc(x + width - num, y, num, num, 90f, -180f);
				graphicsPath.AddLine(x + width - num / 2f, y, x + 1.5f * num, y);
				break;
			case 2:
				graphicsPath.AddArc(x + num, y, num, num, 0f, 90f);
				graphicsPath.AddArc(x + 1.25f * num, y + num / 2f, num / 2f, num / 2f, 90f, 180f);
				// Closing joins the quarter arc and the half-size arc into one region.
				graphicsPath.CloseFigure();
				break;
			case 3:
				graphicsPath.AddArc(x + 0.25f * num, y + height - num, num / 2f, num / 2f, -90f, 180f);
				graphicsPath.StartFigure();
				// These lines give three sides of the num / 2 square between x + num / 2 and x +
				// num, leaving its left side open.
				graphicsPath.AddLine(x + num / 2f, y + height - num / 2f, x + num, y + height - num / 2f);
				graphicsPath.AddLine(x + num, y + height - num / 2f, x + num, y + height - num);
				graphicsPath.AddLine(x + num, y + height - num, x + num / 2f, y + height - num);
				break;
			default:
				graphicsPath.AddArc(x + 0.25f * num, y + height - num, num / 2f, num / 2f, 90f, -180f);
				graphicsPath.StartFigure();
				// The -270 sweep runs from the top through left and bottom to the right point,
				// leaving the upper-right quarter open; the line then returns to the circle's
				// centre.
				graphicsPath.AddArc(x, y + height - num, num, num, -90f, -270f);
				graphicsPath.AddLine(x + num, y + height - num / 2f, x + num / 2f, y + height - num / 2f);
				break;
			}
			break;
		case 2:
			switch (part) {
			case 0:
				// Level 2 mirrors level 1 top to bottom: y offsets are measured up from y + height
				// and the arcs are reflected.
				graphicsPath.AddArc(x + num, y + height - num, num, num, 0f, 180f);
				graphicsPath.AddLine(x + num, y + height - num / 2f, x + num, y + num / 2f);
				graphicsPath.AddArc(x, y, num, num, 0f, -90f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + num / 2f, y, x + width - 1.5f * num, y);
				graphicsPath.AddArc(x + width - 2f * num, y, num, num, 270f, 90f);
				graphicsPath.AddLine(x + width - num, y + num / 2f, x + width - num, y + height - num);
				graphicsPath.AddArc(x + 1.25f * num, y + height - num, num / 2f, num / 2f, 270f, -180f);
				graphicsPath.AddLine(x + 1.5f * num, y + height - num / 2f, x + 2f * num, y + height - num / 2f);
				break;
			case 1:
				graphicsPath.AddArc(x + num, y + height - num, num, num, 270f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + 1.5f * num, y + height, x + width - num / 2f, y + height);
				graphicsPath.AddArc(x + width - num, y + height - num, num, num, 90f, -180f);
				graphicsPath.AddLine(x + width - num / 2f, y + height - num, x + 1.5f * num, y + height - num);
				break;
			case 2:
				graphicsPath.AddArc(x + num, y + height - num, num, num, 0f, -90f);
				graphicsPath.AddArc(x + 1.25f * num, y + height - num, num / 2f, num / 2f, 270f, -180f);
				graphicsPath.CloseFigure();
				break;
			case 3:
				graphicsPath.AddArc(x + 0.25f * num, y + num / 2f, num / 2f, num / 2f, 270f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + num / 2f, y + num, x + num, y + num);
				graphicsPath.AddLine(x + num, y + num, x + num, y + num / 2f);
				graphicsPath.AddLine(x + num, y + num / 2f, x + num / 2f, y + num / 2f);
				break;
			default:
				graphicsPath.AddArc(x + 0.25f * num, y + num / 2f, num / 2f, num / 2f, 270f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x, y, num, num, 90f, 270f);
				graphicsPath.AddLine(x + num, y + num / 2f, x + num / 2f, y + num / 2f);
				break;
			}
			break;
		case 3:
			switch (part) {
			case 0:
				// Level 3 mirrors level 2 left to right, measuring x offsets back from x + width.
				graphicsPath.AddArc(x + width - 2f * num, y + height - num, num, num, 180f, -180f);
				graphicsPath.AddLine(x + width - num, y + height - num / 2f, x + width - num, y + num / 2f);
				graphicsPath.AddArc(x + width - num, y, num, num, 180f, 90f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - num / 2f, y, x + 1.5f * num, y);
				graphicsPath.AddArc(x + num, y, num, num, 270f, -90f);
				graphicsPath.AddLine(x + num, y + num / 2f, x + num, y + height - num);
				graphicsPath.AddLine(x + num, y + height - num, x + width - 1.5f * num, y + height - num);
				graphicsPath.AddArc(x + width - 1.75f * num, y + height - num, num / 2f, num / 2f, 270f, 180f);
				graphicsPath.AddLine(x + width - 1.5f * num, y + height - num / 2f, x + width - 2f * num, y + height - num / 2f);
				break;
			case 1:
				graphicsPath.AddLine(x + width - 1.5f * num, y + height - num, x + num / 2f, y + height - num);
				graphicsPath.AddArc(x, y + height - num, num, num, 270f, -180f);
				graphicsPath.AddLine(x + num / 2f, y + height, x + width - 1.5f * num, y + height);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x + width - 2f * num, y + height - num, num, num, 90f, 180f);
				break;
			case 2:
				graphicsPath.AddArc(x + width - 2f * num, y + height - num, num, num, 270f, -90f);
				graphicsPath.AddArc(x + width - 1.75f * num, y + height - num, num / 2f, num / 2f, 90f, -180f);
				graphicsPath.CloseFigure();
				break;
			case 3:
				graphicsPath.AddArc(x + width - 0.75f * num, y + num / 2f, num / 2f, num / 2f, 270f, -180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - num / 2f, y + num, x + width - num, y + num);
				graphicsPath.AddLine(x + width - num, y + num, x + width - num, y + num / 2f);
				graphicsPath.AddLine(x + width - num, y + num / 2f, x + width - num / 2f, y + num / 2f);
				break;
			default:
				graphicsPath.AddArc(x + width - 0.75f * num, y + num / 2f, num / 2f, num / 2f, 270f, -180f);
				graphicsPath.AddArc(x + width - num, y, num, num, 90f, -270f);
				graphicsPath.AddLine(x + width - num, y + num / 2f, x + width - num / 2f, y + num / 2f);
				graphicsPath.StartFigure();
				break;
			}
			break;
		case 4:
			switch (part) {
			case 0:
				// Level 4 mirrors level 1 left to right in the same way.
				graphicsPath.AddArc(x + width - 2f * num, y, num, num, 180f, 180f);
				graphicsPath.AddLine(x + width - num, y + num / 2f, x + width - num, y + height - num / 2f);
				graphicsPath.AddArc(x + width - num, y + height - num, num, num, 180f, -90f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - num / 2f, y + height, x + 1.5f * num, y + height);
				graphicsPath.AddArc(x + num, y + height - num, num, num, 90f, 90f);
				graphicsPath.AddLine(x + num, y + height - num / 2f, x + num, y + num);
				graphicsPath.AddArc(x + width - 1.75f * num, y + num / 2f, num / 2f, num / 2f, 90f, -180f);
				graphicsPath.AddLine(x + width - 1.5f * num, y + num / 2f, x + width - 2f * num, y + num / 2f);
				break;
			case 1:
				graphicsPath.AddLine(x + width - 1.5f * num, y, x + num / 2f, y);
				graphicsPath.AddArc(x, y, num, num, 270f, -180f);
				graphicsPath.AddLine(x + num / 2f, y + num, x + width - 1.5f * num, y + num);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x + width - 2f * num, y, num, num, 90f, 180f);
				break;
			case 2:
				graphicsPath.AddArc(x + width - 2f * num, y, num, num, 180f, -90f);
				graphicsPath.AddArc(x + width - 1.75f * num, y + num / 2f, num / 2f, num / 2f, 90f, -180f);
				graphicsPath.CloseFigure();
				break;
			case 3:
				graphicsPath.AddArc(x + width - 0.75f * num, y + height - num, num / 2f, num / 2f, 90f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - num / 2f, y + height - num, x + width - num, y + height - num);
				graphicsPath.AddLine(x + width - num, y + height - num / 2f, x + width - num / 2f, y + height - num / 2f);
				break;
			default:
				graphicsPath.AddArc(x + width - 0.75f * num, y + height - num, num / 2f, num / 2f, 90f, 180f);
				graphicsPath.AddArc(x + width - num, y + height - num, num, num, 270f, 270f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - num, y + height - num / 2f, x + width - num / 2f, y + height - num / 2f);
				break;
			}
			break;
		}
		return graphicsPath;
	}
}
