/// <summary>
/// Stores only a settable extent. Every other member returns a fixed value: null container and
/// owner, zero padding and ratio, and the BreakLine span type, while Padding's setter discards what
/// it is given.
/// </summary>
internal class LayoutSpan : LayoutElementBase
{
	private double extent;

	public LayoutResult GetContainer()
	{
		return null;
	}

	public double Extent
	{
		get
		{
			return extent;
		}
		set
		{
			extent = value;
		}
	}

	public double Padding
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}

	public LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType
	{
		get
		{
			return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.BreakLine;
		}
	}

	public LayoutBox Owner
	{
		get
		{
			return null;
		}
	}

	public double Ratio
	{
		get
		{
			return 0;
		}
	}
}
