/*
 * Lays out the bars of one series in a percent-stacked chart whose bars run horizontally, and
 * returns a list of object[4] entries: series index, point index, bar rectangle and a label-side
 * flag. Each bar's height comes from its category slot, the number of bar series in the group,
 * overlap and gap width. Its length is its share of the group's absolute-value total at that
 * point, stacked after the earlier series of the same sign. Along the way it hands anchors to the
 * series' error bars, calls FitCellBounds for drawn bars and gives per-point bounds to
 * CollectCornerPoints.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutHelper
{
	internal static ArrayList LayoutSeries(Canvas canvas, PagePreview preview, ChartSeries2 series, Rectangle bounds, int categoryCount)
	{
		AxisKind axisGroup = series.Visibility();
		PatternKind2 chartType = PatternKind2.Bar;
		SegmentCollection segments = preview.PageListHost();
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		int groupCount;
		// Any axis group other than Primary takes the VerticalBar and RulerLeftHost pair, and
		// counts the bar series on the Secondary group.
		if (axisGroup != AxisKind.Primary)
		{
			categoryAxis = preview.VerticalBar();
			valueAxis = preview.RulerLeftHost();
			groupCount = segments.CountByKeyAndMarker(AxisKind.Secondary, chartType);
		}
		else
		{
			categoryAxis = preview.HorizontalBar();
			valueAxis = preview.RulerTopHost();
			groupCount = segments.CountByKeyAndMarker(AxisKind.Primary, chartType);
		}

		// The origin sits at LeftMargin/(LeftMargin-BottomMargin) of the width, measured from the
		// left edge when the value axis FitToPage is true and from the right edge otherwise.
		float originX = 0f;
		if (!valueAxis.FitToPage())
		{
			originX = bounds.Right - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
		}
		else
		{
			originX = bounds.X + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
		}

		// For a vertical category axis, BuildSeriesLayout produces the whole result and nothing
		// below runs.
		if (categoryAxis.Orientation() == Orientation2.Vertical)
		{
			return BuildSeriesLayout(canvas, preview, series, bounds, originX);
		}

		float overlap = series.Overlap() / 100f;
		float gapWidth = series.GapWidth() / 100f;
		ArrayList result = new ArrayList();
		int slotCount = 0;
		// When bars sit on the category lines, there are categoryCount-1 slots (at least one) and
		// each bar is later shifted up by half a slot.
		if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
		{
			slotCount = categoryCount;
		}
		else
		{
			slotCount = categoryCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotHeight = (double)bounds.Height / (double)slotCount;
		IList groupSeries = segments.FilterByKeyAndMarkers(axisGroup, new PatternKind2[] { chartType });
		int seriesPosition = segments.IndexOfFiltered(series, axisGroup, new PatternKind2[] { chartType });
		// A series missing from its own filtered group yields an empty list, and no error bars or
		// corner points are produced.
		if (seriesPosition == -1)
		{
			return new ArrayList();
		}

		int seriesIndex = series.SeriesIndex();
		SampleCollection2 points = series.Points();
		ArrayList cornerPoints = new ArrayList();
		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			LayoutNode point = points.GetSample(pointIndex);
			// Example: slotHeight 100, groupCount 2, overlap 1.0, gap 1.5 gives 100/(2-1+1.5)=40,
			// gapHeight 60, offset 0 and top = 100*i+30.
			float barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			float offset = seriesPosition * (barHeight - overlapHeight);
			float top = (float)slotHeight * pointIndex + gapHeight / 2f + offset;
			if (!categoryAxis.IsBetweenCategories() && !preview.IsPrinting())
			{
				top -= (float)(slotHeight / 2d);
			}
			// With FitToPage false, slots count up from the bottom, so barHeight is subtracted to
			// get the rectangle's top edge.
			if (categoryAxis.FitToPage())
			{
				top = bounds.Y + top;
			}
			else
			{
				top = bounds.Y + bounds.Height - top - barHeight;
			}

			ArrayList barBounds = new ArrayList();
			if (point != null)
			{
				double value = point.GetWidthValue();
				double stackEnd = value;
				double total = 0d;
				// Positive values stack only on the earlier positive values and negative ones only
				// on the earlier non-positive values; e.g. earlier 30 and -10 with value 20 give
				// stackEnd 50.
				if (value >= 0d)
				{
					for (int i = 0; i < seriesPosition; i++)
					{
						LayoutNode other = ((ChartSeries2)groupSeries[i]).Points().GetSample(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetWidthValue();
							if (otherValue > 0d)
							{
								stackEnd += otherValue;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < seriesPosition; i++)
					{
						LayoutNode other = ((ChartSeries2)groupSeries[i]).Points().GetSample(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetWidthValue();
							if (otherValue <= 0d)
							{
								stackEnd += otherValue;
							}
						}
					}
				}

				// The total sums absolute values across every series in the group, so each bar
				// length is a percentage of that point's total.
				for (int i = 0; i < groupSeries.Count; i++)
				{
					LayoutNode other = ((ChartSeries2)groupSeries[i]).Points().GetSample(pointIndex);
					if (other != null)
					{
						double otherValue = other.GetWidthValue();
						total += Math.Abs(otherValue);
					}
				}

				// A zero total skips the point entirely, including CollectCornerPoints.
				if (total == 0d)
				{
					continue;
				}

				// Example: total 60, axis span 100, width 300 gives barWidth 20*100/60/100*300 =
				// 100 and barEnd 50 gives 250.
				float barWidth = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
				float barEnd = (float)Math.Abs(stackEnd) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
				bool isZeroWidth = false;
				if (barWidth == 0f)
				{
					isZeroWidth = true;
				}

				ChartSeries4 errorBars = series.FillFormat();
				PointF anchor = new PointF(originX, top + barHeight / 2f);
				double plusValue = 0d;
				double minusValue = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					// Custom reads the plus and minus amounts per point, with 0 past the end of
					// either list; FixedValue and Percentage use Weight for both; any other kind
					// leaves both at 0.
					switch (errorBars.Bounds())
					{
					case StepKind2.Custom:
						if (errorBars.Items().Count > pointIndex)
						{
							plusValue = errorBars.ConvertToDouble(errorBars.Items()[pointIndex]);
						}
						else
						{
							plusValue = 0d;
						}
						if (errorBars.Values().Count > pointIndex)
						{
							minusValue = errorBars.ConvertToDouble(errorBars.Values()[pointIndex]);
						}
						else
						{
							minusValue = 0d;
						}
						break;
					case StepKind2.FixedValue:
						plusValue = errorBars.Weight();
						minusValue = plusValue;
						break;
					case StepKind2.Percentage:
						plusValue = errorBars.Weight() * Math.Abs(value) / 100d;
						minusValue = plusValue;
						break;
					}

					// Error amounts are rescaled to the same percent-of-total units as the bars
					// before being converted to pixels.
					minusValue = minusValue * 100d / total;
					plusValue = plusValue * 100d / total;
					plusLength = (float)plusValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
					minusLength = (float)minusValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Width;
					// The anchor moves from the origin to the far end of the stack at mid-bar
					// height; the direction follows the value's sign and the axis FitToPage flag.
					if (valueAxis.FitToPage())
					{
						if (value < 0d)
						{
							anchor.X += barEnd;
						}
						else
						{
							anchor.X -= barEnd;
						}
					}
					else if (value < 0d)
					{
						anchor.X -= barEnd;
					}
					else
					{
						anchor.X += barEnd;
					}

					errorBars.AddPoint(anchor, plusLength, minusLength);
				}

				// The left edge is taken from the stack end, so the bar covers the span from
				// barEnd-barWidth to barEnd away from the origin.
				float left;
				if (valueAxis.FitToPage())
				{
					if (value >= 0d)
					{
						left = originX - barEnd;
					}
					else
					{
						left = originX + barEnd - barWidth;
					}
				}
				else if (value >= 0d)
				{
					left = originX + barEnd - barWidth;
				}
				else
				{
					left = originX - barEnd;
				}

				RectangleF barRect = new RectangleF(left, top, barWidth, barHeight);
				// The bar is clipped horizontally; the right edge is trimmed only when it passes
				// bounds.Right by more than one pixel.
				if (barRect.X < bounds.X)
				{
					barRect.Width -= bounds.X - barRect.X;
					barRect.X = bounds.X;
				}
				if (barRect.Right > bounds.Right + 1)
				{
					barRect.Width -= barRect.Right - bounds.Right;
				}

				// Bars lying wholly above or below the bounds are dropped; the others are clipped
				// vertically.
				if (barRect.Bottom >= bounds.Y && barRect.Y <= bounds.Bottom)
				{
					if (barRect.Y < bounds.Y)
					{
						barRect.Height -= bounds.Y - barRect.Y;
						barRect.Y = bounds.Y;
					}
					else if (barRect.Bottom > bounds.Bottom)
					{
						barRect.Height -= barRect.Bottom - bounds.Bottom;
					}

					// A clipped bar is kept only if it retains about a third of its height; with
					// barHeight 40, height+1 must reach 13.
					if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isZeroWidth)
						{
							FitCellBounds(canvas, point, barRect, originX, valueAxis);
						}

						object[] entry = new object[4];
						bool labelOnRight;
						// A bar centred left of the origin gets its label on the left; a zero
						// value falls back to the value axis FitToPage flag.
						if (barRect.X + barRect.Width / 2f < originX)
						{
							labelOnRight = false;
						}
						else if (value != 0d)
						{
							labelOnRight = true;
						}
						else
						{
							labelOnRight = !valueAxis.FitToPage();
						}

						entry[0] = seriesIndex;
						entry[1] = pointIndex;
						entry[2] = barRect;
						entry[3] = labelOnRight;
						// Zero-width bars are not returned, but their bounds still go to the
						// leader-line list.
						if (!isZeroWidth)
						{
							result.Add(entry);
						}

						if (series.ShowLeaderLines())
						{
							barBounds.Add(barRect);
							barBounds.Add(labelOnRight);
						}
					}
				}
			}

			// Runs once for each point; barBounds is empty when the point is null, leader lines
			// are off or the bar was dropped.
			CollectCornerPoints(canvas, series, ref cornerPoints, barBounds);
		}

		return result;
	}
}
