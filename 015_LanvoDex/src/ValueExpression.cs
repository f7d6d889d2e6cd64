/*
 * Root of numeric expression trees. Subclasses evaluate against an ItemCollection5, public
 * overloads wrap no inputs or a NamedNumber array into one, and static factories build leaf and
 * two-operand nodes.
 */
using System.Collections.Generic;

internal abstract class ValueExpression
{
    /// <summary>
    /// Every public Evaluate overload funnels into this one method.
    /// </summary>
    protected internal abstract double Evaluate(ItemCollection5 items);

    public double EvaluateWithoutArgs()
    {
        return this.Evaluate(new ItemCollection5());
    }

    public double Evaluate(params NamedNumber[] values)
    {
        return this.Evaluate(new ItemCollection5((IList<NamedNumber>)values));
    }

    public static ValueExpression FromNumber(int value)
    {
        return new IntegerConstant(value);
    }

    public static ValueExpression FromText(string text)
    {
        return new NameMatchEvaluator(text);
    }

    /// <summary>
    /// Sequence, Choice, Adjacent and Pair only choose the node class wrapping both operands.
    /// </summary>
    public static ValueExpression Sequence(ValueExpression left, ValueExpression right)
    {
        return new SumExpression(left, right);
    }

    public static ValueExpression Choice(ValueExpression left, ValueExpression right)
    {
        return new ExpressionRange(left, right);
    }

    public static ValueExpression Adjacent(ValueExpression left, ValueExpression right)
    {
        return new MultiplyExpression(left, right);
    }

    public static ValueExpression Pair(ValueExpression left, ValueExpression right)
    {
        return new RatioExpression(left, right);
    }

    protected ValueExpression()
    {
    }
}
