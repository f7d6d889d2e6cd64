/*
 * Writes a record header made from 0xF009 and the code, options and payload size, then a payload
 * of zero bytes. The payload comes from a fresh 16-byte array and never from record state.
 */
using System;

internal class HeaderRecord : RecordBase
{
    public HeaderRecord(ushort code, ushort options)
        : base(code, options)
    {
    }

    public override void Write(TransferStream stream)
    {
        byte[] data = new byte[16];
        CellBinaryUtils.WriteCellRecord(0xF009, GetCode(), GetOptions(), GetPayloadSize(), stream);
        stream.Write(data, GetPayloadSize());
    }

    public override void Write(byte[] buffer, ref int offset)
    {
        byte[] data = new byte[16];
        CellBinaryUtils.WriteCellRecord(0xF009, GetCode(), GetOptions(), GetPayloadSize(), buffer, ref offset);
        // GetPayloadSize must not exceed 16, or Array.Copy throws. Offset then moves past the
        // payload.
        Array.Copy(data, 0, buffer, offset, GetPayloadSize());
        offset = offset + GetPayloadSize();
    }

    public override unsafe int Size
    {
        get
        {
            // Reports the full 16-byte payload area plus one BiffHeader, whatever GetPayloadSize
            // returns.
            return 16 + sizeof(BiffHeader);
        }
    }
}
