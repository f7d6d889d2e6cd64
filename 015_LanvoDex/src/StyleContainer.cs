/// <summary>
/// A ContainerBase that also holds one ChartNode. The node is null until SetStyle is called, and
/// GetStyle returns it unchanged.
/// </summary>
internal class StyleContainer : ContainerBase
{
	private ChartNode style;

	public StyleContainer(ParentContext2 parent)
		: base(parent)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ChartNode GetStyle()
	{
		return style;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetStyle(ChartNode value)
	{
		style = value;
	}
}
