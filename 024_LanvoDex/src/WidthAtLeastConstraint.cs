/// <summary>
/// Accepts a candidate when mhy().kcf() is greater than or equal to the Width of the candidate's
/// zho(), overriding the base class's exact-equality test.
/// </summary>
internal class WidthAtLeastConstraint : WidthEqualityConstraint
{
	public WidthAtLeastConstraint(CssToken A_0, CssToken A_1)
		: base(A_0, A_1)
	{
	}

	public override bool __n5feceb66ffc86f38d952786c(Candidate A_0)
	{
		return mhy().kcf() >= A_0.zho().Width;
	}
}
