/*
 * Draws every bar of a multi-series bar chart, then its value label. Horizontal slots come from
 * the left axis range, and each slot is split into a bar and a gap by the pageWidth fraction. The
 * view angle picks the loop nesting: series outer in two angle ranges, nodes outer in the other
 * two. The angle and the reversed axes also flip iteration order, which changes the drawing order.
 * Each visible point goes through PlotSeries, then ComputeLabelAnchor and DrawLabels.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
	private static void PlaceLabels (Canvas A_0,
		PageRenderer2 A_1,
		float A_2,
		double A_3)
	{
		SegmentCollection sheets = A_1.Sheets ();
		AxisScale3 topMargin = A_1.TopMargin ();
		AxisScale3 leftMargin = A_1.LeftMargin ();
		AxisScale3 centerMargin = A_1.CenterMargin ();
		// The three style values are divided by 100 so they act as fractions; a PageWidth of 25
		// gives 0.25.
		float cellWidth = A_1.CellWidth () / 100f;
		float cellHeight = A_1.CellHeight () / 100f;
		float pageWidth = A_1.PageWidth () / 100f;
		ArrayList labels = new ArrayList ();
		int first = (int) leftMargin.Maximum ();
		int last = (int) leftMargin.Minimum ();
		ScaleInfo scale = leftMargin.__nd4735e3a265e16eee03f5971 ();
		// One is added so both range ends get a slot; a count of 2 gives 3 slots.
		int slotCount = AxisGridPainter.CountMonthsBetween (scale, first, last, A_1.IsPrintable ()) + 1;
		float slotWidth = A_1.HeaderStyle ().aees () / slotCount;
		// Bar plus gap fills one slot: with slotWidth 30 and pageWidth 0.5, barWidth is 20 and
		// gapWidth is 10.
		float barWidth = slotWidth / (1f + pageWidth);
		float gapWidth = barWidth * pageWidth;
		float depth = slotWidth * cellWidth / (1f + cellHeight);
		IList seriesList = sheets.mzt ();
		ArrayList nodes = LayoutSolver.CollectNodes (A_1.Sheets ().mzk (), A_1.IsPrintable ());
		int nodeCount = nodes.Count;
		double angle = A_1.Padding ();

		// An angle outside 0 to 360, including NaN, matches neither branch, so nothing is drawn.
		if ((angle >= 0 && angle < 90) || (angle >= 180 && angle < 270)) {
			for (int i = 0; i < seriesList.Count; i++) {
				// Series start from the last one; at 180 or more the second flip cancels the
				// first, so i maps straight through (count 3, i 0 gives 2 then 0).
				int seriesIndex = seriesList.Count - 1 - i;
				if (angle >= 180) {
					seriesIndex = seriesList.Count - 1 - seriesIndex;
				}
				if (centerMargin.IsReversed ()) {
					seriesIndex = seriesList.Count - 1 - seriesIndex;
				}
				DataSeries2 series = (DataSeries2) (seriesList [seriesIndex]);
				int seriesNumber = series.aehv ();
				PointCollection points = series.aehh ();
				for (int j = 0; j < nodeCount; j++) {
					int nodeIndex = j;
					if (angle >= 180) {
						nodeIndex = nodeCount - 1 - nodeIndex;
					}
					// Nodes are read back through their string form, so each must parse as an int
					// or this throws.
					int node = int.Parse (nodes [nodeIndex].ToString ());
					node = AxisGridPainter.TruncateDate (scale, node, A_1.IsPrintable ());
					int slot = AxisGridPainter.CountMonthsBetween (scale, node, (int) (leftMargin.Minimum ()), A_1.IsPrintable ());
					float slotOffset = (float) (slotWidth * slot);
					// Starting half a gap into the slot centres the bar: slot 2 with slotWidth 30
					// and gap 10 gives aeeq plus 65.
					float position = A_1.HeaderStyle ().aeeq () + slotOffset + gapWidth / 2f;
					// With a reversed left axis the data comes from the mirrored index, while the
					// position still follows nodeIndex.
					int pointIndex = nodeIndex;
					if (leftMargin.IsReversed ()) {
						pointIndex = nodeCount - 1 - nodeIndex;
					}
					DataPoint point = points.fxb (pointIndex);
					// A missing or flagged point is skipped, so it gets neither a bar nor a label.
					if (point == null || point.__n5feceb66ffc86f38d952786c ()) {
						continue;
					}
					double value = topMargin.__n4e07408562bedb8b60ce05c1 (point.__n8527a891e224136950ff32ca ());
					// Height is the value's share of the top axis range, scaled by aeeu.
					float height = (float) GeometryHelper2.acfr (A_3, value) / (float) (topMargin.Maximum () - topMargin.Minimum ()) * A_1.HeaderStyle ().aeeu ();
					if (topMargin.IsReversed ()) {
						height = -height;
					}
					PlotSeries (A_0, point, A_1, A_2, height, position, barWidth, depth, seriesNumber + 1, seriesList.Count);
					// A negative height marks the label to go below the bar.
					bool below = GeometryHelper2.acfr ((double) height, 0d) < 0d;
					PointF anchor = ComputeLabelAnchor (A_1, A_2, height, position, barWidth, depth, seriesNumber + 1, seriesList.Count, below);
					// The list is cleared each time, so DrawLabels gets exactly one entry: series
					// number, point index, anchor and below flag.
					labels.Clear ();
					object[] label = new object[4];
					label [0] = seriesNumber;
					label [1] = pointIndex;
					label [2] = anchor;
					label [3] = below;
					labels.Add (label);
					DrawLabels (A_0, A_1, labels);
				}
			}
		}
		else if ((angle >= 90 && angle < 180) || (angle >= 270 && angle < 360)) {
			// Here nodes form the outer loop, so all series for one slot are drawn before the next
			// slot.
			for (int j = 0; j < nodeCount; j++) {
				int nodeIndex = j;
				if (angle >= 270) {
					nodeIndex = nodeCount - 1 - nodeIndex;
				}
				int node = int.Parse (nodes [nodeIndex].ToString ());
				node = AxisGridPainter.TruncateDate (scale, node, A_1.IsPrintable ());
				int slot = AxisGridPainter.CountMonthsBetween (scale, node, (int) (leftMargin.Minimum ()), A_1.IsPrintable ());
				float slotOffset = (float) (slotWidth * slot);
				float position = A_1.HeaderStyle ().aeeq () + slotOffset + gapWidth / 2f;
				for (int i = 0; i < seriesList.Count; i++) {
					int seriesIndex = i;
					if (angle >= 270) {
						seriesIndex = seriesList.Count - 1 - seriesIndex;
					}
					if (centerMargin.IsReversed ()) {
						seriesIndex = seriesList.Count - 1 - seriesIndex;
					}
					DataSeries2 series = (DataSeries2) (seriesList [seriesIndex]);
					int seriesNumber = series.aehv ();
					PointCollection points = series.aehh ();
					int pointIndex = nodeIndex;
					if (leftMargin.IsReversed ()) {
						pointIndex = nodeCount - 1 - nodeIndex;
					}
					DataPoint point = points.fxb (pointIndex);
					if (point == null || point.__n5feceb66ffc86f38d952786c ()) {
						continue;
					}
					double value = topMargin.__n4e07408562bedb8b60ce05c1 (point.__n8527a891e224136950ff32ca ());
					float height = (float) GeometryHelper2.acfr (A_3, value) / (float) (topMargin.Maximum () - topMargin.Minimum ()) * A_1.HeaderStyle ().aeeu ();
					if (topMargin.IsReversed ()) {
						height = -height;
					}
					PlotSeries (A_0, point, A_1, A_2, height, position, barWidth, depth, seriesNumber + 1, seriesList.Count);
					bool below = GeometryHelper2.acfr ((double) height, 0d) < 0d;
					PointF anchor = ComputeLabelAnchor (A_1, A_2, height, position, barWidth, depth, seriesNumber + 1, seriesList.Count, below);
					labels.Clear ();
					object[] label = new object[4];
					label [0] = seriesNumber;
					label [1] = pointIndex;
					label [2] = anchor;
					label [3] = below;
					labels.Add (label);
					DrawLabels (A_0, A_1, labels);
				}
			}
		}
	}
}
