/*
 * Holds one record of four fields and packs them into eight bytes: a 16-bit word with the slot and
 * lock bit, a 32-bit offset, and a 16-bit word holding the length.
 */
using System.IO;

internal class PackedRecord : RecordBase
{
    private short slot = 0;
    private bool locked = false;
    private uint offset = 0;
    private short length = 0;

    public short GetSlot()
    {
        return slot;
    }

    public void SetSlot(short value)
    {
        slot = value;
    }

    public bool GetLocked()
    {
        return locked;
    }

    public void SetLocked(bool value)
    {
        locked = value;
    }

    public uint GetOffset()
    {
        return offset;
    }

    public void SetOffset(uint value)
    {
        offset = value;
    }

    public short GetLength()
    {
        return length;
    }

    public void SetLength(short value)
    {
        length = value;
    }

    protected override void ReadPayload(System.IO.BinaryReader reader)
    {
        ushort num = reader.ReadUInt16();
        // The low 12 bits are the slot (0 to 4095) and bit 12 is the lock flag; bits 13 to 15 are
        // ignored. For 0x1005, the slot is 5 and locked is true.
        slot = (short)(num & 4095);
        locked = (num >> 12 & 1) == 1;
        offset = reader.ReadUInt32();
        num = reader.ReadUInt16();
        // The length sits in the top 12 bits. The low four bits are dropped on read and written
        // back as zero.
        length = (short)(num >> 4);
    }

    protected override void WritePayload(System.IO.BinaryWriter writer)
    {
        // Round-trips only for slot values 0 to 4095, since larger values would spill into the
        // lock bit.
        ushort value = (ushort)(slot | (locked ? 4096 : 0));
        writer.Write(value);
        writer.Write(offset);
        writer.Write((ushort)(length << 4));
    }
}
