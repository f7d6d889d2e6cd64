/// <summary>
/// Accepts a candidate when mhy().kcf() is at least the candidate's zhl().Width, reading zhl()
/// where the WidthEqualityConstraint family reads zho().
/// </summary>
internal class WidthAtLeastSecondaryConstraint : SecondaryWidthConstraintBase
{
	public WidthAtLeastSecondaryConstraint(CssToken A_0, CssToken A_1)
		: base(A_0, A_1)
	{
	}

	public override bool __n5feceb66ffc86f38d952786c(Candidate A_0)
	{
		return mhy().kcf() >= A_0.zhl().Width;
	}
}
