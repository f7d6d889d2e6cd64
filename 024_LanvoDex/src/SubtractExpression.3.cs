/// <summary>
/// Evaluates to the left operand's value minus the right operand's, evaluating the left first.
/// Describe joins the two operands with three tab characters between them.
/// </summary>
internal class SubtractExpression : BinaryExpression {
    public SubtractExpression(ExpressionNode left, ExpressionNode right) : base(left, right) { }

    protected internal override double Evaluate(EvaluationContext context) { return Left().Evaluate(context) - Right().Evaluate(context); }

    public override string Describe() {
        char c = '\t';
        return string.Concat(Left(), "\t", c, "\t", Right());
    }
}
