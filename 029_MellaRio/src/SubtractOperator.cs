/*
 * Binary subtraction operator: Compute returns left minus right as a NumberConstant, and its
 * precedence of 4 is the same as addition's. AppendOperator writes the CellsColor.b text for index
 * 9.
 */
using System.Text;

internal class SubtractOperator : BinaryOperatorBase
{
    public override byte GetTokenCode()
    {
        return 4;
    }

    public override void AppendOperator(StringBuilder builder, ParseContext stack)
    {
        int index = 9;
        builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, index));
    }
    public override int GetPrecedence()
    {
        return 4;
    }
    protected override Operand Compute(double left, double right)
    {
        return new NumberConstant(left - right);
    }
}
