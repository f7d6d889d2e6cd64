/// <summary>
/// Chart element that only stores an item list as its paint, through a paired getter and setter.
/// </summary>
internal class FillStyle : ChartElementBase
{
	private IItemList paint;

	public FillStyle(ChartHost host) : base(host)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IItemList Paint()
	{
		return paint;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Paint(IItemList value)
	{
		paint = value;
	}
}
