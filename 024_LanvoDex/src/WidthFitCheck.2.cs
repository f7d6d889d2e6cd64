/// <summary>
/// Passes a candidate whose bounds width does not exceed the rule's length.
/// </summary>
internal class WidthFitCheck : LayoutRuleBase {
	public WidthFitCheck(CssToken first, CssToken second) : base(first, second) {}

	public override bool IsSatisfied(Candidate candidate) {
		// Inclusive, so an exact width match passes.
		return GetValue().ToLength() >= candidate.GetBounds().Width;
	}
}
