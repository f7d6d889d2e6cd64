/*
 * Not-equal comparison token: token code 14 and precedence 5. Its text is whatever
 * RecordTableEnumerator.b returns for key 1.
 */
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

internal class NotEqualToken : NodeResolver
{
    [global::System.Runtime.CompilerServices.SpecialName]
    public override byte TokenCode()
    {
        return 14;
    }

    public override void AppendOperator(StringBuilder builder, FormulaEvaluationCell cell)
    {
        int key = 1;
        builder.Append(RecordTableEnumerator.b("", key));
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int Precedence()
    {
        return 5;
    }

    /// <summary>
    /// True for any nonzero comparison result, positive or negative.
    /// </summary>
    protected override bool Test(int comparison)
    {
        return comparison != 0;
    }
}
