/*
 * Exponent operator node. It renders "^" and raises the first operand to the power of the second
 * through Math.Pow.
 */
using System;
using System.Text;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;

internal class PowerToken : BinaryExpression
{

    public override byte Root
    {
        get { return 7; }
    }

    public override void ToString(StringBuilder resultString, FormulaEvaluationCell cell)
    {
        resultString.Append("^");
    }

    public override int Precedence
    {
        get { return 2; }
    }

    protected override IRangeFormatter Calculate(double first, double second)
    {
        // For example, 2^3 gives 8. Math.Pow gives NaN for a negative base with a fractional
        // exponent, such as -8^0.5.
        return new NumberValue2(Math.Pow(first, second));
    }

    public PowerToken()
    {
    }
}
