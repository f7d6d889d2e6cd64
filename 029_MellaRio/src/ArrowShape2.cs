/*
 * Builds and draws one straight line segment for a shape, with its end points moved inward or
 * shifted according to the arrow head kind and border width. CreatePath reads the handle style to
 * choose a head kind and which ends carry one. It then hands off to a vertical, horizontal or
 * diagonal helper by comparing the shape's size with the border width. Each helper computes two
 * points and uses Shape.level to decide the direction in which the line is added to the path.
 * Render draws the outline with anti-aliasing and then restores the canvas's earlier smoothing
 * mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape2 : ShapeRenderer4
{
	internal ArrowShape2(Canvas canvas, float originX, float originY, Shape shape) : base(canvas, originX, originY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		// Arrow is the fallback kind. The Origin check runs after the Offset check, so when both
		// ends carry a head, Origin's kind is the one used.
		ArrowHead arrowStyle = ArrowHead.Arrow;
		bool hasBeginArrow = false;
		bool hasEndArrow = false;
		if (Shape.getHandleStyle().Offset() != ArrowHead.None)
		{
			arrowStyle = Shape.getHandleStyle().Offset();
			hasBeginArrow = true;
		}
		if (Shape.getHandleStyle().Origin() != ArrowHead.None)
		{
			arrowStyle = Shape.getHandleStyle().Origin();
			hasEndArrow = true;
		}
		GraphicsPath path = new GraphicsPath();
		// The flags are computed first but ignored here: an active style yields an empty path,
		// matching Render, which skips drawing in the same case.
		if (Shape.getHandleStyle().IsActive())
		{
			return path;
		}
		float weight = Shape.getHandleStyle().BorderWidth();
		float left = Shape.getX();
		float top = Shape.getY();
		// Width is tested first, so a shape that is both narrower and shorter than the weight is
		// laid out as vertical. The vertical helper receives only the begin flag.
		if (Shape.getWidth() <= weight)
		{
			AddVerticalLine(path, bounds, left, top, weight, arrowStyle, hasBeginArrow);
		}
		else if (Shape.getHeight() <= weight)
		{
			AddHorizontalLine(path, bounds, left, top, weight, arrowStyle, hasBeginArrow, hasEndArrow);
		}
		else
		{
			AddDiagonalLine(path, bounds, left, top, weight, arrowStyle, hasBeginArrow, hasEndArrow);
		}
		return path;
	}

	private void AddVerticalLine(GraphicsPath path, RectangleF bounds, float left, float top, float weight, ArrowHead arrowStyle, bool hasBeginArrow)
	{
		// The x position comes from the passed bounds, while the length comes from the shape's own
		// height.
		float centerX = left + bounds.Width / 2f;
		float shapeHeight = Shape.getHeight();
		PointF start;
		PointF end;
		switch (arrowStyle)
		{
		case ArrowHead.Diamond:
		case ArrowHead.Oval:
		{
			float shift = 0f;
			if (hasBeginArrow)
			{
				// The shift is added to both ends, so it moves the whole segment down instead of
				// shortening it. Weight 1 gives 5 and weight 2 gives 1.5*2+1 = 4.
				shift = (weight <= 1f) ? (weight * 5f) : (1.5f * weight + 1f);
			}
			start = new PointF(centerX, top + shift);
			end = new PointF(centerX, top + shapeHeight + shift);
			break;
		}
		case ArrowHead.Open:
			// Thin open lines sit on the left edge rather than on the centre line.
			if (weight <= 1f)
			{
				start = new PointF(left, top);
				end = new PointF(left, top + shapeHeight);
			}
			else
			{
				start = new PointF(centerX, top + weight / 2f);
				end = new PointF(centerX, top + shapeHeight + weight / 2f);
			}
			break;
		default:
			start = new PointF(centerX, top);
			end = new PointF(centerX, top + shapeHeight);
			break;
		}
		int orientation = Shape.level;
		// Orientations 1 and 4 run top to bottom. Every other value, including any outside 1–4,
		// adds the reversed line.
		if (orientation == 1 || orientation == 4)
		{
			path.AddLine(start, end);
		}
		else
		{
			path.AddLine(end, start);
		}
	}

	private void AddHorizontalLine(GraphicsPath path, RectangleF bounds, float left, float top, float weight, ArrowHead arrowStyle, bool hasBeginArrow, bool hasEndArrow)
	{
		float centerY = top + bounds.Height / 2f;
		float startX = left;
		float endX = left + bounds.Width;
		switch (arrowStyle)
		{
		case ArrowHead.Diamond:
		case ArrowHead.Oval:
		{
			// Weight 3 gives an inset of 5.5, and weight 0.5 gives 2.5.
			float inset = (weight <= 1f) ? (weight * 5f) : (weight * 1.5f + 1f);
			if (hasBeginArrow && hasEndArrow)
			{
				startX = left + inset;
				endX = left + bounds.Width - inset;
			}
			else if (hasBeginArrow)
			{
				// With only a begin head, both x values move right by the inset, so the end passes
				// the right edge of the bounds instead of shrinking.
				startX = left + inset;
				endX = left + bounds.Width + inset;
			}
			else if (weight <= 1f || arrowStyle == ArrowHead.Oval)
			{
				endX = left + bounds.Width - inset;
			}
			break;
		}
		case ArrowHead.Open:
			// Of the remaining kinds, only a thick open line is shortened, and only at its end, by
			// half the weight. Every other kind spans the full width.
			if (weight > 1f)
			{
				endX = left + bounds.Width - weight / 2f;
			}
			break;
		}
		PointF start = new PointF(startX, centerY);
		PointF end = new PointF(endX, centerY);
		int orientation = Shape.level;
		// Here orientations 1 and 2 run left to right, unlike the vertical case, which pairs 1
		// with 4.
		if (orientation == 1 || orientation == 2)
		{
			path.AddLine(start, end);
		}
		else
		{
			path.AddLine(end, start);
		}
	}

	private void AddDiagonalLine(GraphicsPath path, RectangleF bounds, float left, float top, float weight, ArrowHead arrowStyle, bool hasBeginArrow, bool hasEndArrow)
	{
		int orientation = Shape.level;
		if (orientation < 1 || orientation > 4)
		{
			// The path stays empty for an orientation outside 1–4.
			return;
		}
		// Orientations 1 and 3 run corner to corner from top-left to bottom-right. Orientations 2
		// and 4 run from bottom-left to top-right.
		bool mainDiagonal = orientation == 1 || orientation == 3;
		bool wide = Shape.getWidth() > Shape.getHeight();
		float right = left + bounds.Width;
		float bottom = top + bounds.Height;
		// For example, weight 1 gives an inset of 4 and weight 0.5 gives 2.
		float inset = 4f * weight;
		PointF first;
		PointF second;
		switch (arrowStyle)
		{
		case ArrowHead.Arrow:
			GetArrowPoints(orientation, left, top, right, bottom, weight, wide, hasBeginArrow, hasEndArrow, out first, out second);
			break;
		case ArrowHead.Stealth:
			if (mainDiagonal)
			{
				if (weight > 1f)
				{
					first = new PointF(left + weight / 2f, top + weight / 2f);
					second = new PointF(right, bottom);
				}
				else if (wide)
				{
					first = new PointF(left, top + inset);
					second = new PointF(right, bottom - inset);
				}
				else
				{
					first = new PointF(left + inset, top);
					second = new PointF(right - inset, bottom);
				}
			}
			else if (weight > 1f)
			{
				first = new PointF(left, bottom);
				second = new PointF(right, top);
			}
			else if (wide)
			{
				first = new PointF(left, bottom - inset);
				second = new PointF(right, top + inset);
			}
			else
			{
				first = new PointF(left + inset, bottom);
				second = new PointF(right - inset, top);
			}
			break;
		case ArrowHead.Diamond:
			if (mainDiagonal)
			{
				// The bottom here uses the shape's height rather than the bounds, and the thin
				// case adds the inset to both y values, so the segment moves down.
				float shapeBottom = top + Shape.getHeight();
				if (weight > 1f)
				{
					first = new PointF(left + weight / 2f, top + weight / 2f);
					second = new PointF(right, shapeBottom);
				}
				else
				{
					first = new PointF(left + inset, top + inset);
					second = new PointF(right - inset, shapeBottom + inset);
				}
			}
			else if (weight > 1f)
			{
				first = new PointF(left, bottom);
				second = new PointF(right, top);
			}
			else
			{
				first = new PointF(left + inset, bottom - inset);
				second = new PointF(right - inset, top + inset);
			}
			break;
		case ArrowHead.Oval:
			if (mainDiagonal)
			{
				if (weight > 1f)
				{
					first = new PointF(left + weight / 2f, top + weight / 2f);
					// A thick oval is trimmed only at the second point, by 1.5*weight+1, the same
					// amount used by the straight helpers. Weight 2 trims 4 from each axis.
					second = new PointF(right - 1.5f * weight - 1f, bottom - 1.5f * weight - 1f);
				}
				else
				{
					// A thin oval is trimmed by 5*weight at both points, so weight 1 pulls each
					// end in by 5.
					first = new PointF(left + 5f * weight, top + 5f * weight);
					second = new PointF(right - 5f * weight, bottom - 5f * weight);
				}
			}
			else if (weight > 1f)
			{
				first = new PointF(left, bottom);
				second = new PointF(right, top);
			}
			else
			{
				first = new PointF(left + 5f * weight, bottom - 5f * weight);
				second = new PointF(right - 5f * weight, top + 5f * weight);
			}
			break;
		case ArrowHead.Open:
			if (mainDiagonal)
			{
				if (weight > 1f)
				{
					first = new PointF(left + weight / 2f, top + weight / 2f);
					second = new PointF(right - weight / 2f, bottom - weight / 2f);
				}
				else if (wide)
				{
					first = new PointF(left, top + inset);
					second = new PointF(right, bottom - inset);
				}
				else
				{
					first = new PointF(left + inset, top);
					second = new PointF(right - inset, bottom);
				}
			}
			else if (weight > 1f)
			{
				// Among thick anti-diagonal open lines, only orientation 4 with a wide shape
				// raises the first point by the inset.
				if (orientation == 4 && wide)
				{
					first = new PointF(left, bottom - inset);
				}
				else
				{
					first = new PointF(left, bottom);
				}
				second = new PointF(right, top);
			}
			else if (wide)
			{
				first = new PointF(left, bottom - inset);
				second = new PointF(right, top + inset);
			}
			else
			{
				first = new PointF(left + inset, bottom);
				second = new PointF(right - inset, top);
			}
			break;
		default:
			// Any other arrow head kind leaves the path empty.
			return;
		}
		// Orientations 1 and 2 add the line from first to second, and orientations 3 and 4 add it
		// reversed. This pairs with the point helpers so the begin head lands at the start of the
		// line.
		if (orientation == 1 || orientation == 2)
		{
			path.AddLine(first, second);
		}
		else
		{
			path.AddLine(second, first);
		}
	}

	/// <summary>
	/// Chooses the corner points for the Arrow kind. Thick lines (weight above 1) mostly run corner
	/// to corner. Thin lines pull an end in by 4*weight along y when wide and along x when tall. A
	/// begin head always insets the point that becomes the line's start after the caller's
	/// ordering. Only begin-and-end and begin-only are tested, so an end head alone is treated the
	/// same as no head.
	/// </summary>
	private static void GetArrowPoints(int orientation, float left, float top, float right, float bottom, float weight, bool wide, bool hasBeginArrow, bool hasEndArrow, out PointF first, out PointF second)
	{
		float inset = 4f * weight;
		switch (orientation)
		{
		case 1:
			if (weight > 1f)
			{
				if (wide)
				{
					first = new PointF(left, top);
					second = new PointF(right, bottom);
				}
				else
				{
					first = new PointF(left + weight / 2f, top);
					second = new PointF(right, bottom - weight);
				}
			}
			else if (wide)
			{
				// For example, with weight 1, a wide shape and both heads, the points are (left,
				// top+4) and (right, bottom-4).
				if (hasBeginArrow && hasEndArrow)
				{
					first = new PointF(left, top + inset);
					second = new PointF(right, bottom - inset);
				}
				else if (hasBeginArrow)
				{
					first = new PointF(left, top + inset);
					second = new PointF(right, bottom - weight);
				}
				else
				{
					// Without a begin head, the end is still inset by 4*weight, and the start
					// stays at the corner.
					first = new PointF(left, top);
					second = new PointF(right, bottom - inset);
				}
			}
			else if (hasBeginArrow && hasEndArrow)
			{
				first = new PointF(left + inset, top);
				second = new PointF(right - inset, bottom);
			}
			else if (hasBeginArrow)
			{
				first = new PointF(left + inset, top);
				second = new PointF(right - weight, bottom);
			}
			else
			{
				first = new PointF(left, top);
				second = new PointF(right - inset, bottom);
			}
			break;
		case 2:
			if (weight > 1f)
			{
				first = new PointF(left, bottom);
				second = new PointF(right, top);
			}
			else if (wide)
			{
				if (hasBeginArrow && hasEndArrow)
				{
					first = new PointF(left, bottom - inset);
					second = new PointF(right, top + inset);
				}
				else if (hasBeginArrow)
				{
					first = new PointF(left, bottom - inset);
					second = new PointF(right, top);
				}
				else
				{
					// The 1-pixel nudge of the start point appears only in this orientation's
					// no-begin-head branches.
					first = new PointF(left + 1f, bottom);
					second = new PointF(right, top + inset);
				}
			}
			else if (hasBeginArrow && hasEndArrow)
			{
				first = new PointF(left + inset, bottom);
				second = new PointF(right - inset, top);
			}
			else if (hasBeginArrow)
			{
				first = new PointF(left + inset, bottom);
				second = new PointF(right, top);
			}
			else
			{
				first = new PointF(left + 1f, bottom);
				second = new PointF(right - inset, top);
			}
			break;
		// These points mirror orientation 1, with the insets swapped, because the caller adds this
		// line from second to first.
		case 3:
			if (weight > 1f)
			{
				first = new PointF(left + weight / 2f, top);
				second = new PointF(right, bottom - weight);
			}
			else if (wide)
			{
				if (hasBeginArrow && hasEndArrow)
				{
					first = new PointF(left, top + inset);
					second = new PointF(right, bottom - inset);
				}
				else if (hasBeginArrow)
				{
					first = new PointF(left, top);
					second = new PointF(right, bottom - inset);
				}
				else
				{
					first = new PointF(left, top + inset);
					second = new PointF(right, bottom - 1f);
				}
			}
			else if (hasBeginArrow && hasEndArrow)
			{
				first = new PointF(left + inset, top);
				second = new PointF(right - inset, bottom);
			}
			else if (hasBeginArrow)
			{
				first = new PointF(left + weight, top);
				second = new PointF(right - inset, bottom);
			}
			else
			{
				first = new PointF(left + inset, top);
				second = new PointF(right - weight, bottom);
			}
			break;
		// The caller has already limited orientation to 1–4, so this branch handles orientation 4,
		// which is also added in reverse.
		default:
			if (weight > 1f)
			{
				first = new PointF(left, bottom);
				second = new PointF(right, top);
			}
			else if (wide)
			{
				if (hasBeginArrow && hasEndArrow)
				{
					first = new PointF(left, bottom - inset);
					second = new PointF(right, top + inset);
				}
				else if (hasBeginArrow)
				{
					first = new PointF(left, bottom);
					second = new PointF(right, top + inset);
				}
				else
				{
					first = new PointF(left, bottom - inset);
					second = new PointF(right, top);
				}
			}
			else if (hasBeginArrow && hasEndArrow)
			{
				first = new PointF(left + inset, bottom);
				second = new PointF(right - inset, top);
			}
			else if (hasBeginArrow)
			{
				first = new PointF(left, bottom);
				second = new PointF(right - inset, top);
			}
			else
			{
				first = new PointF(left + inset, bottom);
				second = new PointF(right, top);
			}
			break;
		}
	}

	internal override void Render()
	{
		// The current mode is saved first so it can be restored after drawing.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		if (!Shape.getHandleStyle().IsActive())
		{
			// The outline is drawn from the origin using the shape's bounds width and height.
			DrawOutline(Canvas, OriginX, OriginY, Shape.GetBounds().Width, Shape.GetBounds().Height);
		}
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
