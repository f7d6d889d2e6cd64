// Written from its callers (for the 3-D bar shapes of LabelLayout.ComputeLayoutRows and the bar halves BarChartRenderer.ComputeSliceLabelPoint):
// the stack totals at one point and the stack extents over all points of the chart's series list. Declared nowhere in the
// ChartView rendering; the PagePreview rendering holds the same statements as BarChartLayout.ComputeSums/ComputeExtents
// (BarChartLayout.DrawShadowPolygon), called at the same places by ChartLayoutHelper.LayoutChart (SegmentAt/Points/MaxSegmentCount here
// ElementAt/GetSamples/MaxChildCount).
internal partial struct LabelLayout
{
	internal static void GetStackTotals(ElementList series, int pointIndex, out double positiveSum, out double negativeSum)
	{
		positiveSum = 0d;
		negativeSum = 0d;
		for (int i = 0; i < series.Count; i++)
		{
			ChartSeriesGroup group = series.ElementAt(i);
			double value = group.GetSamples().GetElement(pointIndex).GetWidthValue();
			if (value > 0d)
			{
				positiveSum += value;
			}
			if (value < 0d)
			{
				negativeSum += value;
			}
		}
	}

	internal static void GetPercentTotals(ElementList series, int unused, out double maximum, out double minimum)
	{
		maximum = 0d;
		minimum = 0d;
		int pointCount = series.MaxChildCount();
		for (int i = 0; i < pointCount; i++)
		{
			double positiveSum;
			double negativeSum;
			GetStackTotals(series, i, out positiveSum, out negativeSum);
			if (positiveSum > maximum)
			{
				maximum = positiveSum;
			}
			if (negativeSum < minimum)
			{
				minimum = negativeSum;
			}
		}
	}
}
