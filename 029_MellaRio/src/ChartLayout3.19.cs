/*
 * Builds projected outline points for box, pyramid, cylinder and cone shapes laid out across a
 * depth axis, then hands them to drawing routines. PlotSeries chooses the routine from the series
 * bar shape and passes a top-to-base width ratio. PlotSegments builds eight corners, and
 * PlotRadialPoints builds angle-keyed ellipse points. Each routine first mirrors the index when
 * the axis scale is reversed. It then derives a depth offset from the index's distance to the
 * middle of count slots, and maps every edge through GetCornerPoint with a side code set by which
 * side of the header centre the edge lies. DrawPointGroups links consecutive point sets into
 * outlines.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
	/// <summary>
	/// Returns two points for one edge position: a front point and a back point 2*depth apart along
	/// the depth offset.
	/// </summary>
	internal static PointF[] ComputeArcPoints(Canvas context, PageRenderer2 renderer, float left, float shift, float position, float depth, int index, int count)
	{
		float depthScaled = depth * renderer.CellHeight() / 100.0f;
		PointF[] points = new PointF[2];
		float center = renderer.HeaderStyle().CenterX();
		AxisScale3 scale = renderer.CenterMargin();
		float spacing = renderer.HeaderStyle().Width() / count;
		float middle = count / 2.0f;
		float offset;
		float halfWidth;
		if (scale.IsReversed())
			index = count + 1 - index;
		// A reversed scale always takes this branch, even when the mirrored index lands at or
		// below the middle.
		if (index > middle || scale.IsReversed())
		{
			// Example: count 4, width 200 gives spacing 50 and middle 2; index 3 gives ((1*50) -
			// depthScaled/2 - depth)*2.
			offset = ((index - middle) * spacing - depthScaled / 2 - depth) * 2;
			if (position > center)
			{
				halfWidth = 2.0f * (position - center);
				points[0] = GetCornerPoint(renderer, left + shift, halfWidth, offset, 2);
				offset += depth * 2;
				points[1] = GetCornerPoint(renderer, left + shift, halfWidth, offset, 2);
			}
			else
			{
				halfWidth = 2.0f * (center - position);
				points[0] = GetCornerPoint(renderer, left + shift, halfWidth, offset, 3);
				offset += depth * 2;
				points[1] = GetCornerPoint(renderer, left + shift, halfWidth, offset, 3);
			}
		}
		else
		{
			// This is the negation of the other branch's formula, so the offset grows on the
			// opposite side, and the back point steps back by 2*depth.
			offset = ((middle - index) * spacing + depthScaled / 2 + depth) * 2;
			if (position > center)
			{
				halfWidth = 2.0f * (position - center);
				points[0] = GetCornerPoint(renderer, left + shift, halfWidth, offset, 1);
				offset -= depth * 2;
				points[1] = GetCornerPoint(renderer, left + shift, halfWidth, offset, 1);
			}
			else
			{
				halfWidth = 2.0f * (center - position);
				points[0] = GetCornerPoint(renderer, left + shift, halfWidth, offset, 0);
				offset -= depth * 2;
				points[1] = GetCornerPoint(renderer, left + shift, halfWidth, offset, 0);
			}
		}
		return points;
	}

	private static void PlotSeries(Canvas context, DataPoint point, PageRenderer2 renderer, float x, float y, float start, float width, float depth, int index, int count)
	{
		// Ratio 1 keeps the top face as wide as the base, while ratio 0 narrows it to a single
		// point or apex.
		switch (point.Owner().Series().BarShape())
		{
			case LabelPosition2.Box:
				PlotSegments(context, point, renderer, x, y, start, width, depth, index, count, 1.0f);
				return;
			case LabelPosition2.PyramidToPoint:
				PlotSegments(context, point, renderer, x, y, start, width, depth, index, count, 0.0f);
				return;
			// PyramidToMax, and any shape not listed, returns without drawing.
			case LabelPosition2.PyramidToMax:
				return;
			case LabelPosition2.Cylinder:
				PlotRadialPoints(context, point, renderer, x, y, start, width, depth, index, count, 1.0f);
				return;
			case LabelPosition2.ConeToPoint:
				PlotRadialPoints(context, point, renderer, x, y, start, width, depth, index, count, 0.0f);
				break;
		}
	}

	private static void PlotSegments(Canvas context, DataPoint point, PageRenderer2 renderer, float x, float y, float start, float width, float depth, int index, int count, float ratio)
	{
		float depthScaled = depth * renderer.CellHeight() / 100f;
		// Indices 0 to 3 walk the base face (start, end, end shifted, start shifted), and 4 to 7
		// the matching top face.
		PointF[] corners = new PointF[8];
		float center = renderer.HeaderStyle().CenterX();
		AxisScale3 scale = renderer.CenterMargin();
		float nearEdge = start;
		// With ratio 1 the top spans start to start+width. With ratio 0 both top edges sit at
		// start+width/2.
		float farEdge = start + width * (1 - ratio) / 2f;
		float spacing = renderer.HeaderStyle().Width() / count;
		float middle = count / 2f;
		if (scale.IsReversed())
			index = count + 1 - index;
		// Uses the same rule as ComputeArcPoints: only a non-reversed index at or below the middle
		// negates the offset and uses side codes 0 and 1.
		bool flipped = index <= middle && !scale.IsReversed();
		float baseOffset = ((index - middle) * spacing - depthScaled / 2 - depth) * 2;
		int nearSide;
		int farSide;
		if (flipped)
		{
			baseOffset = -baseOffset;
			nearSide = 0;
			farSide = 1;
		}
		else
		{
			nearSide = 3;
			farSide = 2;
		}
		float shift = flipped ? -depth * 2 : depth * 2;
		// Row 0 writes slots 0 and 3 (start edge), and row 1 writes slots 1 and 2 (end edge),
		// keeping each face in loop order.
		int step = 3;
		for (int row = 0; row < 2; row++)
		{
			float halfWidth;
			int side;
			float offset = baseOffset;
			if (nearEdge > center)
			{
				halfWidth = 2f * (nearEdge - center);
				side = farSide;
			}
			else
			{
				halfWidth = 2f * (center - nearEdge);
				side = nearSide;
			}
			corners[row] = GetCornerPoint(renderer, x, halfWidth, offset, side);
			offset += shift;
			corners[row + step] = GetCornerPoint(renderer, x, halfWidth, offset, side);

			offset = baseOffset;
			if (farEdge > center)
			{
				halfWidth = 2f * (farEdge - center);
				side = farSide;
			}
			else
			{
				halfWidth = 2f * (center - farEdge);
				side = nearSide;
			}
			// Top corners are raised by y. ApplyAngleOffset moves them depth*(1-ratio) toward
			// mid-depth, so ratio 0 puts the apex at half of the 2*depth span.
			PointF corner = GetCornerPoint(renderer, x, halfWidth, ApplyAngleOffset(offset, flipped, depth, ratio), side);
			corners[row + 4].X = corner.X;
			corners[row + 4].Y = corner.Y + y;
			// Only a full-width top gets a back edge. Otherwise both top points share one offset.
			if (ratio == 1f)
				offset += shift;
			corner = GetCornerPoint(renderer, x, halfWidth, ApplyAngleOffset(offset, flipped, depth, ratio), side);
			corners[row + step + 4].X = corner.X;
			corners[row + step + 4].Y = corner.Y + y;

			step = 1;
			nearEdge += width;
			farEdge += width * ratio;
		}

		DrawCuboid(context, renderer, point, corners, y);
	}

	private static void PlotRadialPoints(Canvas context, DataPoint point, PageRenderer2 renderer, float x, float y, float start, float width, float depth, int index, int count, float ratio)
	{
		float center = renderer.HeaderStyle().CenterX();
		Hashtable bottomPoints = new Hashtable();
		Hashtable topPoints = new Hashtable();
		float middleX = start + width / 2f;
		float depthScaled = depth * renderer.CellHeight() / 100f;
		AxisScale3 scale = renderer.CenterMargin();
		float spacing = renderer.HeaderStyle().Width() / count;
		float middle = count / 2f;
		if (scale.IsReversed())
			index = count + 1 - index;
		bool flipped = index <= middle && !scale.IsReversed();
		// Uses depth/2 where the box uses depth, so the ellipse centre 2K-depth matches the box's
		// mid-depth, where K is (index-middle)*spacing - depthScaled/2.
		float offset = ((index - middle) * spacing - depthScaled / 2 - depth / 2f) * 2;
		int nearSide;
		int farSide;
		if (flipped)
		{
			offset = -offset;
			nearSide = 0;
			farSide = 1;
		}
		else
		{
			nearSide = 3;
			farSide = 2;
		}
		// Each angle fills keys angle and 360-angle, giving keys 0 to 360 once each: 180 is added
		// once, and 0 and 360 hold the same point because sin 0 is 0.
		for (int angle = 0; angle <= 180; angle++)
		{
			double radians = angle * Math.PI / 180d;
			float delta = (float)(depth * Math.Sin(radians));
			float edge = (float)(middleX + (width / 2f) * Math.Cos(radians));
			float halfWidth;
			int side;
			if (edge > center)
			{
				halfWidth = 2 * (edge - center);
				side = farSide;
			}
			else
			{
				halfWidth = 2 * (center - edge);
				side = nearSide;
			}
			if (!bottomPoints.ContainsKey(360 - angle))
				bottomPoints.Add(360 - angle, GetCornerPoint(renderer, x, halfWidth, ResolveEdgeOffset(360 - angle, flipped, offset, delta), side));
			if (!bottomPoints.ContainsKey(angle))
				bottomPoints.Add(angle, GetCornerPoint(renderer, x, halfWidth, ResolveEdgeOffset(angle, flipped, offset, delta), side));

			// Scales both the radius and the depth by ratio, so ratio 0 collapses every top point
			// to middleX at the centre offset.
			edge = (float)(middleX + (width / 2f) * ratio * Math.Cos(radians));
			delta = (float)(depth * ratio * Math.Sin(radians));
			if (edge > center)
			{
				halfWidth = 2 * (edge - center);
				side = farSide;
			}
			else
			{
				halfWidth = 2 * (center - edge);
				side = nearSide;
			}
			if (!topPoints.ContainsKey(360 - angle))
			{
				PointF topPoint = GetCornerPoint(renderer, x, halfWidth, ResolveEdgeOffset(360 - angle, flipped, offset, delta), side);
				topPoint.Y += y;
				topPoints.Add(360 - angle, topPoint);
			}

			if (!topPoints.ContainsKey(angle))
			{
				PointF topPoint = GetCornerPoint(renderer, x, halfWidth, ResolveEdgeOffset(angle, flipped, offset, delta), side);
				topPoint.Y += y;
				topPoints.Add(angle, topPoint);
			}
		}

		DrawArcOutline(context, point, bottomPoints, topPoints, y);
	}

	/// <summary>
	/// Angles up to 180 go to one side of the centre offset and larger angles to the other. For
	/// example, when not flipped, 90 gives offset+depth and 270 gives offset-depth.
	/// </summary>
	private static float ResolveEdgeOffset(int angle, bool flipped, float offset, float delta)
	{
		if (flipped)
		{
			if (angle <= 180)
				return offset - delta;
			return offset + delta;
		}
		else
		{
			if (angle <= 180)
				return offset + delta;
			return offset - delta;
		}
	}

	/// <summary>
	/// Gives no shift for ratio 1 and a full depth shift for ratio 0, with the direction matching
	/// the sign of the shift.
	/// </summary>
	private static float ApplyAngleOffset(float value, bool flipped, float depth, float ratio)
	{
		if (flipped)
			value -= depth * (1 - ratio);
		else
			value += depth * (1 - ratio);
		return value;
	}

	private static void DrawPointGroups(Canvas context, PageRenderer2 renderer, IList groups)
	{
		// Needs at least two entries, because outlines join a group to its predecessor.
		if (groups.Count <= 1)
			return;
		PointF[] previous = null;
		int first = 0;
		// The first non-null group only seeds previous and is never drawn itself.
		while (first < groups.Count)
		{
			if (null != groups[first])
			{
				object[] firstGroup = (object[])groups[first];
				previous = (PointF[])firstGroup[1];
				++first;
				break;
			}
			++first;
		}

		for (int index = first; index < groups.Count; ++index)
		{
			// A null entry breaks the chain, so the next group is drawn with a null previous.
			if (null == groups[index])
			{
				previous = null;
				continue;
			}
			object[] group = (object[])groups[index];
			DataPoint point = (DataPoint)group[0];
			PointF[] points = (PointF[])group[1];
			DrawSliceOutline(context, renderer, point, previous, points);
			previous = points;
		}
	}
}
