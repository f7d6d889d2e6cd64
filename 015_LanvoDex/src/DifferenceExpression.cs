/*
 * Subtracts the right operand's computed value from the left's, both evaluated against the same
 * context, and describes itself as the two operands around a decoded separator.
 */
using LanvoDex.Actions;

internal class DifferenceExpression : ValueExpression
{
    public DifferenceExpression(ExpressionOperand left, ExpressionOperand right)
        : base(left, right)
    {
    }

    protected internal override double ComputeDifference(EvaluationContext context)
    {
        return Left.ComputeDifference(context) - Right.ComputeDifference(context);
    }

    public override string Describe()
    {
        return string.Concat(Left, PdfNamedAction.DecodeString("", 8), Right);
    }
}
