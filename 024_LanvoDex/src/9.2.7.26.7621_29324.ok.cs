/*
 * Evaluates a binary expression given as split parts. The constructor keeps parts[1] and parts[2]
 * as operand names, and evaluation resolves both in a context and combines them with the supplied
 * calculator.
 */
using System;
using LanvoDex.Annotations;

internal class KeyedEntry : NameMatch
{
    private readonly IScaleCalculator calculator;
    private readonly string leftOperand;
    private readonly string rightOperand;

    public KeyedEntry(string[] parts, IScaleCalculator calculator)
    {
        // parts[0] is ignored, and fewer than three parts throws.
        if (parts.Length < 3)
        {
            throw new ArgumentOutOfRangeException(Pdf3DActivation.b("", 6), Pdf3DActivation.b("", 6));
        }
        leftOperand = parts[1];
        rightOperand = parts[2];
        this.calculator = calculator;
    }

    public string LeftOperand
    {
        get { return leftOperand; }
    }

    public string RightOperand
    {
        get { return rightOperand; }
    }

    public double __n5feceb66ffc86f38d952786c(EvaluationContext context)
    {
        // The left operand is resolved before the right, and both go to the calculator in that
        // order.
        double left = VariableResolver.yhn(LeftOperand, context);
        double right = VariableResolver.yhn(RightOperand, context);
        return calculator.__n5feceb66ffc86f38d952786c(left, right);
    }
}
