/// <summary>
/// Accepts an item when its zho() width is at least mhx().kbx(), e.g. value 10 with width 12.
/// </summary>
internal class MaxWidthRule : ExactWidthRule {
	public MaxWidthRule(CssTokenReader first, CssTokenReader second) : base(first, second) {
	}

	public override bool __n5feceb66ffc86f38d952786c(AcceptItem item) {
		return mhx().kbx() <= item.zho().Width;
	}
}
