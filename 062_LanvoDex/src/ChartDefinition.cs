/*
 * Holds a chart's top-level parts, such as floor, walls, 3-D view, plot area, legend and title,
 * along with a few display flags. It implements ITitledChart by forwarding each interface member
 * to its public counterpart. UpdateTitle fills in a title that has no text, using the plot area's
 * groups and series, so the plot area must be set before it runs.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartDefinition : ITitledChart
{
	private bool autoTitleDeleted;

	private bool plotVisibleOnly;

	private bool showLabelsOverMax;

	private ChartSurface floor;

	private ChartSurface sideWall;

	private ChartSurface backWall;

	private DisplayBlanksAs blanksDisplay;

	private View3DSettings view3D;

	private PivotFormatList pivotFormats;

	private PlotAreaElement plotArea;

	private LegendElement legend;

	private TitleElement title;

	internal bool AutoTitleDeleted()
	{
		return autoTitleDeleted;
	}

	internal void AutoTitleDeleted(bool value)
	{
		autoTitleDeleted = value;
	}

	internal bool PlotVisibleOnly()
	{
		return plotVisibleOnly;
	}

	internal void PlotVisibleOnly(bool value)
	{
		plotVisibleOnly = value;
	}

	internal bool ShowLabelsOverMax()
	{
		return showLabelsOverMax;
	}

	internal void ShowLabelsOverMax(bool value)
	{
		showLabelsOverMax = value;
	}

	internal ChartSurface Floor()
	{
		return floor;
	}

	internal void Floor(ChartSurface value)
	{
		floor = value;
	}

	internal ChartSurface SideWall()
	{
		return sideWall;
	}

	internal void SideWall(ChartSurface value)
	{
		sideWall = value;
	}

	internal ChartSurface BackWall()
	{
		return backWall;
	}

	internal void BackWall(ChartSurface value)
	{
		backWall = value;
	}

	internal DisplayBlanksAs BlanksDisplay()
	{
		return blanksDisplay;
	}

	internal void BlanksDisplay(DisplayBlanksAs value)
	{
		blanksDisplay = value;
	}

	internal View3DSettings View3D()
	{
		return view3D;
	}

	internal void View3D(View3DSettings value)
	{
		view3D = value;
	}

	internal PivotFormatList PivotFormats()
	{
		return pivotFormats;
	}

	internal void PivotFormats(PivotFormatList value)
	{
		pivotFormats = value;
	}

	internal PlotAreaElement PlotArea()
	{
		return plotArea;
	}

	internal void PlotArea(PlotAreaElement value)
	{
		plotArea = value;
	}

	internal LegendElement Legend()
	{
		return legend;
	}

	internal void Legend(LegendElement value)
	{
		legend = value;
	}

	/// <summary>
	/// Gives the title an automatic text only when a title element exists and has no text yet, so
	/// text that is already set is never overwritten.
	/// </summary>
	public void UpdateTitle()
	{
		if (Title() == null)
		{
			return;
		}
		if (Title().Text() != null)
		{
			return;
		}
		// The stored default text stays in place unless exactly one group holds exactly one
		// series. For example, a single series named Sales makes the title Sales, while two groups
		// keep the default.
		string text = PdfNamedAction.DecryptString("", 2);
		if (PlotArea().ChartGroups().Count == 1)
		{
			// The casts expect the plot area's lists to hold ChartGroup and ChartSeries objects.
			ChartGroup group = (ChartGroup)PlotArea().ChartGroups()[0];
			if (group.GetSeriesList().Count == 1)
			{
				text = ((ChartSeries)group.GetSeriesList()[0]).Name();
			}
		}
		Title().SetText(TextFactory.Create(text));
	}

	void ITitledChart.UpdateTitle()
	{
		this.UpdateTitle();
	}

	public TitleElement Title()
	{
		return title;
	}

	TitleElement ITitledChart.Title()
	{
		return this.Title();
	}

	public void Title(TitleElement value)
	{
		title = value;
	}

	/// <summary>
	/// Reports a fixed Top position, whatever the chart holds.
	/// </summary>
	public TitlePosition GetTitlePosition()
	{
		return TitlePosition.Top;
	}

	TitlePosition ITitledChart.GetTitlePosition()
	{
		return this.GetTitlePosition();
	}

	/// <summary>
	/// Hidden follows the auto-title-deleted flag, while IsTitleEnabled always reports true.
	/// </summary>
	public bool IsTitleHidden()
	{
		return AutoTitleDeleted();
	}

	bool ITitledChart.IsTitleHidden()
	{
		return this.IsTitleHidden();
	}

	public bool IsTitleEnabled()
	{
		return true;
	}

	bool ITitledChart.IsTitleEnabled()
	{
		return this.IsTitleEnabled();
	}

	public ChartDefinition()
	{
	}
}
