/*
 * Packs four fields into eight bytes. A 16-bit word holds a 12-bit code and a flag at bit 12,
 * followed by a 32-bit offset and a 16-bit word holding the level shifted left by 4. ReadFields
 * and WriteFields use the same layout in the same order.
 */
using System.IO;

internal partial class PackedField : RecordBase
{
  public short get_Code()
  {
    return this.code;
  }

  public void set_Code(short value)
  {
    this.code = value;
  }

  public bool get_Marked()
  {
    return this.marked;
  }

  public void set_Marked(bool value)
  {
    this.marked = value;
  }

  public uint get_Offset()
  {
    return this.offset;
  }

  public void set_Offset(uint value)
  {
    this.offset = value;
  }

  public short get_Level()
  {
    return this.level;
  }

  public void set_Level(short value)
  {
    this.level = value;
  }

  protected override void ReadFields(BinaryReader reader)
  {
    ushort value = reader.ReadUInt16();
    // The low 12 bits give the code (0–4095), bit 12 gives marked, and bits 13–15 are ignored:
    // 0x1ABC gives code 0xABC and marked true.
    this.code = (short) ((int) value & 4095);
    this.marked = ((int) value >> 12 & 1) == 1;
    this.offset = reader.ReadUInt32();
    value = reader.ReadUInt16();
    // The low 4 bits are dropped, so 0x0123 gives a level of 0x12, which is 18.
    this.level = (short) ((int) value >> 4);
  }

  protected override void WriteFields(BinaryWriter writer)
  {
    // A value round-trips unchanged only when code is in 0–4095 and level fits in 12 bits.
    writer.Write((ushort) ((int) this.code | (!this.marked ? 0 : 4096)));
    writer.Write(this.offset);
    writer.Write((ushort) ((int) this.level << 4));
  }
}
