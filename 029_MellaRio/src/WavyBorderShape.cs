/*
 * Traces a closed shape whose top and bottom edges are each a full wave of two cubic Bezier
 * segments, joined by straight sides. The rect overload ignores its argument and passes the
 * shape's own offset and content size to the coordinate overload. The first adjustment sets the
 * wave amplitude as a fraction of height and the second a horizontal shift as a fraction of width.
 * Both use a 100000 scale, with defaults 6520 and 0. The shift slides one edge's wave against the
 * other. Comparing IsFrozen with IsHidden chooses between one layout and its left-right mirror
 * image.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class WavyBorderShape : ShapeRenderer3
{
	internal WavyBorderShape(Canvas pattern, float imageWidth, float imageHeight, LayoutItem shapeProperty) 
		: base(pattern, imageWidth, imageHeight, shapeProperty)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		return CreatePath(Shape.OffsetX(), Shape.OffsetY(), Shape.ContentWidth(), Shape.ContentHeight());
	}
	
	public GraphicsPath CreatePath(float left, float top, float width, float height)
	{
		GraphicsPath path = new GraphicsPath();
		float amplitude = 0;
		float shift = 0;

		if (Shape.placement == null)
		{
			// With height 100 the default amplitude is 6.52.
			amplitude = 6520 * height / 100000;
			shift = 0 * width / 100000;
		}
		else
		{
			if (Shape.placement.Adjustments.Count > 0)
			{
				amplitude = Convert.ToSingle(Shape.placement.Adjustments[0]) * height / 100000;
				shift = Shape.placement.Adjustments.Count > 1 ? Convert.ToSingle(Shape.placement.Adjustments[1]) * width / 100000 : 0;
			}
			else
			{
				amplitude = 6520 * height / 100000;
				shift = 0 * width / 100000;
			}
		}

		// Each wave spans the width minus twice the shift's size. With width 200 and a second
		// adjustment of 10000, shift is 20, offset 40 and waveWidth 160, so one edge's wave covers
		// x 0 to 160 and the other 40 to 200 from left.
		float offset = 2 * Math.Abs(shift);
		float waveWidth = width - offset;

		// When the flags are equal the top edge runs left to right and the bottom right to left.
		// Otherwise both directions swap and every x is mirrored about the centre, which reverses
		// the slant the shift produces.
		if (Shape.IsFrozen() == Shape.IsHidden())
		{
			if (shift >= 0)
			{
				// Each half-wave starts and ends amplitude below the top, with both control points
				// at the x midway along it, one at top - 2*amplitude and one at top + 4*amplitude.
				path.AddBezier(left, top + amplitude,
					left + waveWidth / 4, top - 2 * amplitude,
					left + waveWidth / 4, top + 4 * amplitude,
					left + waveWidth / 2, top + amplitude);
				path.AddBezier(left + waveWidth / 2, top + amplitude,
					left + 3 * waveWidth / 4, top - 2 * amplitude,
					left + 3 * waveWidth / 4, top + 4 * amplitude,
					left + waveWidth, top + amplitude);
				// GraphicsPath joins this segment to the previous end point with a straight line,
				// which forms one side; CloseFigure draws the other.
				path.AddBezier(left + width, top + height - amplitude,
					left + offset + 3 * waveWidth / 4, top + height + 2 * amplitude,
					left + offset + 3 * waveWidth / 4, top + height - 4 * amplitude,
					left + offset + waveWidth / 2, top + height - amplitude);
				// The bottom wave reflects the top's offsets about top + height, and a zero shift
				// makes both edges span the full width.
				path.AddBezier(left + offset + waveWidth / 2, top + height - amplitude,
					left + offset + waveWidth / 4, top + height + 2 * amplitude,
					left + offset + waveWidth / 4, top + height - 4 * amplitude,
					left + offset, top + height - amplitude);
			}
			else
			{
				// A negative shift moves the top wave right by offset and leaves the bottom wave
				// at left, giving the opposite slant to a positive shift.
				path.AddBezier(left + offset, top + amplitude,
					left + offset + waveWidth / 4, top - 2 * amplitude,
					left + offset + waveWidth / 4, top + 4 * amplitude,
					left + offset + waveWidth / 2, top + amplitude);

				path.AddBezier(left + offset + waveWidth / 2, top + amplitude,
					left + offset + 3 * waveWidth / 4, top - 2 * amplitude,
					left + offset + 3 * waveWidth / 4, top + 4 * amplitude,
					left + width, top + amplitude);

				path.AddBezier(left + waveWidth, top + height - amplitude,
					left + 3 * waveWidth / 4, top + height + 2 * amplitude,
					left + 3 * waveWidth / 4, top + height - 4 * amplitude,
					left + waveWidth / 2, top + height - amplitude);

				path.AddBezier(left + waveWidth / 2, top + height - amplitude,
					left + waveWidth / 4, top + height + 2 * amplitude,
					left + waveWidth / 4, top + height - 4 * amplitude,
					left, top + height - amplitude);
			}
			path.CloseFigure();
		}
		else
		{
			if (shift >= 0)
			{
				// Mirror of the first branch: x becomes 2*left + width - x, so left + waveWidth/4
				// becomes left + offset + 3*waveWidth/4.
				path.AddBezier(left + width, top + amplitude,
					left + offset + 3 * waveWidth / 4, top - 2 * amplitude,
					left + offset + 3 * waveWidth / 4, top + 4 * amplitude,
					left + offset + waveWidth / 2, top + amplitude);
				path.AddBezier(left + offset + waveWidth / 2, top + amplitude,
					left + offset + waveWidth / 4, top - 2 * amplitude,
					left + offset + waveWidth / 4, top + 4 * amplitude,
					left + offset, top + amplitude);

				path.AddBezier(left, top + height - amplitude,
					left + waveWidth / 4, top + height + 2 * amplitude,
					left + waveWidth / 4, top + height - 4 * amplitude,
					left + waveWidth / 2, top + height - amplitude);
				path.AddBezier(left + waveWidth / 2, top + height - amplitude,
					left + 3 * waveWidth / 4, top + height + 2 * amplitude,
					left + 3 * waveWidth / 4, top + height - 4 * amplitude,
					left + waveWidth, top + height - amplitude);
			}
			else
			{
				path.AddBezier(left + waveWidth, top + amplitude,
					left + 3 * waveWidth / 4, top - 2 * amplitude,
					left + 3 * waveWidth / 4, top + 4 * amplitude,
					left + waveWidth / 2, top + amplitude);
				path.AddBezier(left + waveWidth / 2, top + amplitude,
					left + waveWidth / 4, top - 2 * amplitude,
					left + waveWidth / 4, top + 4 * amplitude,
					left, top + amplitude);

				path.AddBezier(left + offset, top + height - amplitude,
					left + offset + waveWidth / 4, top + height + 2 * amplitude,
					left + offset + waveWidth / 4, top + height - 4 * amplitude,
					left + offset + waveWidth / 2, top + height - amplitude);
				path.AddBezier(left + offset + waveWidth / 2, top + height - amplitude,
					left + offset + 3 * waveWidth / 4, top + height + 2 * amplitude,
					left + offset + 3 * waveWidth / 4, top + height - 4 * amplitude,
					left + width, top + height - amplitude);
			}
			// CloseFigure draws the remaining straight side from the last bottom point back to the
			// first top point.
			path.CloseFigure();
		}
		return path;
	}	
}
