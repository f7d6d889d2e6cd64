/// <summary>
/// Accepts an item only when its zho() width equals the number returned by mhx().kbx().
/// </summary>
internal class ExactWidthRule : ConstraintBase, IAcceptor {
	public ExactWidthRule(CssTokenReader first, CssTokenReader second) : base(first, second) {
	}

	public override bool __n5feceb66ffc86f38d952786c(AcceptItem item) {
		return mhx().kbx() == item.zho().Width;
	}
}
