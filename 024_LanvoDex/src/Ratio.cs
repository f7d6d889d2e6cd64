/// <summary>
/// Divides one expression by another, evaluating both operands in the same context, and renders
/// both operands around a separator string.
/// </summary>
internal class Ratio : BinaryExpression
{
	public Ratio(Expression A_0, Expression A_1) : base(A_0, A_1)
	{
	}

	protected internal override double Evaluate(EvaluationContext A_0)
	{
		// Double division never throws: a zero divisor yields infinity or NaN.
		return LeftOperand().Evaluate(A_0) / RightOperand().Evaluate(A_0);
	}

	public override string ToString()
	{
		int num = 17;
		// The separator comes from PdfNamedAction.b called with num.
		return LeftOperand() + LanvoDex.Actions.PdfNamedAction.b("є\u0001\u86c3͂ख़र\u07ac♩ⶬ_ⷈܴᕳᵓ凳箸Ʒ핳\u0b34ᕶﯸ쩻짹갽ﻨష\u0efd!섿湀箂㱄ôḅ\u1ecd\u068f溕\u2e57맙Д℣⭥\u0a68㇪tᑭỰ겯冱_ᜳ勵愷⍹٫못꿽㾿", num) + RightOperand();
	}
}
