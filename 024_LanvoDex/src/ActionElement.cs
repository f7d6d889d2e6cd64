/// <summary>
/// Abstract child element carrying a weight that starts at zero. Clone gets a fresh instance from
/// the subclass's CreateNew and copies only the weight onto it.
/// </summary>
internal abstract class ActionElement : ChildElement, ChartAxis2
{
	private FixedDecimal weight = new FixedDecimal(0.0);

	protected abstract ActionElement CreateNew();

	[System.Runtime.CompilerServices.SpecialName]
	public FixedDecimal Weight()
	{
		return weight;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Weight(FixedDecimal value)
	{
		weight = value;
	}

	public override ChartAxis2 Clone()
	{
		ActionElement element = CreateNew();
		element.Weight(Weight());
		return element;
	}
}
