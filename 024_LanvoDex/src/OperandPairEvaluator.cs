/*
 * Computes a width by evaluating two operand expressions against a WidthInput and combining the
 * results with the supplied binary operation; the operands come from the tokens once at
 * construction, and each Calculate call re-evaluates them.
 */
using System;using LanvoDex.Actions; 

internal class OperandPairEvaluator : IWidthCalculator
{
    private readonly BinaryOperation operation;
    private readonly string firstOperand;
    private readonly string secondOperand;
    public OperandPairEvaluator(string[] tokens, BinaryOperation binaryOperation)
    {
        const int num = 15;
        // Index 0 is skipped and indices 1 and 2 become the operands, so fewer than three tokens
        // throws; any extra tokens are ignored.
        if (tokens.Length < 3)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("\x032a\x0001\x0021\x001d", num), PdfNamedAction.b("\x032a\x0001\x0021\x001d", num));
        }
        firstOperand = tokens[1];
        secondOperand = tokens[2];
        operation = binaryOperation;
    }

    public string FirstOperand
    {
        get { return firstOperand; }
    }

    public string SecondOperand
    {
        get { return secondOperand; }
    }

    public double Calculate(WidthInput input)
    {
        double a = ValueEvaluator.Evaluate(FirstOperand, input);
        double b = ValueEvaluator.Evaluate(SecondOperand, input);
        // The first operand's value is passed first, which matters for order-sensitive operations
        // such as subtraction.
        return operation.Calculate(a, b);
    }
}
