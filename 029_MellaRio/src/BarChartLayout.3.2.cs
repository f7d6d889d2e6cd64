/*
 * Lays out one bar series for a horizontal bar chart: it maps each data point to a rectangle
 * inside the plot bounds, paints it, and collects a label entry for it. LayoutHorizontalBars picks
 * the axis pair from the series' axis group, then works out where zero sits, the height of a
 * category slot and each bar's stacked offset from zero. It clips every bar to the bounds and
 * places any error bars. After each point it calls DrawSeriesLine, which keeps the last drawn bar
 * through a ref list so series lines join consecutive bars.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Returns object[4] entries of series number, point index, clipped RectangleF and a
	/// label-on-right flag. A series not found in its axis group's bar list gives an empty list.
	/// </summary>
	internal static ArrayList LayoutHorizontalBars(Canvas context, ChartData chartData, DataSeries3 series, Rectangle bounds, int categoryCount)
	{
		AxisKind axisGroup = series.GetAxisGroup();
		TokenKind5 chartKind = TokenKind5.Bar;
		SeriesCollection allSeries = chartData.GetPictures();
		AxisScale2 categoryAxis;
		AxisScale2 valueAxis;
		int groupSeriesCount;
		if (axisGroup == AxisKind.Secondary)
		{
			categoryAxis = chartData.GetTopSection();
			valueAxis = chartData.GetRightSection();
			groupSeriesCount = allSeries.CountSeries(AxisKind.Secondary, chartKind);
		}
		else
		{
			categoryAxis = chartData.GetLeftSection();
			valueAxis = chartData.GetBottomSection();
			groupSeriesCount = allSeries.CountSeries(AxisKind.Primary, chartKind);
		}
		// Zero's X sits max/range of the width in from the right (or left when reversed); e.g. min
		// -10, max 30, width 400 from X 0 gives 400 - 30/40*400 = 100.
		float valueRange = (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum());
		float zeroPosition;
		if (valueAxis.IsReversed())
		{
			zeroPosition = bounds.X + (float)valueAxis.GetMaximum() / valueRange * bounds.Width;
		}
		else
		{
			zeroPosition = bounds.Right - (float)valueAxis.GetMaximum() / valueRange * bounds.Width;
		}
		if (categoryAxis.GetOrientation() == Orientation2.Vertical)
		{
			return ArrangeSeries(context, chartData, series, bounds, zeroPosition);
		}
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList result = new ArrayList();
		int slotCount;
		// Between-category or auto-scaled axes give each category its own slot; otherwise
		// categories sit on slot edges, so there is one slot fewer, but never zero for a single
		// category.
		if (categoryAxis.IsBetweenCategories() || chartData.GetIsAutoScale())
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
		IList groupSeries = allSeries.GetSeries(axisGroup, new TokenKind5[] { chartKind });
		int seriesIndex = allSeries.IndexOfSeries(series, axisGroup, new TokenKind5[] { chartKind });
		if (seriesIndex == -1)
		{
			return result;
		}
		int seriesNumber = series.GetIndex();
		SeriesCollection2 points = series.GetPoints();
		ArrayList previousLine = new ArrayList();
		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint3 point = points.GetItem(pointIndex);
			// Divides the slot among the series, less the overlaps, plus one gap; e.g. slot 60,
			// three series, overlap 0, gap 100% gives 60 / 4 = 15, so series 1 starts at 7.5 + 15
			// = 22.5 within its slot.
			float barHeight = (float)slotHeight / (groupSeriesCount - overlap * (groupSeriesCount - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			float offset = seriesIndex * (barHeight - overlapHeight);
			float top = (float)slotHeight * pointIndex + gapHeight / 2f + offset;
			if (!categoryAxis.IsBetweenCategories() && !chartData.GetIsAutoScale())
			{
				// Moves the bar up half a slot so it centres on the category's tick rather than
				// filling the space after it.
				top -= (float)(slotHeight / 2d);
			}
			if (categoryAxis.IsReversed())
			{
				top = bounds.Y + top;
			}
			else
			{
				// Non-reversed category axes count from the bottom, so the first point ends up
				// lowest.
				top = bounds.Y + bounds.Height - top - barHeight;
			}
			ArrayList currentLine = new ArrayList();
			if (point != null)
			{
				double value = point.GetValue();
				double stackedValue = value;
				// Adds the same-sign values of earlier series in the group at this point, so the
				// bar starts where they end; e.g. earlier 5 and this 10 give stackedValue 15.
				if (value >= 0d)
				{
					for (int i = 0; i < seriesIndex; i++)
					{
						DataPoint3 other = ((DataSeries3)groupSeries[i]).GetPoints().GetItem(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetValue();
							if (otherValue > 0d)
							{
								stackedValue += otherValue;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < seriesIndex; i++)
					{
						DataPoint3 other = ((DataSeries3)groupSeries[i]).GetPoints().GetItem(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetValue();
							if (otherValue <= 0d)
							{
								stackedValue += otherValue;
							}
						}
					}
				}
				float barWidth = (float)Math.Abs(value) / valueRange * bounds.Width;
				float barLeft = (float)Math.Abs(stackedValue) / valueRange * bounds.Width;
				bool isEmptyBar = barWidth == 0f;
				BarRenderer errorBars = series.GetErrorBars();
				// Error bars start at zero on the bar's centre line, then move out by barLeft to
				// the bar's stacked end.
				PointF barEnd = new PointF(zeroPosition, top + barHeight / 2f);
				if (errorBars != null)
				{
					double plusAmount = 0d;
					double minusAmount = 0d;
					switch (errorBars.GetValueType())
					{
					case LabelPosition.Custom:
						// Custom amounts are read per point; a point past the end of either list
						// gets 0 on that side.
						plusAmount = (errorBars.GetPlusValues().Count > pointIndex) ? errorBars.ToValue(errorBars.GetPlusValues()[pointIndex]) : 0d;
						minusAmount = (errorBars.GetMinusValues().Count > pointIndex) ? errorBars.ToValue(errorBars.GetMinusValues()[pointIndex]) : 0d;
						break;
					case LabelPosition.Fixed:
						plusAmount = errorBars.GetAmount();
						minusAmount = plusAmount;
						break;
					case LabelPosition.Percent:
						// Percent takes a share of the point's own size, e.g. amount 10 on value
						// 50 gives 5 each way.
						plusAmount = errorBars.GetAmount() * Math.Abs(value) / 100d;
						minusAmount = plusAmount;
						break;
					}
					float plusWidth = (float)plusAmount / valueRange * bounds.Width;
					float minusWidth = (float)minusAmount / valueRange * bounds.Width;
					if (valueAxis.IsReversed())
					{
						barEnd.X += (value <= 0d) ? barLeft : -barLeft;
					}
					else
					{
						barEnd.X += (value <= 0d) ? -barLeft : barLeft;
					}
					errorBars.Place(barEnd, plusWidth, minusWidth);
				}
				float barX;
				if (valueAxis.IsReversed())
				{
					// barLeft is the stacked end's distance from zero, so stepping back barWidth
					// gives the near end; with 10 px per unit, values 5 then 10 give barX = zero +
					// 150 - 100.
					barX = (value >= 0d) ? zeroPosition - barLeft : zeroPosition + barLeft - barWidth;
				}
				else
				{
					barX = (value >= 0d) ? zeroPosition + barLeft - barWidth : zeroPosition - barLeft;
				}
				RectangleF barRect = new RectangleF(barX, top, barWidth, barHeight);
				if (barRect.X < bounds.X)
				{
					barRect.Width -= bounds.X - barRect.X;
					barRect.X = bounds.X;
				}
				// One pixel of overshoot on the right is tolerated before trimming.
				if (barRect.Right > bounds.Right + 1)
				{
					barRect.Width -= barRect.Right - bounds.Right;
				}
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
					// Bars whose visible height falls below about a third of full height are
					// dropped; barHeight 16 needs at least 4.
					if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
					{
						// Zero-width bars are not painted but still yield a label entry and a
						// series-line point.
						if (!isEmptyBar)
						{
							PaintItemCell(context, point, barRect, chartData.GetColorScheme(series.GetChartGroupIndex()).GetColor(seriesNumber), zeroPosition, valueAxis);
						}
						bool labelOnRight;
						if (barRect.X + barRect.Width / 2f < zeroPosition)
						{
							labelOnRight = false;
						}
						else if (value != 0d)
						{
							labelOnRight = true;
						}
						else
						{
							// A zero value with its centre on zero labels toward the axis's
							// positive side.
							labelOnRight = !valueAxis.IsReversed();
						}
						object[] labelEntry = new object[4];
						labelEntry[0] = seriesNumber;
						labelEntry[1] = pointIndex;
						labelEntry[2] = barRect;
						labelEntry[3] = labelOnRight;
						if (!point.IsHidden())
						{
							result.Add(labelEntry);
						}
						if (series.HasSeriesLines())
						{
							currentLine.Add(barRect);
							currentLine.Add(labelOnRight);
						}
					}
				}
			}
			// Called for every point, including empty or dropped ones, whose empty list draws
			// nothing and leaves the previous bar in place, so lines bridge those gaps.
			DrawSeriesLine(context, series, ref previousLine, currentLine);
		}
		return result;
	}

	/// <summary>
	/// Each list holds a bar rectangle and its label-on-right flag; previous is replaced by current
	/// whenever current has a bar.
	/// </summary>
	private static void DrawSeriesLine(Canvas context, DataSeries3 series, ref ArrayList previous, ArrayList current)
	{
		if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines())
		{
			RectangleF rectangleF = (RectangleF)previous[0];
			bool flag = (bool)previous[1];
			RectangleF rectangleF2 = (RectangleF)current[0];
			bool flag2 = (bool)current[1];
			PointF start;
			PointF end;
			// If the previous bar is higher, the line runs from its bottom edge to the current
			// bar's top; otherwise from its top to the current bottom. Each end takes the right
			// edge when that bar's flag is set, else the left.
			if (rectangleF.Y < rectangleF2.Y)
			{
				if (flag && flag2)
				{
					start = new PointF(rectangleF.Right, rectangleF.Bottom);
					end = new PointF(rectangleF2.Right, rectangleF2.Top);
				}
				else if (flag2)
				{
					start = new PointF(rectangleF.Left, rectangleF.Bottom);
					end = new PointF(rectangleF2.Right, rectangleF2.Top);
				}
				else if (flag)
				{
					start = new PointF(rectangleF.Right, rectangleF.Bottom);
					end = new PointF(rectangleF2.Left, rectangleF2.Top);
				}
				else
				{
					start = new PointF(rectangleF.Left, rectangleF.Bottom);
					end = new PointF(rectangleF2.Left, rectangleF2.Top);
				}
			}
			else if (flag && flag2)
			{
				start = new PointF(rectangleF.Right, rectangleF.Top);
				end = new PointF(rectangleF2.Right, rectangleF2.Bottom);
			}
			else if (flag2)
			{
				start = new PointF(rectangleF.Left, rectangleF.Top);
				end = new PointF(rectangleF2.Right, rectangleF2.Bottom);
			}
			else if (flag)
			{
				start = new PointF(rectangleF.Right, rectangleF.Top);
				end = new PointF(rectangleF2.Left, rectangleF2.Bottom);
			}
			else
			{
				start = new PointF(rectangleF.Left, rectangleF.Top);
				end = new PointF(rectangleF2.Left, rectangleF2.Bottom);
			}
			LineStyleRenderer.DrawLine(context, start, end, series.GetSeriesLineFormat());
		}
		if (current.Count > 0)
		{
			previous = current;
		}
	}
}
