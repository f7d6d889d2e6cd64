/// <summary>
/// Matches when the number from lgf() is at least the width from xau().
/// </summary>
internal class PageMinWidthCondition : WidthConditionBase {

	public PageMinWidthCondition(CssTerm min, CssTerm max)
		: base(min, max)
	{
	}

	public override bool __n5feceb66ffc86f38d952786c(MediaContext env)
	{
		return lgf().jda() >= env.xau().Width;
	}
}
