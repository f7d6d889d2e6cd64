/// <summary>
/// Overrides the inherited equality test so a node matches when lan().ixk() is at least
/// node.wnz().Width.
/// </summary>
internal class WidthAtLeastRule : WidthExactRule
{
	public override bool __n5feceb66ffc86f38d952786c(CssNode node)
	{
		return this.lan().ixk() >= node.wnz().Width;
	}

	public WidthAtLeastRule(CssTerm first, CssTerm second)
		: base(first, second)
	{
	}
}
