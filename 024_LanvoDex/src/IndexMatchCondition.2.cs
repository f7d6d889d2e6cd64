/// <summary>
/// Matches by position index: a non-negative offset must equal the index, e.g. 3 matches only index
/// 3, while offset 0 matches any index above 0.
/// </summary>
internal class IndexMatchCondition : PositionCondition, ICondition
{
	public IndexMatchCondition(ComponentValue2 token, ComponentValue2 offsetToken)
		: base(token, offsetToken)
	{
		if (GetOffset() < 0)
		{
			throw new CssParseException(offsetToken);
		}
	}

	public IndexMatchCondition(ComponentValue2 token)
		: base(token, 0)
	{
	}

	public override bool Evaluate(ElementContext context)
	{
		if (GetOffset() == 0)
		{
			return context.GetPosition().GetIndex() > GetOffset();
		}
		return context.GetPosition().GetIndex() == GetOffset();
	}
}
