using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

internal class GreaterOrEqualToken : NodeResolver
{
    [global::System.Runtime.CompilerServices.SpecialName]
    public override byte Root()
    {
        return 12;
    }

    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, FormulaCell cell)
    {
        int key = 7;
        builder.Append(RecordTableEnumerator.b("", key));
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int __n5feceb66ffc86f38d952786c()
    {
        return 5;
    }

    protected override bool __n5feceb66ffc86f38d952786c(int comparison)
    {
        return comparison >= 0;
    }
}
