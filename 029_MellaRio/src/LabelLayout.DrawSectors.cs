internal partial struct LabelLayout {
	internal static void DrawSectors(
	Canvas canvas,
	ChartView view, double originValue, int categoryCount
) {
		ElementList series = view.GetDataSeries();
		ChartLayout valueAxis = view.GetTitleBox();
		ChartLayout categoryAxis = view.GetXAxis();
		float baseline;
		// The baseline is the pixel position of the value axis origin, measured back from
		// GetGridStyle().OffsetX() by the axis fraction times Margin(). GetTitleBox() here is the
		// same object as valueAxis. For example, with LeftMargin 100, BottomMargin 0, Margin 200
		// and OffsetX 300, the FitToPage branch gives |100/100|·200 = 200 and a baseline of 100,
		// while the other branch gives 0 and a baseline of 300.
		if (view.GetTitleBox().FitToPage()) {
			baseline = view.GetGridStyle().OffsetX() - (float)System.Math.Abs(valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin()
			- valueAxis.BottomMargin())) * view.GetGridStyle().Margin();
		}
		else {
			baseline = view.GetGridStyle().OffsetX() - (float)System.Math.Abs(valueAxis.BottomMargin() / (float)(valueAxis.LeftMargin()
			- valueAxis.BottomMargin())) * view.GetGridStyle().Margin();
		}
		// Category axes whose PrimaryScale() is Horizontal are handed to LayoutLabels, which
		// derives its own category count and band positions; categoryCount is not used on that
		// path.
		if (categoryAxis.PrimaryScale() == Orientation2.Horizontal) {
			LayoutLabels(canvas, view, baseline, originValue);
			return;
		}
		System.Collections.ArrayList positions;
		float bandStep, bandWidth, depth, gap;
		positions = new System.Collections.ArrayList();
		// Each category gets an equal band of OffsetY()/categoryCount. bandWidth is the drawn
		// width inside that band.
		bandStep = view.GetGridStyle()
		.OffsetY() / categoryCount;
		bandWidth = view.GetGridStyle()
		.ComputeScale(
		false, categoryCount, 1
		);
		depth = view.GetGridStyle()
		.PageWidth();
		// GetSeriesDepth() is a percentage of bandWidth. For example, bandWidth 40 and depth 50
		// give a gap of 20, and each band's left edge is shifted right by half of it (10).
		gap = bandWidth * view.GetSeriesDepth() / 100f;
		for (int index = 0; index < categoryCount; index++) {
			int category = index;
			// A ShadowSize above 180 walks the categories from last to first. The band position
			// and the point index both follow the reversed category.
			if (view.ShadowSize() > 180) {
				category = categoryCount - 1 - index;
			}
			float left;
			left = view.GetGridStyle()
			.Zoom() + bandStep * category + gap / 2f;
			System.Collections.ArrayList rows;
			// rows gathers this category's entries across every series. It is consumed and cleared
			// before the next category starts.
			rows = new System.Collections.ArrayList();
			System.Collections.IList groups;
			groups = series.SortedCopy();
			for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++) {
				ChartSeriesGroup group;
				int seriesIndex, pointIndex;
				SampleCollection samples;
				group = (
				ChartSeriesGroup
				)groups[groupIndex];
				seriesIndex = group.GetIndex();
				samples = group.GetSamples();
				pointIndex = category;
				// A category axis with FitToPage set maps the band to the mirrored data point, so
				// band 0 shows the last point.
				if (categoryAxis.FitToPage()) {
					pointIndex = categoryCount - 1 - category;
				}
				ShapeElement element;
				element = samples.GetElement(pointIndex);
				// Missing, pinned or content-bearing elements get no label.
				if (element == null || element.GetIsPinned() || element.HasContent()) {
					continue;
				}
				// The segment is drawn as a share of the absolute total of all series at this
				// point. A zero total is skipped because it would be the divisor below.
				double total = DrawingUtils.SumAbsoluteValues(groups, pointIndex);
				if (total == 0d) {
					continue;
				}
				double start, end;
				start = element.GetWidthValue();
				end = start;
				// ClampSegmentByPercent may move start, sets end, and returns false when the
				// segment should not be shown.
				if (!DrawingUtils.ClampSegmentByPercent(ref start, out end, groups, groupIndex, pointIndex, valueAxis, total)) {
					continue;
				}
				float startOffset, endOffset, top;
				// Converts a value to a percentage of the total, then to pixels through the value
				// axis span. For example, start 20 and total 80 give 25; with a span of 100 and
				// Margin 200, that becomes 0.25·200 = 50 px.
				startOffset = (float)start * 100f / (float)total / (float)(valueAxis.LeftMargin()
				- valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
				endOffset = (float)end * 100f / (float)total / (float)(valueAxis.LeftMargin()
				- valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
				// top is the baseline moved by the segment's length. In the non-FitToPage
				// direction it moves the other way, and startOffset is negated so it points the
				// same way.
				if (valueAxis.FitToPage()) {
					top = baseline + (endOffset - startOffset);
				}
				else {
					top = baseline - (endOffset - startOffset);
					startOffset = -startOffset;
				}
				object[] row;
				System.Drawing.PointF anchor;
				// The slot order here (element, float left, float top, float startOffset, double
				// end) must match the unboxing casts in the row loop. Unboxing a boxed float as
				// double throws InvalidCastException.
				row = new object[5] {
				  element
				  , left
				  , top
				  , startOffset
				  , end
				 } ;
				PlaceLabelsInRow(start, row, rows, valueAxis);
				anchor = ComputeLabelAnchor(view, left, bandWidth
				, depth, top, startOffset);
				positions.Add(new object[3] {
					seriesIndex
					, pointIndex
					, anchor
				});
			}
			// rowOffset restarts at 1 for every category and is passed by ref, so each
			// ComputeLayoutRows call sees the offset left by the previous row.
			double rowOffset = 1d;
			for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++) {
				object[] entry;
				ShapeElement rowElement;
				entry = (object[])rows[rowIndex];
				rowElement = (ShapeElement)entry[0];
				ComputeLayoutRows(canvas, rowElement, view, (float)entry[1], bandWidth, depth
				, (float)entry[2], (float)entry[3], (double)entry[4], ref rowOffset);
			}
			rows.Clear();
			// Anchors collected for this category are applied once, then cleared so the next
			// category starts empty.
			ApplyLabelPositions(canvas, view, positions);
			positions.Clear();
		}
	}
	private static void LayoutLabels(
	Canvas canvas,
	ChartView view, float baseline, double originValue
) {
		ElementList series = view.GetDataSeries();
		ChartLayout valueAxis = view.GetTitleBox();
		ChartLayout categoryAxis = view.GetXAxis();
		System.Collections.ArrayList positions;
		positions = new System.Collections.ArrayList();
		int minimum, maximum, categoryCount;
		ValueRange unit;
		// The category range comes from the axis margins read as integers. The count adds one so
		// that both end values get a band; for example, a unit difference of 4 gives 5 bands.
		minimum = (int)categoryAxis.LeftMargin();
		maximum = (int)categoryAxis.BottomMargin();
		unit = categoryAxis.PrimaryUnit();
		categoryCount = CellRenderer3.GetUnitDifference(unit, minimum, maximum, view.IsDirty()) + 1;
		float bandStep, bandWidth, depth, gap;
		bandStep = view.GetGridStyle()
		.OffsetY() / categoryCount;
		bandWidth = view.GetGridStyle()
		.ComputeScale(
		false, categoryCount, 1
		);
		depth = view.GetGridStyle()
		.PageWidth();
		gap = bandWidth * view.GetSeriesDepth() / 100f;
		System.Collections.ArrayList categories;
		// Category values are taken from the first groups' child layouts. Their count drives the
		// loop, while the bands are sized by the range-based categoryCount.
		categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), view.IsDirty());
		int categoryTotal = categories.Count;
		for (int index = 0; index < categoryTotal; index++) {
			int position = index;
			// ShadowSize above 180 reverses the order of the category list, as in DrawSectors.
			if (view.ShadowSize() > 180) {
				position = categoryTotal - 1 - index;
			}
			int category, span;
			float offset, left;
			// Each category value must format as an integer string, otherwise Int32.Parse throws
			// FormatException. It is snapped to the axis unit, then placed by how many units it
			// lies from BottomMargin().
			category = System.Int32.Parse(categories[position].ToString());
			category = CellRenderer3.TruncateToUnit(unit, category, view.IsDirty());
			span = CellRenderer3.GetUnitDifference(unit, category, (int)categoryAxis.BottomMargin(), view.IsDirty());
			offset = bandStep * span;
			left = view.GetGridStyle()
			.Zoom() + gap / 2f + offset;
			System.Collections.ArrayList rows;
			System.Collections.IList groups;
			rows = new System.Collections.ArrayList();
			groups = series.SortedCopy();
			for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++) {
				ChartSeriesGroup group;
				int seriesIndex, pointIndex;
				SampleCollection samples;
				group = (
				ChartSeriesGroup
				)groups[groupIndex];
				seriesIndex = group.GetIndex();
				samples = group.GetSamples();
				// The point index comes from the position in the category list, not from the
				// parsed value, and is mirrored when the category axis has FitToPage set.
				pointIndex = position;
				if (categoryAxis.FitToPage()) {
					pointIndex = categoryTotal - 1 - position;
				}
				ShapeElement element;
				element = samples.GetElement(pointIndex);
				if (element == null || element.GetIsPinned() || element.HasContent()) {
					continue;
				}
				// The per-point total and segment math match DrawSectors, including skipping zero
				// totals.
				double total = DrawingUtils.SumAbsoluteValues(groups, pointIndex);
				if (total == 0d) {
					continue;
				}
				double start, end;
				start = element.GetWidthValue();
				end = start;
				if (!DrawingUtils.ClampSegmentByPercent(ref start, out end, groups, groupIndex, pointIndex, valueAxis, total)) {
					continue;
				}
				float startOffset, endOffset, top;
				startOffset = (float)start * 100f / (float)total / (float)(valueAxis.LeftMargin()
				- valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
				endOffset = (float)end * 100f / (float)total / (float)(valueAxis.LeftMargin()
				- valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
				if (valueAxis.FitToPage()) {
					top = baseline + (endOffset - startOffset);
				}
				else {
					top = baseline - (endOffset - startOffset);
					startOffset = -startOffset;
				}
				object[] row;
				System.Drawing.PointF anchor;
				row = new object[5] {
				  element
				  , left
				  , top
				  , startOffset
				  , end
				 } ;
				PlaceLabelsInRow(start, row, rows, valueAxis);
				anchor = ComputeLabelAnchor(view, left, bandWidth
				, depth, top, startOffset);
				positions.Add(new object[3] {
					seriesIndex
					, pointIndex
					, anchor
				});
			}
			// As in DrawSectors, rowOffset restarts per category and accumulates through the ref
			// calls.
			double rowOffset = 1d;
			for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++) {
				object[] entry;
				ShapeElement rowElement;
				entry = (object[])rows[rowIndex];
				rowElement = (ShapeElement)entry[0];
				ComputeLayoutRows(canvas, rowElement, view, (float)entry[1], bandWidth, depth
				, (float)entry[2], (float)entry[3], (double)entry[4], ref rowOffset);
			}
			rows.Clear();
			ApplyLabelPositions(canvas, view, positions);
			positions.Clear();
		}
	}
	internal static void DrawPolarSeries(
	Canvas canvas,
	ChartView view, float center, double originValue, int categoryCount
) {
		ElementList series = view.GetDataSeries();
		ChartLayout valueAxis = view.GetTitleBox();
		ChartLayout categoryAxis = view.GetXAxis();
		// Horizontal category axes go to LayoutSegments, which receives center and originValue but
		// not categoryCount.
		if (categoryAxis.PrimaryScale() == Orientation2.Horizontal) {
			LayoutSegments(canvas, view, center, originValue);
			return;
		}
		float widthRatio, heightRatio, gapRatio;
		// ZoomWidth, ZoomHeight and GetSeriesDepth are percentages turned into ratios.
		widthRatio = view.ZoomWidth() / 100f;
		heightRatio = view.ZoomHeight() / 100f;
		gapRatio = view.GetSeriesDepth() / 100f;
		System.Collections.ArrayList positions;
		positions = new System.Collections.ArrayList();
		float bandStep, barWidth, gap, barDepth;
		bandStep = view.GetGridStyle()
		.OffsetY() / categoryCount;
		// Bar width plus gap fills the band exactly. For example, bandStep 30 with gapRatio 0.5
		// gives barWidth 20 and gap 10, so each bar starts 5 px into its band.
		barWidth = bandStep / (1f + gapRatio);
		gap = barWidth * gapRatio;
		barDepth = bandStep * widthRatio / (1f + heightRatio);
		System.Collections.IList groups;
		groups = series.SortedCopy();
		// ShadowSize picks the drawing order. In [0,90) and [180,270), series form the outer loop
		// and categories the inner one; in [90,180) and [270,360), categories are outer. Values
		// outside [0,360) match neither branch and nothing is drawn.
		if ((view.ShadowSize() >= 0 && view.ShadowSize() < 90)
		|| (view.ShadowSize() >= 180 && view.ShadowSize() < 270)) {
			for (int groupOrder = 0; groupOrder < groups.Count; groupOrder++) {
				// The series start in reverse order. The [180,270) range flips them back, and
				// DataLabels FitToPage flips again. With 3 groups and groupOrder 0, the index is
				// 2, then 0, then 2 again when FitToPage is set.
				int groupIndex = groups.Count - 1 - groupOrder;
				if (view.ShadowSize() >= 180 && view.ShadowSize() < 270) {
					groupIndex = groups.Count - 1 - groupIndex;
				}
				if (view.GetDataLabels().FitToPage()) {
					groupIndex = groups.Count - 1 - groupIndex;
				}
				ChartSeriesGroup group;
				int seriesIndex;
				SampleCollection samples;
				group = (
				ChartSeriesGroup
				)groups[groupIndex];
				seriesIndex = group.GetIndex();
				samples = group.GetSamples();
				for (int index = 0; index < categoryCount; index++) {
					int category = index;
					// In [180,270) the categories are also walked last to first.
					if (view.ShadowSize() >= 180 && view.ShadowSize() < 270) {
						category = categoryCount - 1 - category;
					}
					float left;
					left = bandStep * category + gap / 2f;
					left = view.GetGridStyle().Zoom() + left;
					int pointIndex = category;
					if (categoryAxis.FitToPage()) {
						pointIndex = categoryCount - 1 - category;
					}
					ShapeElement element;
					element = samples.GetElement(pointIndex);
					if (element == null || element.GetIsPinned() || element.HasContent()) {
						continue;
					}
					double value;
					float height;
					// The value is clamped to the axis range first. Height is the pixel distance
					// from the origin value. For example, origin 0, value 50, span 100 and Margin
					// 200 give -100, which FitToPage turns into +100.
					value = valueAxis.ClampToRange(element.GetWidthValue());
					height = (float)(originValue - value) / (float)(valueAxis.LeftMargin()
					- valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
					if (valueAxis.FitToPage()) {
						height = -height;
					}
					// seriesIndex is passed one-based, together with the group count, to both the
					// renderer and the anchor calculation so they agree on the bar's slot.
					RenderLayout(canvas, element, view, center, height, left, barWidth, barDepth
					, seriesIndex + 1, groups.Count);
					System.Drawing.PointF anchor;
					anchor = ComputeBarAnchor(view, center, height, left, barWidth, barDepth
					, seriesIndex + 1, groups.Count);
					// positions holds exactly one entry at a time, so each bar's label is applied
					// right after that bar is rendered.
					positions.Clear();
					positions.Add(new object[3] {
						seriesIndex
						, pointIndex
						, anchor
					});
					ApplyLabelPositions(canvas, view, positions);
				}
			}
		}
		else {
			if ((view.ShadowSize() >= 90 && view.ShadowSize() < 180)
			|| (view.ShadowSize() >= 270 && view.ShadowSize() < 360)) {
				// In [270,360) the categories run in reverse, and so do the series in the inner
				// loop.
				for (int index = 0; index < categoryCount; index++) {
					int category = index;
					if (view.ShadowSize() >= 270 && view.ShadowSize() < 360) {
						category = categoryCount - 1 - category;
					}
					for (int groupOrder = 0; groupOrder < groups.Count; groupOrder++) {
						int groupIndex = groupOrder;
						if (view.ShadowSize() >= 270 && view.ShadowSize() < 360) {
							groupIndex = groups.Count - 1 - groupIndex;
						}
						// DataLabels FitToPage reverses the series order on top of the angle-based
						// order.
						if (view.GetDataLabels().FitToPage()) {
							groupIndex = groups.Count - 1 - groupIndex;
						}
						ChartSeriesGroup group;
						int seriesIndex;
						float left;
						SampleCollection samples;
						group = (
						ChartSeriesGroup
						)groups[groupIndex];
						seriesIndex = group.GetIndex();
						left = bandStep * category + gap / 2f;
						left = view.GetGridStyle().Zoom() + left;
						samples = group.GetSamples();
						int pointIndex = category;
						if (categoryAxis.FitToPage()) {
							pointIndex = categoryCount - 1 - category;
						}
						ShapeElement element;
						element = samples.GetElement(pointIndex);
						// Null or pinned elements are skipped before any drawing.
						if (element == null || element.GetIsPinned()) {
							continue;
						}
						double value;
						float height;
						// Height is computed the same way as in the first branch.
						value = valueAxis.ClampToRange(element.GetWidthValue());
						height = (float)(originValue - value) / (float)(valueAxis.LeftMargin()
						- valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
						if (valueAxis.FitToPage()) {
							height = -height;
						}
						RenderLayout(canvas, element, view, center, height, left, barWidth, barDepth
						, seriesIndex + 1, groups.Count);
						System.Drawing.PointF anchor;
						anchor = ComputeBarAnchor(view, center, height, left, barWidth, barDepth
						, seriesIndex + 1, groups.Count);
						// One entry per bar again, applied immediately after rendering.
						positions.Clear();
						positions.Add(new object[3] {
							seriesIndex
							, pointIndex
							, anchor
						});
						ApplyLabelPositions(canvas, view, positions);
					}
				}
			}
		}
	}
}
