/// <summary>
/// Draws a filled box with one straight line that may reach outside it, then the shape's text
/// inside the box. ResolveLine turns the shape's adjustment values, or its defaults, into line
/// endpoints plus a shift that moves the box so the line's far ends are not at negative positions.
/// Render and RenderContent both call ResolveLine, so the box and the text line up. The constructor
/// mirrors the target's transform by Shape.Direction before any drawing.
/// </summary>
internal class OrientedIconPainter : ShapeRenderer3
{
	internal OrientedIconPainter(Canvas context, float startX, float startY, LayoutItem shape)
		: base(context, startX, startY, shape)
	{
		switch (Shape.Direction)
		{
		case 3:
		{
			// Direction 3 mirrors both axes (x→W−x and y→H−y over the draw bounds), 2 mirrors only
			// y, and 4 only x. Direction 1 and other values leave the transform unchanged.
			// MultiplyTransform combines the matrix with Target's current transform, so it affects
			// later drawing through Target.
			System.Drawing.Drawing2D.Matrix transform = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, Shape.ResolveDrawBounds().Width, Shape.ResolveDrawBounds().Height);
			Target.MultiplyTransform(transform);
			transform.Dispose();
			break;
		}
		case 2:
		{
			System.Drawing.Drawing2D.Matrix transform = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, Shape.ResolveDrawBounds().Height);
			Target.MultiplyTransform(transform);
			transform.Dispose();
			break;
		}
		case 4:
		{
			System.Drawing.Drawing2D.Matrix transform = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, Shape.ResolveDrawBounds().Width, 0f);
			Target.MultiplyTransform(transform);
			transform.Dispose();
			break;
		}
		}
	}

	internal override void Render()
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float left = Shape.OffsetX();
		float top = Shape.OffsetY();
		float x1;
		float y1;
		float x2;
		float y2;
		float shiftX;
		float shiftY;
		ResolveLine(out x1, out y1, out x2, out y2, out shiftX, out shiftY);
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(left + shiftX, top + shiftY, Shape.ContentWidth(), Shape.ContentHeight());
		System.Drawing.Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());
		System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath2.AddRectangle(rectangleF);
		System.Drawing.Brush brush = GeometryHelper3.CreateBrush(Shape.LayoutHandler(), graphicsPath2);
		if (!Shape.LayoutHandler().IsNone())
		{
			graphicsPath.AddRectangle(rectangleF);
			Target.FillPath(brush, graphicsPath);
		}
		// Unlike the fill, the line is always drawn. Its endpoints are relative to the shifted
		// box.
		Target.DrawLine(pen, left + x1 + shiftX, top + y1 + shiftY, left + x2 + shiftX, top + y2 + shiftY);
		graphicsPath.Dispose();
		graphicsPath2.Dispose();
		if (brush != null && !(brush is System.Drawing.TextureBrush) && !(brush is System.Drawing.Drawing2D.HatchBrush))
		{
			brush.Dispose();
		}
		if (pen != null)
		{
			pen.Dispose();
		}
		RenderContent();
	}

	internal override void RenderContent()
	{
		float x1;
		float y1;
		float x2;
		float y2;
		float shiftX;
		float shiftY;
		ResolveLine(out x1, out y1, out x2, out y2, out shiftX, out shiftY);
		// Recomputes the same shift as Render, so the text rectangle coincides with the filled
		// box.
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(Shape.OffsetX() + shiftX, Shape.OffsetY() + shiftY, Shape.ContentWidth(), Shape.ContentHeight());
		if (!Shape.PaddingCalc().IsNone())
		{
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
		GeometryHelper3.DrawText(Target, Shape, bounds, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
	}

	private void ResolveLine(out float x1, out float y1, out float x2, out float y2, out float shiftX, out float shiftY)
	{
		float width = Shape.ContentWidth();
		float height = Shape.ContentHeight();
		if (Shape.placement != null && Shape.placement.Adjustments.Count > 0)
		{
			// Adjustment values are in 1/100000 of the box size, so 18750 gives 0.1875 of the
			// height. The order is y1, x1, y2, x2. Values missing after the first take the
			// defaults.
			y1 = System.Convert.ToSingle(Shape.placement.Adjustments[0]) / 100000f * Shape.ContentHeight();
			x1 = (Shape.placement.Adjustments.Count > 1 ? System.Convert.ToSingle(Shape.placement.Adjustments[1]) : -8333f) / 100000f * Shape.ContentWidth();
			y2 = (Shape.placement.Adjustments.Count > 2 ? System.Convert.ToSingle(Shape.placement.Adjustments[2]) : 112500f) / 100000f * Shape.ContentHeight();
			x2 = (Shape.placement.Adjustments.Count > 3 ? System.Convert.ToSingle(Shape.placement.Adjustments[3]) : -38333f) / 100000f * Shape.ContentWidth();
		}
		else
		{
			y1 = 0.1875f * Shape.ContentHeight();
			x1 = -0.08333f * Shape.ContentWidth();
			y2 = 1.125f * Shape.ContentHeight();
			x2 = -0.38333f * Shape.ContentWidth();
		}
		// Any part of the line left of or above the box becomes a shift that moves the box right
		// or down. Example: width 100 and height 40 with the defaults give x1 −8.333, x2 −38.333,
		// y1 7.5 and y2 45. That yields shiftX 38.333, shiftY 0 and overflowY 5.
		float minX = x1 > x2 ? x2 : x1;
		float maxX = x1 < x2 ? x2 : x1;
		float minY = y1 > y2 ? y2 : y1;
		float maxY = y1 < y2 ? y2 : y1;
		shiftX = 0f;
		float overflowX = 0f;
		shiftY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			shiftX = -minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0f)
		{
			shiftY = -minY;
		}
		// Mirroring maps x to width − x, so the old maxX becomes the new minimum, below zero by
		// exactly overflowX, which then becomes the shift. In the example the mirrored x values
		// are 108.333 and 138.333, and overflowX is 0, so the box is not shifted.
		if (Shape.IsFrozen())
		{
			x1 = -x1 + width;
			x2 = -x2 + width;
			shiftX = overflowX;
		}
		// The same mirroring for y turns y1 7.5 and y2 45 into 32.5 and −5. The shift of overflowY
		// 5 then puts the line's top end at OffsetY.
		if (Shape.IsHidden())
		{
			y1 = -y1 + height;
			y2 = -y2 + height;
			shiftY = overflowY;
		}
	}
}
