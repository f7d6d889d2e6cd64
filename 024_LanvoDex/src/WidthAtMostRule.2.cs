/// <summary>
/// Overrides the inherited equality test so a node matches when lan().ixk() is at most
/// node.wnz().Width.
/// </summary>
internal class WidthAtMostRule : WidthExactRule
{
	public override bool __n5feceb66ffc86f38d952786c(CssNode node)
	{
		return this.lan().ixk() <= node.wnz().Width;
	}

	public WidthAtMostRule(CssTerm first, CssTerm second)
		: base(first, second)
	{
	}
}
