/*
 * Division operator node. It renders "/" when the formula is written as text, and it divides the
 * first operand by the second.
 */
using System.Text;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;

internal class DivideToken : BinaryExpression
{

    public override byte Root
    {
        get { return 6; }
    }

    public override void ToString(StringBuilder resultString, FormulaEvaluationCell cell)
    {
        resultString.Append("/");
    }

    public override int Precedence
    {
        get { return 3; }
    }

    protected override IRangeFormatter Calculate(double first, double second)
    {
        // A zero divisor returns the divide-by-zero error token instead of the infinity that
        // double division would give. For example, 5/0 gives the error and 6/3 gives 2.
        if (second == 0)
            return ErrorToken.DivByZeroError;

        return new NumberValue2(first / second);
    }

    public DivideToken()
    {
    }
}
