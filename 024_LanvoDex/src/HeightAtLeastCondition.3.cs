/// <summary>
/// Matches when lav().ixu() is greater than or equal to the Width of context.wne().
/// </summary>
internal class HeightAtLeastCondition: SizeConditionBase
{
	public HeightAtLeastCondition(CssTerm featureTerm, CssTerm valueTerm)
		: base(featureTerm, valueTerm)
	{
	}

	public override bool __n5feceb66ffc86f38d952786c(IMediaContext context)
	{
		return lav().ixu() >= context.wne().Width;
	}
}
