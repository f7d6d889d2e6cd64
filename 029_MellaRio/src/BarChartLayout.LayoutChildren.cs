/*
 * Lays out a bar chart's labels and connectors one series at a time, using the preview's zoom,
 * axes and an angle read from ShadowSize. LayoutChildren works out the category step and bar
 * width, then walks series and categories in an order set by the angle and the FitToPage flags.
 * For each visible point it stores the node with points from BuildLabelPoints, plus a label
 * anchor. After each series it passes both lists to RenderConnectors and DrawNodes and clears
 * them, so they only ever hold one series. InsertSorted, OffsetPoint and ComputeNodePosition are
 * placement helpers, the last two built on GetCornerPoint.
 */
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	private static void LayoutChildren(Canvas A_0, PagePreview A_1, float A_2, double A_3)
	{
		SegmentCollection segments = A_1.PageListHost();
		LogarithmicAxis axis = A_1.RulerTopHost();
		LogarithmicAxis axis2 = A_1.HorizontalBar();
		LogarithmicAxis axis3 = A_1.CornerBarHost();
		float num = A_1.ZoomWidth() / 100f;
		float num2 = A_1.ZoomHeight() / 100f;
		ArrayList arrayList = new ArrayList();
		ValueRange gridLine = axis2.Kind();
		int @int = (int)axis2.BottomMargin();
		int int2 = (int)axis2.LeftMargin();
		bool flag = axis2.IsBetweenCategories() || A_1.IsPrinting();
		int categorySteps;
		// Between-category or printing layouts reserve one extra step and later shift each bar
		// half a step right. Otherwise the step count is clamped to at least 1, so the division
		// below never divides by zero.
		if (flag)
		{
			categorySteps = LabelRenderer.GetUnitDifference(gridLine, int2, @int, A_1.IsDirty()) + 1;
		}
		else
		{
			categorySteps = LabelRenderer.GetUnitDifference(gridLine, int2, @int, A_1.IsDirty());
			if (categorySteps == 0)
			{
				categorySteps = 1;
			}
		}
		float stepWidth = A_1.HeaderBandHost().Width() / categorySteps;
		// Example: a band width of 600 over 6 steps gives stepWidth 100. ZoomWidth 150 and
		// ZoomHeight 50 give num 1.5 and num2 0.5, so barWidth = 100 * 1.5 / 1.5 = 100.
		float barWidth = stepWidth * num / (1f + num2);
		ArrayList connectors = new ArrayList();
		IList series = segments.GetSortedCopy();
		ArrayList categories = ArrayConstantReader.FlattenNodes(A_1.PageListHost().PrimaryList, A_1.IsDirty());
		int categoryCount = categories.Count;
		int angle = A_1.ShadowSize();
		bool forward = (angle >= 0 && angle < 90) || (angle >= 180 && angle < 270);
		bool backward = (angle >= 90 && angle < 180) || (angle >= 270 && angle < 360);
		// Angles outside 0 to 359 fall in neither set, so nothing is laid out.
		if (!forward && !backward)
		{
			return;
		}
		bool reversed = forward ? (angle >= 180 && angle < 270) : (angle >= 270 && angle < 360);
		// corner picks point 0 of each label's point array for angles below 90 or from 270, else
		// point 1.
		int corner = (angle < 90 || angle >= 270) ? 0 : 1;
		for (int j = 0; j < series.Count; j++)
		{
			// Forward angles visit series from last to first (with 3 series, j = 0 gives seriesPos
			// 2); reversed and the third axis's FitToPage each flip that order again.
			int seriesPos = forward ? series.Count - 1 - j : j;
			if (reversed)
			{
				seriesPos = series.Count - 1 - seriesPos;
			}
			if (axis3.FitToPage())
			{
				seriesPos = series.Count - 1 - seriesPos;
			}
			ChartSeries2 chartSeries = (ChartSeries2)series[seriesPos];
			int seriesIndex = chartSeries.SeriesIndex();
			SampleCollection2 samples = chartSeries.Points();
			for (int k = 0; k < categoryCount; k++)
			{
				int categoryPos = k;
				if (reversed)
				{
					categoryPos = categoryCount - 1 - categoryPos;
				}
				// Category text must parse as an integer or int.Parse throws FormatException. The
				// value is snapped to the axis unit, and its step count from BottomMargin places
				// the bar's left edge.
				int value = int.Parse(categories[categoryPos].ToString());
				value = LabelRenderer.TruncateToUnit(gridLine, value, A_1.IsDirty());
				int steps = LabelRenderer.GetUnitDifference(gridLine, value, (int)axis2.BottomMargin(), A_1.IsDirty());
				float offset = stepWidth * steps;
				float left = A_1.HeaderBandHost().Left() + offset;
				if (flag)
				{
					left += stepWidth / 2f;
				}
				int sampleIndex = categoryPos;
				if (axis2.FitToPage())
				{
					sampleIndex = categoryCount - 1 - categoryPos;
				}
				LayoutNode node = samples.GetSample(sampleIndex);
				if (node == null || node.GetIsExpanded())
				{
					// Forward layouts keep a null placeholder for a missing or expanded sample, so
					// connector slots stay aligned with categories; backward layouts just skip it.
					if (forward)
					{
						connectors.Add(null);
					}
					continue;
				}
				double scaled = axis.ToLog(node.GetWidthValue());
				// The height is the gap from A_3 to the log-scaled value, as a fraction of the
				// value axis span, times the band's Inset.
				float height = (float)(A_3 - scaled) / (float)(axis.LeftMargin() - axis.BottomMargin()) * A_1.HeaderBandHost().Inset();
				if (axis.FitToPage())
				{
					height = -height;
				}
				object[] entry = new object[2];
				entry[0] = node;
				entry[1] = BuildLabelPoints(A_0, A_1, A_2, height, left, barWidth, seriesIndex + 1, series.Count);
				connectors.Add(entry);
				object[] label = new object[3];
				label[0] = seriesIndex;
				label[1] = sampleIndex;
				label[2] = ((PointF[])entry[1])[corner];
				arrayList.Add(label);
			}
			RenderConnectors(A_0, A_1, connectors);
			connectors.Clear();
			DrawNodes(A_0, A_1, arrayList);
			arrayList.Clear();
		}
	}

	private static void InsertSorted(double A_0, object[] A_1, ArrayList A_2, LogarithmicAxis A_3)
	{
		PagePreview preview = A_3.Owner2();
		// Adding 0.5 before the int cast rounds non-negative sums; for example, 10.3 + 4.4 = 14.7
		// becomes 15.
		int position = (int)((float)A_1[2] + (float)A_1[3] + 0.5);
		if (A_2.Count == 0)
		{
			A_2.Add(A_1);
			return;
		}
		for (int i = 0; i < A_2.Count; i++)
		{
			object[] other = (object[])A_2[i];
			int otherPosition = (int)((float)other[2] + (float)other[3] + 0.5);
			bool before;
			// A negative BorderSize keeps ascending position order, otherwise descending. Ties are
			// ordered by the sign of A_0, and FitToPage inverts that choice.
			if (preview.BorderSize() < 0)
			{
				if (position < otherPosition)
				{
					A_2.Insert(i, A_1);
					return;
				}
				if (position == otherPosition)
				{
					before = A_3.FitToPage() ? A_0 < 0.0 : A_0 > 0.0;
					A_2.Insert(before ? i : i + 1, A_1);
					return;
				}
			}
			else
			{
				if (position > otherPosition)
				{
					A_2.Insert(i, A_1);
					return;
				}
				if (position == otherPosition)
				{
					before = A_3.FitToPage() ? A_0 > 0.0 : A_0 < 0.0;
					A_2.Insert(before ? i : i + 1, A_1);
					return;
				}
			}
			// Reaching the last element without inserting appends the entry.
			if (i == A_2.Count - 1)
			{
				A_2.Add(A_1);
				return;
			}
		}
	}

	private static PointF OffsetPoint(PagePreview A_0, float A_1, float A_2, float A_3, float A_4, float A_5, bool A_6)
	{
		float half = A_2 / 2f;
		float bottom = A_0.HeaderBandHost().Top();
		A_1 += half;
		PointF empty = PointF.Empty;
		float length;
		if (A_1 <= bottom)
		{
			// The length is twice the distance from the shifted A_1 to the band Top; corner 0 is
			// used at or above Top, corner 1 below it.
			length = 2f * (bottom - A_1);
			empty = GetCornerPoint(A_0, A_4 + A_5, length, A_3, 0);
		}
		else
		{
			length = 2f * (A_1 - bottom);
			empty = GetCornerPoint(A_0, A_4 + A_5, length, A_3, 1);
		}
		// Example: a Padding of 2 gives 5, moving the point up by 5 when A_6 is true and down
		// otherwise.
		float padding = 2 * CellTextRenderer.Padding + 1;
		if (A_6)
		{
			empty.Y -= padding;
		}
		else
		{
			empty.Y += padding;
		}
		return empty;
	}

	internal static PointF ComputeNodePosition(PagePreview A_0, float A_1, float A_2, float A_3, float A_4, float A_5)
	{
		// A ShadowSize of 100 gives octant 2, so the shift is the full A_2 and A_3 is zeroed.
		// Octants outside 0 to 8 match no case and keep shift 0 and side 0.
		int octant = A_0.ShadowSize() / 45;
		float shift = 0f;
		int side = 0;
		switch (octant)
		{
		case 0:
		case 8:
			shift = A_2 / 2f;
			break;
		case 1:
		case 2:
			shift = A_2;
			A_3 = 0f;
			break;
		case 3:
			shift = A_2 / 2f;
			side = 1;
			break;
		case 4:
			shift = A_2 / 2f;
			side = 2;
			break;
		case 5:
		case 6:
			shift = 0f;
			A_3 = 0f;
			break;
		case 7:
			shift = A_2 / 2f;
			break;
		}
		float bottom = A_0.HeaderBandHost().Top();
		A_1 += shift;
		float length;
		int corner;
		if (A_1 <= bottom)
		{
			length = 2f * (bottom - A_1);
			// Octants 3 and 4 use corners 3 and 2 instead of 0 and 1. Unlike OffsetPoint, only
			// half of A_5 is added to A_4.
			corner = side != 0 ? 3 : 0;
		}
		else
		{
			length = 2f * (A_1 - bottom);
			corner = side != 0 ? 2 : 1;
		}
		return GetCornerPoint(A_0, A_4 + A_5 / 2f, length, A_3, corner);
	}

	internal static void DrawNodes(Canvas A_0, PagePreview A_1, ArrayList A_2)
	{
		SegmentCollection segments = A_1.PageListHost();
		for (int i = 0; i < A_2.Count; i++)
		{
			object[] entry = (object[])A_2[i];
			int seriesIndex = (int)entry[0];
			int sampleIndex = (int)entry[1];
			PointF point = (PointF)entry[2];
			bool hasPlacement = false;
			bool below = false;
			// Only 4-element entries carry a placement flag. LayoutChildren builds 3-element
			// entries, which are centred on their point.
			if (entry.Length == 4)
			{
				hasPlacement = true;
				below = (bool)entry[3];
			}
			DataLabelRenderer renderer = segments.SegmentAt(seriesIndex).Points().GetSample(sampleIndex).GetFooterElement();
			SizeF size = CellTextRenderer.MeasureContent(A_0, A_1.HorizontalBar(), segments, seriesIndex, sampleIndex, (int)A_1.HeaderBandHost().Width());
			float x = point.X - size.Width / 2f;
			float y = point.Y - size.Height / 2f;
			if (hasPlacement)
			{
				// With a flag, the label stays centred horizontally, but its bottom edge sits on
				// the point when below is true, or its top edge otherwise.
				y = below ? point.Y - size.Height : point.Y;
			}
			// The position is rounded and the size rounded up, so the bounds hold the measured
			// text; drawing then uses these same bounds.
			renderer.Source().Bounds = new Rectangle(RenderHelpers.RoundToInt(x), RenderHelpers.RoundToInt(y), RenderHelpers.CeilingToInt(size.Width), RenderHelpers.CeilingToInt(size.Height));
			renderer.Source().UpdateBounds();
			CellTextRenderer.DrawContentInRectangle(A_0, A_1.HorizontalBar(), segments, seriesIndex, sampleIndex, renderer.Source().Bounds);
		}
	}
}
