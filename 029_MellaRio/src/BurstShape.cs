/// <summary>
/// Builds a jagged burst outline as a 28-point polygon whose vertices are fixed fractions of the
/// bounds, and draws the shape's text in a smaller box inside the burst. DrawContent derives that
/// box from the context bounds and trims it for the outline width, the font indent and the text
/// direction. It then shifts the box by the text offset and hands everything to the shared text
/// drawer.
/// </summary>
internal class BurstShape : ShapeBase
{
	internal BurstShape(Canvas context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		// Vertices alternate between 14 outer tips and 14 inner valleys, running clockwise from
		// the left side. Each coordinate is left or top plus a fraction of width or height, so the
		// burst stretches with the bounds. Tips at fractions 0 and 1 make the polygon touch all
		// four sides of the box.
		System.Drawing.PointF[] points = new System.Drawing.PointF[28]
		{
			new System.Drawing.PointF(left + 0.0557f * width, top + 0.3832f * height),
			new System.Drawing.PointF(left + 0.2516f * width, top + 0.3641f * height),
			new System.Drawing.PointF(left + 0.2103f * width, top + 0.1712f * height),
			new System.Drawing.PointF(left + 0.3979f * width, top + 0.2962f * height),
			new System.Drawing.PointF(left + 0.4516f * width, top + 0.0898f * height),
			new System.Drawing.PointF(left + 0.532f * width, top + 0.2038f * height),
			new System.Drawing.PointF(left + 0.6866f * width, top + 0f * height),
			new System.Drawing.PointF(left + 0.6742f * width, top + 0.269f * height),
			new System.Drawing.PointF(left + 0.8351f * width, top + 0.1495f * height),
			new System.Drawing.PointF(left + 0.7588f * width, top + 0.3044f * height),
			new System.Drawing.PointF(left + 1f * width, top + 0.3098f * height),
			new System.Drawing.PointF(left + 0.7876f * width, top + 0.4375f * height),
			new System.Drawing.PointF(left + 0.8474f * width, top + 0.5245f * height),
			new System.Drawing.PointF(left + 0.7588f * width, top + 0.5734f * height),
			new System.Drawing.PointF(left + 0.8742f * width, top + 0.7228f * height),
			new System.Drawing.PointF(left + 0.6784f * width, top + 0.6658f * height),
			new System.Drawing.PointF(left + 0.6928f * width, top + 0.8043f * height),
			new System.Drawing.PointF(left + 0.5649f * width, top + 0.7391f * height),
			new System.Drawing.PointF(left + 0.5402f * width, top + 0.875f * height),
			new System.Drawing.PointF(left + 0.4598f * width, top + 0.8043f * height),
			new System.Drawing.PointF(left + 0.4062f * width, top + 0.913f * height),
			new System.Drawing.PointF(left + 0.3505f * width, top + 0.8397f * height),
			new System.Drawing.PointF(left + 0.2287f * width, top + 1f * height),
			new System.Drawing.PointF(left + 0.2247f * width, top + 0.8451f * height),
			new System.Drawing.PointF(left + 0.0619f * width, top + 0.8261f * height),
			new System.Drawing.PointF(left + 0.1567f * width, top + 0.712f * height),
			new System.Drawing.PointF(left + 0f * width, top + 0.5978f * height),
			new System.Drawing.PointF(left + 0.1835f * width, top + 0.538f * height)
		};
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		// AddPolygon closes the figure, so the last valley joins back to the first tip.
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}

	internal override void DrawContent()
	{
		// The text box starts 28% across and 36% down and is 37% wide and 40% tall; with bounds
		// (0, 0, 200, 100) it is (56, 36, 74, 40).
		float textLeft = ShapeContext.GetBounds().X + ShapeContext.GetBounds().Width * 0.28f;
		float textTop = ShapeContext.GetBounds().Y + ShapeContext.GetBounds().Height * 0.36f;
		System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(textLeft, textTop, ShapeContext.GetBounds().Width * 0.37f, ShapeContext.GetBounds().Height * 0.4f);
		// The inset runs only when the outline is not empty.
		if (!ShapeContext.GetOutline().IsEmpty())
		{
			// Each side shrinks by half the outline width; a 4-wide outline turns (56, 36, 74, 40)
			// into (58, 38, 70, 36).
			textBounds.Inflate(-(ShapeContext.GetOutline().GetWidth() / 2f), -(ShapeContext.GetOutline().GetWidth() / 2f));
		}
		float indent = BrushFactory2.MeasureIndent(ShapeContext.GetFont());
		// The font indent moves the box right for the two vertical directions and narrows it for
		// horizontal and rotated-270 text; any other direction leaves the box unchanged.
		if (ShapeContext.GetTextDirection() == ShapeKind2.Vertical || ShapeContext.GetTextDirection() == ShapeKind2.VerticalStacked)
		{
			textBounds.X += indent;
		}
		else if (ShapeContext.GetTextDirection() == ShapeKind2.Horizontal || ShapeContext.GetTextDirection() == ShapeKind2.Vertical270)
		{
			textBounds.Width -= indent;
		}
		// The offset is applied last, so it moves the box without changing its size.
		textBounds.X += (float)ShapeContext.GetOffset().GetLeft();
		textBounds.Y += (float)ShapeContext.GetOffset().GetTop();
		BrushFactory2.DrawText(Canvas, ShapeContext, textBounds, ShapeContext.GetText(), ShapeContext.GetTextFormat(), ShapeContext.GetFont(), ShapeContext.GetTextColor(), ShapeContext.GetTextDirection(), ShapeContext.GetTextAlignment());
	}
}
