/// <summary>
/// Matches a node when lan().ixk() is greater than or equal to node.wny().Width, passing both terms
/// straight to the base constructor.
/// </summary>
internal class AlternateWidthAtLeastRule : AlternateLayoutConditionBase
{
	public override bool __n5feceb66ffc86f38d952786c(CssNode node)
	{
		return this.lan().ixk() >= node.wny().Width;
	}

	public AlternateWidthAtLeastRule(CssTerm first, CssTerm second)
		: base(first, second)
	{
	}
}
