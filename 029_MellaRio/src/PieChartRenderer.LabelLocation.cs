/*
 * Places pie-slice data labels and sets their leader-line points. FindLabelLocation steps a trial
 * angle outward from the slice's middle angle. At each step it asks ComputeLabelBounds for the
 * label rectangle and IsLabelVisible whether that rectangle avoids the Xor of frame and slice,
 * then centres the label on the first visible run. Both helpers shift by the explosion along the
 * slice's middle angle, and both use a space whose Y is negated before it reaches GraphicsPath and
 * Region. The other methods set LabelBounds, EdgePoint and ElbowPoint on each point's footer
 * label. ApplyLabelLayout resets endpoints to empty, and UpdateEdgeEndpoints and OffsetLabels fill
 * only labels whose ElbowPoint is empty.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
	/// <summary>
	/// True when nothing of the label rectangle lies in the Xor of the label frame and
	/// the exploded slice. The slice is shifted by explosion along its middle angle, as in
	/// ComputeLabelBounds.
	/// </summary>
	private static bool IsLabelVisible(Canvas canvas, float startAngle, float endAngle, float sweepAngle, float radius, float explosion, RectangleF labelBounds, DataLabelRenderer label)
	{
		PagePreview frame = label.Source().Preview();
		GraphicsPath framePath = new GraphicsPath();
		// The frame is centred on the origin, which is also the origin of the slice and label
		// coordinates.
		RectangleF frameRect = new RectangleF((float)(-frame.Width() / 2), (float)(-frame.Height() / 2), (float)frame.Width(), (float)frame.Height());
		framePath.AddRectangle(frameRect);
		GraphicsPath piePath = new GraphicsPath();
		// C# % keeps the sign, so a negative mid-angle stays negative; cosine and sine accept it
		// unchanged.
		double middle = (endAngle - sweepAngle / 2f) * Math.PI / 180d % (2d * Math.PI);
		double offsetX = explosion * Math.Cos(middle);
		double offsetY = explosion * Math.Sin(middle);
		// AddPie negates pieRect.Y, so the top is -(offsetY + radius) and the centre lands at
		// (offsetX, -offsetY); radius 50 with no explosion gives the box (-50, -50, 100, 100).
		RectangleF pieRect = new RectangleF((float)offsetX - radius, (float)offsetY + radius, 2f * radius, 2f * radius);
		piePath.AddPie(pieRect.X, -pieRect.Y, pieRect.Width, pieRect.Height, startAngle, sweepAngle);
		Region region = new Region(framePath);
		// After Xor the region holds the frame outside the slice plus any slice outside the frame,
		// so a label wholly inside both touches none of it.
		region.Xor(piePath);
		if (label.Source().Fill().FillType == 0 || label.Source().Fill().ForeColor.IsEmpty)
		{
			// Without a visible fill, the label is shrunk by the text padding on each side before
			// testing.
			labelBounds.Inflate((float)(-CellTextRenderer.Padding), (float)(-CellTextRenderer.Padding));
		}
		// The label's Y is negated to match the path space built above.
		region.Intersect(new RectangleF(labelBounds.X, -labelBounds.Y, labelBounds.Width, labelBounds.Height));
		bool visible = canvas.Context().IsRegionEmpty(region);
		region.Dispose();
		piePath.Dispose();
		framePath.Dispose();
		return visible;
	}

	private static PointF FindLabelLocation(Canvas canvas, float startAngle, float endAngle, float sweepAngle, float radius, float explosion, SizeF labelSize, DataLabelRenderer label)
	{
		// offset counts every step walked from middle, including the failing one; visibleSpan
		// counts only visible steps; both are negative while walking down.
		float middle = endAngle - sweepAngle / 2f;
		float offset = 0f;
		float visibleSpan = 0f;
		float step = -0.5f;
		bool found = false;
		float angle;
		RectangleF bounds;
		// Mid-angles in (-90, 0) or [-270, -180) search toward endAngle - sweepAngle first; all
		// others search toward endAngle first.
		if ((middle > -90f && middle < 0f) || (middle >= -270f && middle < -180f))
		{
			angle = middle;
			while (angle > endAngle - sweepAngle)
			{
				angle += step;
				bounds = ComputeLabelBounds((double)radius, (double)angle, labelSize, endAngle, sweepAngle, explosion);
				offset += step;
				if (IsLabelVisible(canvas, startAngle, endAngle, sweepAngle, radius, explosion, bounds, label))
				{
					visibleSpan += step;
					found = true;
				}
				else if (found)
				{
					// Example: middle -45, steps one and two hidden, three to six visible, step
					// seven hidden gives offset -3.5, visibleSpan -2, so the label goes at -45 -
					// 3.5 + 1 = -47.5.
					return ComputeLabelBounds((double)radius, (double)(middle + offset - visibleSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
				}
			}
			// A visible run that reaches the slice edge ends the loop without a failing step, so
			// it is placed here.
			if (found)
			{
				return ComputeLabelBounds((double)radius, (double)(middle + offset - visibleSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
			}
			// found is still false here, so the second direction starts fresh.
			angle = middle;
			offset = 0f;
			visibleSpan = 0f;
			while (angle < endAngle)
			{
				angle -= step;
				bounds = ComputeLabelBounds((double)radius, (double)angle, labelSize, endAngle, sweepAngle, explosion);
				offset -= step;
				if (IsLabelVisible(canvas, startAngle, endAngle, sweepAngle, radius, explosion, bounds, label))
				{
					visibleSpan -= step;
					found = true;
				}
				else if (found)
				{
					return ComputeLabelBounds((double)radius, (double)(middle + offset - visibleSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
				}
			}
		}
		else
		{
			// Mirror of the branch above, with the two directions swapped.
			angle = middle;
			while (angle < endAngle)
			{
				angle -= step;
				bounds = ComputeLabelBounds((double)radius, (double)angle, labelSize, endAngle, sweepAngle, explosion);
				offset -= step;
				if (IsLabelVisible(canvas, startAngle, endAngle, sweepAngle, radius, explosion, bounds, label))
				{
					visibleSpan -= step;
					found = true;
				}
				else if (found)
				{
					return ComputeLabelBounds((double)radius, (double)(middle + offset - visibleSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
				}
			}
			if (found)
			{
				return ComputeLabelBounds((double)radius, (double)(middle + offset - visibleSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
			}
			angle = middle;
			offset = 0f;
			visibleSpan = 0f;
			while (angle > endAngle - sweepAngle)
			{
				angle += step;
				bounds = ComputeLabelBounds((double)radius, (double)angle, labelSize, endAngle, sweepAngle, explosion);
				offset += step;
				if (IsLabelVisible(canvas, startAngle, endAngle, sweepAngle, radius, explosion, bounds, label))
				{
					visibleSpan += step;
					found = true;
				}
				else if (found)
				{
					return ComputeLabelBounds((double)radius, (double)(middle + offset - visibleSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
				}
			}
		}
		// When no step in either direction is visible, the caller gets (0, 0).
		if (!found)
		{
			return PointF.Empty;
		}
		return ComputeLabelBounds((double)radius, (double)(middle + offset - visibleSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
	}

	private static RectangleF ComputeLabelBounds(double radius, double angle, SizeF labelSize, float endAngle, float sweepAngle, float explosion)
	{
		// % keeps the sign, so the angle stays in (-360, 360); for example, -400 becomes -40.
		angle %= 360d;
		double radians = angle * Math.PI / 180d;
		// The anchor sits at 97% of the radius, just inside the rim.
		radius -= radius * 0.03;
		double x = radius * Math.Cos(radians);
		double y = radius * Math.Sin(radians);
		// The x and y corrections keep the rectangle's corner on the anchor point, with the body
		// extending inward.
		if ((angle < 90d && angle > -90d) || angle < -270d)
		{
			x -= labelSize.Width;
		}
		if (angle > -180d && angle < 0d)
		{
			y += labelSize.Height;
		}
		// The explosion shift uses the slice's mid-angle, not the trial angle, so every trial
		// moves by the same amount.
		radians = (endAngle - sweepAngle / 2f) * Math.PI / 180d % (2d * Math.PI);
		double shiftX = explosion * Math.Cos(radians);
		double shiftY = explosion * Math.Sin(radians);
		x += shiftX;
		y += shiftY;
		// Example: radius 100, angle -45, size 40×20, no explosion gives r 97 and point (68.59,
		// -68.59), then the rectangle (28.59, -48.59, 40, 20).
		return new RectangleF((float)x, (float)y, labelSize.Width, labelSize.Height);
	}

	private static void UpdateEdgeEndpoints(ChartSeries2 series, double length)
	{
		SampleCollection2 points = series.Points();
		double edgeLength = length * LabelScale;
		// points is fetched before this check, so the series is read even when disabled.
		if (!series.IsEnabled())
		{
			return;
		}
		int num = 0;
		while (num < points.Count)
		{
			// Only BestFit labels get endpoints; a label whose ElbowPoint is already set keeps it.
			if (points.GetSample(num).GetFooterElement().GetAnchor() == LabelPosition.BestFit)
			{
				LayoutNode node = points.GetSample(num);
				DataLabelRenderer label = node.GetFooterElement();
				label.IsRotated = true;
				if (label.ElbowPoint.IsEmpty)
				{
					if (label.IsFacingLeft())
					{
						// Facing left, the line leaves the label's right-middle and the elbow lies
						// edgeLength further right; otherwise the left side is used.
						label.EdgePoint = new PointF(label.LabelBounds.Right, label.LabelBounds.Top + label.LabelBounds.Height / 2f);
						label.ElbowPoint = new PointF(label.LabelBounds.Right + (float)edgeLength, label.EdgePoint.Y);
					}
					else
					{
						label.EdgePoint = new PointF(label.LabelBounds.X, label.LabelBounds.Y + label.LabelBounds.Height / 2f);
						label.ElbowPoint = new PointF(label.LabelBounds.X - (float)edgeLength, label.EdgePoint.Y);
					}
				}
			}
			num++;
		}
	}

	private static void OffsetLabels(ChartSeries2 series, double length, ArrayList groups)
	{
		double edgeLength = length * LabelScale;
		// Because shift equals edgeLength, the horizontal gap from the anchor ranges from
		// edgeLength to 2 × edgeLength.
		double shift = edgeLength;
		int num2 = 0;
		while (num2 < groups.Count)
		{
			ArrayList group = (ArrayList)groups[num2];
			int num3 = 0;
			while (num3 < group.Count)
			{
				// Group entries must be boxed ints; other values fail at the unboxing cast.
				LayoutNode node = series.Points().GetSample((int)group[num3]);
				DataLabelRenderer label = node.GetFooterElement();
				label.IsRotated = true;
				if (label.ElbowPoint.IsEmpty)
				{
					if (label.IsFacingLeft())
					{
						// Math.Cos reads Angle as radians. With edgeLength 10 and Angle 0, a
						// right-facing label starts at anchor.X + 20.
						label.LabelBounds.X = (float)(label.AnchorPoint.X - label.LabelBounds.Width - edgeLength - shift * Math.Abs(Math.Cos(label.Angle)));
					}
					else
					{
						label.LabelBounds.X = (float)(label.AnchorPoint.X + edgeLength + shift * Math.Abs(Math.Cos(label.Angle)));
					}
					if (label.IsInUpperArc())
					{
						// The label is vertically centred on a point shifted by shift × |sin
						// Angle| from the anchor.
						label.LabelBounds.Y = (float)(label.AnchorPoint.Y + shift * Math.Abs(Math.Sin(label.Angle)) - label.LabelBounds.Height / 2f);
					}
					else
					{
						label.LabelBounds.Y = (float)(label.AnchorPoint.Y - shift * Math.Abs(Math.Sin(label.Angle)) - label.LabelBounds.Height / 2f);
					}
					if (label.IsFacingLeft())
					{
						label.EdgePoint = new PointF(label.LabelBounds.Right, label.LabelBounds.Top + label.LabelBounds.Height / 2f);
						label.ElbowPoint = new PointF(label.LabelBounds.Right + (float)edgeLength, label.EdgePoint.Y);
					}
					else
					{
						label.EdgePoint = new PointF(label.LabelBounds.X, label.LabelBounds.Y + label.LabelBounds.Height / 2f);
						label.ElbowPoint = new PointF(label.LabelBounds.X - (float)edgeLength, label.EdgePoint.Y);
					}
				}
				num3++;
			}
			num2++;
		}
	}

	private static void OffsetMatchingLabels(ChartSeries2 series, double length, ArrayList groups, ArrayList excluded)
	{
		double edgeLength = length * LabelScale;
		int num2 = 0;
		while (num2 < groups.Count)
		{
			ArrayList group = (ArrayList)groups[num2];
			int num3 = 0;
			while (num3 < group.Count)
			{
				int match = 0;
				// Linear search in excluded; match equals excluded.Count only when the index is
				// absent.
				while (match < excluded.Count && (int)group[num3] != (int)excluded[match])
				{
					match++;
				}
				if (match == excluded.Count)
				{
					LayoutNode node = series.Points().GetSample((int)group[num3]);
					DataLabelRenderer label = node.GetFooterElement();
					// Endpoints are rebuilt from current LabelBounds even when an elbow already
					// exists, and IsRotated is left as it is.
					if (label.IsFacingLeft())
					{
						label.EdgePoint = new PointF(label.LabelBounds.Right, label.LabelBounds.Top + label.LabelBounds.Height / 2f);
						label.ElbowPoint = new PointF(label.LabelBounds.Right + (float)edgeLength, label.EdgePoint.Y);
					}
					else
					{
						label.EdgePoint = new PointF(label.LabelBounds.X, label.LabelBounds.Y + label.LabelBounds.Height / 2f);
						label.ElbowPoint = new PointF(label.LabelBounds.X - (float)edgeLength, label.EdgePoint.Y);
					}
				}
				num3++;
			}
			num2++;
		}
	}

	private static void ApplyLabelLayout(ChartSeries2 series, ArrayList groups, Rectangle plotArea, Rectangle chartArea, ArrayList indices)
	{
		int num = 0;
		while (num < groups.Count)
		{
			ArrayList group = (ArrayList)groups[num];
			ArrangeBlocks(series, group, plotArea, chartArea, indices);
			num++;
		}
		int num2 = 0;
		// indices is read only after every group has gone through ArrangeBlocks.
		while (num2 < indices.Count)
		{
			DataLabelRenderer label = series.Points().GetSample((int)indices[num2]).GetFooterElement();
			// Emptying EdgePoint and ElbowPoint lets UpdateEdgeEndpoints or OffsetLabels set them
			// again later.
			label.LabelBounds = label.innerBounds;
			label.EdgePoint = PointF.Empty;
			label.ElbowPoint = PointF.Empty;
			num2++;
		}
	}
}
