/// <summary>
/// Accepts an item when its zho() width is at most mhx().kbx(), e.g. width 10 with value 10.
/// </summary>
internal class MinWidthRule : ExactWidthRule {
	public MinWidthRule(CssTokenReader first, CssTokenReader second) : base(first, second) {
	}

	public override bool __n5feceb66ffc86f38d952786c(AcceptItem item) {
		return mhx().kbx() >= item.zho().Width;
	}
}
