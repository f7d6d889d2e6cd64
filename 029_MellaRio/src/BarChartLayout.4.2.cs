/*
 * Lays out one bar series as horizontal bars for a bar chart, producing clipped rectangles that it
 * paints and returns as hit entries. Axes and category lists come from the chart according to the
 * series' axis kind, and the category axis range is split into equal slots. Each bar's thickness
 * depends on how many bar series share the axis, and its length stacks on earlier series in the
 * same group. Error bars, painting, hit entries and data label rectangles are produced per point
 * in a single pass.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	private static ArrayList ArrangeSeries(Canvas context, ChartData chart, DataSeries3 series, Rectangle bounds, float origin)
	{
		AxisKind axisKind = series.GetAxisKind();
		TokenKind5 chartKind = TokenKind5.Bar;
		SeriesCollection collection = chart.GetPictures();
		_ = collection.Count;

		AxisScale2 categoryAxis;
		AxisScale2 valueAxis;
		int groupCount;
		ArrayList categories;
		// Secondary series use the top and right sections, and all others use the left and bottom
		// ones, so categories and series counts always come from the same axis group.
		if (axisKind == AxisKind.Secondary)
		{
			categoryAxis = chart.GetTopSection();
			valueAxis = chart.GetRightSection();
			groupCount = collection.CountSeries(AxisKind.Secondary, chartKind);
			categories = ListHelper.DistinctValues((IList)chart.GetPictures().GetSecondaryCategories(), chart.GetIsLocked());
		}
		else
		{
			categoryAxis = chart.GetLeftSection();
			valueAxis = chart.GetBottomSection();
			groupCount = collection.CountSeries(AxisKind.Primary, chartKind);
			categories = ListHelper.DistinctValues((IList)chart.GetPictures().GetPrimaryCategories(), chart.GetIsLocked());
		}

		valueAxis.GetMinimum();
		valueAxis.GetMaximum();
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		ScaleInfo baseUnit = categoryAxis.GetBaseUnit();
		int minCategory = (int)categoryAxis.GetMinimum();
		int maxCategory = (int)categoryAxis.GetMaximum();

		int slotCount;
		// When bars sit between ticks or the chart auto scales, the range gets one slot per unit
		// plus one, e.g. min 0 and max 4 give 5 slots. Otherwise it gets 4, never less than 1, and
		// bars are later shifted half a slot to centre on ticks.
		if (categoryAxis.GetIsBetweenCategories() || chart.GetIsAutoScale())
		{
			slotCount = LabelRenderer2.DiffDatesByUnit(baseUnit, maxCategory, minCategory, chart.GetIsLocked()) + 1;
		}
		else
		{
			slotCount = LabelRenderer2.DiffDatesByUnit(baseUnit, maxCategory, minCategory, chart.GetIsLocked());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotHeight = (double)bounds.Height / (double)slotCount;
		ArrayList labelRects = new ArrayList();
		for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
		{
			DataPoint3 point = series.GetPoints().GetPoint(pointIndex);
			// Slot height is divided among the grouped bars, less their overlaps, plus one gap.
			// For example, a 60 px slot with 2 series, 0% overlap and 100% gap gives 60 / (2 + 1)
			// = 20 px bars, which leaves 10 px of gap on each side.
			float barHeight = (float)(slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			int category = int.Parse(categories[pointIndex].ToString());
			category = LabelRenderer2.GetPeriodStart(baseUnit, category, chart.GetIsLocked());
			int slotIndex = LabelRenderer2.DiffDatesByUnit(baseUnit, category, minCategory, chart.GetIsLocked());
			float slotOffset = (float)(slotHeight * slotIndex);
			if (!categoryAxis.GetIsBetweenCategories() && !chart.GetIsAutoScale())
			{
				slotOffset -= (float)(slotHeight / 2d);
			}

			float top;
			// A reversed category axis counts slots downward from the top edge; otherwise they
			// count upward from the bottom.
			if (categoryAxis.GetIsReversed())
			{
				top = bounds.Y + slotOffset + gapHeight / 2f;
			}
			else
			{
				top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
			}

			IList groupSeries = collection.FindSeries(axisKind, new TokenKind5[] { chartKind });
			int seriesPosition = collection.IndexOfSeries(series, axisKind, new TokenKind5[] { chartKind });
			// A series not found among the group's bar series stops the layout and returns
			// whatever entries were already collected.
			if (seriesPosition == -1)
			{
				return result;
			}

			int seriesIndex = series.GetIndex();
			if (categoryAxis.GetIsReversed())
			{
				top += seriesPosition * (barHeight - overlapHeight);
			}
			else
			{
				top -= seriesPosition * (barHeight - overlapHeight);
			}

			ArrayList pointLabels = new ArrayList();
			if (point != null)
			{
				double value = point.GetValue();
				double stacked = value;
				// Positive values stack on earlier series' positive values, and others stack on
				// earlier non-positive ones. The running total marks the far end of this bar.
				if (value >= 0d)
				{
					for (int i = 0; i < seriesPosition; i++)
					{
						DataPoint3 other = ((DataSeries3)groupSeries[i]).GetPoints().GetPoint(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetValue();
							if (otherValue > 0d)
							{
								stacked += otherValue;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < seriesPosition; i++)
					{
						DataPoint3 other = ((DataSeries3)groupSeries[i]).GetPoints().GetPoint(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetValue();
							if (otherValue <= 0d)
							{
								stacked += otherValue;
							}
						}
					}
				}

				// Both lengths scale by the value axis range. With a range of 10, a width of 200,
				// value 3 and earlier 2, the bar is 60 px long and its far end lies 100 px from
				// the origin.
				float width = (float)Math.Abs(value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
				float left = (float)Math.Abs(stacked) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
				bool zeroWidth = false;
				if (width == 0f)
				{
					zeroWidth = true;
				}

				BarRenderer errorBars = series.GetBarRenderer();
				PointF anchor = new PointF(origin, top + barHeight / 2f);
				double plusAmount = 0d;
				double minusAmount = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					switch (errorBars.GetValueType())
					{
						case LabelPosition.Custom:
							double plus;
							// Custom error amounts are read per point, and a point beyond the end
							// of either list gets zero for that side.
							if (errorBars.GetPlusValues().Count > pointIndex)
							{
								plus = errorBars.ToDouble(errorBars.GetPlusValues()[pointIndex]);
							}
							else
							{
								plus = 0d;
							}
							plusAmount = plus;
							double minus;
							if (errorBars.GetMinusValues().Count > pointIndex)
							{
								minus = errorBars.ToDouble(errorBars.GetMinusValues()[pointIndex]);
							}
							else
							{
								minus = 0d;
							}
							minusAmount = minus;
							break;
						case LabelPosition.Fixed:
							plusAmount = errorBars.GetAmount();
							minusAmount = plusAmount;
							break;
						case LabelPosition.Percentage:
							plusAmount = errorBars.GetAmount() * Math.Abs(value) / 100d;
							minusAmount = plusAmount;
							break;
					}

					plusLength = (float)plusAmount / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
					minusLength = (float)minusAmount / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
					// The error bar anchor moves from the origin to the stacked end of the bar,
					// toward the side that matches the value's sign and the axis direction.
					if (valueAxis.GetIsReversed())
					{
						if (value < 0d)
						{
							anchor.X += left;
						}
						else
						{
							anchor.X -= left;
						}
					}
					else
					{
						if (value < 0d)
						{
							anchor.X -= left;
						}
						else
						{
							anchor.X += left;
						}
					}

					errorBars.AddPoint(anchor, plusLength, minusLength);
				}

				// Left is turned from a distance into an edge. In the example above, a positive
				// bar on a normal axis spans origin+40 to origin+100.
				if (valueAxis.GetIsReversed())
				{
					if (value >= 0d)
					{
						left = origin - left;
					}
					else
					{
						left = origin + left - width;
					}
				}
				else
				{
					if (value >= 0d)
					{
						left = origin + left - width;
					}
					else
					{
						left = origin - left;
					}
				}

				RectangleF rect = new RectangleF(left, top, width, barHeight);
				if (rect.Y < bounds.Y)
				{
					rect.Height -= bounds.Y - rect.Y;
					rect.Y = bounds.Y;
				}
				// A one-pixel tolerance lets bars overrun the bottom slightly without being
				// trimmed.
				if (rect.Bottom > bounds.Bottom + 1)
				{
					rect.Height -= rect.Bottom - bounds.Bottom;
				}

				// Horizontal clipping applies only to bars that still overlap the bounds, so bars
				// lying wholly outside keep their rectangle and are left unpainted.
				if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
				{
					if (rect.X < bounds.X)
					{
						rect.Width -= bounds.X - rect.X;
						rect.X = bounds.X;
					}
					if (rect.Right > bounds.Right)
					{
						rect.Width -= rect.Right - bounds.Right;
					}

					// Bars clipped below about a third of their thickness are dropped. At 20 px,
					// heights under about 5.3 px are skipped.
					if (rect.Height + 1f >= (barHeight - 1f) / 3f)
					{
						// Zero-length bars are not painted but still produce entries and label
						// slots.
						if (!zeroWidth)
						{
							PaintItemCell(context, point, rect, chart.GetColorScheme(series.GetStyleIndex()).GetColor(seriesIndex), origin, valueAxis);
						}

						object[] entry = new object[4];
						bool isRightSide;
						// The side follows the bar centre relative to the origin. A zero value
						// falls back to the axis direction.
						if (rect.X + rect.Width / 2f < origin)
						{
							isRightSide = false;
						}
						else if (value != 0d)
						{
							isRightSide = true;
						}
						else if (!valueAxis.GetIsReversed())
						{
							isRightSide = true;
						}
						else
						{
							isRightSide = false;
						}

						entry[0] = seriesIndex;
						entry[1] = pointIndex;
						entry[2] = rect;
						entry[3] = isRightSide;
						// Empty points are painted but kept out of the returned entries.
						if (!point.GetIsEmpty())
						{
							result.Add(entry);
						}
						if (series.GetHasDataLabels())
						{
							pointLabels.Add(rect);
							pointLabels.Add(isRightSide);
						}
					}
				}
			}

			// This runs for every category, including points that produced no label pairs. The
			// rect and side pairs are passed along with the shared label list, which is given by
			// ref.
			CollectLabelRects(context, series, ref labelRects, pointLabels);
		}

		return result;
	}
}
