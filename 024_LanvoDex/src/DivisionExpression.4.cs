/*
 * Evaluates both operands against the same context and divides left by right. ToString renders
 * them with a spaced slash, as in "a / b".
 */
using LanvoDex;
using LanvoDex.General.Paper.Css.Model;

class DivisionExpression : BinaryExpression
{
    public DivisionExpression(Expression left, Expression right) :
        base(left, right)
    {
    }

    protected internal override double Evaluate(EvaluationContext obj)
    {
        double left = GetLeft().GetValue(obj);

        double right = GetRight().GetValue(obj);

        // This is floating-point division, so a zero right side gives infinity or NaN instead of
        // throwing.
        return left / right;
    }

    public override string ToString()
    {
        return GetLeft() + " / " + GetRight();
    }
}
