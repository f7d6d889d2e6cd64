/// <summary>
/// Keeps the equality base but matches when the number from lgf() is at most xav().Width.
/// </summary>
internal class WidthMaxCondition : WidthEqualCondition {

	public WidthMaxCondition(CssTerm min, CssTerm max)
		: base(min, max)
	{
	}

	public override bool __n5feceb66ffc86f38d952786c(MediaContext env)
	{
		return lgf().jda() <= env.xav().Width;
	}
}
