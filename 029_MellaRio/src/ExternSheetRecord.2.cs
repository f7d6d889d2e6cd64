/*
 * Builds a 48-byte payload whose first 16 bytes stay zero, then writes four strings from
 * RecordTableEnumerator.b with BinarySerializer.WriteString, starting at offset 16 and passing the
 * same offset by reference to every call.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class ExternSheetRecord : BiffRecord
{
    internal ExternSheetRecord()
    {
        int key = 4;
        this.recordId = 128;
        this.payload = new byte[48];
        int offset = 16;
        BinarySerializer.WriteString(this.payload, ref offset, RecordTableEnumerator.b("", key));
        BinarySerializer.WriteString(this.payload, ref offset, RecordTableEnumerator.b("", key));
        BinarySerializer.WriteString(this.payload, ref offset, RecordTableEnumerator.b("", key));
        BinarySerializer.WriteString(this.payload, ref offset, RecordTableEnumerator.b("", key));
    }
}
