/*
 * Draws two 3D-looking shapes for one data point: a box built from eight corner points, and a
 * curved shape built from two sampled ellipse outlines. Both project their points through
 * ChartLayout3.GetCornerPoint. The projection mode and distance depend on how each angle compares
 * with the renderer's header rotation. Faces are filled with shade factors through the point's
 * BrushFactory, then outlined through its CanvasSurface. BuildCurvedSegments uses
 * FindExtremePoints to find where its bands start and end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout2
{
	/// <summary>
	/// Corners 0 and 3 come from the start geometry and corners 1 and 2 from the end geometry;
	/// corners 4 to 7 are the same points raised by the height.
	/// </summary>
	private static void DrawCubeFaces(Canvas context, DataPoint point, PageRenderer2 renderer, float left, float height, float depth, float startAngle, float sweep, float endScale, float startScale)
	{
		BrushFactory brushes = point.GetBrushFactory();
		CanvasSurface surface = point.GetSurface();
		PointF[] corners = new PointF[8];
		float rotation = renderer.HeaderStyle().GetRotation();
		float angle = startAngle;
		int offset = 3;
		float length = depth * startScale;
		float rise = height * startScale;
		// Centres the scaled height on left; for example, left 10, height 20 and scale 0.5 give x
		// = 10 - 20 * 0.5 / 2 = 5.
		float x = left - height * (1f - startScale) / 2f;

		for (int row = 0; row < 2; row++)
		{
			float distance;
			// At or below the rotation the code uses modes 0 and 3, above it modes 1 and 2;
			// distance is always twice the non-negative gap between angle and rotation.
			if (angle <= rotation)
			{
				distance = 2f * (rotation - angle);
				corners[row] = ChartLayout3.GetCornerPoint(renderer, x, distance, length, 0);
				corners[row + 4].X = corners[row].X;
				// The upper corner keeps the X and subtracts rise from Y, so it sits directly
				// above its lower corner on screen.
				corners[row + 4].Y = corners[row].Y - rise;
				corners[row + offset] = ChartLayout3.GetCornerPoint(renderer, x, distance, length, 3);
				corners[row + offset + 4].X = corners[row + offset].X;
				corners[row + offset + 4].Y = corners[row + offset].Y - rise;
			}
			else
			{
				distance = 2f * (angle - rotation);
				corners[row] = ChartLayout3.GetCornerPoint(renderer, x, distance, length, 1);
				corners[row + 4].X = corners[row].X;
				corners[row + 4].Y = corners[row].Y - rise;
				corners[row + offset] = ChartLayout3.GetCornerPoint(renderer, x, distance, length, 2);
				corners[row + offset + 4].X = corners[row + offset].X;
				corners[row + offset + 4].Y = corners[row + offset].Y - rise;
			}

			// After the first pass, offset drops from 3 to 1, so the second pass writes slots 1,
			// 2, 5 and 6 using the end angle and endScale.
			offset = 1;
			angle += sweep;
			x = left - height * (1f - endScale) / 2f;
			length = depth * endScale;
			rise = height * endScale;
		}

		// A zero sweep draws no side or top face, only the front face below.
		if (sweep != 0f)
		{
			GraphicsPath side = new GraphicsPath();
			side.AddPolygon(new PointF[] { corners[0], corners[1], corners[5], corners[4] });
			brushes.Fill(side);

			GraphicsPath top = new GraphicsPath();
			top.AddPolygon(new PointF[] { corners[4], corners[5], corners[6], corners[7] });
			brushes.Fill(top, 0.6666667f);

			// Outlines are drawn after both fills so no fill covers an edge.
			surface.Draw(side);
			surface.Draw(top);
		}

		GraphicsPath face = new GraphicsPath();
		// The sign of sweep picks the visible face: the end face 1-2-6-5 at shade 0.5 when
		// positive, otherwise the start face 0-3-7-4, at shade 0 for negative and 0.5 for zero.
		if (sweep > 0f)
		{
			face.AddPolygon(new PointF[] { corners[1], corners[2], corners[6], corners[5] });
			brushes.Fill(face, 0.5f);
		}
		else if (sweep < 0f)
		{
			face.AddPolygon(new PointF[] { corners[0], corners[3], corners[7], corners[4] });
			brushes.Fill(face, 0f);
		}
		else
		{
			face.AddPolygon(new PointF[] { corners[0], corners[3], corners[7], corners[4] });
			brushes.Fill(face, 0.5f);
		}
		surface.Draw(face);
	}

	/// <summary>
	/// Builds an outer ellipse from the start geometry and an inner one from the end geometry. Each
	/// has 361 points keyed by degree. It fills shaded bands between them, then outlines the shape.
	/// </summary>
	private static void BuildCurvedSegments(Canvas context, DataPoint point, PageRenderer2 renderer, float y, float height, float radius, float startAngle, float sweep, float endScale, float startScale)
	{
		BrushFactory brushes = point.GetBrushFactory();
		float rotation = renderer.HeaderStyle().GetRotation();
		Hashtable outer = new Hashtable();
		Hashtable inner = new Hashtable();
		float middle = y - height / 2f;

		// Each quarter-circle sample is mirrored into four keys, 180-d, 180+d, d and 360-d, so
		// degrees 0 to 90 cover keys 0 to 360.
		for (int degree = 0; degree <= 90; degree++)
		{
			double radian = degree * Math.PI / 180d;
			float startX = (float)(radius * startScale * Math.Cos(radian));
			float upperY = (float)(middle - height * startScale / 2f * Math.Sin(radian));
			float lowerY = (float)(middle + height * startScale / 2f * Math.Sin(radian));
			float distance;

			if (startAngle <= rotation)
			{
				distance = 2f * (rotation - startAngle);
				// The guards skip duplicate keys. At d = 0 the keys 180 and 180 collide, and at d
				// = 90 the keys 90 and 270 each appear twice.
				if (!outer.ContainsKey(180 - degree))
					outer.Add(180 - degree, ChartLayout3.GetCornerPoint(renderer, upperY, distance, startX, 0));
				if (!outer.ContainsKey(180 + degree))
					outer.Add(180 + degree, ChartLayout3.GetCornerPoint(renderer, lowerY, distance, startX, 0));
				if (!outer.ContainsKey(degree))
					outer.Add(degree, ChartLayout3.GetCornerPoint(renderer, upperY, distance, startX, 3));
				if (!outer.ContainsKey(360 - degree))
					outer.Add(360 - degree, ChartLayout3.GetCornerPoint(renderer, lowerY, distance, startX, 3));
			}
			else
			{
				distance = 2f * (startAngle - rotation);
				if (!outer.ContainsKey(180 - degree))
					outer.Add(180 - degree, ChartLayout3.GetCornerPoint(renderer, upperY, distance, startX, 1));
				if (!outer.ContainsKey(180 + degree))
					outer.Add(180 + degree, ChartLayout3.GetCornerPoint(renderer, lowerY, distance, startX, 1));
				if (!outer.ContainsKey(degree))
					outer.Add(degree, ChartLayout3.GetCornerPoint(renderer, upperY, distance, startX, 2));
				if (!outer.ContainsKey(360 - degree))
					outer.Add(360 - degree, ChartLayout3.GetCornerPoint(renderer, lowerY, distance, startX, 2));
			}

			// The inner table repeats the same sampling using startAngle + sweep and endScale.
			float endAngle = startAngle + sweep;
			float endX = (float)(radius * endScale * Math.Cos(radian));
			upperY = (float)(middle - height * endScale / 2f * Math.Sin(radian));
			lowerY = (float)(middle + height * endScale / 2f * Math.Sin(radian));

			if (endAngle <= rotation)
			{
				distance = 2f * (rotation - endAngle);
				if (!inner.ContainsKey(180 - degree))
					inner.Add(180 - degree, ChartLayout3.GetCornerPoint(renderer, upperY, distance, endX, 0));
				if (!inner.ContainsKey(180 + degree))
					inner.Add(180 + degree, ChartLayout3.GetCornerPoint(renderer, lowerY, distance, endX, 0));
				if (!inner.ContainsKey(degree))
					inner.Add(degree, ChartLayout3.GetCornerPoint(renderer, upperY, distance, endX, 3));
				if (!inner.ContainsKey(360 - degree))
					inner.Add(360 - degree, ChartLayout3.GetCornerPoint(renderer, lowerY, distance, endX, 3));
			}
			else
			{
				distance = 2f * (endAngle - rotation);
				if (!inner.ContainsKey(180 - degree))
					inner.Add(180 - degree, ChartLayout3.GetCornerPoint(renderer, upperY, distance, endX, 1));
				if (!inner.ContainsKey(180 + degree))
					inner.Add(180 + degree, ChartLayout3.GetCornerPoint(renderer, lowerY, distance, endX, 1));
				if (!inner.ContainsKey(degree))
					inner.Add(degree, ChartLayout3.GetCornerPoint(renderer, upperY, distance, endX, 2));
				if (!inner.ContainsKey(360 - degree))
					inner.Add(360 - degree, ChartLayout3.GetCornerPoint(renderer, lowerY, distance, endX, 2));
			}
		}

		PointF outerBottom, outerTop, innerBottom, innerTop;
		int outerBottomKey, outerTopKey, innerBottomKey, innerTopKey;
		FindExtremePoints(outer, out outerBottom, out outerTop, out outerBottomKey, out outerTopKey);
		FindExtremePoints(inner, out innerBottom, out innerTop, out innerBottomKey, out innerTopKey);

		if (sweep != 0f)
		{
			// Bands run from 90 - gap to 270 - gap in 7.5-degree steps; point keys are the
			// truncated integer angle.
			int firstAngle = 90;
			int lastAngle = 270;
			float shade = 0.5f;
			int gap = renderer.Gap();
			float step = 7.5f;
			float current = firstAngle - gap;

			while (current <= lastAngle - gap)
			{
				int startIndex = (int)(current % 360f);
				PointF outerStart = (PointF)outer[startIndex];
				PointF innerStart = (PointF)inner[startIndex];
				// The first band starts at the topmost points rather than at the sampled key.
				if (current == firstAngle - gap)
				{
					outerStart = outerTop;
					innerStart = innerTop;
				}

				float span = step;
				// Offsets are measured from 90 degrees, not from the loop start, and at the listed
				// offsets one band spans two steps.
				if ((current - firstAngle == 30f && gap <= 30) || current - firstAngle == 75f || (current - firstAngle == 120f && gap > 30))
					span = 2f * step;
				// With gap 10 the loop starts at 80 with span 10 % 7.5 = 2.5. This brings current
				// to 82.5, back onto the 7.5-degree grid from 90.
				if (current == firstAngle - gap && gap % step != 0f)
					span = gap % step;

				int endIndex;
				if (current + span > lastAngle - gap)
					endIndex = (lastAngle - gap) % 360;
				else
					endIndex = (int)((current + span) % 360f);
				PointF outerEnd = (PointF)outer[endIndex];
				PointF innerEnd = (PointF)inner[endIndex];
				// The last band ends at the bottommost points instead of the clamped key.
				if (current + span >= lastAngle - gap)
				{
					outerEnd = outerBottom;
					innerEnd = innerBottom;
				}

				GraphicsPath band = new GraphicsPath();
				band.AddLine(outerStart, outerEnd);
				band.AddLine(outerEnd, innerEnd);
				band.AddLine(innerEnd, innerStart);
				band.AddLine(innerStart, outerStart);

				// Shade rises linearly to 1 at the peak offset and falls after it. The peak is 120
				// when gap is negative or over 30, and 30 otherwise; for example, 0.9166667 + 0.5
				// * 30 / 180 = 1.
				if (gap < 0 || gap > 30)
				{
					if (current - firstAngle <= 120f)
						shade = 0.6666667f + 0.5f * ((current - firstAngle) / 180f);
					else
						shade = 1.3333334f - 0.5f * ((current - firstAngle) / 180f);
				}
				else
				{
					if (current - firstAngle <= 30f)
						shade = 0.9166667f + 0.5f * ((current - firstAngle) / 180f);
					else
						shade = 1.0833334f - 0.5f * ((current - firstAngle) / 180f);
				}
				// An exact shade of 1 is lowered to about 0.9889.
				if (shade == 1f)
					shade -= 0.011111111f;

				brushes.Fill(band, shade);
				band.Dispose();
				// The two steps together advance current by span.
				current += span - step;
				current += step;
			}
		}

		CanvasSurface surface = point.GetSurface();
		PointF[] outerCurve = new PointF[outer.Count];
		PointF[] innerCurve = new PointF[inner.Count];
		// Both tables hold exactly keys 0 to 360, so the arrays have 361 entries and the curve
		// points follow degree order.
		for (int key = 0; key <= 360; key++)
		{
			outerCurve[key] = (PointF)outer[key];
			innerCurve[key] = (PointF)inner[key];
		}

		GraphicsPath outerPath = new GraphicsPath();
		outerPath.AddCurve(outerCurve);
		GraphicsPath innerPath = new GraphicsPath();
		innerPath.AddCurve(innerCurve);

		// With zero padding only the straight line from top to bottom of each ellipse is drawn,
		// and neither curve is filled.
		if (renderer.Padding() == 0)
		{
			surface.Draw(outerTop.X, outerTop.Y, outerBottom.X, outerBottom.Y);
			surface.Draw(innerTop.X, innerTop.Y, innerBottom.X, innerBottom.Y);
		}
		else if (sweep > 0f)
		{
			brushes.Fill(innerPath, 0.7f);
			surface.Draw(innerPath);
			ChartLayout3.DrawArcRange(context, point, outerBottomKey, outerTopKey, outer);
		}
		else if (sweep < 0f)
		{
			brushes.Fill(outerPath, 0f);
			surface.Draw(outerPath);
			ChartLayout3.DrawArcRange(context, point, outerBottomKey, outerTopKey, inner);
		}
		else
		{
			brushes.Fill(outerPath, 0.7f);
			surface.Draw(outerPath);
		}

		// Nonzero sweeps join the outer and inner tops, and the outer and inner bottoms.
		if (sweep != 0f)
		{
			surface.Draw(outerTop.X, outerTop.Y, innerTop.X, innerTop.Y);
			surface.Draw(outerBottom.X, outerBottom.Y, innerBottom.X, innerBottom.Y);
		}
		outerPath.Dispose();
		innerPath.Dispose();
	}

	/// <summary>
	/// Finds the point with the largest Y (bottom) and the one with the smallest Y (top), with
	/// their keys. An empty table leaves both as PointF.Empty with key 0.
	/// </summary>
	private static void FindExtremePoints(Hashtable points, out PointF bottom, out PointF top, out int bottomKey, out int topKey)
	{
		bottom = PointF.Empty;
		top = PointF.Empty;
		bottomKey = 0;
		topKey = 0;

		IDictionaryEnumerator enumerator = points.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PointF current = (PointF)enumerator.Value;
			// PointF.Empty marks the unset state. On ties, the point kept depends on Hashtable
			// enumeration order, which is not key order.
			if (bottom == PointF.Empty || current.Y > bottom.Y)
			{
				bottom = current;
				bottomKey = (int)enumerator.Key;
			}
			if (top == PointF.Empty || current.Y < top.Y)
			{
				top = current;
				topKey = (int)enumerator.Key;
			}
		}
	}
}
