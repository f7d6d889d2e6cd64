/// <summary>
/// Holds a chart's layout and plot options, each created on first read, and a list of data tables
/// whose first entry supplies Style.
/// </summary>
internal class ChartWorkbook {
	private ChartLayoutOptions layoutOptions;
	private ChartPlotOptions plotOptions;
	private readonly System.Collections.ArrayList dataTables = new System.Collections.ArrayList();

	public ChartLayoutOptions LayoutOptions {
		get {
			if (layoutOptions == null) {
				layoutOptions = new ChartLayoutOptions();
			}
			return layoutOptions;
		}
	}

	public ChartPlotOptions PlotOptions {
		get {
			if (plotOptions == null) {
				plotOptions = new ChartPlotOptions();
			}
			return plotOptions;
		}
	}

	public RunProperties Style {
		get { return DataTable.rpx().akyl(); }
	}

	/// <summary>
	/// The first read of an empty list appends a new table, so Style always has one. Tables added
	/// afterwards are kept but never returned here.
	/// </summary>
	internal ChartDataTable DataTable {
		get {
			if (dataTables.Count == 0) {
				AddDataTable(new ChartDataTable());
			}
			return (ChartDataTable)dataTables[0];
		}
	}

	public void AddDataTable(ChartDataTable table) {
		dataTables.Add(table);
	}
}
