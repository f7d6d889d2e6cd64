/// <summary>
/// Builds a horizontal tab outline whose left and right ends are elliptical curves 0.3 × width
/// wide, with the shape chosen by the orientation.
/// </summary>
internal class TabShape : ShapeBase
{
	internal TabShape(Canvas context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		int rotation = ShapeContext.Orientation;
		// Orientations 1 and 2 give a rounded left end and a notch on the right that curves in to
		// 0.85 × width; 3 and 4 give the mirror image. Any other value returns an empty path.
		switch (rotation)
		{
		case 1:
		case 2:
			graphicsPath.AddArc(left, top, 0.3f * width, height, 90f, 180f);
			graphicsPath.AddLine(left + 0.15f * width, top, left + 0.85f * width, top);
			graphicsPath.AddArc(left + 0.85f * width, top, 0.3f * width, height, 270f, -180f);
			graphicsPath.AddLine(left + 0.85f * width, top + height, left + 0.15f * width, top + height);
			break;
		case 3:
		case 4:
			graphicsPath.AddLine(left, top, left + 0.15f * width, top);
			// The arc starts at 0.85 × width on the top edge, so GraphicsPath joins it to the
			// short top line with a straight segment.
			graphicsPath.AddArc(left + bounds.Width * 0.7f, top, 0.3f * width, height, 270f, 180f);
			graphicsPath.AddLine(left + 0.85f * width, top + height, left, top + height);
			graphicsPath.AddArc(left - 0.15f * width, top, 0.3f * width, height, 90f, -180f);
			break;
		}
		return graphicsPath;
	}
}
