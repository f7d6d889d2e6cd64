internal partial class StyledChartSeries : ChartSeriesBase
{
	public Resolution GetSeriesStyle()
	{
		return this.style;
	}

	public void SetSeriesStyle(Resolution value)
	{
		this.style = value;
	}

	protected override Container CreateLayout()
	{
		// Each call builds a fresh layout and gives it its own new TransformMatrix via dhh, so no
		// matrix is shared.
		DefaultSeriesLayout layout = new DefaultSeriesLayout();
		layout.dhh(new TransformMatrix());
		return layout;
	}
}
