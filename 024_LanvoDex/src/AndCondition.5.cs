/// <summary>
/// Accepts a context only when both operands accept it; the non-short-circuiting &amp; evaluates
/// both every time, the second operand first.
/// </summary>
internal class AndCondition : ConditionBase
{
	public AndCondition(IConditionOperand first, IConditionOperand second)
		: base(first, second)
	{
	}

	internal override bool Accept(IMatchContext context)
	{
		return SecondSelector.Accept(context) & FirstSelector.Accept(context);
	}

	internal override string Name
	{
		get
		{
			return SecondSelector.ToString() + FirstSelector.ToString();
		}
	}
}
