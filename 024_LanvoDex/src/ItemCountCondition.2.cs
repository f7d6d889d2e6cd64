/// <summary>
/// Media condition on the context count from xax().xbg(): a nonzero tix() requires an exact match,
/// a zero one any count above zero, and a negative tix() from the two-term constructor throws.
/// </summary>
internal class ItemCountCondition : CountConditionBase , ICondition {

	public ItemCountCondition(CssTerm min, CssTerm max)
		: base(min, max)
	{
		if (tix() < 0)
		{
			throw new CssParseException(max);
		}
	}

	public ItemCountCondition(CssTerm ini)
		: base(ini, 0)
	{

	}

	public override bool __n5feceb66ffc86f38d952786c(MediaContext env)
	{
		if (tix() != 0)
		{
			return env.xax().xbg() == tix();
		}
		return env.xax().xbg() > tix();
	}
}
