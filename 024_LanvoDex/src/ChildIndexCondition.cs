/// <summary>
/// Matches a box whose position index equals a non-negative number. Zero, the default when there is
/// no value term, matches every index above zero.
/// </summary>
internal class ChildIndexCondition : RangeCondition, ICondition
{
	public ChildIndexCondition(CssTerm name, CssTerm value)
		: base(name, value)
	{
		if (GetNumber() < 0)
		{
			throw new CssParseException(value);
		}
	}

	public ChildIndexCondition(CssTerm name)
		: base(name, 0)
	{
	}

	public override bool IsMatch(ICssBox box)
	{
		if (GetNumber() == 0)
		{
			return box.GetPosition().GetIndex() > GetNumber();
		}
		return box.GetPosition().GetIndex() == GetNumber();
	}
}
