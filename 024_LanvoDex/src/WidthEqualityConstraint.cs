/// <summary>
/// Accepts a candidate only when mhy().kcf() exactly equals the candidate's zho().Width; the
/// at-least and at-most subclasses override this comparison.
/// </summary>
internal class WidthEqualityConstraint : WidthConstraintBase, IAcceptor
{
	public WidthEqualityConstraint(CssToken A_0, CssToken A_1)
		: base(A_0, A_1)
	{
	}

	public override bool __n5feceb66ffc86f38d952786c(Candidate A_0)
	{
		return mhy().kcf() == A_0.zho().Width;
	}
}
