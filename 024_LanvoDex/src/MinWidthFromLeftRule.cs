/// <summary>
/// Accepts an item when its zhl() width is no greater than mhx().kbx(), e.g. width 8 with value 10.
/// </summary>
internal class MinWidthFromLeftRule : RangeConstraintBase {
	public MinWidthFromLeftRule(CssTokenReader first, CssTokenReader second) : base(first, second) {
	}

	public override bool __n5feceb66ffc86f38d952786c(AcceptItem item) {
		return mhx().kbx() >= item.zhl().Width;
	}
}
