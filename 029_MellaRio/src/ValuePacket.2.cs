/*
 * Builds a record of type 4157 whose two-byte payload is the value cast to an unsigned 16-bit
 * number.
 */
using System;

internal class ValuePacket : RecordBase
{
    public ValuePacket(int value)
    {
        this.SetRecordType((short)4157);
        this.SetLength((short)2);
        this.data = new byte[2];
        byte[] bytes = BitConverter.GetBytes((ushort)value);
        System.Array.Copy(bytes, 0, this.data, 0, 2);
        return;
    }
}
