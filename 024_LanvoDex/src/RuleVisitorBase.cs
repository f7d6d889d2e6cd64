/// <summary>
/// Before the default rule handling, swaps the rule for the result of its own method when jfb() is
/// non-null, then applies the SelectorUtil.
/// </summary>
internal class RuleVisitorBase : NodeVisitor, IRuleVisitor
{
	private SelectorUtil selectorUtil;

	public RuleVisitorBase(SelectorUtil util)
	{
		selectorUtil = util;
	}

	protected override void VisitRule(CssItem rule)
	{
		if (rule.jfb() != null)
		{
			rule = rule.__n19581e27de7ced00ff1ce50b();
		}
		rule.__n6b86b273ff34fce19d6b804e(selectorUtil);
		base.VisitRule(rule);
	}
}
