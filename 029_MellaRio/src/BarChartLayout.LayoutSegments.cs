/*
 * Lays out and draws one bar chart's segments, handing vertical category axes to LayoutChildren
 * instead. It maps the value range and base value to log space when the value axis is auto-scaled,
 * gives each category a slot of the header band width, and derives a depth from the zoom
 * percentages. ShadowSize picks one of two loops by quadrant, which sets the order that series and
 * points are visited. Each series' shapes go to RenderConnectors and its label anchors to
 * DrawNodes, and both lists are cleared before the next series.
 */
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	internal static void LayoutSegments(Canvas canvas, PagePreview preview, float offset, double baseValue, int pointCount)
	{
		SegmentCollection segments = preview.PageListHost();
		LogarithmicAxis valueAxis = preview.RulerTopHost();
		LogarithmicAxis categoryAxis = preview.HorizontalBar();
		if (categoryAxis.Orientation() == Orientation2.Vertical)
		{
			LayoutChildren(canvas, preview, offset, baseValue);
			return;
		}
		// Both zoom values are percentages, so 50 becomes 0.5.
		float depthRatio = preview.ZoomWidth() / 100f;
		float gapRatio = preview.ZoomHeight() / 100f;
		ArrayList labels = new ArrayList();
		double maxValue = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		double minValue = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		baseValue = valueAxis.IsAutoScaled() ? valueAxis.ToLog(baseValue) : baseValue;
		// When centered, bars sit in the middle of a slot and every point gets its own slot;
		// otherwise points sit on slot edges, so n points need n-1 gaps.
		bool centered = categoryAxis.IsBetweenCategories() || preview.IsPrinting();
		int slotCount;
		if (centered)
		{
			slotCount = pointCount;
		}
		else
		{
			slotCount = pointCount - 1;
			// A single uncentered point would leave zero slots and divide by zero below, so one
			// slot is forced.
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		float slotWidth = preview.HeaderBandHost().Width() / slotCount;
		// For example, a slot width of 40, depth ratio 0.5 and gap ratio 1 give a depth of
		// 40*0.5/2 = 10.
		float depth = slotWidth * depthRatio / (1f + gapRatio);
		ArrayList shapes = new ArrayList();
		IList series = segments.GetSortedCopy();
		// ShadowSize is split into quarter ranges of 0 to 360; a value outside that range matches
		// neither branch and nothing is drawn.
		if ((preview.ShadowSize() >= 0 && preview.ShadowSize() < 90) || (preview.ShadowSize() >= 180 && preview.ShadowSize() < 270))
		{
			for (int i = 0; i < series.Count; i++)
			{
				// Series run from last to first, for example positions 2, 1, 0 for three series,
				// and each flip below reverses that again, so 200 with FitToPage off gives 0, 1,
				// 2.
				int seriesPos = series.Count - 1 - i;
				if (preview.ShadowSize() >= 180)
				{
					seriesPos = series.Count - 1 - seriesPos;
				}
				if (preview.CornerBarHost().FitToPage())
				{
					seriesPos = series.Count - 1 - seriesPos;
				}
				ChartSeries2 current = (ChartSeries2)series[seriesPos];
				int seriesIndex = current.SeriesIndex();
				SampleCollection2 points = current.Points();
				for (int j = 0; j < pointCount; j++)
				{
					int slot = j;
					if (preview.ShadowSize() >= 180)
					{
						slot = pointCount - 1 - slot;
					}
					float x = preview.HeaderBandHost().Left() + slotWidth * slot;
					if (centered)
					{
						x += slotWidth / 2f;
					}
					// The slot fixes the screen position, while the category axis flip only
					// changes which point fills it.
					int pointIndex = slot;
					if (categoryAxis.FitToPage())
					{
						pointIndex = pointCount - 1 - slot;
					}
					LayoutNode node = points.GetSample(pointIndex);
					if (node == null || node.GetIsExpanded())
					{
						// A null placeholder keeps one shapes entry per slot in this branch,
						// unlike the other branch, which drops the point.
						shapes.Add(null);
						continue;
					}
					double value = valueAxis.ToLog(node.GetWidthValue());
					// For example, a base of 0, a value of 2, a range of 4 and an inset of 100
					// give a height of -50.
					float height = (float)(baseValue - value) / (float)(maxValue - minValue) * preview.HeaderBandHost().Inset();
					if (valueAxis.FitToPage())
					{
						height = -height;
					}
					object[] entry = new object[2];
					entry[0] = node;
					entry[1] = BuildLabelPoints(canvas, preview, offset, height, x, depth, seriesIndex + 1, series.Count);
					shapes.Add(entry);
					// Corner 1 is chosen for ShadowSize from 90 up to but not including 270, and
					// corner 0 otherwise.
					int corner = 0;
					if (preview.ShadowSize() >= 90 && preview.ShadowSize() < 270)
					{
						corner = 1;
					}
					labels.Add(new object[] { seriesIndex, pointIndex, ((PointF[])entry[1])[corner] });
				}
				// Each series is drawn as soon as its points are built, in the series order chosen
				// above.
				RenderConnectors(canvas, preview, shapes);
				shapes.Clear();
				DrawNodes(canvas, preview, labels);
				labels.Clear();
			}
		}
		else if ((preview.ShadowSize() >= 90 && preview.ShadowSize() < 180) || (preview.ShadowSize() >= 270 && preview.ShadowSize() < 360))
		{
			for (int i = 0; i < series.Count; i++)
			{
				// This branch visits series first to last before any flips, the reverse of the
				// other branch.
				int seriesPos = i;
				if (preview.ShadowSize() >= 270)
				{
					seriesPos = series.Count - 1 - seriesPos;
				}
				if (preview.CornerBarHost().FitToPage())
				{
					seriesPos = series.Count - 1 - seriesPos;
				}
				ChartSeries2 current = (ChartSeries2)series[seriesPos];
				int seriesIndex = current.SeriesIndex();
				SampleCollection2 points = current.Points();
				for (int j = 0; j < pointCount; j++)
				{
					int slot = j;
					if (preview.ShadowSize() >= 270)
					{
						slot = pointCount - 1 - slot;
					}
					float x = preview.HeaderBandHost().Left() + slotWidth * slot;
					if (centered)
					{
						x += slotWidth / 2f;
					}
					int pointIndex = slot;
					if (categoryAxis.FitToPage())
					{
						pointIndex = pointCount - 1 - slot;
					}
					LayoutNode node = points.GetSample(pointIndex);
					if (node == null || node.GetIsExpanded())
					{
						continue;
					}
					double value = valueAxis.ToLog(node.GetWidthValue());
					float height = (float)(baseValue - value) / (float)(maxValue - minValue) * preview.HeaderBandHost().Inset();
					if (valueAxis.FitToPage())
					{
						height = -height;
					}
					object[] entry = new object[2];
					entry[0] = node;
					entry[1] = BuildLabelPoints(canvas, preview, offset, height, x, depth, seriesIndex + 1, series.Count);
					shapes.Add(entry);
					int corner = 0;
					if (preview.ShadowSize() >= 90 && preview.ShadowSize() < 270)
					{
						corner = 1;
					}
					labels.Add(new object[] { seriesIndex, pointIndex, ((PointF[])entry[1])[corner] });
				}
				RenderConnectors(canvas, preview, shapes);
				shapes.Clear();
				DrawNodes(canvas, preview, labels);
				labels.Clear();
			}
		}
	}
}
