/// <summary>
/// A break-line layout span whose only state is a settable extent. Every other member returns a
/// fixed null or zero, and Total ignores its argument.
/// </summary>
class LayoutSpan : ILayoutSpan
{
	private double extent;

	public ChartSeriesElement CreatePath()
	{
		return null;
	}

	public double Extent()
	{
		return extent;
	}

	public void Extent(double value)
	{
		extent = value;
	}

	public double Length()
	{
		return 0.0;
	}

	public LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType
	{
		get { return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.BreakLine; }
	}

	public Dimension2 Owner()
	{
		return null;
	}

	public double Offset()
	{
		return 0.0;
	}

	public void Total(double value)
	{
	}
}
