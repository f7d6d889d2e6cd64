/*
 * Addition operator node for formula evaluation: it writes "+" when the formula is turned back
 * into text, and it returns the sum of its two numeric operands as a number value.
 */
using System.Text;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;

internal class AddToken : BinaryExpression
{

    public override byte Root
    {
        get { return 3; }
    }

    public override void ToString(StringBuilder resultString, FormulaEvaluationCell cell)
    {
        resultString.Append("+");
    }

    /// <summary>
    /// The value 4 is the same one SubtractToken returns, so addition and subtraction rank equally.
    /// </summary>
    public override int Precedence
    {
        get { return 4; }
    }


    protected override IRangeFormatter Calculate(double first, double second)
    {
        return new NumberValue2(first + second);
    }

    public AddToken()
    {
    }
}
