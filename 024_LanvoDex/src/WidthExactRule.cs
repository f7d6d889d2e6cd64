/// <summary>
/// Matches a node only when lan().ixk() equals node.wnz().Width; the at-least and at-most rules
/// derive from it.
/// </summary>
internal class WidthExactRule : LayoutConditionBase, ISelectorCondition
{
	public override bool __n5feceb66ffc86f38d952786c(CssNode node)
	{
		return this.lan().ixk() == node.wnz().Width;
	}

	public WidthExactRule(CssTerm first, CssTerm second)
		: base(first, second)
	{
	}
}
