using System.Text;

internal class MultiplyOperator : BinaryOperatorBase
{
    public override byte Precedence()
    {
        return 5;
    }
    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, ParseContext stack)
    {
        int index = 0x11;
        builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, index));
    }
    public override int __n5feceb66ffc86f38d952786c()
    {
        return 3;
    }
    protected override Operand __n5feceb66ffc86f38d952786c(double left, double right)
    {
        return new NumberConstant(left * right);
    }
}
