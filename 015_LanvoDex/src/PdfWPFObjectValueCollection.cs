/*
 * Evaluates a two-operand formula. BinaryFormula keeps args[1] and args[2], ignores args[0] and
 * rejects arrays shorter than three. Measure resolves each operand with Evaluator and applies the
 * operation to the pair.
 */
using System;

internal class BinaryFormula : IMeasureProvider
{
    private readonly MathBase operation;
    private readonly string leftOperand;
    private readonly string rightOperand;

    public BinaryFormula(string[] args, MathBase operation)
    {
        if (args.Length < 3)
        {
            throw new ArgumentOutOfRangeException("args", "At least three arguments are required.");
        }
        leftOperand = args[1];
        rightOperand = args[2];
        this.operation = operation;
    }

    public string LeftOperand
    {
        get { return leftOperand; }
    }

    public string RightOperand
    {
        get { return rightOperand; }
    }

    public double Measure(EvaluationContext context)
    {
        double left = Evaluator.Resolve(LeftOperand, context);
        double right = Evaluator.Resolve(RightOperand, context);
        return operation.Apply(left, right);
    }
}

internal class Evaluator
{
    /// <summary>
    /// Numeric text is used directly, and anything else is looked up by name in the context, so "2"
    /// yields 2 while "w" yields the context's value for w.
    /// </summary>
    public static double Resolve(string text, EvaluationContext context)
    {
        double number = InvariantConvert.ParseDoubleOrNaN(text);
        if (!double.IsNaN(number))
        {
            return number;
        }
        return context.GetValue(text);
    }

    public Evaluator()
    {
    }
}
