/*
 * Draws a box with a pointed tail as a seven-point polygon. Two adjustment values read from the
 * shape's canvas set the tail's tip, in units where 21600 is the full width or height. CreatePath
 * turns those values into pixel offsets and returns a plain rectangle when the tip falls inside
 * the box. Otherwise it derives an angle toward the tip, picks one of eight angular sectors and
 * lays out the polygon for that sector. RenderContent repeats the same offset and angle logic
 * against the shape's own size to find where the box now sits, then insets and draws the label
 * there, so changes to the sector rules must be made in both methods together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Holds no state of its own; Canvas and Shape come from the base renderer.
/// </summary>
internal class ShapeGeometry : ShapeRenderer4
{
	internal ShapeGeometry(Canvas canvas, float x, float y, Shape shape) : base(canvas, x, y, shape)
	{
	}

	/// <summary>
	/// Função para definição do GraphicsPath do shape
	/// </summary>
	/// <param name="bounds"></param>
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		float offsetX = 0;
		float offsetY = 0;
		// Filled by the sector branch that matches the angle. Index 0 is the tail tip, 1 and 6 are
		// where the tail meets an edge, and 2 to 5 are the four box corners in drawing order.
		PointF[] points = new PointF[7];
		// Defaults on the 21600 scale put the tip about 5% of the width in from the left
		// (1111/21600 ≈ 0.0514) and about 121% of the height down (26041/21600 ≈ 1.2056), which is
		// below the box.
		float adjustX = 1111;
		float adjustY = 26041;
		// The adjustment tokens are read from the shape's canvas rather than passed in, and
		// RenderContent reads the same list in the same way.
		ArrayList adjustments = this.Shape.canvas.aefw;
		if (adjustments.Count <= 0)
		{
			adjustX = 1111;
			adjustY = 26041;
			offsetX = bounds.Width * Math.Abs(adjustX / 21600);
			offsetY = bounds.Height * Math.Abs(adjustY / 21600);
		}
		else
		{
			// Code 327 sets the horizontal value and 328 the vertical one, and any other code is
			// ignored. A repeated code keeps its last value, and a missing code keeps the default.
			// A value Convert.ToSingle cannot convert throws.
			foreach (PathToken token in adjustments)
			{
				if (token.Code == 327)
				{
					adjustX = Convert.ToSingle(token.Value);
				}
				if (token.Code == 328)
				{
					adjustY = Convert.ToSingle(token.Value);
				}
			}
			// Offsets are magnitudes only. The signs of adjustX and adjustY are tested separately
			// below to tell whether the tip lies left of or above the box.
			offsetX = Math.Abs(bounds.Width * (adjustX / 21600));
			offsetY = Math.Abs(bounds.Height * (adjustY / 21600));
			// When both values are positive and the tip lies within the box, no tail is needed, so
			// the plain bounds are returned. The default path with no tokens never reaches this
			// check.
			if (adjustX > 0 && adjustY > 0 && offsetX <= bounds.Width && offsetY <= bounds.Height)
			{
				path.AddRectangle(bounds);
				return path;
			}
		}

		// atan(W/H) in degrees, which is 45 for a 100×100 box. The value 90 - diagonalAngle is the
		// diagonal's angle from the horizontal, and every sector limit below is built from these
		// two.
		float diagonalAngle = (float)(Math.Atan(bounds.Width / bounds.Height) * 180 / Math.PI);
		float angle = 0;
		// Each sign combination turns the tip's position into an angle from 0 to 360 with its own
		// reference point. Math.Atan of a positive ratio gives 0 to 90, and adding 90 or 180, or
		// subtracting from 360, moves it into the right quadrant. With the defaults on a 100×100
		// box, offsetX is 5.14 and offsetY is 120.56, so the first branch gives 90 + atan(44.86 /
		// 70.56) ≈ 122.45.
		if (adjustX > 0 && adjustY > 0)
		{
			if (offsetX < bounds.Width / 2 && offsetY > bounds.Height)
			{
				angle = 90 + (float)(Math.Atan((bounds.Width / 2 - offsetX) / (offsetY - bounds.Height / 2)) * 180 / Math.PI);
			}
			else if (offsetX > bounds.Width && offsetY < bounds.Height / 2)
			{
				angle = 360 - (float)(Math.Atan((bounds.Height / 2 - offsetY) / (offsetX - bounds.Width / 2)) * 180 / Math.PI);
			}
			else
			{
				angle = (float)(Math.Atan(offsetY / offsetX) * 180 / Math.PI);
			}
		}
		else if (adjustX < 0 && adjustY > 0)
		{
			if (offsetY > bounds.Height / 2)
			{
				angle = 90 + (float)(Math.Atan((bounds.Width / 2 + offsetX) / (offsetY - bounds.Height / 2)) * 180 / Math.PI);
			}
			else
			{
				angle = 180 + (float)(Math.Atan((bounds.Height / 2 - offsetY) / (offsetX + bounds.Width / 2)) * 180 / Math.PI);
			}
		}
		else if (adjustX < 0 && adjustY < 0)
		{
			angle = 180 + (float)(Math.Atan((bounds.Height / 2 + offsetY) / (offsetX + bounds.Width / 2)) * 180 / Math.PI);
		}
		else if (offsetX > bounds.Width / 2)
		{
			// This branch and the final else cover every remaining case: adjustX > 0 with adjustY
			// < 0, and any value equal to zero.
			angle = 360 - (float)(Math.Atan((bounds.Height / 2 + offsetY) / (offsetX - bounds.Width / 2)) * 180 / Math.PI);
		}
		else
		{
			angle = 180 + (float)(Math.Atan((bounds.Height / 2 + offsetY) / (bounds.Width / 2 - offsetX)) * 180 / Math.PI);
		}

		// Sectors split at the axes and the box diagonals and choose where the tail leaves the
		// box. In order they are the right edge low, the bottom toward the right, the bottom
		// toward the left, the left edge low, the left edge high, the top toward the left, the top
		// toward the right, and the right edge high.
		if (angle > 0 && angle < 90 - diagonalAngle)
		{
			points[0] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
			points[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
			points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			points[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
			points[4] = new PointF(bounds.X, bounds.Y);
			points[5] = new PointF(bounds.X + bounds.Width, bounds.Y);
			points[6] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
		}
		else if (angle > 90 - diagonalAngle && angle < 90)
		{
			points[0] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
			points[1] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
			points[2] = new PointF(bounds.X, bounds.Y + bounds.Height);
			points[3] = new PointF(bounds.X, bounds.Y);
			points[4] = new PointF(bounds.X + bounds.Width, bounds.Y);
			points[5] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			points[6] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
		}
		else if (angle > 90 && angle < 90 + diagonalAngle)
		{
			// With a negative horizontal value the tip stays on the left edge of the bounds and
			// the whole box moves right by offsetX. RenderContent shifts its text area the same
			// way.
			if (adjustX < 0)
			{
				points[0] = new PointF(bounds.X, offsetY + bounds.Y);
				points[1] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[2] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
				points[3] = new PointF(offsetX + bounds.X, bounds.Y);
				points[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y);
				points[5] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[6] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
			}
			else
			{
				// The default example ends here: the tip is at (X+5.14, Y+120.56) and the tail
				// leaves the bottom edge between X+17 and X+42 for a 100-wide box.
				points[0] = new PointF(bounds.X + offsetX, offsetY + bounds.Y);
				points[1] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
				points[3] = new PointF(bounds.X, bounds.Y);
				points[4] = new PointF(bounds.Width + bounds.X, bounds.Y);
				points[5] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[6] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
			}
		}
		else if (angle > 90 + diagonalAngle && angle < 180)
		{
			// This sector always moves the box right by offsetX, whatever the sign, and keeps the
			// tip on the left edge of the bounds.
			points[0] = new PointF(bounds.X, offsetY + bounds.Y);
			points[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.58f + bounds.Y);
			points[2] = new PointF(offsetX + bounds.X, bounds.Y);
			points[3] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y);
			points[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y + bounds.Height);
			points[5] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
			points[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.83f + bounds.Y);
		}
		else if (angle > 180 && angle < 180 + (90 - diagonalAngle))
		{
			// A negative vertical value also moves the box down by offsetY, which leaves the tip
			// at the top-left corner of the bounds.
			if (adjustY < 0)
			{
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + offsetY + bounds.Y);
				points[2] = new PointF(offsetX + bounds.X, offsetY + bounds.Y);
				points[3] = new PointF(offsetX + bounds.Width + bounds.X, offsetY + bounds.Y);
				points[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y + bounds.Height + offsetY);
				points[5] = new PointF(offsetX + bounds.X, offsetY + bounds.Height + bounds.Y);
				points[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + offsetY + bounds.Y);
			}
			else
			{
				points[0] = new PointF(bounds.X, offsetY + bounds.Y);
				points[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + bounds.Y);
				points[2] = new PointF(offsetX + bounds.X, bounds.Y);
				points[3] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y);
				points[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y + bounds.Height);
				points[5] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
				points[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + bounds.Y);
			}
		}
		else if (angle > 180 + (90 - diagonalAngle) && angle < 270)
		{
			// Both variants move the box down by offsetY. A negative horizontal value also moves
			// it right by offsetX, putting the tip at the top-left corner of the bounds.
			if (adjustX < 0)
			{
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
				points[2] = new PointF(offsetX + bounds.Width + bounds.X, offsetY + bounds.Y);
				points[3] = new PointF(offsetX + bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
				points[4] = new PointF(offsetX + bounds.X, bounds.Y + bounds.Height + offsetY);
				points[5] = new PointF(offsetX + bounds.X, offsetY + bounds.Y);
				points[6] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, offsetY + bounds.Y);
			}
			else
			{
				points[0] = new PointF(bounds.X + offsetX, bounds.Y);
				points[1] = new PointF(0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
				points[3] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
				points[4] = new PointF(bounds.X, bounds.Y + offsetY + bounds.Height);
				points[5] = new PointF(bounds.X, offsetY + bounds.Y);
				points[6] = new PointF(bounds.Width * 0.17f + bounds.X, offsetY + bounds.Y);
			}
		}
		else if (angle > 270 && angle < 270 + diagonalAngle)
		{
			// The tip sits on the top edge of the bounds and the box moves down by offsetY.
			points[0] = new PointF(bounds.X + offsetX, bounds.Y);
			points[1] = new PointF(0.83f * bounds.Width + bounds.X, offsetY + bounds.Y);
			points[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
			points[4] = new PointF(bounds.X, bounds.Y + offsetY + bounds.Height);
			points[5] = new PointF(bounds.X, offsetY + bounds.Y);
			points[6] = new PointF(0.58f * bounds.Width + bounds.X, offsetY + bounds.Y);
		}
		else if (angle > 270 + diagonalAngle && angle < 360)
		{
			// Only a negative vertical value moves the box down here. Otherwise the box keeps the
			// bounds and the tip sits at both offsets.
			if (adjustY < 0)
			{
				points[0] = new PointF(bounds.X + offsetX, bounds.Y);
				points[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + offsetY + bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
				points[3] = new PointF(bounds.X, offsetY + bounds.Height + bounds.Y);
				points[4] = new PointF(bounds.X, bounds.Y + offsetY);
				points[5] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
				points[6] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height * 0.17f + bounds.Y);
			}
			else
			{
				points[0] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
				points[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[3] = new PointF(bounds.X, bounds.Height + bounds.Y);
				points[4] = new PointF(bounds.X, bounds.Y);
				points[5] = new PointF(bounds.Width + bounds.X, bounds.Y);
				points[6] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
			}
		}

		// The points are joined in order and closed, so the outline runs tip, edge, four corners,
		// edge and back to the tip as one figure.
		path.AddLine(points[0], points[1]);
		path.AddLine(points[1], points[2]);
		path.AddLine(points[2], points[3]);
		path.AddLine(points[3], points[4]);
		path.AddLine(points[4], points[5]);
		path.AddLine(points[5], points[6]);
		path.AddLine(points[6], points[0]);
		path.CloseFigure();
		return path;
	}

	/// <summary>
	/// Finds the box position from the shape's getWidth and getHeight rather than from the bounds
	/// given to CreatePath, then draws the label inside it. There is no inside-the-box shortcut
	/// here, so the sector rules alone decide the text area.
	/// </summary>
	internal override void RenderContent()
	{
		// Clears the canvas transform before the text is placed.
		Canvas.ResetTransform();
		float offsetX = 0;
		float offsetY = 0;
		float adjustX = 1111;
		float adjustY = 26041;
		// Token codes, defaults and the 21600 scale must match CreatePath exactly, or the text
		// will sit apart from the drawn outline.
		ArrayList adjustments = this.Shape.canvas.aefw;
		if (adjustments.Count <= 0)
		{
			adjustX = 1111;
			adjustY = 26041;
			offsetX = this.Shape.getWidth() * Math.Abs(adjustX / 21600);
			offsetY = this.Shape.getHeight() * Math.Abs(adjustY / 21600);
		}
		else
		{
			foreach (PathToken token in adjustments)
			{
				if (token.Code == 327)
				{
					adjustX = Convert.ToSingle(token.Value);
				}
				if (token.Code == 328)
				{
					adjustY = Convert.ToSingle(token.Value);
				}
			}
			offsetX = Math.Abs(this.Shape.getWidth() * (adjustX / 21600));
			offsetY = Math.Abs(this.Shape.getHeight() * (adjustY / 21600));
		}

		// Same sector angle as in CreatePath, derived from the shape's own size.
		float diagonalAngle = (float)(Math.Atan(this.Shape.getWidth() / this.Shape.getHeight()) * 180 / Math.PI);
		float angle = 0;
		if (adjustX > 0 && adjustY > 0)
		{
			if (offsetX < this.Shape.getWidth() / 2 && offsetY > this.Shape.getHeight())
			{
				angle = 90 + (float)(Math.Atan((this.Shape.getWidth() / 2 - offsetX) / (offsetY - this.Shape.getHeight() / 2)) * 180 / Math.PI);
			}
			else if (offsetX > this.Shape.getWidth() && offsetY < this.Shape.getHeight() / 2)
			{
				angle = 360 - (float)(Math.Atan((this.Shape.getHeight() / 2 - offsetY) / (offsetX - this.Shape.getWidth() / 2)) * 180 / Math.PI);
			}
			else
			{
				angle = (float)(Math.Atan(offsetY / offsetX) * 180 / Math.PI);
			}
		}
		else if (adjustX < 0 && adjustY > 0)
		{
			if (offsetY > this.Shape.getHeight() / 2)
			{
				angle = 90 + (float)(Math.Atan((this.Shape.getWidth() / 2 + offsetX) / (offsetY - this.Shape.getHeight() / 2)) * 180 / Math.PI);
			}
			else
			{
				angle = 180 + (float)(Math.Atan((this.Shape.getHeight() / 2 - offsetY) / (offsetX + this.Shape.getWidth() / 2)) * 180 / Math.PI);
			}
		}
		else if (adjustX < 0 && adjustY < 0)
		{
			angle = 180 + (float)(Math.Atan((this.Shape.getHeight() / 2 + offsetY) / (offsetX + this.Shape.getWidth() / 2)) * 180 / Math.PI);
		}
		else if (offsetX > this.Shape.getWidth() / 2)
		{
			angle = 360 - (float)(Math.Atan((this.Shape.getHeight() / 2 + offsetY) / (offsetX - this.Shape.getWidth() / 2)) * 180 / Math.PI);
		}
		else
		{
			angle = 180 + (float)(Math.Atan((this.Shape.getHeight() / 2 + offsetY) / (this.Shape.getWidth() / 2 - offsetX)) * 180 / Math.PI);
		}

		// Each sector copies the box shift that CreatePath applies: offsetX is added to arxk()
		// where the box moved right, and offsetY is added to getY() where it moved down. The size
		// is always that of getBoundsRect.
		RectangleF textArea = default(RectangleF);
		if (angle > 0 && angle < 90 - diagonalAngle)
		{
			textArea = this.Shape.getBoundsRect();
		}
		else if (angle > 90 - diagonalAngle && angle < 90)
		{
			textArea = this.Shape.getBoundsRect();
		}
		else if (angle > 90 && angle < 90 + diagonalAngle)
		{
			if (adjustX < 0)
			{
				textArea = new RectangleF(this.Shape.arxk() + offsetX, this.Shape.getY(), this.Shape.getBoundsRect().Width, this.Shape.getBoundsRect().Height);
			}
			else
			{
				textArea = this.Shape.getBoundsRect();
			}
		}
		else if (angle > 90 + diagonalAngle && angle < 180)
		{
			textArea = new RectangleF(this.Shape.arxk() + offsetX, this.Shape.getY(), this.Shape.getBoundsRect().Width, this.Shape.getBoundsRect().Height);
		}
		else if (angle > 180 && angle < 180 + (90 - diagonalAngle))
		{
			if (adjustY < 0)
			{
				textArea = new RectangleF(this.Shape.arxk() + offsetX, this.Shape.getY() + offsetY, this.Shape.getBoundsRect().Width, this.Shape.getBoundsRect().Height);
			}
			else
			{
				textArea = new RectangleF(this.Shape.arxk() + offsetX, this.Shape.getY(), this.Shape.getBoundsRect().Width, this.Shape.getBoundsRect().Height);
			}
		}
		else if (angle > 180 + (90 - diagonalAngle) && angle < 270)
		{
			if (adjustX < 0)
			{
				textArea = new RectangleF(this.Shape.arxk() + offsetX, this.Shape.getY() + offsetY, this.Shape.getBoundsRect().Width, this.Shape.getBoundsRect().Height);
			}
			else
			{
				textArea = new RectangleF(this.Shape.arxk(), this.Shape.getY() + offsetY, this.Shape.getBoundsRect().Width, this.Shape.getBoundsRect().Height);
			}
		}
		else if (angle > 270 && angle < 270 + diagonalAngle)
		{
			textArea = new RectangleF(this.Shape.arxk(), this.Shape.getY() + offsetY, this.Shape.getBoundsRect().Width, this.Shape.getBoundsRect().Height);
		}
		else if (angle > 270 + diagonalAngle && angle < 360)
		{
			if (adjustY < 0)
			{
				textArea = new RectangleF(this.Shape.arxk(), this.Shape.getY() + offsetY, this.Shape.getBoundsRect().Width, this.Shape.getBoundsRect().Height);
			}
			else
			{
				textArea = this.Shape.getBoundsRect();
			}
		}

		// RectangleF is a struct, so this is a copy and the adjustments below leave textArea
		// unchanged.
		RectangleF textBounds = textArea;
		// Unless arxi().avic() is true, each side moves in by half of arxi().avij(), so both width
		// and height shrink by the full avij() value.
		if (!this.Shape.arxi().avic())
		{
			textBounds.Inflate(-(this.Shape.arxi().avij() / 2f), -(this.Shape.arxi().avij() / 2f));
		}
		// Left and Distributed start caps shift the rectangle right by the font scale, and General
		// and Right trim that amount from the width. Any other value leaves the bounds as they
		// are.
		float fontScale = GraphicsHelper.GetFontScale(this.Shape.getFont());
		if (this.Shape.getStartCap() == ShapeStyleKind.Left || this.Shape.getStartCap() == ShapeStyleKind.Distributed)
		{
			textBounds.X += fontScale;
		}
		else if (this.Shape.getStartCap() == ShapeStyleKind.General || this.Shape.getStartCap() == ShapeStyleKind.Right)
		{
			textBounds.Width -= fontScale;
		}
		// Label, alignment, font, colour and both cap values are passed through unchanged together
		// with the adjusted textBounds.
		GraphicsHelper.DrawTextInBounds(Canvas, this.Shape, textBounds, this.Shape.getLabel(), this.Shape.getAlignment(),
		   this.Shape.getFont(), this.Shape.getColor(), this.Shape.getStartCap(), this.Shape.getEndCap());
	}
}
