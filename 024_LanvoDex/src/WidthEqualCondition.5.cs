/// <summary>
/// Matches only when the number from lgf() exactly equals xav().Width, with no tolerance.
/// </summary>
internal class WidthEqualCondition : BinaryCondition , ICondition {

	public WidthEqualCondition(CssTerm min, CssTerm max)
		: base(min, max)
	{
	}

	public override bool __n5feceb66ffc86f38d952786c(MediaContext env)
	{
		return lgf().jda() == env.xav().Width;
	}
}
