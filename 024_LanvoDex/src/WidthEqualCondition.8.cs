/// <summary>
/// Matches only when lav().ixu() exactly equals the Width of context.wnf(), comparing the two
/// values with ==.
/// </summary>
internal class WidthEqualCondition: WidthConditionBase, IMediaCondition
{
	public WidthEqualCondition(CssTerm featureTerm, CssTerm valueTerm)
		: base(featureTerm, valueTerm)
	{
	}

	public override bool __n5feceb66ffc86f38d952786c(IMediaContext context)
	{
		return lav().ixu() == context.wnf().Width;
	}
}
