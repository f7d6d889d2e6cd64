/*
 * BiffRecord subclass that also reads a uint from the record data starting at byte offset 4 and
 * exposes it read-only.
 */
using Spire.DataExport.Common;

internal class TimedRecord : BiffRecord
{

    private uint timestamp;
    public TimedRecord(DataSourceSession session, ushort opcode, ushort length, byte[] data)
        : base(session, opcode, length, data)
    {
        this.timestamp = CellBinaryUtils.ToUInt32(data, 4);
    }

    public uint Timestamp
    {
        get { return this.timestamp; }
    }

}
