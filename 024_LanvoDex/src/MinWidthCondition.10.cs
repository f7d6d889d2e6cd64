/// <summary>
/// Matches when kyd().iuw() is greater than or equal to wlp().Width.
/// </summary>
class MinWidthCondition : ExactWidthCondition {
	public MinWidthCondition(CssTerm term, CssTerm value)
		: base(term, value) {
	}

	public override bool __n5feceb66ffc86f38d952786c(MediaElement obj) {
		return kyd().iuw() >= obj.wlp().Width;
	}
}
