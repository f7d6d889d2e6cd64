/*
 * Evaluates to the left operand minus the right, both in the same scope, and describes itself as
 * both operands around a decoded separator.
 */
using LanvoDex.Actions;

internal class DifferenceExpression : BinaryExpression
{
    public DifferenceExpression(Expression left, Expression right)
        : base(left, right)
    {
    }

    protected internal override double Evaluate(ExpressionScope scope)
    {
        return Left.Evaluate(scope) - Right.Evaluate(scope);
    }

    public override string Describe()
    {
        return string.Concat(Left, PdfNamedAction.DecodeString("", 2), Right);
    }
}
