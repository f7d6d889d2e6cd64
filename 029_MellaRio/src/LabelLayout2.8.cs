/*
 * Lays out and draws stacked 3D columns over a date category axis, then places each point's label
 * over its column. LayoutDateColumns walks each date category and each series, turning point
 * values into a start and length along the value axis. InsertByTotal keeps each category's pieces
 * ordered by far end, so DrawBarShape paints them in that order. Label centers are collected
 * during layout and handed to DrawPlacedLabels only after every category's columns are drawn, so
 * text lands on top of all shapes.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
	private static void LayoutDateColumns(Canvas g, PageRenderer2 page, float baseline, double gapRatio)
	{
		SegmentCollection sheets = page.Sheets();
		AxisScale3 valueAxis = page.TopMargin();
		AxisScale3 categoryAxis = page.LeftMargin();
		ArrayList labels = new ArrayList();
		// The axis bounds are cast to int, so dates are handled as whole numbers in the axis base
		// unit.
		int maximum = (int)categoryAxis.Maximum();
		int minimum = (int)categoryAxis.Minimum();
		ScaleInfo unit = categoryAxis.BaseUnit();
		// Adding one makes both ends inclusive, so a range from minimum to maximum of 11 units
		// gives 12 slots.
		int categoryCount = AxisGridPainter.CountMonthsBetween(unit, maximum, minimum, page.IsPrintable()) + 1;
		float categoryWidth = page.HeaderStyle().Width() / categoryCount;
		float barWidth = page.HeaderStyle().Length(true, categoryCount, 1);
		float depth = page.HeaderStyle().Depth();
		float gap = barWidth * page.PageWidth() / 100f;
		ArrayList categories = LayoutSolver.GetDateGrouping(page.Sheets().Categories(), page.IsPrintable());
		int count = categories.Count;

		for (int x = 0; x < count; x++)
		{
			ArrayList stack = new ArrayList();
			int date = int.Parse(categories[x].ToString());
			date = AxisGridPainter.TruncateDate(unit, date, page.IsPrintable());
			int offset = AxisGridPainter.CountMonthsBetween(unit, date, (int)categoryAxis.Minimum(), page.IsPrintable());
			float left = (float)(categoryWidth * offset);
			float position = left + gap / 2f;
			// The slot offset is mirrored from the right edge, so later dates end up further left
			// of Right().
			position = page.HeaderStyle().Right() - position;
			IList seriesList = sheets.Series();

			for (int s = 0; s < seriesList.Count; s++)
			{
				DataSeries2 series = (DataSeries2)seriesList[s];
				int seriesIndex = series.Index();
				PointCollection points = series.Points();
				int pointIndex = x;
				// On a reversed category axis the column in slot x reads its points from the
				// opposite end of the category list.
				if (categoryAxis.IsReversed())
					pointIndex = count - 1 - pointIndex;

				DataPoint point = points.PointAt(pointIndex);
				if (point == null || point.IsBlank())
					continue;

				// A category whose stack total is zero is skipped, which also keeps the divisions
				// below from dividing by zero.
				double total = GeometryHelper2.GetStackTotal(seriesList, pointIndex);
				if (total == 0d)
					continue;

				double value = point.Value();
				double cumulative;
				// TryGetStackOffset may rewrite value through ref and yields the running stack
				// sum; when it fails, the point gets neither a shape nor a label.
				if (!GeometryHelper2.TryGetStackOffset(ref value, out cumulative, seriesList, s, pointIndex, valueAxis, total))
					continue;

				// Scales by share of the total over the axis range, times Length(): value 30,
				// total 120, range 0 to 100 and Length 200 give 30*100/120/100*200 = 50.
				float length = (float)value * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * page.HeaderStyle().Length();
				float end = (float)cumulative * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * page.HeaderStyle().Length();
				float start;
				if (valueAxis.IsReversed())
				{
					// With the same numbers and cumulative 60, end is 100, so start sits 50 from
					// the baseline. On a reversed axis that offset is subtracted and the length is
					// negated so the piece grows the other way.
					start = baseline - (end - length);
					length = -length;
				}
				else
				{
					start = baseline + (end - length);
				}

				// The slots hold point, position, start, length and cumulative in that order; the
				// drawing loop below unboxes them by these indexes and types.
				object[] entry = new object[5] { point, position, start, length, cumulative };
				InsertByTotal(value, entry, stack, valueAxis);

				PointF center = ComputeCenterLabelPoint(page, position, barWidth, depth, start, length);
				labels.Add(new object[3] { seriesIndex, pointIndex, center });
			}

			for (int k = 0; k < stack.Count; k++)
			{
				object[] entry = (object[])stack[k];
				DataPoint point = (DataPoint)entry[0];
				DrawBarShape(g, point, page, (float)entry[1], barWidth, depth, (float)entry[2], (float)entry[3], (double)entry[4]);
			}
			stack.Clear();
		}

		DrawPlacedLabels(g, page, labels);
	}

	private static void InsertByTotal(double value, object[] entry, ArrayList entries, AxisScale3 axis)
	{
		// Prepare is called on the axis before the tie rule reads IsReversed().
		axis.Prepare();
		// The sort key is the piece's far end, start plus length, not the value passed in.
		float total = (float)entry[2] + (float)entry[3];
		if (entries.Count == 0)
		{
			entries.Add(entry);
			return;
		}

		int j = 0;
		while (j < entries.Count)
		{
			object[] current = (object[])entries[j];
			float currentTotal = (float)current[2] + (float)current[3];
			if (total < currentTotal)
			{
				entries.Insert(j, entry);
				return;
			}
			if (total == currentTotal)
			{
				// On equal far ends a negative value goes before the matching entry and a positive
				// one after; a reversed axis swaps this.
				bool before = axis.IsReversed() ? value > 0d : value < 0d;
				entries.Insert(before ? j : j + 1, entry);
				return;
			}
			// Reaching the last entry without a larger key appends, so the list stays ascending by
			// far end.
			if (j == entries.Count - 1)
			{
				entries.Add(entry);
				return;
			}
			j++;
		}
	}

	private static PointF ComputeEndLabelPoint(PageRenderer2 page, float position, float width, float depth, float start, float length)
	{
		float end = start + length;
		float baseline = page.HeaderStyle().Baseline();
		float height;
		int corner;
		// The corner depends on which side of the baseline the end lies and on whether the piece
		// runs up or down. Height is twice the distance from the baseline.
		if (end <= baseline)
		{
			height = 2f * (baseline - end);
			corner = start > end ? 0 : 3;
		}
		else
		{
			corner = start > end ? 1 : 2;
			height = 2f * (end - baseline);
		}
		PointF anchor = ChartLayout3.GetCornerPoint(page, position, height, depth, corner);

		PointF reference = ChartLayout3.GetCornerPoint(page, position, 1f, depth, 0);
		// X comes from the chosen corner, while Y is taken from a height-1 corner and moved up by
		// half the width plus the depth's sine offset at Gap() degrees.
		float shift = depth * (float)Math.Sin(page.Gap() * Math.PI / 180d);
		return new PointF(anchor.X, reference.Y - (width + shift) / 2f);
	}

	private static PointF ComputeCenterLabelPoint(PageRenderer2 page, float position, float width, float depth, float start, float length)
	{
		// Moving start to the piece's midpoint centers the label along the bar; corner 0 is used
		// at or below the baseline and corner 1 above it.
		start += length / 2f;
		float height;
		float baseline = page.HeaderStyle().Baseline();
		if (start <= baseline)
		{
			height = 2f * (baseline - start);
			return ChartLayout3.GetCornerPoint(page, position - width / 2f, height, depth, 0);
		}
		height = 2f * (start - baseline);
		return ChartLayout3.GetCornerPoint(page, position - width / 2f, height, depth, 1);
	}

	private static void DrawPlacedLabels(Canvas g, PageRenderer2 page, ArrayList labels)
	{
		SegmentCollection sheets = page.Sheets();
		for (int b = 0; b < labels.Count; b++)
		{
			object[] entry = (object[])labels[b];
			int seriesIndex = (int)entry[0];
			int pointIndex = (int)entry[1];
			PointF center = (PointF)entry[2];
			LabelElement label = sheets.SeriesAt(seriesIndex).Points().PointAt(pointIndex).Label();
			// The measured size is centered on the stored point, and each coordinate is truncated
			// to int.
			SizeF size = CellTextRenderer.MeasureCellContent(g, page.LeftMargin(), sheets, seriesIndex, pointIndex, (int)page.HeaderStyle().Length());
			label.Frame().Bounds = new Rectangle((int)(center.X - size.Width / 2f), (int)(center.Y - size.Height / 2f), (int)size.Width, (int)size.Height);
			// Arrange runs after Bounds is set, and the text is then drawn into the TextBounds it
			// produces.
			label.Frame().Arrange();
			CellTextRenderer.DrawCellText(g, page.LeftMargin(), sheets, seriesIndex, pointIndex, label.Frame().TextBounds);
		}
	}

	private static void DrawBarShape(Canvas g, DataPoint point, PageRenderer2 page, float position, float width, float depth, float start, float length, double cumulative)
	{
		DataSeries2 series = point.Collection().Owner();
		double topRatio = 1d;
		double bottomRatio = 1d;
		LabelPosition2 shape = series.BarShape();

		switch (shape)
		{
		case LabelPosition2.PyramidToPoint:
		case LabelPosition2.ConeToPoint:
			if (series.IsStacked() || series.IsPercentStacked())
			{
				double positiveSum, negativeSum;
				ChartLayout3.SumValuesAtIndex(series.Values(), point.Index(), out positiveSum, out negativeSum);
				double total = point.Value() > 0d ? positiveSum : negativeSum;
				// For stacked tapers the top and bottom ratios are the share of the total still
				// above each end: total 100, cumulative 60 and value 20 give a top of 0.4 and a
				// bottom of 0.6.
				topRatio = total == 0d ? 1d : (total - cumulative) / total;
				bottomRatio = total == 0d ? 1d : (total - (cumulative - point.Value())) / total;
			}
			else
			{
				// An unstacked PyramidToPoint or ConeToPoint shape tapers fully, from a bottom
				// ratio of 1 to a top of 0.
				topRatio = 0d;
			}
			break;
		case LabelPosition2.PyramidToMax:
		case LabelPosition2.ConeToMax:
			if (series.IsStacked() || series.IsPercentStacked())
			{
				double upper, lower;
				// Stacked series take their total from the value range at this index, while
				// percent-stacked series take it from the positive and negative sums.
				if (series.IsStacked())
					ChartLayout3.GetValueRange(series.Values(), point.Index(), out upper, out lower);
				else
					ChartLayout3.SumValuesAtIndex(series.Values(), point.Index(), out upper, out lower);
				double total = point.Value() > 0d ? upper : lower;
				topRatio = total == 0d ? 1d : (total - cumulative) / total;
				bottomRatio = total == 0d ? 1d : (total - (cumulative - point.Value())) / total;
			}
			else
			{
				topRatio = (float)ChartLayout3.ComputeOverlapRatio(point);
				bottomRatio = 1d;
			}
			break;
		}

		// Flat-sided shapes are drawn as cube faces and round ones as curved segments, both with
		// the ratios found above.
		switch (shape)
		{
		case LabelPosition2.Box:
		case LabelPosition2.PyramidToPoint:
		case LabelPosition2.PyramidToMax:
			DrawCubeFaces(g, point, page, position, width, depth, start, length, (float)topRatio, (float)bottomRatio);
			break;
		case LabelPosition2.Cylinder:
		case LabelPosition2.ConeToPoint:
		case LabelPosition2.ConeToMax:
			BuildCurvedSegments(g, point, page, position, width, depth, start, length, (float)topRatio, (float)bottomRatio);
			break;
		}
	}
}
