/*
 * BiffRecord subclass with no extra state; its constructor hands session, opcode, length and data
 * straight to BiffRecord.
 */
using Spire.DataExport.Common;
using System.Windows.Forms;

internal class RecordKindC : BiffRecord
{

    public RecordKindC(DataSourceSession session, ushort opcode, ushort length, byte[] data)
        : base(session, opcode, length, data)
    {
    }
}
