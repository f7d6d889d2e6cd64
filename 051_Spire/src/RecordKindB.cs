/*
 * BiffRecord subclass that adds nothing; its constructor passes every argument through.
 */
using Spire.DataExport.Common;

internal class RecordKindB : BiffRecord
{
    public RecordKindB(DataSourceSession session, ushort opcode, ushort length, byte[] data) : base(session, opcode, length, data)
    {
    }
}
