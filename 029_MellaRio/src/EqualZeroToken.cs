/*
 * Formula token with code 11 and precedence 5 whose Matches test accepts only zero; its symbol
 * text comes from RecordTableEnumerator.b with id 14.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class EqualZeroToken : FormulaToken2
{
    public override byte TokenCode
    {
        get { return 11; }
    }

    public override void AppendSymbol(StringBuilder builder, ParseContext context)
    {
        int id = 14;
        builder.Append(RecordTableEnumerator.b(string.Empty, id));
    }

    public override int Precedence
    {
        get { return 5; }
    }

    protected override bool Matches(int value)
    {
        return value == 0;
    }
}
