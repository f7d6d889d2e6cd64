/*
 * Binary power operator with token code 7 and precedence 2. Compute returns Math.Pow(left, right)
 * unchecked, so a negative base with a fractional exponent yields NaN rather than an error value.
 */
using System;
using System.Text;

internal class PowerOperator : BinaryOperatorBase
{
    public override byte GetTokenCode()
    {
        return 7;
    }
    public override void AppendOperator(StringBuilder builder, ParseContext stack)
    {
        int index = 1;
        builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, index));
    }
    public override int GetPrecedence()
    {
        return 2;
    }
    protected override Operand Compute(double left, double right)
    {
        return new NumberConstant(Math.Pow(left, right));
    }
}
