/// <summary>
/// Reuses WidthEqualCondition's construction but matches when lav().ixu() is less than or equal to
/// the Width of context.wnf().
/// </summary>
internal class WidthAtMostCondition: WidthEqualCondition
{
	public WidthAtMostCondition(CssTerm featureTerm, CssTerm valueTerm)
		: base(featureTerm, valueTerm)
	{
	}

	public override bool __n5feceb66ffc86f38d952786c(IMediaContext context)
	{
		return lav().ixu() <= context.wnf().Width;
	}
}
