/// <summary>
/// Pairs a value kind with an arbitrary Tag object and renders the kind as text. ToString maps each
/// named ValueKind8 member to the string returned by RecordTableEnumerator.b, and Tag plays no part
/// in it.
/// </summary>
internal class CellDescriptor
{
    public ValueKind8 Kind;
    public object Tag;

    public override string ToString()
    {
        string text;
        switch (this.Kind)
        {
            case ValueKind8.Empty:
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;

            case ValueKind8.Number:
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;

            case ValueKind8.String:
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;

            case ValueKind8.Boolean:
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;

            case ValueKind8.Error:
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;

            case ValueKind8.Array:
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;

            case ValueKind8.Reference:
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;

            // Any Kind value outside the seven listed members, such as a cast integer, yields an
            // empty string instead of throwing.
            default:
                text = "";
                break;
        }

        return text;
    }
}
