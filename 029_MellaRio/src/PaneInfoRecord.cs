using System;

/// <summary>
/// Packs four values into a 10-byte buffer: first at offset 0, the low byte of second at 2, third
/// at 4, and all four bytes of fourth at 6. Byte 3 stays zero.
/// </summary>
internal class PaneInfoRecord : PacketBase
{
    internal PaneInfoRecord(ushort first, ushort second, ushort third, uint fourth)
    {
        this.SetRecordType(253);
        this.SetLength(10);
        this.buffer = new byte[10];
        Array.Copy(BitConverter.GetBytes(first), 0, this.buffer, 0, 2);
        this.buffer[2] = (byte)second;
        Array.Copy(BitConverter.GetBytes(third), 0, this.buffer, 4, 2);
        Array.Copy(BitConverter.GetBytes(fourth), 0, this.buffer, 6, 4);
    }
}
