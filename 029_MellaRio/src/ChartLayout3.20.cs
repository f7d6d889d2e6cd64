using System;
using System.Drawing;

using System.Drawing.Drawing2D;

internal partial struct ChartLayout3
{
	/// <summary>
	/// Fills and outlines the quadrilateral front[0], back[0], back[1], front[1], choosing between
	/// the plain brush and the 2/3-factor brush from the angle returned by renderer.Padding() and
	/// where the back edge lies; any missing argument draws nothing.
	/// </summary>
	private static void DrawSliceOutline(Canvas context, PageRenderer2 renderer, DataPoint point, PointF[] front, PointF[] back)
	{
		if (front == null || back == null || point == null)
		{
			return;
		}
		BrushFactory brushFactory = point.GetBrushFactory();
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(new PointF[4]
		{
			front[0],
			back[0],
			back[1],
			front[1]
		});
		path.CloseAllFigures();
		Brush brush = brushFactory.CreateBrush(path);
		// Angles matched by none of the branches below, including values outside 0..360, keep the
		// plain brush created above.
		int angle = renderer.Padding();
		if (angle == 0 || angle == 360 || angle == 180)
		{
			// At 0/360 and at 180 the same Y test picks opposite brushes, so the shading flips
			// when the view is turned half way.
			bool level = angle == 0 || angle == 360;
			brush.Dispose();
			if (back[1].Y > back[0].Y)
			{
				brush = level ? brushFactory.CreateBrush(path, 2f / 3f) : brushFactory.CreateBrush(path);
			}
			else
			{
				brush = level ? brushFactory.CreateBrush(path) : brushFactory.CreateBrush(path, 2f / 3f);
			}
		}
		else if (angle == 90 || angle == 270)
		{
			brush.Dispose();
			if (back[0].Y > front[0].Y)
			{
				brush = brushFactory.CreateBrush(path);
			}
			else
			{
				brush = brushFactory.CreateBrush(path, 2f / 3f);
			}
		}
		else if (front[1].X != back[1].X && front[1].Y != back[1].Y)
		{
			// Y is negated to get an upward axis, then the line through front[1] and back[1] is
			// tested against back[0]. Example: front[1]=(10,20), back[1]=(20,10) gives slope 1 and
			// intercept -30; back[0]=(15,5) gives pointY -5 > lineY -15, so at 45 degrees the 2/3
			// brush is used.
			float origin = 0f;
			float slope = (origin - front[1].Y - (origin - back[1].Y)) / (front[1].X - back[1].X);
			float intercept = origin - back[1].Y - slope * back[1].X;
			float pointY = origin - back[0].Y;
			float lineY = slope * back[0].X + intercept;
			if ((angle > 0 && angle < 90) || (angle > 270 && angle < 360))
			{
				brush.Dispose();
				brush = pointY > lineY ? brushFactory.CreateBrush(path, 2f / 3f) : brushFactory.CreateBrush(path);
			}
			else if (angle > 90 && angle < 270)
			{
				brush.Dispose();
				brush = pointY < lineY ? brushFactory.CreateBrush(path, 2f / 3f) : brushFactory.CreateBrush(path);
			}
		}
		context.FillPath(brush, path);
		Pen pen = point.GetBorder().CreatePen(path);
		context.DrawLine(pen, front[0], back[0]);
		context.DrawLine(pen, back[0], back[1]);
		context.DrawLine(pen, back[1], front[1]);
		context.DrawLine(pen, front[1], front[0]);
		brush.Dispose();
		pen.Dispose();
		path.Dispose();
	}

	/// <summary>
	/// Turns a label's box and its slot index into an anchor point, moved up or down by
	/// 2*CellTextRenderer.Padding+1 depending on above.
	/// </summary>
	private static PointF ComputeLabelAnchor(PageRenderer2 renderer, float left, float width, float position, float labelWidth, float labelHeight, int index, int count, bool above)
	{
		PointF result = default(PointF);
		float offsetX = 0f;
		float offsetY = 0f;
		// Angles are bucketed by 45 degrees; 360 falls in bucket 8 with 0..44.
		switch (renderer.Padding() / 45)
		{
		case 0:
		case 7:
		case 8:
			offsetX = labelWidth / 2f;
			break;
		case 1:
		case 2:
			offsetX = labelWidth;
			offsetY = labelHeight / 2f;
			break;
		case 3:
		case 4:
			offsetX = labelWidth / 2f;
			offsetY = labelHeight;
			break;
		case 5:
		case 6:
			offsetY = labelHeight / 2f;
			break;
		}
		float center = renderer.HeaderStyle().GetCenter();
		position += offsetX;
		AxisScale3 scale = renderer.CenterMargin();
		float gap = labelHeight * renderer.CellHeight() / 100f;
		float step = renderer.HeaderStyle().GetLength() / count;
		float half = count / 2f;
		if (scale.IsReversed())
		{
			// With a reversed scale the slot order is mirrored, e.g. count 4 turns index 1 into 4.
			index = count + 1 - index;
		}
		float depth;
		int corner;
		// A reversed scale always takes this branch, whatever the mirrored index is.
		if (index > half || scale.IsReversed())
		{
			// Example: count 4 (half 2), index 3, step 10, gap 0, labelHeight 6, offsetY 0 gives
			// depth ((1*10)-0-6+0)*2 = 8.
			depth = ((index - half) * step - gap / 2f - labelHeight + offsetY) * 2f;
			// The corner is 2 or 3 in this branch and 0 or 1 in the other, chosen by the side of
			// the centre the label sits on.
			corner = position <= center ? 3 : 2;
		}
		else
		{
			depth = ((half - index) * step + gap / 2f + labelHeight - offsetY) * 2f;
			corner = position <= center ? 0 : 1;
		}
		float distance = position <= center ? 2f * (center - position) : 2f * (position - center);
		result = GetCornerPoint(renderer, left + width, distance, depth, corner);
		float shift = 2 * CellTextRenderer.Padding + 1;
		if (above)
		{
			result.Y -= shift;
			return result;
		}
		result.Y += shift;
		return result;
	}

	/// <summary>
	/// Returns how much of the largest excursion on the point's side of crossesAt is left after the
	/// point's own distance, as a fraction.
	/// </summary>
	internal static double ComputeOverlapRatio(DataPoint point)
	{
		double maxAbove = 0.0;
		double maxBelow = 0.0;
		AxisScale3 scale = point.GetRenderer().TopMargin();
		double crossesAt = scale.GetCrossesAt();
		SegmentCollection sheets = point.GetRenderer().Sheets();
		int pointCount = sheets.GetMaxPointCount();
		// Every position up to the longest series is scanned.
		for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
		{
			for (int seriesIndex = 0; seriesIndex < sheets.Count; seriesIndex++)
			{
				DataPoint other = sheets.GetSeries(seriesIndex).GetPoints().GetPoint(pointIndex);
				if (other == null)
				{
					continue;
				}
				// The above and below maxima are kept apart, so a value equal to crossesAt counts
				// toward neither.
				double value = other.GetValue();
				if (value > crossesAt && maxAbove < value - crossesAt)
				{
					maxAbove = value - crossesAt;
				}
				if (value < crossesAt && maxBelow < crossesAt - value)
				{
					maxBelow = crossesAt - value;
				}
			}
		}
		// Example: crossesAt 0, maxAbove 10 and a normalized value of 4 give (10-4)/10 = 0.6.
		double scaled = scale.Normalize(point.GetValue());
		if (point.GetValue() >= crossesAt)
		{
			// With no value on this side the ratio is 1.0, which avoids a zero divisor.
			if (maxAbove == 0.0)
			{
				return 1.0;
			}
			return (maxAbove - (scaled - crossesAt)) / maxAbove;
		}
		if (maxBelow == 0.0)
		{
			return 1.0;
		}
		return (maxBelow - (crossesAt - scaled)) / maxBelow;
	}

	/// <summary>
	/// Splits the values at one index into a positive sum and a negative sum; zeros are added to
	/// neither.
	/// </summary>
	internal static void SumValuesAtIndex(SegmentCollection series, int index, out double positive, out double negative)
	{
		positive = 0.0;
		negative = 0.0;
		for (int i = 0; i < series.Count; i++)
		{
			DataSeries2 current = series.GetSeries(i);
			// A series holding fewer than index + 1 points is skipped.
			DataPoint item = current.GetPoints().GetPoint(index);
			if (item == null)
			{
				continue;
			}
			double value = item.GetValue();
			if (value > 0.0)
			{
				positive += value;
			}
			if (value < 0.0)
			{
				negative += value;
			}
		}
	}

	/// <summary>
	/// Finds the largest positive stack and the most negative stack over all indexes. Both start at
	/// 0, so maximum is never below 0 and minimum never above 0; e.g. values 3, -2 and 5 at one
	/// index give 8 and -2.
	/// </summary>
	internal static void GetValueRange(SegmentCollection series, int index, out double maximum, out double minimum)
	{
		maximum = 0.0;
		minimum = 0.0;
		int count = series.GetMaxPointCount();
		for (int i = 0; i < count; i++)
		{
			SumValuesAtIndex(series, i, out var positive, out var negative);
			if (positive > maximum)
			{
				maximum = positive;
			}
			if (negative < minimum)
			{
				minimum = negative;
			}
		}
	}

	private static void DrawCalloutBox(Canvas context, DataPoint point, PageRenderer2 renderer, float start, float length, float size, float origin, float offset, float outerRatio, float innerRatio)
	{
		// Slots 0..3 hold the inner corners and slots 4..7 the outer ones, which are moved down by
		// offset.
		PointF[] corners = new PointF[8];
		float center = renderer.HeaderStyle().GetCenter();
		point.GetCollection().GetPoint();
		int sideOffset = 3;
		PointF corner = PointF.Empty;
		// Narrowed spans are centred in the slot: start 0, length 100 and ratio 0.5 start at 25,
		// and the second pass starts at 75.
		float outerPosition = start + length * (1f - outerRatio) / 2f;
		float innerPosition = start + length * (1f - innerRatio) / 2f;
		// The first pass fills slots 0, 3, 4 and 7 for the near edge. sideOffset then becomes 1,
		// so the second pass fills 1, 2, 5 and 6 for the far edge.
		for (int i = 0; i < 2; i++)
		{
			if (outerPosition <= center)
			{
				float distance = 2f * (center - outerPosition);
				corner = GetCornerPoint(renderer, origin, distance, size * outerRatio, 0);
				corners[i + 4].X = corner.X;
				corners[i + 4].Y = corner.Y + offset;
				corner = GetCornerPoint(renderer, origin, distance, size * outerRatio, 3);
				corners[i + sideOffset + 4].X = corner.X;
				corners[i + sideOffset + 4].Y = corner.Y + offset;
			}
			else
			{
				float distance = 2f * (outerPosition - center);
				corner = GetCornerPoint(renderer, origin, distance, size * outerRatio, 1);
				corners[i + 4].X = corner.X;
				corners[i + 4].Y = corner.Y + offset;
				corner = GetCornerPoint(renderer, origin, distance, size * outerRatio, 2);
				corners[i + sideOffset + 4].X = corner.X;
				corners[i + sideOffset + 4].Y = corner.Y + offset;
			}
			if (innerPosition <= center)
			{
				float distance = 2f * (center - innerPosition);
				corners[i] = GetCornerPoint(renderer, origin, distance, size * innerRatio, 0);
				corners[i + sideOffset] = GetCornerPoint(renderer, origin, distance, size * innerRatio, 3);
			}
			else
			{
				float distance = 2f * (innerPosition - center);
				corners[i] = GetCornerPoint(renderer, origin, distance, size * innerRatio, 1);
				corners[i + sideOffset] = GetCornerPoint(renderer, origin, distance, size * innerRatio, 2);
			}
			sideOffset = 1;
			innerPosition += length * innerRatio;
			outerPosition += length * outerRatio;
		}
		DrawCuboid(context, renderer, point, corners, offset);
	}
}
