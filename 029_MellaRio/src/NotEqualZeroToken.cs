/*
 * Formula token with code 14 and precedence 5 whose Matches test accepts any value other than
 * zero; its symbol text comes from RecordTableEnumerator.b with id 7.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class NotEqualZeroToken : FormulaToken2
{
    public override byte TokenCode
    {
        get { return 14; }
    }

    public override void AppendSymbol(StringBuilder builder, ParseContext context)
    {
        int id = 7;
        builder.Append(RecordTableEnumerator.b(string.Empty, id));
    }

    public override int Precedence
    {
        get { return 5; }
    }

    protected override bool Matches(int value)
    {
        return value != 0;
    }
}
