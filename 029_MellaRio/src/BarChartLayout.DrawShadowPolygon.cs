/*
 * Computes and draws shaded side faces for bars. DrawShadowBands and ComputeShadowPoint turn
 * horizontal positions into corner points through GetCornerPoint, picking corner selector 0 or 1
 * (upper branch) or 3 or 2 (lower branch) by which side of the header band's CenterX the position
 * lies. DrawShadowPolygon fills and outlines one four-sided face, choosing its brush from the
 * ShadowSize angle. ComputeSums, ComputeExtents and ComputeOverlapRatio scan the series samples
 * for stacked totals and for the largest spread either side of the axis minimum.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
	private static void DrawShadowPolygon(Canvas canvas, PagePreview preview, LayoutNode node, PointF[] front, PointF[] back)
	{
		if (front == null || back == null || node == null)
		{
			return;
		}
		BrushFactory brushFactory = node.GetChildLayoutField();
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(new PointF[]
		{
			front[0],
			back[0],
			back[1],
			front[1]
		});
		graphicsPath.CloseAllFigures();
		Brush brush = brushFactory.CreateBrush(graphicsPath);
		// The first brush is kept so that it can be disposed if one of the angle branches below
		// replaces it.
		Brush initialBrush = brush;
		int angle = preview.ShadowSize();
		// Only these exact angles and the ranges below pick a brush; any other value (for example
		// above 360) keeps the unscaled brush.
		if (angle == 0 || angle == 360 || angle == 180)
		{
			// Compares the two back corners' screen Y values. At 180 the test is inverted, so the
			// scaled brush goes to the opposite slope.
			bool darken = back[1].Y > back[0].Y;
			if (angle == 180)
			{
				darken = !darken;
			}
			brush = darken ? brushFactory.CreateBrush(graphicsPath, 0.6666667f) : brushFactory.CreateBrush(graphicsPath);
		}
		else if (angle == 90 || angle == 270)
		{
			brush = back[0].Y > front[0].Y ? brushFactory.CreateBrush(graphicsPath) : brushFactory.CreateBrush(graphicsPath, 0.6666667f);
		}
		else if (front[1].X != back[1].X && front[1].Y != back[1].Y)
		{
			// Tests which side of the line through front[1] and back[1] the point back[0] lies on,
			// with Y negated. Example: front[1]=(0,0), back[1]=(10,-10) gives slope 1 and
			// intercept 0; back[0]=(5,-8) gives backY 8 > lineY 5, so angles in (0,90) or
			// (270,360) get the scaled brush.
			float origin = 0f;
			float slope = (origin - front[1].Y - (origin - back[1].Y)) / (front[1].X - back[1].X);
			float intercept = origin - back[1].Y - slope * back[1].X;
			float backY = origin - back[0].Y;
			float lineY = slope * back[0].X + intercept;
			if ((angle > 0 && angle < 90) || (angle > 270 && angle < 360))
			{
				brush = backY > lineY ? brushFactory.CreateBrush(graphicsPath, 0.6666667f) : brushFactory.CreateBrush(graphicsPath);
			}
			else if (angle > 90 && angle < 270)
			{
				brush = backY < lineY ? brushFactory.CreateBrush(graphicsPath, 0.6666667f) : brushFactory.CreateBrush(graphicsPath);
			}
		}
		if (brush != initialBrush)
		{
			initialBrush.Dispose();
		}
		canvas.FillPath(brush, graphicsPath);
		// The four edges are drawn one by one in the same order as the polygon, then all three GDI
		// objects are disposed.
		Pen pen = node.GetMainController().CreatePenForPath(graphicsPath);
		canvas.DrawLine(pen, front[0], back[0]);
		canvas.DrawLine(pen, back[0], back[1]);
		canvas.DrawLine(pen, back[1], front[1]);
		canvas.DrawLine(pen, front[1], front[0]);
		brush.Dispose();
		pen.Dispose();
		graphicsPath.Dispose();
	}

	private static PointF ComputeShadowPoint(PagePreview preview, float left, float offset, float position, float width, float depth, int index, int count, bool above)
	{
		float shiftX = 0f;
		float shiftY = 0f;
		// Buckets the angle by 45 degrees: 0-44 and 315-404 shift by half the width, 45-134 by the
		// full width, 135-224 and 225-314 by half or none. Other values leave both shifts at zero.
		switch (preview.ShadowSize() / 45)
		{
		case 0:
		case 7:
		case 8:
			shiftX = width / 2f;
			break;
		case 1:
		case 2:
			shiftX = width;
			shiftY = depth / 2f;
			break;
		case 3:
		case 4:
			shiftX = width / 2f;
			shiftY = depth;
			break;
		case 5:
		case 6:
			shiftX = 0f;
			shiftY = depth / 2f;
			break;
		}
		float center = preview.HeaderBandHost().CenterX();
		position += shiftX;
		LogarithmicAxis axis = preview.CornerBarHost();
		float zoomedDepth = depth * preview.ZoomHeight() / 100f;
		float slotHeight = preview.HeaderBandHost().Height() / count;
		float half = count / 2f;
		// With FitToPage the index is mirrored, for example count 4 and index 1 become 4. It also
		// forces the lower branch below.
		if (axis.FitToPage())
		{
			index = count + 1 - index;
		}
		PointF point;
		float radial;
		float distance;
		if (index <= half && !axis.FitToPage())
		{
			// Example: count 4, index 1 gives half 2, so radial = (slotHeight + zoomedDepth/2 +
			// depth - shiftY) * 2.
			radial = ((half - index) * slotHeight + zoomedDepth / 2f + depth - shiftY) * 2f;
			if (position <= center)
			{
				distance = 2f * (center - position);
				point = GetCornerPoint(preview, left + offset, distance, radial, 0);
			}
			else
			{
				distance = 2f * (position - center);
				point = GetCornerPoint(preview, left + offset, distance, radial, 1);
			}
		}
		else
		{
			radial = ((index - half) * slotHeight - zoomedDepth / 2f - depth + shiftY) * 2f;
			if (position <= center)
			{
				distance = 2f * (center - position);
				point = GetCornerPoint(preview, left + offset, distance, radial, 3);
			}
			else
			{
				distance = 2f * (position - center);
				point = GetCornerPoint(preview, left + offset, distance, radial, 2);
			}
		}
		// Moves the point outward by twice the text padding plus one, up when above is set and
		// down otherwise.
		float padding = 2 * CellTextRenderer.Padding + 1;
		if (above)
		{
			point.Y -= padding;
		}
		else
		{
			point.Y += padding;
		}
		return point;
	}

	internal static double ComputeOverlapRatio(LayoutNode node)
	{
		// Both extents start at zero, so a side with no samples past the baseline returns 1 below.
		double above = 0d;
		double below = 0d;
		LogarithmicAxis axis = node.GetContext().RulerTopHost();
		double baseline = axis.EffectiveMinimum();
		SegmentCollection segments = node.GetContext().PageListHost();
		int pointCount = segments.MaxSegmentCount();
		for (int column = 0; column < pointCount; column++)
		{
			for (int row = 0; row < segments.Count; row++)
			{
				LayoutNode item = segments.SegmentAt(row).Points().GetSample(column);
				if (item == null)
				{
					continue;
				}
				double value = item.GetWidthValue();
				if (value > baseline && above < value - baseline)
				{
					above = value - baseline;
				}
				if (value < baseline && below < baseline - value)
				{
					below = baseline - value;
				}
			}
		}
		// The stored samples are compared with the baseline, while the node's own value is first
		// passed through ToLog.
		double scaled = axis.ToLog(node.GetWidthValue());
		if (node.GetWidthValue() >= baseline)
		{
			if (above == 0d)
			{
				return 1d;
			}
			// Example: baseline 0, above 10, scaled 4 gives (10 - 4) / 10 = 0.6.
			return (above - (scaled - baseline)) / above;
		}
		if (below == 0d)
		{
			return 1d;
		}
		return (below - (baseline - scaled)) / below;
	}

	internal static void ComputeSums(SegmentCollection segments, int pointIndex, out double positiveSum, out double negativeSum)
	{
		positiveSum = 0d;
		negativeSum = 0d;
		for (int i = 0; i < segments.Count; i++)
		{
			ChartSeries2 series = segments.SegmentAt(i);
			double value = series.Points().GetSample(pointIndex).GetWidthValue();
			// Zero values add to neither sum.
			if (value > 0d)
			{
				positiveSum += value;
			}
			if (value < 0d)
			{
				negativeSum += value;
			}
		}
	}

	internal static void ComputeExtents(SegmentCollection segments, int unused, out double maximum, out double minimum)
	{
		// Both start at zero, so maximum is never negative and minimum never positive.
		maximum = 0d;
		minimum = 0d;
		int pointCount = segments.MaxSegmentCount();
		for (int i = 0; i < pointCount; i++)
		{
			double positiveSum;
			double negativeSum;
			ComputeSums(segments, i, out positiveSum, out negativeSum);
			if (positiveSum > maximum)
			{
				maximum = positiveSum;
			}
			if (negativeSum < minimum)
			{
				minimum = negativeSum;
			}
		}
	}

	private static void DrawShadowBands(Canvas canvas, LayoutNode node, PagePreview preview, float start, float length, float depth, float left, float top, float outerScale, float innerScale)
	{
		PointF[] corners = new PointF[8];
		float center = preview.HeaderBandHost().CenterX();
		int span = 3;
		PointF point = PointF.Empty;
		// Centres each scaled band inside its span. Example: length 100 and scale 0.8 give start +
		// 10, then start + 90 on the second pass.
		float outerPosition = start + length * (1f - outerScale) / 2f;
		float innerPosition = start + length * (1f - innerScale) / 2f;
		// The first pass, with span 3, fills corners 0, 3, 4 and 7; the second, with span 1, fills
		// 1, 2, 5 and 6. Inner points go in slots 0-3, and outer points, shifted down by top, in
		// slots 4-7.
		for (int i = 0; i < 2; i++)
		{
			float distance;
			if (innerPosition <= center)
			{
				distance = 2f * (center - innerPosition);
				corners[i] = GetCornerPoint(preview, left, distance, depth * innerScale, 0);
				corners[i + span] = GetCornerPoint(preview, left, distance, depth * innerScale, 3);
			}
			else
			{
				distance = 2f * (innerPosition - center);
				corners[i] = GetCornerPoint(preview, left, distance, depth * innerScale, 1);
				corners[i + span] = GetCornerPoint(preview, left, distance, depth * innerScale, 2);
			}
			if (outerPosition <= center)
			{
				distance = 2f * (center - outerPosition);
				point = GetCornerPoint(preview, left, distance, depth * outerScale, 0);
				corners[i + 4].X = point.X;
				corners[i + 4].Y = point.Y + top;
				point = GetCornerPoint(preview, left, distance, depth * outerScale, 3);
				corners[i + span + 4].X = point.X;
				corners[i + span + 4].Y = point.Y + top;
			}
			else
			{
				distance = 2f * (outerPosition - center);
				point = GetCornerPoint(preview, left, distance, depth * outerScale, 1);
				corners[i + 4].X = point.X;
				corners[i + 4].Y = point.Y + top;
				point = GetCornerPoint(preview, left, distance, depth * outerScale, 2);
				corners[i + span + 4].X = point.X;
				corners[i + span + 4].Y = point.Y + top;
			}
			span = 1;
			innerPosition += length * innerScale;
			outerPosition += length * outerScale;
		}
		DrawShadedCube(canvas, preview, node, corners, top);
	}
}
