/*
 * Reads and writes a fixed 8-byte header: a 16-bit word packing level and a visibility bit, a
 * 32-bit offset, and a 16-bit word holding index in its upper 12 bits.
 */
using System.IO;

internal class RecordHeader : RecordBase
{
    private short level;
    private bool visible;
    private uint offset;
    private short index;

    public RecordHeader() {
    }

    public short GetLevel() {
        return level;
    }

    public void SetLevel(short value) {
        level = value;
    }

    public bool GetVisible() {
        return visible;
    }

    public void SetVisible(bool value) {
        visible = value;
    }

    public uint GetOffset() {
        return offset;
    }

    public void SetOffset(uint value) {
        offset = value;
    }

    public short GetIndex() {
        return index;
    }

    public void SetIndex(short value) {
        index = value;
    }

    protected override void ReadFields(BinaryReader reader) {
        ushort value = reader.ReadUInt16();
        // Level is the low 12 bits (0 to 4095) and visible is bit 12; 0x1005 gives level 5,
        // visible true. Bits 13 to 15 are dropped and written back as zero.
        level = (short)(value & 4095);
        visible = (value >> 12 & 1) == 1;
        offset = reader.ReadUInt32();
        value = reader.ReadUInt16();
        // The low 4 bits are discarded, so index ranges 0 to 4095 and writing puts zeros there.
        index = (short)(value >> 4);
    }

    protected override void WriteFields(BinaryWriter writer) {
        // Level must stay within 0 to 4095 for the fields to round-trip unchanged.
        ushort value = (ushort)(level | (visible ? 4096 : 0));
        writer.Write(value);
        writer.Write(offset);
        writer.Write((ushort)(index << 4));
    }
}
