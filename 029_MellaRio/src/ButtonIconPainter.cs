/// <summary>
/// Draws an icon of three stacked sheets: a front sheet with a wavy lower edge and two sheets
/// behind it, each stepped up and right by one margin. The shape's text is then placed over the
/// front sheet. Render sets the marginX and marginY fields before building any path, and
/// RenderContent reads them, so both margins are zero if RenderContent runs before Render. The fill
/// is skipped when the fill style reports IsNone, and the outline is skipped when the border style
/// does.
/// </summary>
internal class ButtonIconPainter : ShapeRenderer3
{
	/// <summary>
	/// Horizontal step between sheets, 7.4% of the offset bounds width.
	/// </summary>
	private float marginX;

	/// <summary>
	/// Vertical step between sheets, 9.2% of the offset bounds height.
	/// </summary>
	private float marginY;

	internal ButtonIconPainter(Canvas context, float startX, float startY, LayoutItem shape)
		: base(context, startX, startY, shape)
	{
	}

	internal override void Render()
	{
		marginX = 0.074f * Shape.OffsetBounds().Width;
		marginY = 0.092f * Shape.OffsetBounds().Height;
		// The previous smoothing mode is restored only after RenderContent, so anti-aliasing
		// covers both the sheets and the text.
		System.Drawing.Drawing2D.SmoothingMode smoothingMode = Target.SmoothingMode();
		Target.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		// The front sheet starts two vertical margins down and is two horizontal margins narrower,
		// which leaves room above it and to its right for the back sheets. Example: bounds of
		// 100×50 give mx 7.4 and my 4.6, so the rect sits at StartY+9.2 and measures 85.2×40.8.
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(StartX, StartY + 2f * marginY, Shape.OffsetBounds().Width - 2f * marginX, Shape.OffsetBounds().Height - 2f * marginY);
		System.Drawing.Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddRectangle(rectangleF);
		System.Drawing.Brush brush = GeometryHelper3.CreateBrush(Shape.LayoutHandler(), graphicsPath);
		System.Drawing.Drawing2D.GraphicsPath frontPath = CreateFrontPath(rectangleF);
		System.Drawing.Drawing2D.GraphicsPath middlePath = CreateMiddlePath();
		System.Drawing.Drawing2D.GraphicsPath backPath = CreateBackPath();
		if (!Shape.LayoutHandler().IsNone())
		{
			Target.FillPath(brush, frontPath);
			Target.FillPath(brush, middlePath);
			Target.FillPath(brush, backPath);
		}
		if (!Shape.PaddingCalc().IsNone())
		{
			Target.DrawPath(pen, frontPath);
			Target.DrawPath(pen, middlePath);
			Target.DrawPath(pen, backPath);
		}
		frontPath.Dispose();
		middlePath.Dispose();
		backPath.Dispose();
		graphicsPath.Dispose();
		pen.Dispose();
		RenderContent();
		Target.SetSmoothingMode(smoothingMode);
	}

	private System.Drawing.Drawing2D.GraphicsPath CreateFrontPath(System.Drawing.RectangleF rectangleF)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] array = new System.Drawing.PointF[4];
		array[0] = new System.Drawing.PointF(rectangleF.X, rectangleF.Y);
		array[1] = new System.Drawing.PointF(rectangleF.X + rectangleF.Width, rectangleF.Y);
		// The right edge stops at 80% of the height and the left edge at 93%, so the lower edge
		// slopes down to the left.
		array[2] = new System.Drawing.PointF(rectangleF.X + rectangleF.Width, rectangleF.Y + 0.8f * rectangleF.Height);
		array[3] = new System.Drawing.PointF(rectangleF.X, rectangleF.Y + 0.93f * rectangleF.Height);
		// Both Bezier control points lie on the centre line, at 80% and at 113% of the height.
		// This bends the lower edge into a wave that dips below the rectangle toward the left.
		System.Drawing.PointF pointF = new System.Drawing.PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + rectangleF.Height * 1.13f);
		System.Drawing.PointF pointF2 = new System.Drawing.PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + 0.8f * rectangleF.Height);
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddBezier(array[2], pointF2, pointF, array[3]);
		graphicsPath.AddLine(array[3], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	private System.Drawing.Drawing2D.GraphicsPath CreateMiddlePath()
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] array = new System.Drawing.PointF[6];
		// L-shaped outline: a strip one marginY tall above the front sheet and a strip one marginX
		// wide down its right side, reaching 0.66 of the content height below marginY.
		array[0] = new System.Drawing.PointF(StartX + marginX, StartY + 2f * marginY);
		array[1] = new System.Drawing.PointF(StartX + marginX, StartY + marginY);
		array[2] = new System.Drawing.PointF(StartX + Shape.ContentWidth() - marginX, StartY + marginY);
		array[3] = new System.Drawing.PointF(StartX + Shape.ContentWidth() - marginX, StartY + marginY + 0.66f * Shape.ContentHeight());
		array[4] = new System.Drawing.PointF(StartX + Shape.ContentWidth() - 2f * marginX, StartY + marginY + 0.66f * Shape.ContentHeight());
		array[5] = new System.Drawing.PointF(StartX + Shape.ContentWidth() - 2f * marginX, StartY + 2f * marginY);
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}

	private System.Drawing.Drawing2D.GraphicsPath CreateBackPath()
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] array = new System.Drawing.PointF[6];
		// Same L shape shifted one more margin up and right, reaching the top and right edges of
		// the content area.
		array[0] = new System.Drawing.PointF(StartX + 2f * marginX, StartY + marginY);
		array[1] = new System.Drawing.PointF(StartX + 2f * marginX, StartY);
		array[2] = new System.Drawing.PointF(StartX + Shape.ContentWidth(), StartY);
		array[3] = new System.Drawing.PointF(StartX + Shape.ContentWidth(), StartY + 0.66f * Shape.ContentHeight());
		array[4] = new System.Drawing.PointF(StartX + Shape.ContentWidth() - marginX, StartY + 0.66f * Shape.ContentHeight());
		array[5] = new System.Drawing.PointF(StartX + Shape.ContentWidth() - marginX, StartY + marginY);
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}

	internal override void RenderContent()
	{
		System.Drawing.RectangleF bounds = Shape.OffsetBounds();
		if (!Shape.PaddingCalc().IsNone())
		{
			// The stroke is centred on the outline, so insetting by half the pen width keeps the
			// text off the border.
			bounds.Inflate(-(Shape.PaddingCalc().GetWidth() / 2f), -(Shape.PaddingCalc().GetWidth() / 2f));
		}
		float indent = GeometryHelper3.GetIndent(Shape.Font());
		if (Shape.Alignment() == ShapeKind2.Left || Shape.Alignment() == ShapeKind2.Justify)
		{
			bounds.X += indent;
		}
		else if (Shape.Alignment() == ShapeKind2.Right || Shape.Alignment() == ShapeKind2.Distributed)
		{
			bounds.Width -= indent;
		}
		// The marker offsets are added and the box is moved down two vertical margins onto the
		// front sheet. The width loses three horizontal margins, one more than the front sheet
		// itself.
		bounds.X += (float)Shape.Marker().GetLeft();
		bounds.Y += (float)Shape.Marker().GetTop() + marginY * 2f;
		bounds.Height -= marginY * 2f;
		bounds.Width -= marginX * 3f;
		// A box shorter than the font grows to the font height around the same centre. Example:
		// height 10 and font height 16 give offset 3, so Y moves up by 3 and the height becomes
		// 16.
		if (bounds.Height < Shape.Font().Height)
		{
			float offset = (Shape.Font().Height - bounds.Height) / 2f;
			bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - offset, bounds.Width, (float)Shape.Font().Height);
		}
		GeometryHelper3.DrawText(Target, Shape, bounds, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
	}
}
