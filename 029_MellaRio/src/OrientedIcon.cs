/*
 * Draws a rectangle with a bent leader line and a vertical accent bar beside it, and places text
 * inside the rectangle. The constructor mirrors the Target transform according to Direction.
 * CreatePath and RenderContent each work out the same three leader points from the adjust values.
 * They also work out the same shift, which moves points lying left of or above the box back into
 * positive space. IsFrozen and IsHidden put the leader on the opposite side horizontally or
 * vertically.
 */
using System;


using System.Linq;




using System.Drawing;

using System.Drawing.Drawing2D;


using System.Drawing.Imaging;

internal class OrientedIcon : ShapeRenderer3
{
	internal OrientedIcon(Canvas context, float x, float y, LayoutItem item)
    : base(context, x, y, item)
	{
		Matrix matrix;
		// Direction 2 flips vertically (y becomes height - y, so y = 10 in a 40-high shape lands
		// at 30), 3 flips both axes and 4 flips horizontally, all using the resolved draw bounds;
		// any other value leaves the transform unchanged.
		switch (this.Shape.Direction)
		{
			case 2:
				matrix = new Matrix(1f, 0f, 0f, -1f, 0f, this.Shape.ResolveDrawBounds().Height);
				this.Target.MultiplyTransform(matrix);
				matrix.Dispose();
				break;
			case 3:
				matrix = new Matrix(-1f, 0f, 0f, -1f, this.Shape.ResolveDrawBounds().Width, this.Shape.ResolveDrawBounds().Height);
				this.Target.MultiplyTransform(matrix);
				matrix.Dispose();
				break;
			case 4:
				matrix = new Matrix(-1f, 0f, 0f, 1f, this.Shape.ResolveDrawBounds().Width, 0f);
				this.Target.MultiplyTransform(matrix);
				matrix.Dispose();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Position and box size come from bounds, while the leader points are scaled from the shape's
	/// content size, so the two sizes can differ.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float calloutX = 0f;
		float calloutY = 0f;
		float accentX = 0f;
		float accentY = 0f;
		float bendX = 0f;
		float bendY = 0f;
		// Without placement or adjust values the defaults apply; for a 120 by 80 content size they
		// give callout (-56, 90), bend (-20, 15) and accent (-10, 15).
		if (this.Shape.placement != null)
		{
			if (this.Shape.placement.AdjustValues.Count <= 0)
			{
				calloutX = -0.46667f * this.Shape.ContentWidth();
				calloutY = 1.125f * this.Shape.ContentHeight();
				accentX = -0.08333f * this.Shape.ContentWidth();
				accentY = 0.1875f * this.Shape.ContentHeight();
				bendX = -0.16667f * this.Shape.ContentWidth();
				bendY = 0.1875f * this.Shape.ContentHeight();
			}
			else
			{
				// Adjust values are in hundred-thousandths of the content size, so 50000 means
				// half; entries missing after the first take the defaults.
				calloutX = (this.Shape.placement.AdjustValues.Count > 5 ? Convert.ToSingle(this.Shape.placement.AdjustValues[5]) : -46667f) / 100000f * this.Shape.ContentWidth();
				// Index order is 0 accent y, 1 accent x, 2 bend y, 3 bend x, 4 callout y, 5
				// callout x. Entry 0 is read without a count check because this branch runs only
				// with at least one entry.
				calloutY = (this.Shape.placement.AdjustValues.Count > 4 ? Convert.ToSingle(this.Shape.placement.AdjustValues[4]) : 112500f) / 100000f * this.Shape.ContentHeight();
				accentX = (this.Shape.placement.AdjustValues.Count > 1 ? Convert.ToSingle(this.Shape.placement.AdjustValues[1]) : -8333f) / 100000f * this.Shape.ContentWidth();
				accentY = Convert.ToSingle(this.Shape.placement.AdjustValues[0]) / 100000f * this.Shape.ContentHeight();
				bendX = (this.Shape.placement.AdjustValues.Count > 3 ? Convert.ToSingle(this.Shape.placement.AdjustValues[3]) : -16667f) / 100000f * this.Shape.ContentWidth();
				bendY = (this.Shape.placement.AdjustValues.Count > 2 ? Convert.ToSingle(this.Shape.placement.AdjustValues[2]) : 18750f) / 100000f * this.Shape.ContentHeight();
			}
		}
		else
		{
			calloutX = -0.46667f * this.Shape.ContentWidth();
			calloutY = 1.125f * this.Shape.ContentHeight();
			accentX = -0.08333f * this.Shape.ContentWidth();
			accentY = 0.1875f * this.Shape.ContentHeight();
			bendX = -0.16667f * this.Shape.ContentWidth();
			bendY = 0.1875f * this.Shape.ContentHeight();
		}
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;
		float shiftX = 0f;
		float overflowX = 0f;
		float shiftY = 0f;
		float overflowY = 0f;
		// Each pair of tests picks the smallest or largest of the three points on one axis; with
		// the defaults above, minX = -56, maxX = -10, minY = 15 and maxY = 90.
		if (bendX > (calloutX > accentX ? accentX : calloutX))
		{
			minX = (calloutX > accentX ? accentX : calloutX);
		}
		else
		{
			minX = bendX;
		}
		if (bendX < (calloutX < accentX ? accentX : calloutX))
		{
			maxX = (calloutX < accentX ? accentX : calloutX);
		}
		else
		{
			maxX = bendX;
		}
		if (bendY > (calloutY > accentY ? accentY : calloutY))
		{
			minY = (calloutY > accentY ? accentY : calloutY);
		}
		else
		{
			minY = bendY;
		}
		if (bendY < (calloutY < accentY ? accentY : calloutY))
		{
			maxY = (calloutY < accentY ? accentY : calloutY);
		}
		else
		{
			maxY = bendY;
		}
		// A negative minimum becomes a shift that moves rectangle and leader together, so the
		// leftmost or topmost point lands on left or top; with the defaults shiftX = 56 and shiftY
		// = 0.
		if (minX < 0f)
		{
			shiftX = -minX;
		}
		if (minY < 0f)
		{
			shiftY = -minY;
		}
		// Overflow is how far the leader reaches past the far edge; in an 80-high box the default
		// maxY of 90 gives overflowY = 10.
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		// Mirroring about the width puts the leader on the right, so the default callout x of -56
		// becomes 176 in a 120-wide box. The mirrored minimum equals width minus the old maximum,
		// so the old overflow is exactly the shift it now needs.
		if (this.Shape.IsFrozen())
		{
			calloutX = -calloutX + width;
			accentX = -accentX + width;
			bendX = -bendX + width;
			shiftX = overflowX;
		}
		if (this.Shape.IsHidden())
		{
			calloutY = -calloutY + height;
			accentY = -accentY + height;
			bendY = -bendY + height;
			shiftY = overflowY;
		}
		RectangleF rectangleF = new RectangleF(left + shiftX, top + shiftY, width, height);
		graphicsPath.AddRectangle(rectangleF);
		// The callout-to-bend segment follows the closed rectangle as its own figure, and each
		// StartFigure keeps the next segment from joining the previous one.
		graphicsPath.AddLine(left + calloutX + shiftX, top + calloutY + shiftY, left + bendX + shiftX, top + bendY + shiftY);
		graphicsPath.StartFigure();
		graphicsPath.AddLine(left + bendX + shiftX, top + bendY + shiftY, left + accentX + shiftX, top + accentY + shiftY);
		graphicsPath.StartFigure();
		// The accent bar stands at accentX and spans the rectangle's full height, independent of
		// accentY.
		graphicsPath.AddLine(left + accentX + shiftX, top + shiftY, left + accentX + shiftX, top + height + shiftY);
		return graphicsPath;
	}

	/// <summary>
	/// Repeats the adjust-value and shift calculation from CreatePath, measured against the content
	/// size, so the text rectangle lands on the shifted box. Leader coordinates are not mirrored
	/// here because only the shift is needed.
	/// </summary>
	internal override void RenderContent()
	{
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;
		float shiftX = 0f;
		float overflowX = 0f;
		float shiftY = 0f;
		float overflowY = 0f;
		float offsetX = this.Shape.OffsetX();
		float offsetY = this.Shape.OffsetY();
		float contentWidth = this.Shape.ContentWidth();
		float contentHeight = this.Shape.ContentHeight();
		float calloutX = 0f;
		float calloutY = 0f;
		float accentX = 0f;
		float accentY = 0f;
		float bendX = 0f;
		float bendY = 0f;
		if (this.Shape.placement != null)
		{
			if (this.Shape.placement.AdjustValues.Count <= 0)
			{
				calloutX = -0.46667f * this.Shape.ContentWidth();
				calloutY = 1.125f * this.Shape.ContentHeight();
				accentX = -0.08333f * this.Shape.ContentWidth();
				accentY = 0.1875f * this.Shape.ContentHeight();
				bendX = -0.16667f * this.Shape.ContentWidth();
				bendY = 0.1875f * this.Shape.ContentHeight();
			}
			else
			{
				calloutX = (this.Shape.placement.AdjustValues.Count > 5 ? Convert.ToSingle(this.Shape.placement.AdjustValues[5]) : -46667f) / 100000f * this.Shape.ContentWidth();
				calloutY = (this.Shape.placement.AdjustValues.Count > 4 ? Convert.ToSingle(this.Shape.placement.AdjustValues[4]) : 112500f) / 100000f * this.Shape.ContentHeight();
				accentX = (this.Shape.placement.AdjustValues.Count > 1 ? Convert.ToSingle(this.Shape.placement.AdjustValues[1]) : -8333f) / 100000f * this.Shape.ContentWidth();
				accentY = Convert.ToSingle(this.Shape.placement.AdjustValues[0]) / 100000f * this.Shape.ContentHeight();
				bendX = (this.Shape.placement.AdjustValues.Count > 3 ? Convert.ToSingle(this.Shape.placement.AdjustValues[3]) : -16667f) / 100000f * this.Shape.ContentWidth();
				bendY = (this.Shape.placement.AdjustValues.Count > 2 ? Convert.ToSingle(this.Shape.placement.AdjustValues[2]) : 18750f) / 100000f * this.Shape.ContentHeight();
			}
		}
		else
		{
			calloutX = -0.46667f * this.Shape.ContentWidth();
			calloutY = 1.125f * this.Shape.ContentHeight();
			accentX = -0.08333f * this.Shape.ContentWidth();
			accentY = 0.1875f * this.Shape.ContentHeight();
			bendX = -0.16667f * this.Shape.ContentWidth();
			bendY = 0.1875f * this.Shape.ContentHeight();
		}
		if (bendX > (calloutX > accentX ? accentX : calloutX))
		{
			minX = (calloutX > accentX ? accentX : calloutX);
		}
		else
		{
			minX = bendX;
		}
		if (bendX < (calloutX < accentX ? accentX : calloutX))
		{
			maxX = (calloutX < accentX ? accentX : calloutX);
		}
		else
		{
			maxX = bendX;
		}
		if (bendY > (calloutY > accentY ? accentY : calloutY))
		{
			minY = (calloutY > accentY ? accentY : calloutY);
		}
		else
		{
			minY = bendY;
		}
		if (bendY < (calloutY < accentY ? accentY : calloutY))
		{
			maxY = (calloutY < accentY ? accentY : calloutY);
		}
		else
		{
			maxY = bendY;
		}
		if (minX < 0f)
		{
			shiftX = -minX;
		}
		if (minY < 0f)
		{
			shiftY = -minY;
		}
		if (maxX > contentWidth)
		{
			overflowX = maxX - contentWidth;
		}
		if (maxY > contentHeight)
		{
			overflowY = maxY - contentHeight;
		}
		if (this.Shape.IsFrozen())
		{
			shiftX = overflowX;
		}
		if (this.Shape.IsHidden())
		{
			shiftY = overflowY;
		}
		// When PaddingCalc is not none, the rectangle shrinks by half its Weight on every side; a
		// weight of 2 takes 1 off each edge and 2 off width and height.
		RectangleF rectangleF = new RectangleF(offsetX + shiftX, offsetY + shiftY, contentWidth, contentHeight);
		if (!this.Shape.PaddingCalc().IsNone())
		{
			rectangleF.Inflate(-(this.Shape.PaddingCalc().Weight() / 2f), -(this.Shape.PaddingCalc().Weight() / 2f));
		}
		float indent = GeometryHelper3.GetTextIndent(this.Shape.Font());
		// The font's text indent moves the left edge in for Left and Justify and trims the right
		// side for Right and Distributed; other alignments keep the full rectangle.
		if (this.Shape.Alignment() == ShapeKind2.Left || this.Shape.Alignment() == ShapeKind2.Justify)
		{
			rectangleF.X = rectangleF.X + indent;
		}
		else if (this.Shape.Alignment() == ShapeKind2.Right || this.Shape.Alignment() == ShapeKind2.Distributed)
		{
			rectangleF.Width = rectangleF.Width - indent;
		}
		GeometryHelper3.DrawText(this.Target, this.Shape, rectangleF, this.Shape.Text(), this.Shape.Orientation(), this.Shape.Font(), this.Shape.Color(), this.Shape.Alignment(), this.Shape.VerticalAlignment());
	}
}
