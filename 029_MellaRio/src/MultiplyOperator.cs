/*
 * Binary multiplication operator: Compute returns the product as a NumberConstant, with token code
 * 5 and precedence 3, the same as division. AppendOperator writes the CellsColor.b text for index
 * 0x11.
 */
using System.Text;

internal class MultiplyOperator : BinaryOperatorBase
{
    public override byte GetTokenCode()
    {
        return 5;
    }
    public override void AppendOperator(StringBuilder builder, ParseContext stack)
    {
        int index = 0x11;
        builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, index));
    }
    public override int GetPrecedence()
    {
        return 3;
    }
    protected override Operand Compute(double left, double right)
    {
        return new NumberConstant(left * right);
    }
}
