/*
 * Draws a callout shape made of a rectangle and a three-segment leader line, and draws the shape's
 * text inside that rectangle. The constructor first multiplies a flip transform into the target
 * according to the shape's flip mode, so everything drawn afterwards is mirrored. CreatePath and
 * RenderContent both work out the same four leader points from adjust values or defaults. They
 * then shift the rectangle right and down by however far the leader reaches past the box's left or
 * top edge, which keeps the path and the text rectangle aligned. When IsHidden is true, the
 * horizontal shift comes from the right overflow and the vertical shift from the bottom overflow.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class BorderCallout3Renderer : ShapeRenderer3
{
	internal BorderCallout3Renderer(Canvas A_0, float A_1, float A_2, LayoutItem A_3) : base(A_0, A_1, A_2, A_3)
	{
		// Mode 2 mirrors vertically, mode 3 mirrors both axes, and mode 4 falls through to the
		// horizontal mirror below. Any other value leaves the transform unchanged.
		switch (Shape.FlipMode)
		{
		default:
			return;
		case 3:
		{
			// The matrix maps (x,y) to (W-x, H-y); with W=100 and H=50, the point (10,5) becomes
			// (90,45).
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, Shape.ResolveDrawBounds().Width, Shape.ResolveDrawBounds().Height);
			Target.MultiplyTransform(matrix);
			matrix.Dispose();
			return;
		}
		case 2:
		{
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.ResolveDrawBounds().Height);
			Target.MultiplyTransform(matrix);
			matrix.Dispose();
			return;
		}
		case 4:
			break;
		}
		// Only case 4 reaches here: x maps to W-x and y is unchanged.
		Matrix matrix2 = new Matrix(-1f, 0f, 0f, 1f, Shape.ResolveDrawBounds().Width, 0f);
		Target.MultiplyTransform(matrix2);
		matrix2.Dispose();
	}

	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float left = A_0.X;
		float top = A_0.Y;
		float width = A_0.Width;
		float height = A_0.Height;
		float @as = 0f;
		float @as2 = 0f;
		float @as3 = 0f;
		float @as4 = 0f;
		float @as5 = 0f;
		float @as6 = 0f;
		float @as7 = 0f;
		float @as8 = 0f;
		// Adjust values come in y,x pairs, scaled by 1/100000 of the content size; for example,
		// AdjustValues[1] = -8333 with width 120 gives x ≈ -10. A non-empty list must hold at
		// least eight entries.
		if (Shape.placement != null && Shape.placement.AdjustValues.Count > 0)
		{
			@as = Convert.ToSingle(Shape.placement.AdjustValues[1]) / 100000f * Shape.ContentWidth();
			@as2 = Convert.ToSingle(Shape.placement.AdjustValues[0]) / 100000f * Shape.ContentHeight();
			@as3 = Convert.ToSingle(Shape.placement.AdjustValues[3]) / 100000f * Shape.ContentWidth();
			@as4 = Convert.ToSingle(Shape.placement.AdjustValues[2]) / 100000f * Shape.ContentHeight();
			@as5 = Convert.ToSingle(Shape.placement.AdjustValues[5]) / 100000f * Shape.ContentWidth();
			@as6 = Convert.ToSingle(Shape.placement.AdjustValues[4]) / 100000f * Shape.ContentHeight();
			@as7 = Convert.ToSingle(Shape.placement.AdjustValues[7]) / 100000f * Shape.ContentWidth();
			@as8 = Convert.ToSingle(Shape.placement.AdjustValues[6]) / 100000f * Shape.ContentHeight();
		}
		else
		{
			// The defaults put the leader start left of the box (negative x) and its end below it,
			// since 1.12963 times the height is greater than the height.
			@as = -0.08333f * Shape.ContentWidth();
			@as2 = 0.1875f * Shape.ContentHeight();
			@as3 = -0.16667f * Shape.ContentWidth();
			@as4 = 0.1875f * Shape.ContentHeight();
			@as5 = -0.16667f * Shape.ContentWidth();
			@as6 = 1f * Shape.ContentHeight();
			@as7 = -0.08333f * Shape.ContentWidth();
			@as8 = 1.12963f * Shape.ContentHeight();
		}
		// These are the extents of the four leader points, relative to the box's top-left corner.
		float minX = Math.Min(Math.Min(Math.Min(@as, @as3), @as5), @as7);
		float maxX = Math.Max(Math.Max(Math.Max(@as, @as3), @as5), @as7);
		float minY = Math.Min(Math.Min(Math.Min(@as2, @as4), @as6), @as8);
		float maxY = Math.Max(Math.Max(Math.Max(@as2, @as4), @as6), @as8);
		float num = 0f;
		float num4 = 0f;
		float num8 = 0f;
		float num6 = 0f;
		// num is the left overflow, num4 the right, num8 the top and num6 the bottom; each stays
		// zero while the leader stays inside the box. For example, minX = -20 gives num = 20, so
		// the box is drawn 20 units to the right.
		if (minX < 0f)
		{
			num = -minX;
		}
		if (maxX > width)
		{
			num4 = maxX - width;
		}
		if (maxY > height)
		{
			num6 = maxY - height;
		}
		if (minY < 0f)
		{
			num8 = -minY;
		}
		// Each x is mirrored across the width, and the right overflow becomes the shift. The next
		// block does the same for y and the bottom overflow.
		if (Shape.IsHidden())
		{
			@as = -@as + width;
			@as3 = -@as3 + width;
			@as5 = -@as5 + width;
			@as7 = -@as7 + width;
			num = num4;
		}
		if (Shape.IsHidden())
		{
			@as2 = -@as2 + height;
			@as4 = -@as4 + height;
			@as6 = -@as6 + height;
			@as8 = -@as8 + height;
			num8 = num6;
		}
		// AddRectangle closes its figure, and StartFigure keeps each leader segment as its own
		// open figure, so no segment is joined to another or closed back to its start.
		RectangleF rectangleF = new RectangleF(left + num, top + num8, width, height);
		graphicsPath.AddRectangle(rectangleF);
		graphicsPath.AddLine(left + @as + num, top + @as2 + num8, left + @as3 + num, top + @as4 + num8);
		graphicsPath.StartFigure();
		graphicsPath.AddLine(left + @as3 + num, top + @as4 + num8, left + @as5 + num, top + @as6 + num8);
		graphicsPath.StartFigure();
		graphicsPath.AddLine(left + @as5 + num, top + @as6 + num8, left + @as7 + num, top + @as8 + num8);
		return graphicsPath;
	}

	internal override void RenderContent()
	{
		// The same point and overflow math is repeated here from the shape's offset, but only the
		// shifts are used, because the text goes in the rectangle alone.
		float left = Shape.OffsetX();
		float top = Shape.OffsetY();
		float width = Shape.ContentWidth();
		float height = Shape.ContentHeight();
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		if (Shape.placement != null && Shape.placement.AdjustValues.Count > 0)
		{
			num = Convert.ToSingle(Shape.placement.AdjustValues[1]) / 100000f * Shape.ContentWidth();
			num2 = Convert.ToSingle(Shape.placement.AdjustValues[0]) / 100000f * Shape.ContentHeight();
			num3 = Convert.ToSingle(Shape.placement.AdjustValues[3]) / 100000f * Shape.ContentWidth();
			num4 = Convert.ToSingle(Shape.placement.AdjustValues[2]) / 100000f * Shape.ContentHeight();
			num5 = Convert.ToSingle(Shape.placement.AdjustValues[5]) / 100000f * Shape.ContentWidth();
			num6 = Convert.ToSingle(Shape.placement.AdjustValues[4]) / 100000f * Shape.ContentHeight();
			num7 = Convert.ToSingle(Shape.placement.AdjustValues[7]) / 100000f * Shape.ContentWidth();
			num8 = Convert.ToSingle(Shape.placement.AdjustValues[6]) / 100000f * Shape.ContentHeight();
		}
		else
		{
			num = -0.08333f * Shape.ContentWidth();
			num2 = 0.1875f * Shape.ContentHeight();
			num3 = -0.16667f * Shape.ContentWidth();
			num4 = 0.1875f * Shape.ContentHeight();
			num5 = -0.16667f * Shape.ContentWidth();
			num6 = 1f * Shape.ContentHeight();
			num7 = -0.08333f * Shape.ContentWidth();
			num8 = 1.12963f * Shape.ContentHeight();
		}
		float num9 = Math.Min(Math.Min(Math.Min(num, num3), num5), num7);
		float num10 = Math.Max(Math.Max(Math.Max(num, num3), num5), num7);
		float num11 = Math.Min(Math.Min(Math.Min(num2, num4), num6), num8);
		float num17 = Math.Max(Math.Max(Math.Max(num2, num4), num6), num8);
		float num12 = 0f;
		float num13 = 0f;
		float num14 = 0f;
		float num15 = 0f;
		if (num9 < 0f)
		{
			num12 = -num9;
		}
		if (num10 > width)
		{
			num13 = num10 - width;
		}
		if (num17 > height)
		{
			num15 = num17 - height;
		}
		if (num11 < 0f)
		{
			num14 = -num11;
		}
		if (Shape.IsHidden())
		{
			num12 = num13;
		}
		if (Shape.IsHidden())
		{
			num14 = num15;
		}
		RectangleF rect = new RectangleF(left + num12, top + num14, width, height);
		// Insetting by half the line width keeps the text inside the stroke; a line width of 2
		// shrinks the rectangle by 1 on each side.
		if (!Shape.PaddingCalc().IsNone())
		{
			rect.Inflate(-(Shape.PaddingCalc().LineWidth() / 2f), -(Shape.PaddingCalc().LineWidth() / 2f));
		}
		float num16 = GeometryHelper3.GetIndent(Shape.Font());
		// Left alignments move the rectangle right by the font indent, right alignments trim that
		// amount from its width, and other alignments are left as they are.
		if (Shape.Alignment() == ShapeKind2.Left || Shape.Alignment() == ShapeKind2.LeftJustify)
		{
			rect.X += num16;
		}
		else if (Shape.Alignment() == ShapeKind2.Right || Shape.Alignment() == ShapeKind2.RightJustify)
		{
			rect.Width -= num16;
		}
		GeometryHelper3.DrawText(Target, Shape, rect, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
	}
}
