/// <summary>
/// Reports itself as not stacked and supplies two spr6007 objects, an spr3065 and an spr711, both
/// built from tou and tot.
/// </summary>
internal class ChartLayerFactory : belsarel06
{
	public ChartLayerFactory(spr5021 A_0, int A_1)
		: base(A_0, A_1)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsStacked()
	{
		return false;
	}

	protected override spr6007[] __nef2d127de37b942baad06145()
	{
		return new spr6007[2]
		{
			new spr3065(3, 10, this.tou, this.tot),
			new spr711(3, 1, this.tou, this.tot)
		};
	}
}
