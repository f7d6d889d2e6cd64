/// <summary>
/// Serves a chart's category data as filters. The constructor fills the data set from the chart's
/// values, categories (hidden ones only when includeHidden is set) and sizes. Lookups apply each
/// list's number format.
/// </summary>
internal class CategorySeriesData : FillStyle
{
	public CategorySeriesData(RenderContext3 context, bool includeHidden)
		: base(context)
	{
		SetDataSet(new CategoryDataSet(ChartDataFactory.CreateValues(context.Chart()), ChartDataFactory.CreateCategories(context.Chart(), includeHidden), ChartDataFactory.CreateSizes(context.Chart())));
	}

	internal override IFilter GetValueAt(int index)
	{
		return CreateFilter(index, DataSet().Values().NumberFormat());
	}

	internal override IFilter GetCategoryAt(int index)
	{
		return CreateFilter(index, DataSet().Categories().NumberFormat());
	}
}
