/*
 * Less-or-equal comparison token: token code 10 and precedence 5. Its text is whatever
 * RecordTableEnumerator.b returns for key 9.
 */
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

internal class LessOrEqualToken : NodeResolver
{
    [global::System.Runtime.CompilerServices.SpecialName]
    public override byte TokenCode()
    {
        return 10;
    }

    public override void AppendOperator(StringBuilder builder, FormulaEvaluationCell cell)
    {
        int key = 9;
        builder.Append(RecordTableEnumerator.b("", key));
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int Precedence()
    {
        return 5;
    }

    /// <summary>
    /// True for a zero or negative comparison result and false only for a positive one.
    /// </summary>
    protected override bool Test(int comparison)
    {
        return comparison <= 0;
    }
}
