/// <summary>
/// Evaluates to the first operand's value minus the second's, both computed against the same render
/// context, and renders as both operands joined by a fetched separator string.
/// </summary>
internal class ActionDifference : ActionExpression {
	public ActionDifference(NumericBase left, NumericBase right) : base(left, right)
	{
	}

	protected internal override double __n5feceb66ffc86f38d952786c(RenderContext2 context)
	{
		return kwi().kwd(context) - kwj().kwd(context);
	}

	public override string __n5feceb66ffc86f38d952786c()
	{
		int num = 2;
		return string.Concat(kwi(), LanvoDex.Actions.PdfNamedAction.b("", num), kwj());
	}
}
