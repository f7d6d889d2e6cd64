/*
 * Subtracts the right operand from the left, evaluating left first in the same context. ToString
 * joins both operands around text from PdfNamedAction.b.
 */
using LanvoDex.Actions;

internal class SubtractExpression : sprỉ
{
	public SubtractExpression(sprὍ left, sprὍ right) : base(left, right)
	{
	}

	protected internal override double Evaluate(sprἤ context)
	{
		return this.ᜁ().Evaluate(context) - this.ᜂ().Evaluate(context);
	}

	public override string ToString()
	{
		int length = 9;
		return string.Concat(new object[]
		{
			this.ᜁ(),
			PdfNamedAction.b("", length),
			this.ᜂ()
		});
	}
}
