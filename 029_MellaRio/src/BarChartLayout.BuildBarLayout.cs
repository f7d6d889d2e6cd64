/*
 * Lays out and draws bars for a chart page, either one bar per series side by side in each
 * category or one stacked column per category. Each builder reads the page's series, value axis
 * and category axis from the PagePreview and turns every visible sample into a bar. A bar's size
 * comes from its value scaled by the value axis span and the band inset, and RenderPlot draws it.
 * Each bar's label position goes into a placements list that DrawNodes consumes. When the category
 * axis reports Orientation2.Vertical, each public builder hands off to a private builder. That
 * builder spaces categories by their parsed unit values instead of by plain index.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Draws side-by-side bars across A_4 categories, with one slot of width barWidth for each
	/// series. Labels for every category are gathered first and passed to DrawNodes once at the
	/// end.
	/// </summary>
	internal static void BuildBarLayout(Canvas A_0, PagePreview A_1, float A_2, double A_3, int A_4)
	{
		SegmentCollection segments = A_1.PageListHost();
		int segmentCount = segments.Count;
		LogarithmicAxis valueAxis = A_1.RulerTopHost();
		LogarithmicAxis categoryAxis = A_1.HorizontalBar();
		// For a vertical category axis, the category count and slots come from the axis range, so
		// A_4 is not used.
		if (categoryAxis.Orientation() == Orientation2.Vertical)
		{
			BuildGroupedLayout(A_0, A_1, A_2, A_3);
			return;
		}
		ArrayList placements = new ArrayList();
		float categoryWidth = A_1.HeaderBandHost().Width() / A_4;
		float barWidth = A_1.HeaderBandHost().ComputeOffset(false, A_4, segmentCount);
		float depth = A_1.HeaderBandHost().ScaledHeight();
		// The gap is a percentage of one bar's width, and half of it pads the left edge of each
		// category. For example, barWidth 20 with GapVertical 50 gives a gap of 10 and a left
		// padding of 5.
		float gap = barWidth * A_1.GapVertical() / 100f;
		for (int category = 0; category < A_4; category++)
		{
			int row = category;
			// A ShadowSize above 180 reverses only the order in which categories are visited. Each
			// bar's x still uses row, so with A_4 = 3 the pass visits rows 2, 1 and 0, and no bar
			// moves.
			if (A_1.ShadowSize() > 180)
			{
				row = A_4 - 1 - category;
			}
			// plotState is reset to 1.0 for each category and threaded by ref through every
			// RenderPlot call inside that category.
			IList series = segments.GetSortedCopy();
			double plotState = 1.0;
			for (int index = 0; index < series.Count; index++)
			{
				int seriesPosition = index;
				// Reversing seriesPosition also changes only the drawing order, because both the
				// series picked and its offset use the same position.
				if (A_1.ShadowSize() > 180)
				{
					seriesPosition = series.Count - 1 - index;
				}
				ChartSeries2 current = (ChartSeries2)series[seriesPosition];
				int seriesIndex = current.SeriesIndex();
				float seriesOffset = seriesPosition * barWidth;
				float x = categoryWidth * row + gap / 2f + seriesOffset;
				x = A_1.HeaderBandHost().Left() + x;
				SampleCollection2 samples = current.Points();
				int sampleIndex = row;
				// A mirrored category axis reads samples from the opposite end. With A_4 = 3, row
				// 0 then reads sample 2.
				if (categoryAxis.FitToPage())
				{
					sampleIndex = A_4 - 1 - row;
				}
				LayoutNode node = samples.GetSample(sampleIndex);
				// Missing samples and expanded nodes get neither a bar nor a placement.
				if (node == null || node.GetIsExpanded())
				{
					continue;
				}
				double baseValue = valueAxis.ToLog(node.GetWidthValue());
				// The length is the distance from A_3 to the log-mapped value, as a fraction of
				// the axis span, times the band inset. For example, A_3 = 0, ToLog = 2, a span of
				// 4 and an inset of 100 give (0 - 2) / 4 * 100 = -50.
				float length = (float)RenderHelpers.SubtractWithPrecision(A_3, baseValue) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * A_1.HeaderBandHost().Inset();
				// A mirrored value axis flips the direction in which the bar grows.
				if (valueAxis.FitToPage())
				{
					length = -length;
				}
				// NaN is passed as the cumulative argument because side-by-side bars have no
				// running total.
				RenderPlot(A_0, node, A_1, x, barWidth, depth, A_2, length, double.NaN, ref plotState);
				// Here a zero-length bar counts as below the base, since the test uses <=.
				bool isBelowBase = RenderHelpers.SubtractWithPrecision(length, 0.0) <= 0.0;
				PointF position = OffsetPoint(A_1, x, barWidth, depth, A_2, length, isBelowBase);
				object[] placement = new object[4];
				placement[0] = seriesIndex;
				placement[1] = sampleIndex;
				placement[2] = position;
				placement[3] = isBelowBase;
				placements.Add(placement);
			}
		}
		// Each placement holds series index, sample index, label point and below-base flag, in
		// that order.
		DrawNodes(A_0, A_1, placements);
	}

	/// <summary>
	/// Mirrors BuildBarLayout, but each bar's x comes from the category's parsed value rather than
	/// its loop index.
	/// </summary>
	private static void BuildGroupedLayout(Canvas A_0, PagePreview A_1, float A_2, double A_3)
	{
		SegmentCollection segments = A_1.PageListHost();
		int segmentCount = segments.Count;
		LogarithmicAxis valueAxis = A_1.RulerTopHost();
		LogarithmicAxis categoryAxis = A_1.HorizontalBar();
		ArrayList placements = new ArrayList();
		int first = (int)categoryAxis.LeftMargin();
		int last = (int)categoryAxis.BottomMargin();
		ValueRange range = categoryAxis.Kind();
		// The slot count is the number of axis units between the two axis bounds, inclusive.
		// Bounds one unit apart give 2 slots.
		int categoryCount = LabelRenderer.GetUnitDifference(range, first, last, A_1.IsDirty()) + 1;
		float categoryWidth = A_1.HeaderBandHost().Width() / categoryCount;
		float barWidth = A_1.HeaderBandHost().ComputeOffset(false, categoryCount, segmentCount);
		float depth = A_1.HeaderBandHost().ScaledHeight();
		float gap = barWidth * A_1.GapVertical() / 100f;
		// Each flattened category entry must be integer text, because int.Parse throws
		// FormatException on anything else.
		ArrayList categories = ArrayConstantReader.FlattenNodes(A_1.PageListHost().PrimaryList, A_1.IsDirty());
		int count = categories.Count;
		for (int category = 0; category < count; category++)
		{
			int row = category;
			if (A_1.ShadowSize() > 180)
			{
				row = count - 1 - category;
			}
			int categoryValue = int.Parse(categories[row].ToString());
			categoryValue = LabelRenderer.TruncateToUnit(range, categoryValue, A_1.IsDirty());
			// The slot is the entry's distance in units from the axis BottomMargin, so gaps in the
			// data leave empty slots.
			int slot = LabelRenderer.GetUnitDifference(range, categoryValue, (int)categoryAxis.BottomMargin(), A_1.IsDirty());
			float start = (float)(categoryWidth * slot);
			start += A_1.HeaderBandHost().Left() + gap / 2f;
			IList series = segments.GetSortedCopy();
			double plotState = 1.0;
			for (int index = 0; index < series.Count; index++)
			{
				int seriesPosition = index;
				if (A_1.ShadowSize() > 180)
				{
					seriesPosition = series.Count - 1 - index;
				}
				ChartSeries2 current = (ChartSeries2)series[seriesPosition];
				int seriesIndex = current.SeriesIndex();
				float seriesOffset = seriesPosition * barWidth;
				float x = start + seriesOffset;
				SampleCollection2 samples = current.Points();
				int sampleIndex = row;
				if (categoryAxis.FitToPage())
				{
					sampleIndex = count - 1 - row;
				}
				LayoutNode node = samples.GetSample(sampleIndex);
				if (node == null || node.GetIsExpanded())
				{
					continue;
				}
				double baseValue = valueAxis.ToLog(node.GetWidthValue());
				float length = (float)RenderHelpers.SubtractWithPrecision(A_3, baseValue) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * A_1.HeaderBandHost().Inset();
				if (valueAxis.FitToPage())
				{
					length = -length;
				}
				RenderPlot(A_0, node, A_1, x, barWidth, depth, A_2, length, double.NaN, ref plotState);
				// Unlike BuildBarLayout, a zero length here is not treated as below the base,
				// since the test uses a strict <.
				bool isBelowBase = RenderHelpers.SubtractWithPrecision(length, 0.0) < 0.0;
				PointF position = OffsetPoint(A_1, x, barWidth, depth, A_2, length, isBelowBase);
				object[] placement = new object[4];
				placement[0] = seriesIndex;
				placement[1] = sampleIndex;
				placement[2] = position;
				placement[3] = isBelowBase;
				placements.Add(placement);
			}
		}
		DrawNodes(A_0, A_1, placements);
	}

	/// <summary>
	/// Draws one stacked column per category, with every series sharing that column's single bar
	/// slot.
	/// </summary>
	internal static void BuildWrappedLayout(Canvas A_0, PagePreview A_1, double A_2, int A_3)
	{
		SegmentCollection segments = A_1.PageListHost();
		LogarithmicAxis valueAxis = A_1.RulerTopHost();
		LogarithmicAxis categoryAxis = A_1.HorizontalBar();
		ArrayList series = segments.GetSortedCopy();
		// The collection kind picks which axis bound the stack starts from. Kind 1 uses
		// BottomMargin, kind 2 uses LeftMargin, and any other kind uses 0.
		int kind = ArrayConstantReader.ClassifyCollection(series);
		double baseline = 0.0;
		if (kind == 1)
		{
			baseline = valueAxis.BottomMargin();
		}
		else if (kind == 2)
		{
			baseline = valueAxis.LeftMargin();
		}
		float origin = 0f;
		// origin is the pixel where stacking begins, measured down from the band top. The choice
		// of axis bound follows whether the value axis is mirrored.
		if (!valueAxis.FitToPage())
		{
			origin = A_1.HeaderBandHost().Top() - (float)Math.Abs((valueAxis.BottomMargin() - baseline) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin())) * A_1.HeaderBandHost().Inset();
		}
		else
		{
			origin = A_1.HeaderBandHost().Top() - (float)Math.Abs((valueAxis.LeftMargin() - baseline) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin())) * A_1.HeaderBandHost().Inset();
		}
		if (categoryAxis.Orientation() == Orientation2.Vertical)
		{
			BuildStackedLayout(A_0, A_1, origin, A_2);
			return;
		}
		ArrayList placements = new ArrayList();
		float categoryWidth = A_1.HeaderBandHost().Width() / A_3;
		// Passing 1 as the series count makes each category hold a single full-width column.
		float barWidth = A_1.HeaderBandHost().ComputeOffset(false, A_3, 1);
		float depth = A_1.HeaderBandHost().ScaledHeight();
		float gap = barWidth * A_1.GapVertical() / 100f;
		// Unlike the side-by-side builders, labels here are drawn and cleared once per category.
		for (int category = 0; category < A_3; category++)
		{
			int row = category;
			if (A_1.ShadowSize() > 180)
			{
				row = A_3 - 1 - category;
			}
			float x = A_1.HeaderBandHost().Left() + categoryWidth * row + gap / 2f;
			ArrayList pending = new ArrayList();
			for (int index = 0; index < series.Count; index++)
			{
				ChartSeries2 current = (ChartSeries2)series[index];
				int seriesIndex = current.SeriesIndex();
				SampleCollection2 samples = current.Points();
				int sampleIndex = row;
				if (categoryAxis.FitToPage())
				{
					sampleIndex = A_3 - 1 - row;
				}
				LayoutNode node = samples.GetSample(sampleIndex);
				if (node == null || node.GetIsExpanded())
				{
					continue;
				}
				double value = node.GetWidthValue();
				double cumulative;
				// TryDistributeValue can change value and supplies the running total. Samples it
				// rejects are skipped.
				if (!RenderHelpers.TryDistributeValue(ref value, out cumulative, series, index, sampleIndex, valueAxis.LeftMargin(), valueAxis.BottomMargin()))
				{
					continue;
				}
				// Only the first series in the stack is measured from the baseline. Later series
				// are plain increments.
				if ((kind == 1 || kind == 2) && index == 0)
				{
					value -= baseline;
				}
				float length = (float)value / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * A_1.HeaderBandHost().Inset();
				// end is the scaled top of the running total. top = origin ∓ (end − length) marks
				// where this segment starts. For example, origin 200, end 60 and length 20 give
				// top 160 and length -20 on an unmirrored axis.
				float end = (float)(cumulative - baseline) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * A_1.HeaderBandHost().Inset();
				float top;
				if (!valueAxis.FitToPage())
				{
					top = origin - (end - length);
					length = -length;
				}
				else
				{
					top = origin + (end - length);
				}
				object[] entry = new object[5];
				entry[0] = node;
				entry[1] = x;
				entry[2] = top;
				entry[3] = length;
				entry[4] = cumulative;
				// Segments are queued through InsertSorted, keyed on value and the value axis, so
				// the draw order may differ from series order.
				InsertSorted(value, entry, pending, valueAxis);
				PointF position = ComputeNodePosition(A_1, x, barWidth, depth, top, length);
				object[] placement = new object[3];
				placement[0] = seriesIndex;
				placement[1] = sampleIndex;
				placement[2] = position;
				placements.Add(placement);
			}
			// The queued segments are drawn only after the whole stack for this category has been
			// measured. Each one carries its cumulative total into RenderPlot.
			double plotState = 1.0;
			for (int index = 0; index < pending.Count; index++)
			{
				object[] entry = (object[])pending[index];
				LayoutNode node = (LayoutNode)entry[0];
				RenderPlot(A_0, node, A_1, (float)entry[1], barWidth, depth, (float)entry[2], (float)entry[3], (double)entry[4], ref plotState);
			}
			pending.Clear();
			DrawNodes(A_0, A_1, placements);
			placements.Clear();
		}
	}

	/// <summary>
	/// Stacks columns in slots spaced by parsed category values, starting from the origin A_2
	/// computed by BuildWrappedLayout.
	/// </summary>
	private static void BuildStackedLayout(Canvas A_0, PagePreview A_1, float A_2, double A_3)
	{
		SegmentCollection segments = A_1.PageListHost();
		LogarithmicAxis valueAxis = A_1.RulerTopHost();
		LogarithmicAxis categoryAxis = A_1.HorizontalBar();
		ArrayList placements = new ArrayList();
		int first = (int)categoryAxis.LeftMargin();
		int last = (int)categoryAxis.BottomMargin();
		ValueRange range = categoryAxis.Kind();
		int categoryCount = LabelRenderer.GetUnitDifference(range, first, last, A_1.IsDirty()) + 1;
		float categoryWidth = A_1.HeaderBandHost().Width() / categoryCount;
		float barWidth = A_1.HeaderBandHost().ComputeOffset(false, categoryCount, 1);
		float depth = A_1.HeaderBandHost().ScaledHeight();
		float gap = barWidth * A_1.GapVertical() / 100f;
		ArrayList categories = ArrayConstantReader.FlattenNodes(A_1.PageListHost().PrimaryList, A_1.IsDirty());
		int count = categories.Count;
		for (int category = 0; category < count; category++)
		{
			int row = category;
			if (A_1.ShadowSize() > 180)
			{
				row = count - 1 - category;
			}
			// As in BuildGroupedLayout, non-integer category text makes int.Parse throw.
			int categoryValue = int.Parse(categories[row].ToString());
			categoryValue = LabelRenderer.TruncateToUnit(range, categoryValue, A_1.IsDirty());
			int slot = LabelRenderer.GetUnitDifference(range, categoryValue, (int)categoryAxis.BottomMargin(), A_1.IsDirty());
			float offset = (float)(categoryWidth * slot);
			float x = A_1.HeaderBandHost().Left() + gap / 2f + offset;
			ArrayList pending = new ArrayList();
			IList series = segments.GetSortedCopy();
			for (int index = 0; index < series.Count; index++)
			{
				ChartSeries2 current = (ChartSeries2)series[index];
				int seriesIndex = current.SeriesIndex();
				SampleCollection2 samples = current.Points();
				int sampleIndex = row;
				if (categoryAxis.FitToPage())
				{
					sampleIndex = count - 1 - row;
				}
				LayoutNode node = samples.GetSample(sampleIndex);
				if (node == null || node.GetIsExpanded())
				{
					continue;
				}
				double value = node.GetWidthValue();
				double cumulative;
				if (!RenderHelpers.TryDistributeValue(ref value, out cumulative, series, index, sampleIndex, valueAxis.LeftMargin(), valueAxis.BottomMargin()))
				{
					continue;
				}
				float length = (float)value / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * A_1.HeaderBandHost().Inset();
				// Here the running total is scaled without subtracting a baseline, because any
				// baseline offset is already built into A_2.
				float end = (float)cumulative / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * A_1.HeaderBandHost().Inset();
				float top;
				if (!valueAxis.FitToPage())
				{
					// An unmirrored axis stacks upward from A_2 with a negated length. A mirrored
					// axis stacks downward.
					top = A_2 - (end - length);
					length = -length;
				}
				else
				{
					top = A_2 + (end - length);
				}
				object[] entry = new object[5];
				entry[0] = node;
				entry[1] = x;
				entry[2] = top;
				entry[3] = length;
				entry[4] = cumulative;
				InsertSorted(value, entry, pending, valueAxis);
				PointF position = ComputeNodePosition(A_1, x, barWidth, depth, top, length);
				object[] placement = new object[3];
				placement[0] = seriesIndex;
				placement[1] = sampleIndex;
				placement[2] = position;
				placements.Add(placement);
			}
			double plotState = 1.0;
			for (int index = 0; index < pending.Count; index++)
			{
				object[] entry = (object[])pending[index];
				LayoutNode node = (LayoutNode)entry[0];
				// Entries are unboxed in the order they were stored: node, x, top, length,
				// cumulative.
				RenderPlot(A_0, node, A_1, (float)entry[1], barWidth, depth, (float)entry[2], (float)entry[3], (double)entry[4], ref plotState);
			}
			pending.Clear();
			// Labels for this category are drawn, then cleared so the next category starts empty.
			DrawNodes(A_0, A_1, placements);
			placements.Clear();
		}
	}
}
