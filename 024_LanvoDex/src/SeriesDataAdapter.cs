/*
 * Presents a chart workbook as a named data source, with its name from the workbook's ikh() and
 * its data from a SeriesDataSource built once in the constructor.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class SeriesDataAdapter : INamedSource
{
	private readonly SeriesDataSource dataSource;

	private readonly ChartWorkbook workbook;

	SeriesData IDataSource.__n6b86b273ff34fce19d6b804e()
	{
		return dataSource;
	}

	string INamedSource.__nd4735e3a265e16eee03f5971()
	{
		return workbook.ikh();
	}

	public SeriesDataAdapter(ChartWorkbook workbook, DataProvider provider)
	{
		this.workbook = workbook;
		dataSource = new SeriesDataSource(workbook.__n4e07408562bedb8b60ce05c1(), provider);
	}
}
