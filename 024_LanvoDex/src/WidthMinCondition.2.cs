/// <summary>
/// Keeps the equality base but matches when the number from lgf() is at least xav().Width.
/// </summary>
internal class WidthMinCondition : WidthEqualCondition {

	public WidthMinCondition(CssTerm min, CssTerm max)
		: base(min, max)
	{
	}

	public override bool __n5feceb66ffc86f38d952786c(MediaContext env)
	{
		return lgf().jda() >= env.xav().Width;
	}
}
