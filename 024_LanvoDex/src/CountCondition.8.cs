/// <summary>
/// Matches on context.wnh().wnq(). With no value or a zero value it must be above zero, otherwise
/// it must equal sxj(); a negative value is rejected at construction.
/// </summary>
internal class CountCondition: CountConditionBase, IMediaCondition
{
	public CountCondition(CssTerm featureTerm, CssTerm valueTerm)
		: base(featureTerm, valueTerm)
	{
		if (sxj() < 0)
		{
			throw new CssParseException(valueTerm);
		}
	}

	public CountCondition(CssTerm featureTerm)
		: base(featureTerm, 0)
	{
	}

	public override bool __n5feceb66ffc86f38d952786c(IMediaContext context)
	{
		if (sxj() == 0)
		{
			return context.wnh().wnq() > sxj();
		}
		return context.wnh().wnq() == sxj();
	}
}
