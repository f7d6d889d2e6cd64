/// <summary>
/// Matches an item when its target width equals the base rule's operand value; the source width is
/// not checked.
/// </summary>
internal class WidthMatchesTarget : RuleBase, IRule
{
	public WidthMatchesTarget(RuleOperand first, RuleOperand second) : base(first, second)
	{
	}

	public override bool Matches(ISizedItem item)
	{
		return base.GetOperand().GetValue() == item.GetTargetSize().Width;
	}
}
