/*
 * Builds record 461, sized at 12 bytes plus 16 per aydp entry, with ayea() at offset 0 and the
 * entries written from offset 8.
 */
using System;
using System.Text;
class ListPacket : BiffRecord
{
    internal ListPacket()
    {
        recordId = 461;
    }
    internal void WriteList(RecordList record)
    {
        int totalLength = 12 + record.aydp.Count * 16;
        this.payload = new byte[totalLength];
        Array.Copy(BitConverter.GetBytes(record.ayea()), 0, this.payload, 0, 4);
        BinarySerializer.WriteBoundsList(record.aydp, this.payload, 8);
    }
}
