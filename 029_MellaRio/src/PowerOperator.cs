using System;
using System.Text;

internal class PowerOperator : BinaryOperatorBase
{
    public override byte Precedence()
    {
        return 7;
    }
    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, ParseContext stack)
    {
        int index = 1;
        builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, index));
    }
    public override int __n5feceb66ffc86f38d952786c()
    {
        return 2;
    }
    protected override Operand __n5feceb66ffc86f38d952786c(double left, double right)
    {
        return new NumberConstant(Math.Pow(left, right));
    }
}
