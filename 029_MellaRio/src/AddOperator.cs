using System.Text;

internal class AddOperator : BinaryOperatorBase
{
    public override byte Precedence()
    {
        return 3;
    }
    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, ParseContext stack)
    {
        int index = 2;
        builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, index));
    }
    public override int __n5feceb66ffc86f38d952786c()
    {
        return 4;
    }
    protected override Operand __n5feceb66ffc86f38d952786c(double left, double right)
    {
        return new NumberConstant(left + right);
    }
}
