/*
 * Formula token with code 10 and precedence 5 whose Matches test accepts zero and every negative
 * value; its symbol text comes from RecordTableEnumerator.b with id 1.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class LessOrEqualZeroToken : FormulaToken2
{
    public override byte TokenCode
    {
        get { return 10; }
    }

    public override void AppendSymbol(StringBuilder builder, ParseContext context)
    {
        int id = 1;
        builder.Append(RecordTableEnumerator.b(string.Empty, id));
    }

    public override int Precedence
    {
        get { return 5; }
    }

    protected override bool Matches(int value)
    {
        return value <= 0;
    }
}
