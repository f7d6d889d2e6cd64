/*
 * Binary addition operator: Compute returns the sum as a NumberConstant, AppendOperator writes the
 * text that CellsColor.b returns for index 2, and its precedence of 4 is the same as
 * subtraction's.
 */
using System.Text;

internal class AddOperator : BinaryOperatorBase
{
    public override byte GetTokenCode()
    {
        return 3;
    }
    public override void AppendOperator(StringBuilder builder, ParseContext stack)
    {
        int index = 2;
        builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, index));
    }
    public override int GetPrecedence()
    {
        return 4;
    }
    protected override Operand Compute(double left, double right)
    {
        return new NumberConstant(left + right);
    }
}
