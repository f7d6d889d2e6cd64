/*
 * Draws a rounded-rectangle callout whose pointer runs from one edge out to a tail point, and
 * places its text inside the body. The constructor mirrors the drawing target by the shape's flip
 * mode. CreatePath and RenderContent each work out the same tail point and pointer angle from the
 * placement values, one from the bounds they are given and the other from the content size. When
 * the tail falls left of or above the box, the path moves the body right or down so the tip sits
 * on the bounds edge, and RenderContent moves the text rectangle by the same shift so the text
 * stays in the body.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredCalloutShape : ShapeRenderer3
{
	/// <summary>
	/// Flip mode 4 mirrors left to right, 2 top to bottom and 3 both; any other value leaves the
	/// target transform as it is. For example, with a draw width of 200 in mode 4, a point at x =
	/// 30 lands at x = 170.
	/// </summary>
	internal MirroredCalloutShape(Canvas context, float x, float y, LayoutItem item) : base(context, x, y, item)
	{
		switch (this.Shape.FlipMode)
		{
		case 4:
		{
			Matrix matrix;
			// The matrix maps (x, y) to (Width - x, y), so the span from 0 to Width is reversed in
			// place rather than moved to negative x.
			matrix = new Matrix(-1f, 0f, 0f, 1f, this.Shape.ResolveDrawBounds().Width, 0f);
			this.Target.MultiplyTransform(matrix);
			// The matrix is disposed as soon as it has been multiplied into the target.
			matrix.Dispose();
			break;
		}
		case 2:
		{
			Matrix matrix;
			matrix = new Matrix(1f, 0f, 0f, -1f, 0f, this.Shape.ResolveDrawBounds().Height);
			this.Target.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		case 3:
		{
			Matrix matrix;
			// Combines both mirrors in one matrix, mapping (x, y) to (Width - x, Height - y),
			// which is a half turn about the centre of the draw bounds.
			matrix = new Matrix(-1f, 0f, 0f, -1f, this.Shape.ResolveDrawBounds().Width, this.Shape.ResolveDrawBounds().Height);
			this.Target.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		}
	}

	/// <summary>
	/// Builds one closed figure from four quarter arcs, added clockwise from the top-left corner.
	/// When the tail lies outside the box, two lines to the tail tip are spliced in between the
	/// arcs that bracket the edge carrying the pointer. The placement values are read in units of
	/// 1/100000 of the box size.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float tailX = 0f;
		float tailY = 0f;
		float adjustX = 0f;
		float adjustY = 0f;
		PointF[] points = new PointF[7];
		// The arc box is 30% of the shorter side. For a 200 by 100 box that gives 30, so each
		// corner has a radius of 15.
		float cornerSize = 2f * Math.Min(bounds.Width, bounds.Height) * 0.15f;
		// Only Count > 0 is checked; a missing index 1 takes the default. RenderContent checks
		// Count > 1, so the two methods can disagree on a one-value list.
		if (this.Shape.placement != null && this.Shape.placement.Values.Count > 0)
		{
			adjustX = System.Convert.ToSingle(this.Shape.placement.Values[0]);
			adjustY = this.Shape.placement.Values.Count > 1 ? System.Convert.ToSingle(this.Shape.placement.Values[1]) : 61957f;
			// The tail is measured from the top-left corner as half the size plus the adjust's
			// magnitude. The sign is dropped here and kept only in adjustX and adjustY for the
			// quadrant test. With the defaults on a 200 by 100 box, tailX = 100 + 200 × 0.20473 ≈
			// 140.95 and tailY = 50 + 100 × 0.61957 ≈ 111.96.
			tailX = bounds.Width / 2f + bounds.Width * Math.Abs(System.Convert.ToSingle(this.Shape.placement.Values[0]) / 100000f);
			tailY = bounds.Height / 2f + bounds.Height * Math.Abs((this.Shape.placement.Values.Count > 1 ? System.Convert.ToSingle(this.Shape.placement.Values[1]) : 61957f) / 100000f);
		}
		else
		{
			adjustX = -20473f;
			adjustY = 61957f;
			tailX = bounds.Width / 2f + bounds.Width * Math.Abs(-0.20473f);
			tailY = bounds.Height / 2f + bounds.Height * Math.Abs(0.61957f);
		}
		// Both coordinates stay inside only when each adjust has a magnitude of at most 50000. The
		// result is then a plain rounded rectangle with no pointer.
		if (tailX <= bounds.Width && tailY <= bounds.Height)
		{
			SizeF size = new SizeF(cornerSize, cornerSize);
			RectangleF corner = new RectangleF(bounds.Location, size);
			// The arc sequence is top-left, top-right, bottom-right, bottom-left. The top edge
			// therefore falls between the first two arcs, the right edge between the second and
			// third, the bottom edge between the third and fourth, and the left edge between the
			// last arc and the figure close.
			graphicsPath.AddArc(corner, 180f, 90f);
			corner.X = bounds.Right - cornerSize;
			graphicsPath.AddArc(corner, 270f, 90f);
			corner.Y = bounds.Bottom - cornerSize;
			graphicsPath.AddArc(corner, 0f, 90f);
			corner.X = bounds.Left;
			graphicsPath.AddArc(corner, 90f, 90f);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// This is atan(width / height) in degrees, so 90 minus it is the box diagonal's angle from
		// the horizontal. For 200 by 100 it is about 63.43, and the diagonal sits at about 26.57.
		float diagonalAngle = (float)(Math.Atan((double)(bounds.Width / bounds.Height)) * 180 / 3.1415926535897931);
		float angle = 0f;
		// The quadrant comes from the signs of the raw adjusts; a zero horizontal adjust with a
		// positive vertical one counts as the first quadrant, and any other adjust of exactly zero
		// falls to the last branch, 360 minus the angle.
		if (adjustX >= 0f && adjustY > 0f)
		{
			// With the default adjusts on 200 by 100, the second branch runs: atan(111.96 /
			// 140.95) ≈ 38.47, so the angle is about 141.53. That falls in the range from 90 up to
			// 90 + 63.43.
			angle = (float)(Math.Atan((double)(tailY / tailX)) * 180 / 3.1415926535897931);
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			angle = 180f - (float)(Math.Atan((double)(tailY / tailX)) * 180 / 3.1415926535897931);
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			angle = 180f + (float)(Math.Atan((double)(tailY / tailX)) * 180 / 3.1415926535897931);
		}
		else
		{
			angle = 360f - (float)(Math.Atan((double)(tailY / tailX)) * 180 / 3.1415926535897931);
		}
		// Each range below picks the side and half-side that carries the pointer. A range includes
		// its upper bound where it meets a diagonal; an angle of exactly 0, 90, 180 or 270 matches
		// no branch, and only the figure close is added, giving an empty outline.
		if (angle > 0f && angle <= 90f - diagonalAngle)
		{
			SizeF size = new SizeF(cornerSize, cornerSize);
			RectangleF corner = new RectangleF(bounds.Location, size);
			// The tail leans down and right toward the right side. The pointer leaves the right
			// edge between 58% and 83% of the height, and the tip sits at the unshifted tail point
			// beyond the box.
			points[0] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
			points[1] = new PointF(bounds.X + tailX, bounds.Y + tailY);
			points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
			graphicsPath.AddArc(corner, 180f, 90f);
			corner.X = bounds.Right - cornerSize;
			graphicsPath.AddArc(corner, 270f, 90f);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			corner.Y = bounds.Bottom - cornerSize;
			graphicsPath.AddArc(corner, 0f, 90f);
			corner.X = bounds.Left;
			graphicsPath.AddArc(corner, 90f, 90f);
		}
		else if (angle > 90f - diagonalAngle && angle < 90f)
		{
			SizeF size = new SizeF(cornerSize, cornerSize);
			RectangleF corner = new RectangleF(bounds.Location, size);
			// The pointer is on the bottom edge. That edge is drawn right to left, so the 83%
			// point comes first and the 58% point second.
			points[0] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
			points[1] = new PointF(bounds.X + tailX, bounds.Y + tailY);
			points[2] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
			graphicsPath.AddArc(corner, 180f, 90f);
			corner.X = bounds.Right - cornerSize;
			graphicsPath.AddArc(corner, 270f, 90f);
			corner.Y = bounds.Bottom - cornerSize;
			graphicsPath.AddArc(corner, 0f, 90f);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			corner.X = bounds.Left;
			graphicsPath.AddArc(corner, 90f, 90f);
		}
		else if (angle > 90f && angle <= 90f + diagonalAngle)
		{
			SizeF size = new SizeF(cornerSize, cornerSize);
			RectangleF corner = new RectangleF(bounds.Location, size);
			// If the tail lies beyond the width, its tip is pinned to bounds.X. Every arc then
			// moves right by shiftX, so the figure reaches shiftX past bounds.Right.
			if (tailX > bounds.Width)
			{
				float shiftX = tailX - bounds.Width;
				points[0] = new PointF(shiftX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[1] = new PointF(bounds.X, tailY + bounds.Y);
				points[2] = new PointF(shiftX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				corner.X += shiftX;
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = bounds.Right - cornerSize + shiftX;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = bounds.Bottom - cornerSize;
				graphicsPath.AddArc(corner, 0f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.X = bounds.Left + shiftX;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
			else
			{
				// The default case lands here. The pointer leaves the bottom between x = 84 and x
				// = 34, and the tip is mirrored to x = 200 - 140.95 ≈ 59.05 at y ≈ 111.96.
				points[0] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[1] = new PointF(bounds.X + bounds.Width - tailX, tailY + bounds.Y);
				points[2] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = bounds.Right - cornerSize;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = bounds.Bottom - cornerSize;
				graphicsPath.AddArc(corner, 0f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.X = bounds.Left;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
		}
		else if (angle > 90f + diagonalAngle && angle < 180f)
		{
			SizeF size = new SizeF(cornerSize, cornerSize);
			RectangleF corner = new RectangleF(bounds.Location, size);
			// The pointer is on the left edge, which comes after the last arc. The tail lines are
			// therefore added at the end, and the figure close joins points[2] back to the first
			// arc.
			float shiftX = tailX - bounds.Width;
			points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.83f + bounds.Y);
			points[1] = new PointF(bounds.X, tailY + bounds.Y);
			points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.58f + bounds.Y);
			corner.X += shiftX;
			graphicsPath.AddArc(corner, 180f, 90f);
			corner.X = bounds.Right - cornerSize + shiftX;
			graphicsPath.AddArc(corner, 270f, 90f);
			corner.Y = bounds.Bottom - cornerSize;
			graphicsPath.AddArc(corner, 0f, 90f);
			corner.X = bounds.Left + shiftX;
			graphicsPath.AddArc(corner, 90f, 90f);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
		}
		else if (angle > 180f && angle <= 180f + (90f - diagonalAngle))
		{
			SizeF size = new SizeF(cornerSize, cornerSize);
			RectangleF corner = new RectangleF(bounds.Location, size);
			// A tail past the bottom here means the tip sits at the bounds' top-left corner, and
			// the body moves both right and down. The 42% point comes before the 17% point because
			// the left edge is drawn upward.
			if (tailY > bounds.Height)
			{
				float shiftX = tailX - bounds.Width;
				float shiftY = tailY - bounds.Height;
				points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.42f + shiftY + bounds.Y);
				points[1] = new PointF(bounds.X, bounds.Y);
				points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.17f + shiftY + bounds.Y);
				corner.X += shiftX;
				corner.Y += shiftY;
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = bounds.Right - cornerSize + shiftX;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = bounds.Bottom - cornerSize + shiftY;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = bounds.Left + shiftX;
				graphicsPath.AddArc(corner, 90f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
			}
			else
			{
				float shiftX = tailX - bounds.Width;
				points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.42f + bounds.Y);
				// With the tail within the height, the tip is mirrored vertically to Height -
				// tailY. The body moves only right.
				points[1] = new PointF(bounds.X, bounds.Height - tailY + bounds.Y);
				points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.17f + bounds.Y);
				corner.X += shiftX;
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = bounds.Right - cornerSize + shiftX;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = bounds.Bottom - cornerSize;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = bounds.Left + shiftX;
				graphicsPath.AddArc(corner, 90f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
			}
		}
		else if (angle > 180f + (90f - diagonalAngle) && angle < 270f)
		{
			SizeF size = new SizeF(cornerSize, cornerSize);
			RectangleF corner = new RectangleF(bounds.Location, size);
			if (tailX > bounds.Width)
			{
				float shiftX = tailX - bounds.Width;
				float shiftY = tailY - bounds.Height;
				points[0] = new PointF(shiftX + 0.17f * bounds.Width + bounds.X, shiftY + bounds.Y);
				points[1] = new PointF(bounds.X, bounds.Y);
				points[2] = new PointF(shiftX + 0.42f * bounds.Width + bounds.X, shiftY + bounds.Y);
				corner.X += shiftX;
				corner.Y += shiftY;
				graphicsPath.AddArc(corner, 180f, 90f);
				// The pointer is on the top edge, so its lines follow the first arc, running left
				// to right from 17% to 42% of the width.
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.X = bounds.Right - cornerSize + shiftX;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = bounds.Bottom - cornerSize + shiftY;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = bounds.Left + shiftX;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
			else
			{
				float shiftY = tailY - bounds.Height;
				points[0] = new PointF(bounds.Width * 0.17f + bounds.X, shiftY + bounds.Y);
				// Within the width, only a downward shift is needed, and the tip is mirrored
				// horizontally to Width - tailX on the top bounds edge.
				points[1] = new PointF(bounds.X + bounds.Width - tailX, bounds.Y);
				points[2] = new PointF(0.42f * bounds.Width + bounds.X, shiftY + bounds.Y);
				corner.Y += shiftY;
				graphicsPath.AddArc(corner, 180f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.X = bounds.Right - cornerSize;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = bounds.Bottom - cornerSize + shiftY;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = bounds.Left;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
		}
		else if (angle > 270f && angle <= 270f + diagonalAngle)
		{
			SizeF size = new SizeF(cornerSize, cornerSize);
			RectangleF corner = new RectangleF(bounds.Location, size);
			float shiftY = tailY - bounds.Height;
			// The pointer is on the top edge's right half, between 58% and 83% of the width. The
			// tip keeps its unmirrored x on the top bounds edge.
			points[0] = new PointF(0.58f * bounds.Width + bounds.X, shiftY + bounds.Y);
			points[1] = new PointF(bounds.X + tailX, bounds.Y);
			points[2] = new PointF(0.83f * bounds.Width + bounds.X, shiftY + bounds.Y);
			corner.Y += shiftY;
			graphicsPath.AddArc(corner, 180f, 90f);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			corner.X = bounds.Right - cornerSize;
			graphicsPath.AddArc(corner, 270f, 90f);
			corner.Y = bounds.Bottom - cornerSize + shiftY;
			graphicsPath.AddArc(corner, 0f, 90f);
			corner.X = bounds.Left;
			graphicsPath.AddArc(corner, 90f, 90f);
		}
		else if (angle > 270f + diagonalAngle && angle < 360f)
		{
			SizeF size = new SizeF(cornerSize, cornerSize);
			RectangleF corner = new RectangleF(bounds.Location, size);
			if (tailY > bounds.Height)
			{
				float shiftY = tailY - bounds.Height;
				// The pointer is on the right edge, between 17% and 42% of the height. These are
				// listed top to bottom because that edge is drawn downward.
				points[0] = new PointF(bounds.Width + bounds.X, shiftY + bounds.Height * 0.17f + bounds.Y);
				points[1] = new PointF(bounds.X + tailX, bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + shiftY + bounds.Y);
				corner.Y += shiftY;
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = bounds.Right - cornerSize;
				graphicsPath.AddArc(corner, 270f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.Y = bounds.Bottom - cornerSize + shiftY;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = bounds.Left;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
			else
			{
				points[0] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
				// The tail is within the height, so nothing moves, and the tip is mirrored
				// vertically to Height - tailY.
				points[1] = new PointF(bounds.X + tailX, bounds.Y + bounds.Height - tailY);
				points[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = bounds.Right - cornerSize;
				graphicsPath.AddArc(corner, 270f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.Y = bounds.Bottom - cornerSize;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = bounds.Left;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
		}
		// Closing the figure draws the last edge back to the top-left arc. In the left-edge
		// branches, that segment runs from the pointer's second point.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	/// <summary>
	/// Repeats CreatePath's tail and angle choice, using the content size in place of the path
	/// bounds. It picks a text rectangle moved by the same shift the path gives the body, then
	/// applies padding and indent before drawing the text.
	/// </summary>
	internal override void RenderContent()
	{
		float tailX = 0f;
		float tailY = 0f;
		float adjustX = 0f;
		float adjustY = 0f;
		if (this.Shape.placement != null && this.Shape.placement.Values.Count > 1)
		{
			adjustX = System.Convert.ToSingle(this.Shape.placement.Values[0]);
			adjustY = System.Convert.ToSingle(this.Shape.placement.Values[1]);
			tailX = this.Shape.ContentWidth() / 2f + this.Shape.ContentWidth() * Math.Abs(System.Convert.ToSingle(this.Shape.placement.Values[0]) / 100000f);
			tailY = this.Shape.ContentHeight() / 2f + this.Shape.ContentHeight() * Math.Abs(System.Convert.ToSingle(this.Shape.placement.Values[1]) / 100000f);
		}
		else
		{
			adjustX = -20473f;
			adjustY = 61957f;
			tailX = this.Shape.ContentWidth() / 2f + this.Shape.ContentWidth() * Math.Abs(-0.20473f);
			tailY = this.Shape.ContentHeight() / 2f + this.Shape.ContentHeight() * Math.Abs(0.61957f);
		}
		// This uses the same angle rules as CreatePath. Both methods match only while ContentWidth
		// and ContentHeight equal the bounds that CreatePath receives.
		float diagonalAngle = (float)(Math.Atan((double)(this.Shape.ContentWidth() / this.Shape.ContentHeight())) * 180 / 3.1415926535897931);
		float angle = 0f;
		if (adjustX >= 0f && adjustY > 0f)
		{
			angle = (float)(Math.Atan((double)(tailY / tailX)) * 180 / 3.1415926535897931);
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			angle = 180f - (float)(Math.Atan((double)(tailY / tailX)) * 180 / 3.1415926535897931);
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			angle = 180f + (float)(Math.Atan((double)(tailY / tailX)) * 180 / 3.1415926535897931);
		}
		else
		{
			angle = 360f - (float)(Math.Atan((double)(tailY / tailX)) * 180 / 3.1415926535897931);
		}
		RectangleF textBounds = new RectangleF();
		// A tail inside the box gives a plain rectangle in CreatePath, so the text is not shifted.
		if (tailX <= this.Shape.ContentWidth() && tailY <= this.Shape.ContentHeight())
		{
			textBounds = this.Shape.OffsetBounds();
		}
		else if (angle > 0f && angle <= 90f - diagonalAngle)
		{
			textBounds = this.Shape.OffsetBounds();
		}
		else if (angle > 90f - diagonalAngle && angle < 90f)
		{
			textBounds = this.Shape.OffsetBounds();
		}
		else if (angle > 90f && angle <= 90f + diagonalAngle)
		{
			if (tailX > this.Shape.ContentWidth())
			{
				float shiftX = tailX - this.Shape.ContentWidth();
				// This is the same rightward shift the path gives its arcs, so the text keeps its
				// place inside the body.
				textBounds = new RectangleF(this.Shape.OffsetX() + shiftX, this.Shape.OffsetY(), this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
			}
			else
			{
				textBounds = this.Shape.OffsetBounds();
			}
		}
		else if (angle > 90f + diagonalAngle && angle < 180f)
		{
			float shiftX = tailX - this.Shape.ContentWidth();
			textBounds = new RectangleF(this.Shape.OffsetX() + shiftX, this.Shape.OffsetY(), this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
		}
		else if (angle > 180f && angle <= 180f + (90f - diagonalAngle))
		{
			if (tailY > this.Shape.ContentHeight())
			{
				float shiftX = tailX - this.Shape.ContentWidth();
				float shiftY = tailY - this.Shape.ContentHeight();
				// Both shifts match the branch where the path's tip is pinned to the bounds'
				// top-left corner.
				textBounds = new RectangleF(this.Shape.OffsetX() + shiftX, this.Shape.OffsetY() + shiftY, this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
			}
			else
			{
				float shiftX = tailX - this.Shape.ContentWidth();
				textBounds = new RectangleF(this.Shape.OffsetX() + shiftX, this.Shape.OffsetY(), this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
			}
		}
		else if (angle > 180f + (90f - diagonalAngle) && angle < 270f)
		{
			if (tailX > this.Shape.ContentWidth())
			{
				float shiftX = tailX - this.Shape.ContentWidth();
				float shiftY = tailY - this.Shape.ContentHeight();
				textBounds = new RectangleF(this.Shape.OffsetX() + shiftX, this.Shape.OffsetY() + shiftY, this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
			}
			else
			{
				float shiftY = tailY - this.Shape.ContentHeight();
				textBounds = new RectangleF(this.Shape.OffsetX(), this.Shape.OffsetY() + shiftY, this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
			}
		}
		else if (angle > 270f && angle <= 270f + diagonalAngle)
		{
			float shiftY = tailY - this.Shape.ContentHeight();
			textBounds = new RectangleF(this.Shape.OffsetX(), this.Shape.OffsetY() + shiftY, this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
		}
		else if (angle > 270f + diagonalAngle && angle < 360f)
		{
			if (tailY > this.Shape.ContentHeight())
			{
				float shiftY = tailY - this.Shape.ContentHeight();
				textBounds = new RectangleF(this.Shape.OffsetX(), this.Shape.OffsetY() + shiftY, this.Shape.OffsetBounds().Width, this.Shape.OffsetBounds().Height);
			}
			else
			{
				textBounds = this.Shape.OffsetBounds();
			}
		}
		RectangleF drawBounds = textBounds;
		// Half the padding width is taken from each axis. For a padding width of 8, the rectangle
		// becomes Inflate(-4, -4), moving each side in by 4.
		if (!this.Shape.PaddingCalc().IsEmpty())
		{
			drawBounds.Inflate(-(this.Shape.PaddingCalc().Width() / 2f), -(this.Shape.PaddingCalc().Width() / 2f));
		}
		// For Left and Distributed, the whole rectangle moves right by the indent, so its right
		// side moves too. For General and Right, only the width shrinks. Any other alignment keeps
		// the rectangle unchanged.
		float indent = GeometryHelper3.MeasureIndent(this.Shape.Font());
		if (this.Shape.Alignment() == ShapeKind2.Left || this.Shape.Alignment() == ShapeKind2.Distributed)
		{
			drawBounds.X += indent;
		}
		else if (this.Shape.Alignment() == ShapeKind2.General || this.Shape.Alignment() == ShapeKind2.Right)
		{
			drawBounds.Width -= indent;
		}
		// The text goes to the same target whose transform the constructor multiplied, so the
		// mirror from the flip mode applies to it as well.
		GeometryHelper3.DrawText(this.Target, this.Shape, drawBounds, this.Shape.Text(), this.Shape.Orientation(), this.Shape.Font(), this.Shape.Color(), this.Shape.Alignment(), this.Shape.VerticalAlignment());
	}
}
