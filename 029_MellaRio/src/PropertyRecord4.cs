/*
 * Builds a packet with tag 240 from a RecordFlags2. The body is 8 bytes, or 12 when the flags are
 * expanded, and holds two single bytes, a two-byte field, and the aluz count in bytes 6 and 7.
 */
using System;

internal class PropertyRecord4 : PacketBase
{
    internal PropertyRecord4(RecordFlags2 flags)
    {
        this.Tag(240);
        this.Size(8);
        if (flags.IsExpanded())
        {
            this.Size((short)(this.Size() + 4));
        }
        this.data = new byte[this.Size()];
        this.data[0] = flags.aluv;
        this.data[1] = flags.index;
        // Bytes 4 and 5 are never written and stay zero, as do bytes 6 and 7 when aluz is null.
        Array.Copy(BitConverter.GetBytes(flags.alux), 0, this.data, 2, 2);
        if (flags.aluz != null)
        {
            Array.Copy(BitConverter.GetBytes((ushort)flags.aluz.Count), 0, this.data, 6, 2);
        }
        if (flags.IsExpanded())
        {
            this.data[8] = flags.alva;
            this.data[9] = flags.group;
            this.data[10] = flags.slot;
            this.data[11] = flags.alvd;
        }
        return;
    }
}
