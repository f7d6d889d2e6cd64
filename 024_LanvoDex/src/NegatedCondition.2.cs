/// <summary>
/// Matches an element exactly when the wrapped condition, given at construction, returns false for
/// it.
/// </summary>
internal class NegatedCondition : sprẓ, ICondition
{
	public NegatedCondition(ICondition A_0)
	{
		srh = A_0;
	}

	public override bool Matches(Element A_0)
	{
		return !srh.__n01485efd6a05ab365aec7ee8(A_0);
	}

	public override string ToString()
	{
		return "" + srh;
	}
}
