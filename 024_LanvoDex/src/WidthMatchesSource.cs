/// <summary>
/// Matches an item when its source width equals the value of the operand that the base rule
/// returns.
/// </summary>
internal class WidthMatchesSource : RuleBase, IRule
{
	public WidthMatchesSource(RuleOperand first, RuleOperand second) : base(first, second)
	{
	}

	public override bool Matches(ISizedItem item)
	{
		return base.GetOperand().GetValue() == item.GetSourceSize().Width;
	}
}
