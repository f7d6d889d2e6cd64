/// <summary>
/// Evaluates the product of the left and right operands for a sample, and describes itself as the
/// left operand, a string-table separator and the right operand.
/// </summary>
internal class MultiplyBlendOperation : BinaryOperation
{
	public MultiplyBlendOperation(FormulaOperand left, FormulaOperand right)
		: base(left, right)
	{
	}

	protected internal override double Multiply(ColorSample sample)
	{
		return lnh().lnc(sample) * lni().lnc(sample);
	}

	public override string Describe()
	{
		int stringId = 12;
		return string.Concat(lnh(), LanvoDex.Actions.PdfNamedAction.b("", stringId), lni());
	}
}
