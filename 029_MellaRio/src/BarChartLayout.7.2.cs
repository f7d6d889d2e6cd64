/*
 * Works out where each data point's bar segment sits and passes the segments on to label layout.
 * LayoutRows uses raw values; LayoutColumns scales each value to a percent of the absolute sum at
 * that point index. Each one hands off to its Mirrored counterpart when the category axis reports
 * Orientation2.Date, which places rows by date period instead of by index. For every row the code
 * walks all series and skips empty or rejected points. It turns each value and offset into a start
 * and a signed length measured from a shared baseline, and InsertSegment keeps the row's segments
 * sorted by end coordinate. Sorted segments go to LayoutLabels one row at a time, while one label
 * anchor per point is gathered across all rows and given to DrawLabels once at the end.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Lays out one row per category index, from 0 to rowCount - 1, using the absolute values of
	/// the points. The baseline is computed here even for the date path, so both paths measure from
	/// the same origin.
	/// </summary>
	internal static void LayoutRows(Canvas context, ChartData chart, double scale, int rowCount)
	{
		SeriesCollection seriesCollection = chart.GetPictures();
		AxisScale2 valueAxis = chart.GetRightSection();
		AxisScale2 categoryAxis = chart.GetTopSection();
		// The baseline is header.fzv() plus the share of the value span that one bound takes,
		// scaled by header.fzx(). For example, if the two bounds are 100 and -50 and the flag is
		// clear, |-50 / 150| = 1/3, so the baseline is fzv() + fzx() / 3.
		float baseline = 0f;
		if (chart.GetRightSection().__n2c624232cdd221771294dfbb())
		{
			baseline = chart.GetHeader().fzv() + (float)Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * chart.GetHeader().fzx();
		}
		else
		{
			baseline = chart.GetHeader().fzv() + (float)Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * chart.GetHeader().fzx();
		}
		// A date category axis needs rows placed by calendar period, so all layout for it moves to
		// LayoutRowsMirrored and this method stops here.
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation2.Date)
		{
			LayoutRowsMirrored(context, chart, baseline, scale);
			return;
		}
		ArrayList points = new ArrayList();
		// Each row gets an equal share of header.fzz(). The first gap is a zoom percentage of the
		// bar width: with barWidth 20 and zoom 50, gapWidth is 10.
		float rowHeight = chart.GetHeader().fzz() / rowCount;
		float barWidth = chart.GetHeader().fzx(true, rowCount, 1);
		float depth = chart.GetHeader().gac();
		float gapWidth = barWidth * chart.GetZoom() / 100f;
		for (int row = 0; row < rowCount; row++)
		{
			ArrayList segments = new ArrayList();
			IList ranges = seriesCollection.apbe();
			for (int seriesIndex = 0; seriesIndex < ranges.Count; seriesIndex++)
			{
				DataSeries3 series = (DataSeries3)ranges[seriesIndex];
				int column = series.laq();
				// Rows are measured back from header.fzw(). With rowHeight 40, row 2 and gapWidth
				// 10, the position is fzw() - 85.
				float position = rowHeight * row + gapWidth / 2f;
				position = chart.GetHeader().fzw() - position;
				SeriesCollection2 values = series.lac();
				// When the category axis flag is set, the data order is reversed against the rows:
				// with rowCount 5, row 0 reads point 4.
				int pointIndex = row;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					pointIndex = rowCount - 1 - pointIndex;
				}
				DataPoint3 point = values.GetItem(pointIndex);
				// Missing points, and points for which either of the two point flags is true, get
				// neither a segment nor a label anchor.
				if (point == null || point.__n5feceb66ffc86f38d952786c() || point.vup())
				{
					continue;
				}
				double value = point.__n8527a891e224136950ff32ca();
				double offset;
				// DistributeWithinLimits may change value and supplies the offset that the segment
				// ends at. A false result drops the point entirely.
				if (!ChartRenderHelper.DistributeWithinLimits(ref value, out offset, ranges, seriesIndex, pointIndex, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4()))
				{
					continue;
				}
				// Both value and offset are turned into lengths along header.fzx() over the span
				// between the two axis bounds. Value 30 and offset 50 over a span of 150 with
				// fzx() 300 give length 60 and offsetLength 100.
				float length = (float)value / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.GetHeader().fzx();
				float offsetLength = (float)offset / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.GetHeader().fzx();
				float start;
				// The segment runs from offsetLength - length up to offsetLength from the
				// baseline. In the example that is baseline + 40 to baseline + 100. The flagged
				// branch mirrors this to baseline - 40 with length -60, so it ends at baseline -
				// 100.
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					start = baseline - (offsetLength - length);
					length = -length;
				}
				else
				{
					start = baseline + (offsetLength - length);
				}
				// Segment layout is fixed: point, position, start, length, offset. The loop below
				// casts by these indices, so the order and types must not change.
				object[] segment = new object[5]
				{
					point,
					position,
					start,
					length,
					offset
				};
				// InsertSegment keeps this row's list ordered by start + length, and that order
				// decides the order of the LayoutLabels calls.
				InsertSegment(value, segment, segments, valueAxis);
				PointF labelPoint = ComputeEdgeLabelPoint(chart, position, barWidth, depth, start, length);
				// Each anchor entry is column, point index, label point. The point index is the
				// possibly reversed data index, not the row.
				points.Add(new object[3]
				{
					column,
					pointIndex,
					labelPoint
				});
			}
			// Labels for a row are laid out only after every series has been placed for it, so the
			// sorted order covers the whole row.
			for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
			{
				object[] segment = (object[])segments[segmentIndex];
				DataPoint3 segmentPoint = (DataPoint3)segment[0];
				LayoutLabels(context, segmentPoint, chart, (float)segment[1], barWidth, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
			}
			segments.Clear();
		}
		// Anchors from all rows are drawn in one pass after all segment labels.
		DrawLabels(context, chart, points);
	}

	/// <summary>
	/// Date variant of LayoutRows. The row count comes from the number of date units between the
	/// two category bounds, and each point's row comes from its date's period rather than its list
	/// position.
	/// </summary>
	private static void LayoutRowsMirrored(Canvas context, ChartData chart, float baseline, double scale)
	{
		SeriesCollection seriesCollection = chart.GetPictures();
		_ = seriesCollection.Count;
		AxisScale2 valueAxis = chart.GetRightSection();
		AxisScale2 categoryAxis = chart.GetTopSection();
		ArrayList points = new ArrayList();
		int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		ScaleInfo scaleInfo = categoryAxis.__n86e50149658661312a9e0b35();
		// The row count includes both ends, so bounds one unit apart give 2 rows.
		int rowCount = LabelRenderer2.DiffDatesByUnit(scaleInfo, maximum, minimum, chart.GetIsLocked()) + 1;
		float rowHeight = chart.GetHeader().fzz() / rowCount;
		float barWidth = chart.GetHeader().fzx(true, rowCount, 1);
		float depth = chart.GetHeader().gac();
		float gapWidth = barWidth * chart.GetZoom() / 100f;
		// The list of dates comes from ListHelper.fyz, and the point index is taken from its
		// position in that list.
		ArrayList dates = ListHelper.fyz((IList)chart.GetPictures().apav(), chart.GetIsLocked());
		int count = dates.Count;
		for (int dateIndex = 0; dateIndex < count; dateIndex++)
		{
			ArrayList segments = new ArrayList();
			// Each entry is parsed as an integer through its text. Text that is not an integer
			// makes int.Parse throw.
			int date = int.Parse(dates[dateIndex].ToString());
			date = LabelRenderer2.GetPeriodStart(scaleInfo, date, chart.GetIsLocked());
			// The date is snapped to its period start and counted in units from the category
			// bound. Dates that skip periods therefore leave empty rows, and two dates in one
			// period share a row.
			int periodIndex = LabelRenderer2.DiffDatesByUnit(scaleInfo, date, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.GetIsLocked());
			float rowOffset = (float)(rowHeight * periodIndex);
			float position = rowOffset + gapWidth / 2f;
			position = chart.GetHeader().fzw() - position;
			IList ranges = seriesCollection.apbe();
			for (int seriesIndex = 0; seriesIndex < ranges.Count; seriesIndex++)
			{
				DataSeries3 series = (DataSeries3)ranges[seriesIndex];
				int column = series.laq();
				SeriesCollection2 values = series.lac();
				// The reversal here uses the date count, not rowCount, because points are indexed
				// by date list position.
				int pointIndex = dateIndex;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					pointIndex = count - 1 - pointIndex;
				}
				DataPoint3 point = values.GetItem(pointIndex);
				if (point == null || point.__n5feceb66ffc86f38d952786c() || point.vup())
				{
					continue;
				}
				double value = point.__n8527a891e224136950ff32ca();
				double offset;
				if (!ChartRenderHelper.DistributeWithinLimits(ref value, out offset, ranges, seriesIndex, pointIndex, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4()))
				{
					continue;
				}
				float length = (float)value / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.GetHeader().fzx();
				float offsetLength = (float)offset / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.GetHeader().fzx();
				float start;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					start = baseline - (offsetLength - length);
					length = -length;
				}
				else
				{
					start = baseline + (offsetLength - length);
				}
				object[] segment = new object[5]
				{
					point,
					position,
					start,
					length,
					offset
				};
				InsertSegment(value, segment, segments, valueAxis);
				PointF labelPoint = ComputeEdgeLabelPoint(chart, position, barWidth, depth, start, length);
				points.Add(new object[3]
				{
					column,
					pointIndex,
					labelPoint
				});
			}
			for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
			{
				object[] segment = (object[])segments[segmentIndex];
				DataPoint3 segmentPoint = (DataPoint3)segment[0];
				LayoutLabels(context, segmentPoint, chart, (float)segment[1], barWidth, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
			}
			segments.Clear();
		}
		DrawLabels(context, chart, points);
	}

	/// <summary>
	/// Percent variant of LayoutRows: each segment's length is its value as a percent of the
	/// absolute sum of all series at that point index.
	/// </summary>
	internal static void LayoutColumns(Canvas context, ChartData chart, double scale, int rowCount)
	{
		SeriesCollection seriesCollection = chart.GetPictures();
		AxisScale2 valueAxis = chart.GetRightSection();
		AxisScale2 categoryAxis = chart.GetTopSection();
		float baseline = 0f;
		if (chart.GetRightSection().__n2c624232cdd221771294dfbb())
		{
			baseline = chart.GetHeader().fzv() + (float)Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * chart.GetHeader().fzx();
		}
		else
		{
			baseline = chart.GetHeader().fzv() + (float)Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * chart.GetHeader().fzx();
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation2.Date)
		{
			LayoutColumnsMirrored(context, chart, baseline, scale);
			return;
		}
		ArrayList points = new ArrayList();
		float rowHeight = chart.GetHeader().fzz() / rowCount;
		float barWidth = chart.GetHeader().fzx(true, rowCount, 1);
		float depth = chart.GetHeader().gac();
		float gapWidth = barWidth * chart.GetZoom() / 100f;
		for (int row = 0; row < rowCount; row++)
		{
			ArrayList segments = new ArrayList();
			IList ranges = seriesCollection.apbe();
			for (int seriesIndex = 0; seriesIndex < ranges.Count; seriesIndex++)
			{
				DataSeries3 series = (DataSeries3)ranges[seriesIndex];
				int column = series.laq();
				float position = rowHeight * row + gapWidth / 2f;
				position = chart.GetHeader().fzw() - position;
				SeriesCollection2 values = series.lac();
				int pointIndex = row;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					pointIndex = rowCount - 1 - pointIndex;
				}
				DataPoint3 point = values.GetItem(pointIndex);
				if (point == null || point.__n5feceb66ffc86f38d952786c() || point.vup())
				{
					continue;
				}
				// A zero sum would divide by zero below, so such points are skipped.
				double sum = ChartRenderHelper.SumAbsoluteValues(ranges, pointIndex);
				if (sum == 0.0)
				{
					continue;
				}
				double value = point.__n8527a891e224136950ff32ca();
				double offset = value;
				// DistributeWithinPercentLimits receives the axis and the sum and overwrites the
				// offset through out.
				if (!ChartRenderHelper.DistributeWithinPercentLimits(ref value, out offset, ranges, seriesIndex, pointIndex, valueAxis, sum))
				{
					continue;
				}
				// The value becomes a percent before scaling. Value 25 with sum 200 is 12.5; over
				// a span of 100 with fzx() 400 that gives length 50.
				float length = (float)value * 100f / (float)sum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.GetHeader().fzx();
				float offsetLength = (float)offset * 100f / (float)sum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.GetHeader().fzx();
				float start;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					start = baseline - (offsetLength - length);
					length = -length;
				}
				else
				{
					start = baseline + (offsetLength - length);
				}
				object[] segment = new object[5]
				{
					point,
					position,
					start,
					length,
					offset
				};
				InsertSegment(value, segment, segments, valueAxis);
				PointF labelPoint = ComputeEdgeLabelPoint(chart, position, barWidth, depth, start, length);
				points.Add(new object[3]
				{
					column,
					pointIndex,
					labelPoint
				});
			}
			for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
			{
				object[] segment = (object[])segments[segmentIndex];
				DataPoint3 segmentPoint = (DataPoint3)segment[0];
				LayoutLabels(context, segmentPoint, chart, (float)segment[1], barWidth, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
			}
			segments.Clear();
		}
		DrawLabels(context, chart, points);
	}

	/// <summary>
	/// Date variant of LayoutColumns. It places rows by date period as LayoutRowsMirrored does, and
	/// scales lengths by percent of the absolute sum as LayoutColumns does.
	/// </summary>
	private static void LayoutColumnsMirrored(Canvas context, ChartData chart, float baseline, double scale)
	{
		SeriesCollection seriesCollection = chart.GetPictures();
		AxisScale2 valueAxis = chart.GetRightSection();
		AxisScale2 categoryAxis = chart.GetTopSection();
		ArrayList points = new ArrayList();
		int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		ScaleInfo scaleInfo = categoryAxis.__n86e50149658661312a9e0b35();
		int rowCount = LabelRenderer2.DiffDatesByUnit(scaleInfo, maximum, minimum, chart.GetIsLocked()) + 1;
		float rowHeight = chart.GetHeader().fzz() / rowCount;
		float barWidth = chart.GetHeader().fzx(true, rowCount, 1);
		float depth = chart.GetHeader().gac();
		float gapWidth = barWidth * chart.GetZoom() / 100f;
		ArrayList dates = ListHelper.fyz((IList)chart.GetPictures().apav(), chart.GetIsLocked());
		int count = dates.Count;
		for (int dateIndex = 0; dateIndex < count; dateIndex++)
		{
			ArrayList segments = new ArrayList();
			int date = int.Parse(dates[dateIndex].ToString());
			date = LabelRenderer2.GetPeriodStart(scaleInfo, date, chart.GetIsLocked());
			int periodIndex = LabelRenderer2.DiffDatesByUnit(scaleInfo, date, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.GetIsLocked());
			float rowOffset = (float)(rowHeight * periodIndex);
			float position = rowOffset + gapWidth / 2f;
			position = chart.GetHeader().fzw() - position;
			IList ranges = seriesCollection.apbe();
			for (int seriesIndex = 0; seriesIndex < ranges.Count; seriesIndex++)
			{
				DataSeries3 series = (DataSeries3)ranges[seriesIndex];
				int column = series.laq();
				SeriesCollection2 values = series.lac();
				int pointIndex = dateIndex;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					pointIndex = count - 1 - pointIndex;
				}
				DataPoint3 point = values.GetItem(pointIndex);
				if (point == null || point.__n5feceb66ffc86f38d952786c() || point.vup())
				{
					continue;
				}
				double sum = ChartRenderHelper.SumAbsoluteValues(ranges, pointIndex);
				if (sum == 0.0)
				{
					continue;
				}
				double value = point.__n8527a891e224136950ff32ca();
				double offset = value;
				if (!ChartRenderHelper.DistributeWithinPercentLimits(ref value, out offset, ranges, seriesIndex, pointIndex, valueAxis, sum))
				{
					continue;
				}
				float length = (float)value * 100f / (float)sum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.GetHeader().fzx();
				float offsetLength = (float)offset * 100f / (float)sum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.GetHeader().fzx();
				float start;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					start = baseline - (offsetLength - length);
					length = -length;
				}
				else
				{
					start = baseline + (offsetLength - length);
				}
				object[] segment = new object[5]
				{
					point,
					position,
					start,
					length,
					offset
				};
				InsertSegment(value, segment, segments, valueAxis);
				PointF labelPoint = ComputeEdgeLabelPoint(chart, position, barWidth, depth, start, length);
				points.Add(new object[3]
				{
					column,
					pointIndex,
					labelPoint
				});
			}
			for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
			{
				object[] segment = (object[])segments[segmentIndex];
				DataPoint3 segmentPoint = (DataPoint3)segment[0];
				LayoutLabels(context, segmentPoint, chart, (float)segment[1], barWidth, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
			}
			segments.Clear();
		}
		DrawLabels(context, chart, points);
	}

	/// <summary>
	/// Inserts a segment into a list kept in ascending order of end coordinate, start + length.
	/// </summary>
	private static void InsertSegment(double value, object[] segment, ArrayList segments, AxisScale2 valueAxis)
	{
		valueAxis.ncy();
		float end = (float)segment[2] + (float)segment[3];
		// An empty list has nothing to compare against, so the segment is just added.
		if (segments.Count == 0)
		{
			segments.Add(segment);
			return;
		}
		for (int index = 0; index < segments.Count; index++)
		{
			object[] other = (object[])segments[index];
			float otherEnd = (float)other[2] + (float)other[3];
			// The segment goes before the first one whose end lies further out. With ends [10,
			// 30], a new end of 20 lands at index 1.
			if (end < otherEnd)
			{
				segments.Insert(index, segment);
				return;
			}
			// On equal ends, the value's sign decides the order. With the axis flag set,
			// non-negative values go before the match; otherwise negative values do.
			if (end == otherEnd)
			{
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					if (value >= 0.0)
					{
						segments.Insert(index, segment);
					}
					else
					{
						segments.Insert(index + 1, segment);
					}
				}
				else if (value < 0.0)
				{
					segments.Insert(index, segment);
				}
				else
				{
					segments.Insert(index + 1, segment);
				}
				return;
			}
			// If no end is greater or equal by the last entry, the segment belongs at the tail.
			// With ends [10, 30], an end of 40 is appended.
			if (index == segments.Count - 1)
			{
				segments.Add(segment);
				return;
			}
		}
	}
}
