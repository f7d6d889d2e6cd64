/*
 * Writes an id, a 4-bit flag field built from HasValue (1) and HasExtra (2), four single bits, and
 * then the 16-bit Value only when it is nonzero, under code 15.
 */
using System;
internal class FlagsRecord
{
  public ushort Id;
  public ushort Value;
  public bool HasValue;
  public bool HasExtra;
  public FlagsRecord(ushort id)
  {
    this.Id = id;
    this.Value = 0;
    this.HasValue = false;
    this.HasExtra = false;
  }
  public Array Serialize()
  {
    BitWriter writer = new BitWriter();
    writer.WriteUInt16(this.Id);
    uint flags = 0;
    if (this.HasValue)
    {
      flags |= 1;
    }
    if (this.HasExtra)
    {
      flags |= 2;
    }
    writer.WriteBits(flags, 4);
    writer.WriteBit(false);
    // This bit tells a reader whether the 16-bit value follows; when Value is 0, neither the bit
    // nor the value is set.
    writer.WriteBit(this.Value != 0);
    writer.WriteBit(false);
    writer.WriteBit(false);
    if (this.Value > 0)
    {
      writer.WriteUInt16(this.Value);
    }
    return BitWriter.EncodeVariableLength(15u, writer.Buffer);
  }
}
