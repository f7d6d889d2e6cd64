/// <summary>
/// Builds a series element with one color entry and one label entry, and reports IsEnabled as
/// false.
/// </summary>
internal class SeriesElement : SeriesElementBase
{
	protected override ChildElement[] __nef2d127de37b942baad06145()
	{
		return new ChildElement[2]
		{
			new ColorLayoutEntry(3, 10, mke, mkd),
			new LabelLayoutEntry(3, 1, mke, mkd)
		};
	}

	public SeriesElement(ChartContext context, int index)
		: base(context, index)
	{
	}

	public override bool IsEnabled
	{
		get
		{
			return false;
		}
	}
}
