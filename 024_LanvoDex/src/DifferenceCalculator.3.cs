/*
 * Expression node that evaluates both operands in the same context and returns left minus right.
 */
using System;

internal class DifferenceCalculator : BinaryOperation
{
    /// <inheritdoc />
    public DifferenceCalculator(Expression left, Expression right)
        : base(left, right)
    {
    }

    /// <inheritdoc />
    protected internal override double Evaluate(EvaluationContext context)
    {
        // Left is evaluated before right.
        return Left().Evaluate(context) - Right().Evaluate(context);
    }

    /// <inheritdoc />
    public override string Describe()
    {
        return Left() + ", xfom, Math.Round(" + Right();
    }
}
