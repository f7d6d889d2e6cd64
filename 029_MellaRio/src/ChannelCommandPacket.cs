/*
 * Fixed four-byte packet tagged 0x225. WriteCommand puts the index in byte 0 and the 16-bit value
 * in bytes 2–3, which replaces the preset 255.
 */
using System;

internal class ChannelCommandPacket : PacketBase
{
    internal ChannelCommandPacket()
    {
        this.Tag(0x225);
        this.Size(4);
        this.Data = new Byte[4] { 0, 0, 255, 0 };
    }

    internal void WriteCommand(Byte index, UInt16 value)
    {
        Data[0] = index;
        Array.Copy(BitConverter.GetBytes(value), 0, this.Data, 2, 2);
    }

}
