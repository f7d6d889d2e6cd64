internal class WidthFitRule : FirstWidthMatcher {
	public WidthFitRule(ValueDescriptor first, ValueDescriptor second) : base(first, second) {
	}

	/// <summary>
	///             Check if the normal flow layout exceeds the Dest area.
	///             </summary>
	///             <param name="area">Layout Area</param>
	public override bool __n5feceb66ffc86f38d952786c(Subject area) {
		// Equal widths also return true, so an exact fit counts as exceeding.
		return kyr().ivo() >= area.wlb().Width;
	}
}
