/*
 * Lays out the bars of one chart series as rectangles. It picks the primary or secondary axes,
 * places the baseline from the value axis range, splits the plot width into category slots, and
 * sets each bar's left edge from its slot, the gap, the overlap and the series' place among series
 * on the same axis. Each bar stands on the earlier series' same-sign values at that category, so
 * the bars stack. Bars are clipped to the plot area. For each category the method may record an
 * error-bar anchor, calls FitCellContent for visible non-zero bars, and calls DrawConnector. It
 * returns five-element object arrays.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	private static ArrayList BuildBarLayout(Canvas canvas, ChartSeries2 series, Rectangle plotArea)
	{
		PagePreview chart = series.Workbook();
		AxisKind axisKind = series.Visibility();
		PatternKind2 pattern = PatternKind2.All;
		SegmentCollection segments = chart.PageListHost();
		float overlap = series.Overlap() / 100f;
		float gapWidth = series.GapWidth() / 100f;
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		int seriesCount;
		ArrayList categories;
		if (axisKind == AxisKind.Primary)
		{
			categoryAxis = chart.HorizontalBar();
			valueAxis = chart.RulerTopHost();
			seriesCount = segments.CountByKeyAndMarker(AxisKind.Primary, pattern);
			categories = ArrayConstantReader.FlattenNodes(chart.PageListHost().PrimaryList, chart.IsDirty());
		}
		else
		{
			categoryAxis = chart.VerticalBar();
			valueAxis = chart.RulerLeftHost();
			seriesCount = segments.CountByKeyAndMarker(AxisKind.Secondary, pattern);
			categories = ArrayConstantReader.FlattenNodes(chart.PageListHost().SecondaryList, chart.IsDirty());
		}
		float baseLine;
		if (valueAxis.FitToPage())
		{
			// The baseline sits at LeftMargin/(LeftMargin-BottomMargin) of the height; e.g. 100
			// and -50 give 2/3, so Height 300 and Bottom 400 put it at 200, measured up from the
			// bottom here and down from the top below.
			baseLine = plotArea.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
		}
		else
		{
			baseLine = plotArea.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
		}
		valueAxis.BottomMargin();
		valueAxis.LeftMargin();
		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		ValueRange range = categoryAxis.Kind();
		int minimum = (int)categoryAxis.BottomMargin();
		int maximum = (int)categoryAxis.LeftMargin();
		int slotCount;
		// Otherwise the slot count is the bare unit difference, raised to at least 1 so slotWidth
		// below never divides by zero.
		if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
		{
			slotCount = LabelRenderer.GetUnitDifference(range, maximum, minimum, chart.IsDirty()) + 1;
		}
		else
		{
			slotCount = LabelRenderer.GetUnitDifference(range, maximum, minimum, chart.IsDirty());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)plotArea.Width / (double)slotCount;
		ArrayList connectors = new ArrayList();
		for (int index = 0; index < categoryCount; index++)
		{
			LayoutNode node = series.Points().GetSample(index);
			// For example, slotWidth 90, three series, overlap 0 and gap 1.5 give 90/(3+1.5) = 20
			// per bar and a 30-pixel gap.
			float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			// Each category entry's text must parse as an integer, or int.Parse throws.
			int category = int.Parse(categories[index].ToString());
			category = LabelRenderer.TruncateToUnit(range, category, chart.IsDirty());
			int offset = LabelRenderer.GetUnitDifference(range, category, minimum, chart.IsDirty());
			float slotOffset = (float)(slotWidth * offset);
			if (!categoryAxis.IsBetweenCategories() && !chart.IsPrinting())
			{
				// Without the +1 slot, bars are centred on the category tick, so they shift back
				// half a slot.
				slotOffset -= (float)(slotWidth / 2d);
			}
			float left;
			if (!categoryAxis.FitToPage())
			{
				left = plotArea.X + slotOffset + gapSize / 2f + 1f;
			}
			else
			{
				// A reversed category axis mirrors the position from the right edge, and later
				// series move left.
				left = plotArea.X + plotArea.Width - slotOffset - gapSize / 2f - barWidth - 1f;
			}
			IList sameAxisSeries = segments.FilterByKeyAndMarkers(axisKind, new PatternKind2[] { pattern });
			int seriesPosition = segments.IndexOfFiltered(series, axisKind, new PatternKind2[] { pattern });
			// If this series is not among the filtered series, the method stops early and returns
			// only the items gathered so far.
			if (seriesPosition == -1)
			{
				return result;
			}
			int seriesIndex = series.SeriesIndex();
			if (!categoryAxis.FitToPage())
			{
				left += seriesPosition * (barWidth - overlapWidth);
			}
			else
			{
				left -= seriesPosition * (barWidth - overlapWidth);
			}
			ArrayList leaderRects = new ArrayList();
			if (node != null)
			{
				double value = node.GetWidthValue();
				double stackTotal = value;
				// Only earlier series with the same sign add to stackTotal, so positive and
				// negative values stack apart from the baseline.
				if (value >= 0d)
				{
					for (int i = 0; i < seriesPosition; i++)
					{
						LayoutNode previous = ((ChartSeries2)sameAxisSeries[i]).Points().GetSample(index);
						if (previous != null)
						{
							double previousValue = previous.GetWidthValue();
							if (previousValue > 0d)
							{
								stackTotal += previousValue;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < seriesPosition; i++)
					{
						LayoutNode previous = ((ChartSeries2)sameAxisSeries[i]).Points().GetSample(index);
						if (previous != null)
						{
							double previousValue = previous.GetWidthValue();
							if (previousValue <= 0d)
							{
								stackTotal += previousValue;
							}
						}
					}
				}
				// Values become pixels through the same axis span used for the baseline; top holds
				// the distance from the baseline to the far end of the stack.
				float barHeight = (float)Math.Abs(value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
				float top = (float)Math.Abs(stackTotal) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
				bool skipFit = false;
				// Zero-height bars are still recorded but skip FitCellContent.
				if (barHeight == 0f)
				{
					skipFit = true;
				}
				ChartSeries4 errorBars = series.FillFormat();
				if (errorBars != null && errorBars.Kind() != ChartKind.Horizontal)
				{
					PointF anchor = new PointF(left + barWidth / 2f, baseLine);
					double plus = 0d;
					double minus = 0d;
					switch (errorBars.Bounds())
					{
					// Custom bounds read per-index plus and minus lists, and an entry past a
					// list's end counts as 0.
					case StepKind2.Custom:
						if (errorBars.Items().Count > index)
						{
							plus = errorBars.ConvertToDouble(errorBars.Items()[index]);
						}
						else
						{
							plus = 0d;
						}
						if (errorBars.Values().Count > index)
						{
							minus = errorBars.ConvertToDouble(errorBars.Values()[index]);
						}
						else
						{
							minus = 0d;
						}
						break;
					case StepKind2.FixedValue:
						plus = errorBars.Weight();
						minus = plus;
						break;
					// Percentage is relative to the bar's own magnitude; e.g. weight 10 and value
					// -40 give ±4.
					case StepKind2.Percentage:
						plus = errorBars.Weight() * Math.Abs(value) / 100d;
						minus = plus;
						break;
					}
					float plusHeight = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
					float minusHeight = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
					// The error-bar anchor moves from the baseline to the end of the stack, in the
					// direction the value axis and the sign imply.
					if (valueAxis.FitToPage())
					{
						if (value < 0d)
						{
							anchor.Y -= top;
						}
						else
						{
							anchor.Y += top;
						}
					}
					else
					{
						if (value < 0d)
						{
							anchor.Y += top;
						}
						else
						{
							anchor.Y -= top;
						}
					}
					errorBars.AddPoint(anchor, plusHeight, minusHeight);
				}
				// This turns the distance from the baseline into the rectangle's screen Y for each
				// axis direction and sign.
				if (valueAxis.FitToPage())
				{
					if (value < 0d)
					{
						top = baseLine - top;
					}
					else
					{
						top = baseLine + top - barHeight;
					}
				}
				else
				{
					if (value < 0d)
					{
						top = baseLine + top - barHeight;
					}
					else
					{
						top = baseLine - top;
					}
				}
				if (node.GetMainController().HasVisibleLine())
				{
					barHeight--;
				}
				RectangleF bar = new RectangleF(left, top, barWidth, barHeight + 1f);
				// The unclipped rectangle is kept, and it is this one that goes into item[2].
				RectangleF original = new RectangleF(bar.X, bar.Y, bar.Width, bar.Height);
				if (bar.Y < plotArea.Y)
				{
					bar.Height -= plotArea.Y - bar.Y;
					bar.Y = plotArea.Y;
				}
				// A one-pixel overshoot past the bottom is allowed.
				if (bar.Bottom > plotArea.Bottom + 1)
				{
					bar.Height -= bar.Bottom - plotArea.Bottom;
				}
				if (bar.Right >= plotArea.X && bar.Left <= plotArea.Right)
				{
					if (bar.X < plotArea.X)
					{
						bar.Width -= plotArea.X - bar.X;
						bar.X = plotArea.X;
					}
					else if (bar.Right > plotArea.Right)
					{
						bar.Width -= bar.Right - plotArea.Right;
					}
					// A bar is kept only if about a third of its width stays visible; e.g.
					// barWidth 31 needs a clipped width of at least 9.
					if (bar.Width + 1f >= (barWidth - 1f) / 3f)
					{
						if (!skipFit)
						{
							FitCellContent(canvas, node, bar, baseLine, valueAxis, plotArea);
						}
						object[] item = new object[5];
						bool isUpward;
						// A bar whose middle lies above the baseline counts as upward; a zero
						// value falls back to the value axis direction.
						if (bar.Y + bar.Height / 2f < baseLine)
						{
							isUpward = true;
						}
						else if (value == 0d)
						{
							isUpward = !valueAxis.FitToPage();
						}
						else
						{
							isUpward = false;
						}
						item[0] = seriesIndex;
						item[1] = index;
						item[2] = original;
						item[3] = categoryAxis;
						item[4] = isUpward;
						// Expanded nodes are left out of the result but can still add leader
						// rectangles.
						if (!node.GetIsExpanded())
						{
							result.Add(item);
						}
						if (series.ShowLeaderLines())
						{
							leaderRects.Add(bar);
							leaderRects.Add(isUpward);
						}
					}
				}
			}
			// DrawConnector runs for every category, even when leaderRects is empty, and it shares
			// the connectors list across iterations.
			DrawConnector(canvas, series, ref connectors, leaderRects);
		}
		return result;
	}
}
