/// <summary>
/// Passes when a base-supplied value is at least the element's width, so equal widths pass.
/// </summary>
internal class AvailableWidthCondition : sprὄ {
	public AvailableWidthCondition(sprἸ first, sprἸ second) : base(first, second) {
	}

	public override bool IsWideEnough(LayoutElement element) {
		return ᜀ().ᜇ() >= element.ᜆ().Width;
	}
}
