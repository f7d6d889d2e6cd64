/*
 * BiffRecord subclass whose constructor forwards all four arguments unchanged to BiffRecord.
 */
using Spire.DataExport.Common;

internal class RecordKindA : BiffRecord
{

    public RecordKindA(DataSourceSession session, ushort opcode, ushort length, byte[] data)
        : base(session, opcode, length, data)
    {
    }
}
