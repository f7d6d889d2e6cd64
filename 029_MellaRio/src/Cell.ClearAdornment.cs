/*
 * Clears the name on an Entry2 cell value and builds a one-line description of the cell from its
 * address, value kind, display text and, for records, its text.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell
{
    internal void ClearAdornment()
    {
        // Only Entry2 values carry a name. Any other value, including null, is left as it is.
        if (this.Value is Entry2)
        {
            Entry2 entry = (Entry2)this.Value;
            entry.Name = null;
        }
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        // The same separator from RecordTableEnumerator.b goes before each piece and after the
        // last one.
        builder.Append(RecordTableEnumerator.b("", 6));
        builder.Append(this.Address());
        builder.Append(RecordTableEnumerator.b("", 6));
        builder.Append(EnumTextConverter.DescribeTextAlignment(this.ValueKind()));
        if (this.ValueKind() != ValueKind8.Empty)
        {
            builder.Append(RecordTableEnumerator.b("", 6) + this.DisplayText());
        }
        if (this.IsRecord())
        {
            builder.Append(RecordTableEnumerator.b("", 6) + this.Text());
        }
        builder.Append(RecordTableEnumerator.b("", 6));
        return builder.ToString();
    }
}
