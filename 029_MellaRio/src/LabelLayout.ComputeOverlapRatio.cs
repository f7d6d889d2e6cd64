// Written from its callers: LabelLayout.ComputeLayoutRows ComputeLayoutRows and the bar halves BarChartRenderer.ComputeSliceLabelPoint take
// the base scale of a bar that is neither stacked nor percent-stacked from here. Declared nowhere in the ChartView rendering; the
// PagePreview rendering holds the same statements as BarChartLayout.ComputeOverlapRatio (BarChartLayout.DrawShadowPolygon), called at the same
// places by BarChartLayout.RenderPlot (RulerTopHost/EffectiveMinimum/ToLog/PageListHost/SegmentAt/Points/GetSample here
// GetTitleBox/EffectiveZoomLevel/ClampToRange/GetDataSeries/ElementAt/GetSamples/GetElement, as LabelLayout.LayoutSegments = BarChartLayout.LayoutSegments).
internal partial struct LabelLayout
{
	internal static double ComputeOverlapRatio(ShapeElement point)
	{
		double above = 0d;
		double below = 0d;
		ChartLayout axis = point.Workbook().GetTitleBox();
		double baseline = axis.EffectiveZoomLevel();
		ElementList series = point.Workbook().GetDataSeries();
		int pointCount = series.MaxChildCount();
		for (int column = 0; column < pointCount; column++)
		{
			for (int row = 0; row < series.Count; row++)
			{
				ShapeElement item = series.ElementAt(row).GetSamples().GetElement(column);
				if (item == null)
				{
					continue;
				}
				double value = item.GetWidthValue();
				if (value > baseline && above < value - baseline)
				{
					above = value - baseline;
				}
				if (value < baseline && below < baseline - value)
				{
					below = baseline - value;
				}
			}
		}
		double scaled = axis.ClampToRange(point.GetWidthValue());
		if (point.GetWidthValue() >= baseline)
		{
			if (above == 0d)
			{
				return 1d;
			}
			return (above - (scaled - baseline)) / above;
		}
		if (below == 0d)
		{
			return 1d;
		}
		return (below - (baseline - scaled)) / below;
	}
}
