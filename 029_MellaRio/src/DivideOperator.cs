using System.Text;

internal class DivideOperator : BinaryOperatorBase
{
    public override byte Precedence()
    {
        return 6;
    }
    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, ParseContext stack)
    {
        int index = 15;
        builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, index));
    }
    public override int __n5feceb66ffc86f38d952786c()
    {
        return 3;
    }
    protected override Operand __n5feceb66ffc86f38d952786c(double left, double right)
    {
        if (right == 0.0)
        {
            return ErrorValue.tmb;
        }
        return new NumberConstant(left / right);
    }
}
