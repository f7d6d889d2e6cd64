/*
 * Computes value-axis bounds for a list of chart series. The first overload sorts the list, then
 * picks a branch from the first item: stacked series sum values per group index, percent-stacked
 * series turn each group's sums into whole percentages of that group's absolute total, and other
 * series take the plain minimum and maximum of every point. ClassifyTrend reports whether all
 * values are positive, all negative, or neither, and it feeds the stacked branch. The second
 * overload widens each series by its visible error bars and then lets fixed axis limits replace
 * the computed ones.
 */
using System;
using System.Collections;

internal partial struct LayoutEngine
{
	/// <summary>
	/// Sorts the caller's list in place, and min and max start at 0. The result is true only when
	/// some value was counted. series[0] is read without an empty check, so an empty list throws.
	/// </summary>
	private static bool ComputeBounds(ArrayList series, out double min, out double max)
	{
		bool found = false;
		ValueComparer comparer = new ValueComparer();
		series.Sort(comparer);
		min = 0.0;
		max = 0.0;
		DataPoint leading = (DataPoint)series[0];
		if (leading.IsStacked())
		{
			if (leading.IsStackedLine())
			{
				// A group is one point index across all series, and LargestGroupSize bounds that
				// index.
				int groupCount = LargestGroupSize(series);
				bool isFirst = true;
				for (int group = 0; group < groupCount; group++)
				{
					double sum = 0.0;
					for (int index = 0; index < series.Count; index++)
					{
						DataPoint item = (DataPoint)series[index];
						if (!item.IsStacked())
						{
							// The walk stops at the first item that is not stacked, so nothing
							// after it in sorted order counts.
							break;
						}
						DrawingElement element = item.GetPoints().GetElementAt(group);
						if (element == null || element.IsEmpty())
						{
							continue;
						}
						// The running sum makes every partial stack height count: values 2, -5, 4
						// give sums 2, -3, 1, so min is -3 and max is 2.
						sum += element.GetValue();
						if (isFirst)
						{
							isFirst = false;
							found = true;
							min = sum;
							max = sum;
						}
						else
						{
							if (sum < min)
							{
								min = sum;
							}
							if (sum > max)
							{
								max = sum;
							}
						}
					}
				}
			}
			else
			{
				// A trend of 1 means every nonzero value is positive, and 2 means every one is
				// negative.
				int trend = ClassifyTrend(series);
				int groupCount = LargestGroupSize(series);
				bool isFirst = true;
				for (int group = 0; group < groupCount; group++)
				{
					double positiveSum = 0.0;
					double negativeSum = 0.0;
					bool hasPositive = false;
					bool hasNegative = false;
					bool firstInGroup = true;
					for (int index = 0; index < series.Count; index++)
					{
						DataPoint item = (DataPoint)series[index];
						if (!item.IsStacked())
						{
							break;
						}
						DrawingElement element = item.GetPoints().GetElementAt(group);
						if (element == null || element.IsEmpty())
						{
							continue;
						}
						double value = element.GetValue();
						// The chart's first value seeds only the side the trend selects. The other
						// side keeps its starting 0.
						if (isFirst)
						{
							isFirst = false;
							firstInGroup = false;
							found = true;
							if (trend == 1)
							{
								min = value;
							}
							else if (trend == 2)
							{
								max = value;
							}
						}
						else if (firstInGroup)
						{
							// The first value of each later group can lower min when the trend is
							// 1, or raise max when it is 2.
							firstInGroup = false;
							if (trend == 1)
							{
								if (value < min)
								{
									min = value;
								}
							}
							else if (trend == 2 && value > max)
							{
								max = value;
							}
						}
						if (value < 0.0)
						{
							hasNegative = true;
							negativeSum += value;
						}
						if (value > 0.0)
						{
							hasPositive = true;
							positiveSum += value;
						}
					}
					// Positive and negative parts stack apart: values 3, -2, 4 give 7 and -2,
					// which can widen max and min.
					if (hasNegative && negativeSum < min)
					{
						min = negativeSum;
					}
					if (hasPositive && positiveSum > max)
					{
						max = positiveSum;
					}
				}
			}
		}
		else if (leading.IsPercentStacked())
		{
			// Reports found even when there are no groups, so a 0..0 range counts as found.
			found = true;
			if (leading.IsPercentLine())
			{
				int groupCount = LargestGroupSize(series);
				for (int group = 0; group < groupCount; group++)
				{
					double running = 0.0;
					double total = 0.0;
					double lowest = 0.0;
					double highest = 0.0;
					for (int index = 0; index < series.Count; index++)
					{
						DataPoint item = (DataPoint)series[index];
						if (!item.IsPercentStacked())
						{
							break;
						}
						DrawingElement element = item.GetPoints().GetElementAt(group);
						// Null elements are skipped here, but empty ones are not, unlike in the
						// stacked branches.
						if (element == null)
						{
							continue;
						}
						double value = element.GetValue();
						running += value;
						// For 30, -10, 20 the running sums are 30, 20, 40 and the total is 60.
						// highest becomes 40, which gives 66 after the int cast truncates 66.67.
						// lowest stays 0.
						total += Math.Abs(value);
						if (running < lowest)
						{
							lowest = running;
						}
						if (running > highest)
						{
							highest = running;
						}
					}
					// A group with nothing but zeros or nulls is skipped, so there is no division
					// by zero.
					if (total != 0.0)
					{
						int percent = (int)(100.0 * lowest / total);
						if (percent < min)
						{
							min = percent;
						}
						percent = (int)(100.0 * highest / total);
						if (percent > max)
						{
							max = percent;
						}
					}
				}
			}
			else
			{
				int groupCount = LargestGroupSize(series);
				for (int group = 0; group < groupCount; group++)
				{
					double total = 0.0;
					double positiveSum = 0.0;
					double negativeSum = 0.0;
					for (int index = 0; index < series.Count; index++)
					{
						DataPoint item = (DataPoint)series[index];
						if (!item.IsPercentStacked())
						{
							break;
						}
						DrawingElement element = item.GetPoints().GetElementAt(group);
						if (element == null)
						{
							continue;
						}
						double value = element.GetValue();
						total += Math.Abs(value);
						if (value < 0.0)
						{
							negativeSum += value;
						}
						if (value > 0.0)
						{
							positiveSum += value;
						}
					}
					if (total != 0.0)
					{
						// For 3 and -1 the total is 4, so min can drop to -25 and max can rise to
						// 75.
						if ((int)(100.0 * negativeSum / total) < min)
						{
							min = (int)(100.0 * negativeSum / total);
						}
						if ((int)(100.0 * positiveSum / total) > max)
						{
							max = (int)(100.0 * positiveSum / total);
						}
					}
				}
			}
		}
		else
		{
			bool isFirst = true;
			for (int index = 0; index < series.Count; index++)
			{
				PointList points = ((DataPoint)series[index]).GetPoints();
				for (int position = 0; position < points.Count; position++)
				{
					DrawingElement element = points.GetPoint(position);
					if (element != null)
					{
						if (element.IsEmpty())
						{
							continue;
						}
						// Non-numeric points mark the result as found but leave the bounds alone.
						if (element.IsNonNumeric())
						{
							found = true;
							continue;
						}
					}
					// A null element counts as the value 0.
					double value = element != null ? element.GetValue() : 0.0;
					if (isFirst)
					{
						min = value;
						max = value;
						found = true;
						isFirst = false;
					}
					else
					{
						if (value < min)
						{
							min = value;
						}
						if (value > max)
						{
							max = value;
						}
					}
				}
			}
		}
		return found;
	}

	/// <summary>
	/// Null points are skipped, and zeros count for neither side. So an empty or all-zero list
	/// returns 3, the same as a mixed one.
	/// </summary>
	internal static int ClassifyTrend(ArrayList series)
	{
		bool hasPositive = false;
		bool hasNegative = false;
		for (int index = 0; index < series.Count; index++)
		{
			PointList points = ((DataPoint)series[index]).GetPoints();
			for (int position = 0; position < points.Count; position++)
			{
				if (points.GetPoint(position) == null)
				{
					continue;
				}
				double value = points.GetPoint(position).GetValue();
				if (value > 0.0)
				{
					hasPositive = true;
				}
				else if (value < 0.0)
				{
					hasNegative = true;
				}
			}
		}
		if (hasPositive && !hasNegative)
		{
			return 1;
		}
		if (!hasPositive && hasNegative)
		{
			return 2;
		}
		return 3;
	}

	/// <summary>
	/// min and max start at the int extremes, so the first series replaces both.
	/// </summary>
	private static bool ComputeBounds(IList series, out double min, out double max, AxisRange range)
	{
		min = 2147483647.0;
		max = -2147483648.0;
		for (int index = 0; index < series.Count; index++)
		{
			DataPoint item = (DataPoint)series[index];
			PointList points = item.GetPoints();
			double low = 2147483647.0;
			double high = -2147483648.0;
			bool isFirst = true;
			for (int position = 0; position < points.Count; position++)
			{
				DrawingElement element = points.GetPoint(position);
				if (element == null || element.IsMissing())
				{
					continue;
				}
				double value = element.GetPlotValue();
				if (isFirst)
				{
					low = value;
					high = value;
					isFirst = false;
				}
				else
				{
					if (value < low)
					{
						low = value;
					}
					if (value > high)
					{
						high = value;
					}
				}
			}
			// A series with no plotted point counts as 0..0, which keeps 0 inside the range.
			if (isFirst)
			{
				low = 0.0;
				high = 0.0;
			}
			double plus = 0.0;
			double minus = 0.0;
			// The largest visible plus and minus values are found separately. For low 5, high 10,
			// plus 2 and minus 3, the range becomes 2..12. Both start at 0, so negative error
			// values never shrink the range.
			for (int entry = 0; entry < item.GetErrorValues().Count; entry++)
			{
				DataPoint2 error = item.GetErrorValues().GetEntry(entry);
				if (!error.GetErrorBar().IsVisible())
				{
					continue;
				}
				if (error.GetPlusValue() > plus)
				{
					plus = error.GetPlusValue();
				}
				if (error.GetMinusValue() > minus)
				{
					minus = error.GetMinusValue();
				}
			}
			low -= minus;
			high += plus;
			if (low < min)
			{
				min = low;
			}
			if (high > max)
			{
				max = high;
			}
		}
		// A fixed limit replaces the computed one. On a log scale it first goes through
		// ToScaleValue.
		if (!range.IsMinAuto())
		{
			min = range.IsLogScale() ? range.ToScaleValue(range.GetMinValue()) : range.GetMinValue();
		}
		if (!range.IsMaxAuto())
		{
			max = range.IsLogScale() ? range.ToScaleValue(range.GetMaxValue()) : range.GetMaxValue();
		}
		// The result comes from AllEntriesMatch, not from whether any point was found.
		return AllEntriesMatch(series);
	}
}
