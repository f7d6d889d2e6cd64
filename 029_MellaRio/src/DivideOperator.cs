/*
 * Binary division operator with token code 6 and precedence 3, the same precedence as
 * multiplication; AppendOperator writes the CellsColor.b text for index 15.
 */
using System.Text;

internal class DivideOperator : BinaryOperatorBase
{
    public override byte GetTokenCode()
    {
        return 6;
    }
    public override void AppendOperator(StringBuilder builder, ParseContext stack)
    {
        int index = 15;
        builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, index));
    }
    public override int GetPrecedence()
    {
        return 3;
    }
    protected override Operand Compute(double left, double right)
    {
        // A zero divisor, including negative zero since -0.0 == 0.0, yields the divide-by-zero
        // error value instead of an infinity or NaN.
        if (right == 0.0)
        {
            return ErrorValue.DivideByZeroError;
        }
        return new NumberConstant(left / right);
    }
}
