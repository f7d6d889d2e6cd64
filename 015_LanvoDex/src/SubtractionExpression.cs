/// <summary>
/// Evaluates the left operand and then the right, both with the same context, and subtracts.
/// ToString joins both operands around a PdfNamedAction.b string.
/// </summary>
internal class SubtractionExpression : BinaryExpression {
	public SubtractionExpression(Expression left, Expression right) : base(left, right) {
	}

	protected internal override double Evaluate(EvaluationContext context) {
		return ᜁ().Evaluate(context) - ᜂ().Evaluate(context);
	}

	public override string ToString() {
		int key = 14;
		return string.Concat(ᜁ(), LanvoDex.Actions.PdfNamedAction.b("", key), ᜂ());
	}
}
