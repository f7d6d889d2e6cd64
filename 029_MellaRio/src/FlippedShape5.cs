/*
 * Draws a rectangular box with a two-segment leader line attached to it and places its text. The
 * constructor first mirrors or turns the canvas according to the shape's aora value.
 * CreateBasePath turns six adjustment values into anchor, bend and tip points relative to the box.
 * It shifts the whole drawing right and down by as much as any point lies left of or above the
 * box, and it mirrors the points for flipped shapes. DrawLabel repeats the same offset arithmetic
 * so the text rectangle moves with the drawn box, then applies border, padding and inset changes
 * before rendering rotated text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedShape5 : ShapeRenderer7
{
	internal FlippedShape5(Canvas canvas, float offsetX, float offsetY, ShapeStyle5 shape) : base(canvas, offsetX, offsetY, shape)
	{
		// Each matrix negates one or both axes and translates by aotf()'s size so the result
		// covers the same area. Case 3 negates both axes (a half turn), case 2 only y, and case 4
		// only x; any other value leaves the canvas transform as it was.
		switch (Shape.aora)
		{
		case 3:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, Shape.aotf().Width, Shape.aotf().Height);
			Canvas.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		case 2:
		{
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.aotf().Height);
			Canvas.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		case 4:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, Shape.aotf().Width, 0f);
			Canvas.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		default:
			break;
		}
	}

	internal override GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float tipX = 0f;
		float tipY = 0f;
		float anchorX = 0f;
		float anchorY = 0f;
		float bendX = 0f;
		float bendY = 0f;
		if (Shape.aorn != null)
		{
			if (Shape.aorn.ktl.Count > 0)
			{
				// Adjustment values are stored in 1/100000 of the side, so 50000 on a width of 200
				// gives 100. Index order is Y before X per point; entries missing after the first
				// take the defaults.
				tipX = (Shape.aorn.ktl.Count > 5 ? Convert.ToSingle(Shape.aorn.ktl[5]) : -46667f) / 100000f * Shape.aosb();
				tipY = (Shape.aorn.ktl.Count > 4 ? Convert.ToSingle(Shape.aorn.ktl[4]) : 112500f) / 100000f * Shape.aosd();
				anchorX = (Shape.aorn.ktl.Count > 1 ? Convert.ToSingle(Shape.aorn.ktl[1]) : -8333f) / 100000f * Shape.aosb();
				anchorY = Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f * Shape.aosd();
				bendX = (Shape.aorn.ktl.Count > 3 ? Convert.ToSingle(Shape.aorn.ktl[3]) : -16667f) / 100000f * Shape.aosb();
				bendY = (Shape.aorn.ktl.Count > 2 ? Convert.ToSingle(Shape.aorn.ktl[2]) : 18750f) / 100000f * Shape.aosd();
			}
			else
			{
				tipX = -0.46667f * Shape.aosb();
				tipY = 1.125f * Shape.aosd();
				anchorX = -0.08333f * Shape.aosb();
				anchorY = 0.1875f * Shape.aosd();
				bendX = -0.16667f * Shape.aosb();
				bendY = 0.1875f * Shape.aosd();
			}
		}
		else
		{
			tipX = -0.46667f * Shape.aosb();
			tipY = 1.125f * Shape.aosd();
			anchorX = -0.08333f * Shape.aosb();
			anchorY = 0.1875f * Shape.aosd();
			bendX = -0.16667f * Shape.aosb();
			bendY = 0.1875f * Shape.aosd();
		}
		// The extremes of the three points decide how far the leader reaches past the box on each
		// side.
		float minX = Math.Min(bendX, Math.Min(tipX, anchorX));
		float maxX = Math.Max(bendX, Math.Max(tipX, anchorX));
		float minY = Math.Min(bendY, Math.Min(tipY, anchorY));
		float maxY = Math.Max(bendY, Math.Max(tipY, anchorY));
		float offsetX = 0f;
		float rightOverflow = 0f;
		float offsetY = 0f;
		float bottomOverflow = 0f;
		// With bounds of 120 by 80 matching aosb() and aosd() and default values, tipX is about
		// -56, bendX -20 and anchorX -10, giving offsetX 56. tipY is 90, which exceeds the height
		// of 80, so bottomOverflow is 10. The right and bottom overflows are kept for the flipped
		// cases.
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			rightOverflow = maxX - width;
		}
		if (maxY > height)
		{
			bottomOverflow = maxY - height;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		// Mirroring maps x to width - x, so an overflow on one side moves to the other and the
		// offset switches to rightOverflow; in the example, tipX becomes 176 and offsetX drops to
		// 0 because nothing lay past the right edge before the flip.
		if (Shape.IsFlipHorizontal())
		{
			tipX = -tipX + width;
			anchorX = -anchorX + width;
			bendX = -bendX + width;
			offsetX = rightOverflow;
		}
		// The same rule applies vertically: in the example tipY becomes -10 and offsetY becomes
		// the bottomOverflow of 10, which brings the tip up to the top edge.
		if (Shape.IsFlipVertical())
		{
			tipY = -tipY + height;
			anchorY = -anchorY + height;
			bendY = -bendY + height;
			offsetY = bottomOverflow;
		}
		RectangleF rectangle = new RectangleF(x + offsetX, y + offsetY, width, height);
		graphicsPath.AddRectangle(rectangle);
		// StartFigure below makes the bend-to-anchor segment a separate open figure rather than a
		// continuation of this tip-to-bend segment.
		graphicsPath.AddLine(x + tipX + offsetX, y + tipY + offsetY, x + bendX + offsetX, y + bendY + offsetY);
		graphicsPath.StartFigure();
		graphicsPath.AddLine(x + bendX + offsetX, y + bendY + offsetY, x + anchorX + offsetX, y + anchorY + offsetY);
		return graphicsPath;
	}

	/// <summary>
	/// Recomputes the leader points only to derive the offsets, so the points themselves are never
	/// mirrored here; the offset choices must stay in step with CreateBasePath for the text to move
	/// with the drawn box.
	/// </summary>
	internal override void DrawLabel()
	{
		float left = Shape.aosf();
		float top = Shape.aosg();
		float width = Shape.aosb();
		float height = Shape.aosd();
		float tipX = 0f;
		float tipY = 0f;
		float anchorX = 0f;
		float anchorY = 0f;
		float bendX = 0f;
		float bendY = 0f;
		// The null and empty cases share one default branch here, using the same values as
		// CreateBasePath.
		if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
		{
			tipX = (Shape.aorn.ktl.Count > 5 ? Convert.ToSingle(Shape.aorn.ktl[5]) : -46667f) / 100000f * Shape.aosb();
			tipY = (Shape.aorn.ktl.Count > 4 ? Convert.ToSingle(Shape.aorn.ktl[4]) : 112500f) / 100000f * Shape.aosd();
			anchorX = (Shape.aorn.ktl.Count > 1 ? Convert.ToSingle(Shape.aorn.ktl[1]) : -8333f) / 100000f * Shape.aosb();
			anchorY = Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f * Shape.aosd();
			bendX = (Shape.aorn.ktl.Count > 3 ? Convert.ToSingle(Shape.aorn.ktl[3]) : -16667f) / 100000f * Shape.aosb();
			bendY = (Shape.aorn.ktl.Count > 2 ? Convert.ToSingle(Shape.aorn.ktl[2]) : 18750f) / 100000f * Shape.aosd();
		}
		else
		{
			tipX = -0.46667f * Shape.aosb();
			tipY = 1.125f * Shape.aosd();
			anchorX = -0.08333f * Shape.aosb();
			anchorY = 0.1875f * Shape.aosd();
			bendX = -0.16667f * Shape.aosb();
			bendY = 0.1875f * Shape.aosd();
		}
		float minX = Math.Min(bendX, Math.Min(tipX, anchorX));
		float maxX = Math.Max(bendX, Math.Max(tipX, anchorX));
		float minY = Math.Min(bendY, Math.Min(tipY, anchorY));
		float maxY = Math.Max(bendY, Math.Max(tipY, anchorY));
		float offsetX = 0f;
		float rightOverflow = 0f;
		float offsetY = 0f;
		float bottomOverflow = 0f;
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			rightOverflow = maxX - width;
		}
		if (maxY > height)
		{
			bottomOverflow = maxY - height;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		if (Shape.IsFlipHorizontal())
		{
			offsetX = rightOverflow;
		}
		if (Shape.IsFlipVertical())
		{
			offsetY = bottomOverflow;
		}
		RectangleF textBounds = new RectangleF(left + offsetX, top + offsetY, width, height);
		// Unless aosk().aihl() is true, the negative Inflate pulls every edge in by half of
		// aihs(); a value of 4 moves X and Y by 2 and shrinks width and height by 4.
		if (!Shape.aosk().aihl())
		{
			textBounds.Inflate(-(Shape.aosk().aihs() / 2f), -(Shape.aosk().aihs() / 2f));
		}
		float padding = CapRenderer.MeasureFontPadding(Shape.aosl());
		// The font padding moves the box right for the Right and Distributed kinds and narrows it
		// for Left and Justify; other kinds keep the box unchanged.
		switch (Shape.aosn())
		{
		case ShapeStyleKind.Right:
		case ShapeStyleKind.Distributed:
			textBounds.X += padding;
			break;
		case ShapeStyleKind.Left:
		case ShapeStyleKind.Justify:
			textBounds.Width -= padding;
			break;
		}
		float insetX = 0f;
		float insetY = 0f;
		// The insets are filled only when aorc exists and aorz() returns 0; otherwise both stay 0
		// and the subtractions below leave the box in place.
		if (Shape.aorc != null && Shape.aorc.aorz() == 0)
		{
			ShapeRenderer7.GetTextInset(Shape, out insetX, out insetY);
		}
		textBounds.X -= insetX;
		textBounds.Y -= insetY;
		CapRenderer.DrawRotatedText(Canvas, Shape, textBounds, Shape.aosw(), Shape.aosr(), Shape.aosl(), Shape.aosm(), Shape.aosn(), Shape.aoso());
	}
}
