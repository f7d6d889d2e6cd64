/// <summary>
/// Chart element set that disallows empty values and creates two children, a PointMarker then a
/// LabelElement2, both sharing nth and ntg.
/// </summary>
internal class ChartElementSet : ChartElementBase
{
	public ChartElementSet(ChartParent parent, int width) : base(parent, width) { }

	public override bool AllowsEmptyValues
	{
		get
		{
			return false;
		}
	}

	protected override ChartElement[] __n5feceb66ffc86f38d952786c()
	{
		return new ChartElement[] {
			new PointMarker(3, 10, nth, ntg),
			new LabelElement2(3, 1, nth, ntg),
		};
	}
}
