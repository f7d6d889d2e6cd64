/*
 * BiffRecord subclass whose constructor only forwards its arguments to the base.
 */
using Spire.DataExport.Common;

internal class RecordKindD : BiffRecord
{
    public RecordKindD(DataSourceSession session, ushort opcode, ushort length, byte[] data)
        : base(session, opcode, length, data)
    {
    }

}
