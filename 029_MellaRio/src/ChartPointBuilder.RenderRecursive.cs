/*
 * Draws one bar-style series at a time from a sorted copy of the preview's series, and uses the
 * angle read from ShadowSize to choose the order in which series and categories are visited. For
 * each category it adds two point arrays to a shared list: one built at zero length and one built
 * at the value's scaled length. It also collects label anchors. After each series, the point list
 * goes to SubdividePoints and the label list goes to BarChartLayout.DrawNodes, and both lists are
 * cleared. Angles below 0 or at 360 and above match neither branch, so nothing is drawn.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartPointBuilder
{
	private static void RenderRecursive(Canvas canvas, PagePreview preview, float depth, double baseValue)
	{
		SegmentCollection segments = preview.PageListHost();
		LogarithmicAxis valueAxis = preview.RulerTopHost();
		LogarithmicAxis categoryAxis = preview.HorizontalBar();
		// Both zoom values are read as percentages, so 150 becomes 1.5.
		float gapRatio = preview.ZoomWidth() / 100f;
		float overlapRatio = preview.ZoomHeight() / 100f;
		ArrayList labels = new ArrayList();
		ValueRange range = categoryAxis.Kind();
		int bottom = (int)categoryAxis.BottomMargin();
		int left = (int)categoryAxis.LeftMargin();
		// In between-categories mode one more slot is counted, so a unit difference of 4 gives 5
		// slots. Otherwise the count is raised to at least 1, which keeps the division below from
		// being by zero.
		bool betweenCategories = categoryAxis.IsBetweenCategories() || preview.IsPrinting();
		int categoryCount;
		if (betweenCategories)
		{
			categoryCount = LabelRenderer.GetUnitDifference(range, left, bottom, preview.IsDirty()) + 1;
		}
		else
		{
			categoryCount = LabelRenderer.GetUnitDifference(range, left, bottom, preview.IsDirty());
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}
		float step = preview.HeaderBandHost().Width() / categoryCount;
		// Bar width shrinks as overlapRatio grows. With step 40, gapRatio 1.5 and overlapRatio
		// 0.5, the width is 40 * 1.5 / 1.5 = 40.
		float width = step * gapRatio / (1f + overlapRatio);
		ArrayList points = new ArrayList();
		IList series = segments.GetSortedCopy();
		ArrayList categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
		int pointCount = categories.Count;
		int angle = preview.ShadowSize();
		// Selects which element of each built point array anchors the labels: element 0 for angles
		// under 90 or from 270 up, and element 1 for angles from 90 to 269.
		int edge = (angle < 90 || angle >= 270) ? 0 : 1;

		if ((angle >= 0 && angle < 90) || (angle >= 180 && angle < 270))
		{
			for (int s = 0; s < series.Count; s++)
			{
				// Series are walked backwards for angles under 180, and the CornerBarHost
				// FitToPage flag reverses the order again. With 3 series at angle 30, s = 0 picks
				// position 2, or position 0 when the flag is set.
				int seriesPosition = angle < 180 ? series.Count - 1 - s : s;
				if (preview.CornerBarHost().FitToPage())
				{
					seriesPosition = series.Count - 1 - seriesPosition;
				}
				ChartSeries2 current = (ChartSeries2)series[seriesPosition];
				int seriesIndex = current.SeriesIndex();
				SampleCollection2 samples = current.Points();
				LayoutNode lastSample = null;
				for (int p = 0; p < pointCount; p++)
				{
					// Categories run forward for angles under 180 and backward for angles from 180
					// to 269.
					int category = angle < 180 ? p : pointCount - 1 - p;
					// The category text must parse as an int, otherwise int.Parse throws
					// FormatException. The slot is the unit difference from the category axis
					// BottomMargin, so x grows by one step per unit.
					int position = LabelRenderer.TruncateToUnit(range, int.Parse(categories[category].ToString()), preview.IsDirty());
					int slot = LabelRenderer.GetUnitDifference(range, position, (int)categoryAxis.BottomMargin(), preview.IsDirty());
					float x = preview.HeaderBandHost().Left() + step * slot;
					if (betweenCategories)
					{
						x += step / 2f;
					}
					// When the category axis FitToPage flag is set, samples are read in reverse,
					// so category 0 of 5 reads sample 4.
					int sampleIndex = categoryAxis.FitToPage() ? pointCount - 1 - category : category;
					LayoutNode sample = samples.GetSample(sampleIndex);
					double value = 0d;
					if (sample != null && !sample.GetIsExpanded())
					{
						value = sample.GetWidthValue();
						lastSample = sample;
					}
					// Length is scaled from the value axis span to the band Inset. With baseValue
					// 0, value 25, margins 100 and 0, and Inset 200, the length is -50. The
					// FitToPage flag then flips the sign.
					float length = (float)(baseValue - value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
					if (valueAxis.FitToPage())
					{
						length = -length;
					}
					// Both arrays use the same x and width and differ only in length, so the pair
					// marks the bar's base and its tip.
					PointF[] start = BarChartLayout.BuildLabelPoints(canvas, preview, depth, 0f, x, width, seriesIndex + 1, series.Count);
					points.Add(start);
					PointF[] end = BarChartLayout.BuildLabelPoints(canvas, preview, depth, length, x, width, seriesIndex + 1, series.Count);
					points.Add(end);
					if (sample == null || sample.GetIsExpanded())
					{
						// A missing or flagged sample still adds its start and end arrays, so
						// SubdividePoints keeps two entries per category.
						continue;
					}
					// When all formats are default, the only label comes from sample 0, and it
					// sits at the horizontal centre of the band at the median's length rather than
					// at this bar.
					if (current.AllFormatsDefault())
					{
						if (sampleIndex != 0)
						{
							continue;
						}
						float center = preview.HeaderBandHost().Width() / 2f;
						center = preview.HeaderBandHost().Left() + center;
						double median;
						// Median of the first pointCount samples: with 5 points it is sample 2,
						// with 4 points it is the mean of samples 1 and 2. A null sample counts as 0.
						if (pointCount % 2 != 0)
						{
							LayoutNode middle = samples.GetSample(pointCount / 2);
							median = middle != null ? middle.GetWidthValue() : 0d;
						}
						else
						{
							LayoutNode upper = samples.GetSample(pointCount / 2);
							LayoutNode lower = samples.GetSample(pointCount / 2 - 1);
							median = ((upper != null ? upper.GetWidthValue() : 0d) + (lower != null ? lower.GetWidthValue() : 0d)) / 2d;
						}
						float medianLength = (float)(baseValue - median) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
						if (valueAxis.FitToPage())
						{
							medianLength = -medianLength;
						}
						PointF[] medianStart = BarChartLayout.BuildLabelPoints(canvas, preview, depth, 0f, center, width, seriesIndex + 1, series.Count);
						PointF[] medianEnd = BarChartLayout.BuildLabelPoints(canvas, preview, depth, medianLength, center, width, seriesIndex + 1, series.Count);
						// The anchor is the midpoint of the chosen edge points of the median's
						// base and tip.
						PointF medianAnchor = new PointF((medianStart[edge].X + medianEnd[edge].X) / 2f, (medianStart[edge].Y + medianEnd[edge].Y) / 2f);
						// Each label entry is an object array holding seriesIndex, sampleIndex and
						// the anchor point, in that order.
						labels.Add(new object[] { seriesIndex, sampleIndex, medianAnchor });
					}
					else
					{
						// The anchor is the midpoint between the chosen edge point of this bar's
						// base and that of its tip.
						PointF anchor = new PointF((start[edge].X + end[edge].X) / 2f, (start[edge].Y + end[edge].Y) / 2f);
						labels.Add(new object[] { seriesIndex, sampleIndex, anchor });
					}
				}
				// lastSample is the last non-null, unflagged sample visited, or null if there was
				// none. The list is cleared afterwards so each call sees only one series.
				SubdividePoints(canvas, preview, lastSample, points);
				points.Clear();
				// Labels are drawn after each series and then cleared, so each series' labels
				// follow its own points.
				BarChartLayout.DrawNodes(canvas, preview, labels);
				labels.Clear();
			}
			// Returning here stops the second angle test from running, although the two angle
			// ranges do not overlap.
			return;
		}

		if ((angle >= 90 && angle < 180) || (angle >= 270 && angle < 360))
		{
			for (int s = 0; s < series.Count; s++)
			{
				// In this branch series are walked forward for angles under 270 and backward from
				// 270 up, and the FitToPage flag reverses the order again.
				int seriesPosition = angle < 270 ? s : series.Count - 1 - s;
				if (preview.CornerBarHost().FitToPage())
				{
					seriesPosition = series.Count - 1 - seriesPosition;
				}
				ChartSeries2 current = (ChartSeries2)series[seriesPosition];
				int seriesIndex = current.SeriesIndex();
				SampleCollection2 samples = current.Points();
				LayoutNode lastSample = null;
				for (int p = 0; p < pointCount; p++)
				{
					// Categories run forward for angles under 270 and backward from 270 to 359.
					// The per-category work below matches the first branch.
					int category = angle < 270 ? p : pointCount - 1 - p;
					int position = LabelRenderer.TruncateToUnit(range, int.Parse(categories[category].ToString()), preview.IsDirty());
					int slot = LabelRenderer.GetUnitDifference(range, position, (int)categoryAxis.BottomMargin(), preview.IsDirty());
					float x = preview.HeaderBandHost().Left() + step * slot;
					if (betweenCategories)
					{
						x += step / 2f;
					}
					int sampleIndex = categoryAxis.FitToPage() ? pointCount - 1 - category : category;
					LayoutNode sample = samples.GetSample(sampleIndex);
					// As in the first branch, a flagged sample takes zero here; it is also kept
					// out of lastSample and the label list.
					double value = 0d;
					if (sample != null && !sample.GetIsExpanded())
					{
						value = sample.GetWidthValue();
						lastSample = sample;
					}
					float length = (float)(baseValue - value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
					if (valueAxis.FitToPage())
					{
						length = -length;
					}
					PointF[] start = BarChartLayout.BuildLabelPoints(canvas, preview, depth, 0f, x, width, seriesIndex + 1, series.Count);
					points.Add(start);
					PointF[] end = BarChartLayout.BuildLabelPoints(canvas, preview, depth, length, x, width, seriesIndex + 1, series.Count);
					points.Add(end);
					if (sample == null || sample.GetIsExpanded())
					{
						continue;
					}
					if (current.AllFormatsDefault())
					{
						if (sampleIndex != 0)
						{
							continue;
						}
						float center = preview.HeaderBandHost().Width() / 2f;
						center = preview.HeaderBandHost().Left() + center;
						double median;
						if (pointCount % 2 != 0)
						{
							LayoutNode middle = samples.GetSample(pointCount / 2);
							median = middle != null ? middle.GetWidthValue() : 0d;
						}
						else
						{
							LayoutNode upper = samples.GetSample(pointCount / 2);
							LayoutNode lower = samples.GetSample(pointCount / 2 - 1);
							median = ((upper != null ? upper.GetWidthValue() : 0d) + (lower != null ? lower.GetWidthValue() : 0d)) / 2d;
						}
						float medianLength = (float)(baseValue - median) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
						if (valueAxis.FitToPage())
						{
							medianLength = -medianLength;
						}
						PointF[] medianStart = BarChartLayout.BuildLabelPoints(canvas, preview, depth, 0f, center, width, seriesIndex + 1, series.Count);
						PointF[] medianEnd = BarChartLayout.BuildLabelPoints(canvas, preview, depth, medianLength, center, width, seriesIndex + 1, series.Count);
						PointF medianAnchor = new PointF((medianStart[edge].X + medianEnd[edge].X) / 2f, (medianStart[edge].Y + medianEnd[edge].Y) / 2f);
						labels.Add(new object[] { seriesIndex, sampleIndex, medianAnchor });
					}
					else
					{
						PointF anchor = new PointF((start[edge].X + end[edge].X) / 2f, (start[edge].Y + end[edge].Y) / 2f);
						labels.Add(new object[] { seriesIndex, sampleIndex, anchor });
					}
				}
				// The same per-series flush as in the first branch: points and labels are passed
				// on and then cleared before the next series.
				SubdividePoints(canvas, preview, lastSample, points);
				points.Clear();
				BarChartLayout.DrawNodes(canvas, preview, labels);
				labels.Clear();
			}
		}
	}
}
