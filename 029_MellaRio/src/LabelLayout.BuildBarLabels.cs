/*
 * Computes label anchor points for bar-style charts and passes them to ApplyLabelPositions as
 * {seriesIndex, pointIndex, anchor} arrays. BuildBarLabels and BuildClusteredLabels walk every
 * category and, inside it, a sorted copy of the series. They skip null, pinned or content-bearing
 * points and turn each point's value into pixel sizes through the value axis range and the grid
 * style. When the category axis scale is Orientation2.Date, each hands off to a slot-based variant
 * that places categories by unit distance from the axis minimum instead of by index. The bar path
 * gives every series its own bar slot and flushes labels once at the end. The clustered path puts
 * all series in one slot, gathers rows through PlaceLabelsInRow, lays them out, and flushes labels
 * per category.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout {
	/// <summary>
	/// The caller supplies baseline; heights are measured from crossValue, and categoryCount splits
	/// the plot width evenly.
	/// </summary>
	internal static void BuildBarLabels(Canvas canvas, ChartView view, float baseline, double crossValue, int categoryCount) {
		ElementList seriesList = view.GetDataSeries();
		int seriesCount = seriesList.Count;
		ChartLayout valueAxis = view.GetTitleBox();
		ChartLayout categoryAxis = view.GetXAxis();
		// Date-scaled category axes are spaced by calendar units rather than by evenly spaced
		// indexes, so they take the slot-based path.
		if (categoryAxis.PrimaryScale() == Orientation2.Date) {
			BuildStackedLabels(canvas, view, baseline, crossValue);
			return;
		}
		ArrayList labels = new ArrayList();
		// Each category gets an equal share of OffsetY(); for example, OffsetY 400 with 4
		// categories gives 100 per category.
		float categoryWidth = view.GetGridStyle().OffsetY() / categoryCount;
		float barWidth = view.GetGridStyle().ComputeScale(false, categoryCount, seriesCount);
		float depth = view.GetGridStyle().PageWidth();
		// The gap is a percentage of the bar width; barWidth 20 with a series depth of 50 gives a
		// gap of 10, and half of it (5) is placed before the first bar.
		float gap = barWidth * view.GetSeriesDepth() / 100f;
		// scale is passed by ref to every ComputeLayoutRows call, so here it carries over across
		// all categories instead of being reset per category.
		double scale = 1d;
		for (int category = 0; category < categoryCount; category++) {
			int position = category;
			// A ShadowSize above 180 mirrors the category order; with 4 categories, category 0 is
			// drawn at position 3.
			if (view.ShadowSize() > 180) {
				position = categoryCount - 1 - category;
			}
			IList sorted = seriesList.SortedCopy();
			for (int k = 0; k < sorted.Count; k++) {
				int seriesPosition = k;
				// The same threshold also mirrors the series order inside each category.
				if (view.ShadowSize() > 180) {
					seriesPosition = sorted.Count - 1 - k;
				}
				ChartSeriesGroup series = (ChartSeriesGroup) sorted[seriesPosition];
				int seriesIndex = series.GetIndex();
				// The horizontal offset follows the mirrored series position, so series at
				// position 2 with barWidth 20 sits 40 units into the category.
				float offset = seriesPosition * barWidth;
				// Example: categoryWidth 100, position 1, gap 10, offset 40 gives 100 + 5 + 40 =
				// 145 before the Zoom shift is added.
				float left = categoryWidth * position + gap / 2f + offset;
				left = view.GetGridStyle().Zoom() + left;
				SampleCollection points = series.GetPoints();
				int pointIndex = position;
				// FitToPage on the category axis reads points from the end. Combined with the
				// ShadowSize mirroring, the two flips cancel, so pointIndex equals the loop
				// category.
				if (categoryAxis.FitToPage()) {
					pointIndex = categoryCount - 1 - position;
				}
				ShapeElement point = points.GetPoint(pointIndex);
				if (point == null || point.GetIsPinned() || point.HasContent()) {
					continue;
				}
				// The value is clamped to the axis range first. The height is then the distance
				// from crossValue as a fraction of the axis span, times Margin(). Example:
				// crossValue 0, value 25, span 100, Margin 200 gives -50.
				double value = valueAxis.ClampToRange(point.GetWidthValue());
				float height = (float) (crossValue - value) / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
				// FitToPage on the value axis flips the sign, so the example height becomes 50.
				if (valueAxis.FitToPage()) {
					height = -height;
				}
				// NaN takes the place of the top value that the clustered paths pass from
				// ClampSegment.
				ComputeLayoutRows(canvas, point, view, left, barWidth, depth, baseline, height, double.NaN, ref scale);
				PointF anchor = ComputeLabelOffset(view, left, barWidth, baseline, height);
				object[] label = new object[]{seriesIndex, pointIndex, anchor};
				labels.Add(label);
			}
		}
		// All categories are gathered first and then placed in a single call.
		ApplyLabelPositions(canvas, view, labels);
	}

	/// <summary>
	/// Date-axis counterpart of BuildBarLabels. The number of categories comes from the collected
	/// category list instead of a parameter.
	/// </summary>
	private static void BuildStackedLabels(Canvas canvas, ChartView view, float baseline, double crossValue) {
		ElementList seriesList = view.GetDataSeries();
		int seriesCount = seriesList.Count;
		ChartLayout valueAxis = view.GetTitleBox();
		ChartLayout categoryAxis = view.GetXAxis();
		ArrayList labels = new ArrayList();
		// The axis bounds are cast to int, so any fractional part is dropped before unit
		// differences are taken.
		int maxValue = (int) categoryAxis.LeftMargin();
		int minValue = (int) categoryAxis.BottomMargin();
		ValueRange unit = categoryAxis.PrimaryUnit();
		// One is added so that both end units count; if GetUnitDifference returns 4, there are 5
		// slots.
		int slotCount = CellRenderer3.GetUnitDifference(unit, maxValue, minValue, view.IsDirty()) + 1;
		float slotWidth = view.GetGridStyle().OffsetY() / slotCount;
		float barWidth = view.GetGridStyle().ComputeScale(false, slotCount, seriesCount);
		float depth = view.GetGridStyle().PageWidth();
		float gap = barWidth * view.GetSeriesDepth() / 100f;
		ArrayList categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), view.IsDirty());
		int categoryCount = categories.Count;
		for (int category = 0; category < categoryCount; category++) {
			int position = category;
			if (view.ShadowSize() > 180) {
				position = categoryCount - 1 - category;
			}
			// Each category value must print as an integer; int.Parse throws FormatException
			// otherwise.
			int slot = int.Parse(categories[position].ToString());
			slot = CellRenderer3.TruncateToUnit(unit, slot, view.IsDirty());
			// Values are truncated to the unit before the distance from the axis minimum is taken,
			// so categories that truncate to the same unit land in the same slot.
			int slotIndex = CellRenderer3.GetUnitDifference(unit, slot, (int) categoryAxis.BottomMargin(), view.IsDirty());
			float categoryLeft = (float) (slotWidth * slotIndex);
			// categoryLeft already includes Zoom and half the gap, so each series below adds only
			// its own bar offset.
			categoryLeft += view.GetGridStyle().Zoom() + gap / 2f;
			IList sorted = seriesList.SortedCopy();
			// Unlike BuildBarLabels, scale restarts at 1 for each category here.
			double scale = 1d;
			for (int k = 0; k < sorted.Count; k++) {
				int seriesPosition = k;
				if (view.ShadowSize() > 180) {
					seriesPosition = sorted.Count - 1 - k;
				}
				ChartSeriesGroup series = (ChartSeriesGroup) sorted[seriesPosition];
				int seriesIndex = series.GetIndex();
				float offset = seriesPosition * barWidth;
				float left = categoryLeft + offset;
				SampleCollection points = series.GetPoints();
				int pointIndex = position;
				if (categoryAxis.FitToPage()) {
					pointIndex = categoryCount - 1 - position;
				}
				ShapeElement point = points.GetPoint(pointIndex);
				if (point == null || point.GetIsPinned() || point.HasContent()) {
					continue;
				}
				double value = valueAxis.ClampToRange(point.GetWidthValue());
				float height = (float) (crossValue - value) / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
				if (valueAxis.FitToPage()) {
					height = -height;
				}
				ComputeLayoutRows(canvas, point, view, left, barWidth, depth, baseline, height, double.NaN, ref scale);
				PointF anchor = ComputeLabelOffset(view, left, barWidth, baseline, height);
				object[] label = new object[]{seriesIndex, pointIndex, anchor};
				labels.Add(label);
			}
		}
		ApplyLabelPositions(canvas, view, labels);
	}

	/// <summary>
	/// Computes its own baseline. ComputeScale receives a series count of 1, so every series of a
	/// category shares one bar slot starting at the same left edge.
	/// </summary>
	internal static void BuildClusteredLabels(Canvas canvas, ChartView view, double crossValue, int categoryCount) {
		ElementList seriesList = view.GetDataSeries();
		ChartLayout valueAxis = view.GetTitleBox();
		ChartLayout categoryAxis = view.GetXAxis();
		float baseline = 0f;
		// The baseline is OffsetX minus the share of the value range on one side of zero, times
		// Margin. With LeftMargin 100, BottomMargin -50, Margin 300 and OffsetX 400: FitToPage
		// gives 400 - 200 = 200; otherwise 400 - 100 = 300.
		if (view.GetTitleBox().FitToPage()) {
			baseline = view.GetGridStyle().OffsetX() - (float) Math.Abs(valueAxis.LeftMargin() / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin())) * view.GetGridStyle().Margin();
		} else {
			baseline = view.GetGridStyle().OffsetX() - (float) Math.Abs(valueAxis.BottomMargin() / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin())) * view.GetGridStyle().Margin();
		}
		if (categoryAxis.PrimaryScale() == Orientation2.Date) {
			BuildSeriesLabels(canvas, view, baseline, crossValue);
			return;
		}
		ArrayList labels = new ArrayList();
		float categoryWidth = view.GetGridStyle().OffsetY() / categoryCount;
		float barWidth = view.GetGridStyle().ComputeScale(false, categoryCount, 1);
		float depth = view.GetGridStyle().PageWidth();
		float gap = barWidth * view.GetSeriesDepth() / 100f;
		for (int category = 0; category < categoryCount; category++) {
			int position = category;
			if (view.ShadowSize() > 180) {
				position = categoryCount - 1 - category;
			}
			float left = view.GetGridStyle().Zoom() + categoryWidth * position + gap / 2f;
			// Rows are collected per category and laid out only after every series of that
			// category has been seen.
			ArrayList rows = new ArrayList();
			IList sorted = seriesList.SortedCopy();
			for (int seriesPosition = 0; seriesPosition < sorted.Count; seriesPosition++) {
				ChartSeriesGroup series = (ChartSeriesGroup) sorted[seriesPosition];
				int seriesIndex = series.GetIndex();
				SampleCollection points = series.GetPoints();
				int pointIndex = position;
				if (categoryAxis.FitToPage()) {
					pointIndex = categoryCount - 1 - pointIndex;
				}
				ShapeElement point = points.GetPoint(pointIndex);
				if (point == null || point.GetIsPinned() || point.HasContent()) {
					continue;
				}
				double bottomValue = point.GetWidthValue();
				double topValue;
				// ClampSegment receives the sorted list, series position and point index, rewrites
				// bottomValue and yields topValue. When it returns false, the point gets neither a
				// row nor a label.
				bool visible = DrawingUtils.ClampSegment(ref bottomValue, out topValue, sorted, seriesPosition, pointIndex, valueAxis.LeftMargin(), valueAxis.BottomMargin());
				if (!visible) {
					continue;
				}
				// Both ends use the same pixel ratio and are not measured from crossValue.
				float bottom = (float) bottomValue / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
				float top = (float) topValue / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
				float labelBase;
				// Example: bottom 30 and top 50 give labelBase = baseline + 20 under FitToPage;
				// otherwise labelBase = baseline - 20 and bottom becomes -30.
				if (valueAxis.FitToPage()) {
					labelBase = baseline + (top - bottom);
				} else {
					labelBase = baseline - (top - bottom);
					bottom = -bottom;
				}
				// The slot order {point, left, labelBase, bottom, topValue} is read back by index
				// below. The boxed float and double types must match the unboxing casts there, or
				// they throw InvalidCastException.
				object[] row = new object[]{point, left, labelBase, bottom, topValue};
				// rows is filled only through PlaceLabelsInRow, which gets the clamped bottom
				// value together with the value axis.
				PlaceLabelsInRow(bottomValue, row, rows, valueAxis);
				// This path anchors labels with ComputeLabelAnchor, which also takes depth,
				// instead of ComputeLabelOffset.
				PointF anchor = ComputeLabelAnchor(view, left, barWidth, depth, labelBase, bottom);
				object[] label = new object[]{seriesIndex, pointIndex, anchor};
				labels.Add(label);
			}
			// scale restarts at 1 for each category and is shared by all rows of that category.
			double scale = 1d;
			for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++) {
				object[] row = (object[]) rows[rowIndex];
				ShapeElement rowPoint = (ShapeElement) row[0];
				ComputeLayoutRows(canvas, rowPoint, view, (float) row[1], barWidth, depth, (float) row[2], (float) row[3], (double) row[4], ref scale);
			}
			rows.Clear();
			// Labels are placed and then cleared per category, so each call sees only one
			// category's labels.
			ApplyLabelPositions(canvas, view, labels);
			labels.Clear();
		}
	}

	/// <summary>
	/// Date-axis counterpart of BuildClusteredLabels, using slot positions from the collected
	/// category values.
	/// </summary>
	private static void BuildSeriesLabels(Canvas canvas, ChartView view, float baseline, double crossValue) {
		ElementList seriesList = view.GetDataSeries();
		ChartLayout valueAxis = view.GetTitleBox();
		ChartLayout categoryAxis = view.GetXAxis();
		ArrayList labels = new ArrayList();
		int maxValue = (int) categoryAxis.LeftMargin();
		int minValue = (int) categoryAxis.BottomMargin();
		ValueRange unit = categoryAxis.PrimaryUnit();
		int slotCount = CellRenderer3.GetUnitDifference(unit, maxValue, minValue, view.IsDirty()) + 1;
		float slotWidth = view.GetGridStyle().OffsetY() / slotCount;
		float barWidth = view.GetGridStyle().ComputeScale(false, slotCount, 1);
		float depth = view.GetGridStyle().PageWidth();
		float gap = barWidth * view.GetSeriesDepth() / 100f;
		ArrayList categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), view.IsDirty());
		int categoryCount = categories.Count;
		for (int category = 0; category < categoryCount; category++) {
			int position = category;
			if (view.ShadowSize() > 180) {
				position = categoryCount - 1 - category;
			}
			// Same integer parse as in BuildStackedLabels; a non-numeric category value throws
			// FormatException.
			int slot = int.Parse(categories[position].ToString());
			slot = CellRenderer3.TruncateToUnit(unit, slot, view.IsDirty());
			int slotIndex = CellRenderer3.GetUnitDifference(unit, slot, (int) categoryAxis.BottomMargin(), view.IsDirty());
			float slotOffset = (float) (slotWidth * slotIndex);
			// The slot offset replaces the evenly spaced category offset; Zoom and half the gap
			// are applied the same way.
			float left = view.GetGridStyle().Zoom() + gap / 2f + slotOffset;
			ArrayList rows = new ArrayList();
			IList sorted = seriesList.SortedCopy();
			for (int seriesPosition = 0; seriesPosition < sorted.Count; seriesPosition++) {
				ChartSeriesGroup series = (ChartSeriesGroup) sorted[seriesPosition];
				int seriesIndex = series.GetIndex();
				SampleCollection points = series.GetPoints();
				int pointIndex = position;
				if (categoryAxis.FitToPage()) {
					pointIndex = categoryCount - 1 - pointIndex;
				}
				ShapeElement point = points.GetPoint(pointIndex);
				if (point == null || point.GetIsPinned() || point.HasContent()) {
					continue;
				}
				double bottomValue = point.GetWidthValue();
				double topValue;
				bool visible = DrawingUtils.ClampSegment(ref bottomValue, out topValue, sorted, seriesPosition, pointIndex, valueAxis.LeftMargin(), valueAxis.BottomMargin());
				if (!visible) {
					continue;
				}
				float bottom = (float) bottomValue / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
				float top = (float) topValue / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
				float labelBase;
				if (valueAxis.FitToPage()) {
					labelBase = baseline + (top - bottom);
				} else {
					labelBase = baseline - (top - bottom);
					bottom = -bottom;
				}
				object[] row = new object[]{point, left, labelBase, bottom, topValue};
				PlaceLabelsInRow(bottomValue, row, rows, valueAxis);
				PointF anchor = ComputeLabelAnchor(view, left, barWidth, depth, labelBase, bottom);
				object[] label = new object[]{seriesIndex, pointIndex, anchor};
				labels.Add(label);
			}
			// Rows of the current category are laid out with a fresh scale before its labels are
			// flushed.
			double scale = 1d;
			for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++) {
				object[] row = (object[]) rows[rowIndex];
				ShapeElement rowPoint = (ShapeElement) row[0];
				ComputeLayoutRows(canvas, rowPoint, view, (float) row[1], barWidth, depth, (float) row[2], (float) row[3], (double) row[4], ref scale);
			}
			rows.Clear();
			// Flushing inside the category loop matches BuildClusteredLabels, so labels never
			// accumulate across categories.
			ApplyLabelPositions(canvas, view, labels);
			labels.Clear();
		}
	}
}
