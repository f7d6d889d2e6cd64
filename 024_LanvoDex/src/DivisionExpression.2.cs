/// <summary>
/// Binary expression that evaluates both operands in the same context and divides the left result
/// by the right.
/// </summary>
internal class DivisionExpression : BinaryExpression {
    public DivisionExpression(Expression left, Expression right) : base(left, right) {
    }
    protected internal override double Evaluate(EvaluationContext context) {
        // Left is evaluated before right; a zero divisor yields infinity or NaN under double
        // arithmetic instead of throwing.
        return Left().Evaluate(context) / Right().Evaluate(context);
    }
    public override string ToExpressionString() {
        int key = 7;
        return string.Concat((object)Left(), (object)LanvoDex.Actions.PdfNamedAction.DecodeString("", key), (object)Right());
    }
}
