/// <summary>
/// Binary expression node that evaluates both operands against the same template and divides the
/// left result by the right.
/// </summary>
internal class RatioDescriptor : OperatorBase
{
	public RatioDescriptor(PdfObject left, PdfObject right)
		: base(left, right)
	{
	}

	protected internal override double Evaluate(PdfTemplate ctm)
	{
		// Double division: a zero right operand yields infinity or NaN instead of throwing.
		return GetLeftOperand().Evaluate(ctm) / GetRightOperand().Evaluate(ctm);
	}

	public override string Describe()
	{
		int num = 2;
		return GetLeftOperand()?.ToString() + LanvoDex.Actions.PdfNamedAction.b("", num) + GetRightOperand();
	}
}
