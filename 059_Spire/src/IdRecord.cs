/*
 * Wraps a single 16-bit id as the whole payload under code 28.
 */
using System;
internal class IdRecord
{
  public ushort Id;
  public IdRecord(ushort id)
  {
    this.Id = id;
  }
  public Array Serialize()
  {
    BitWriter writer = new BitWriter();
    writer.WriteUInt16(this.Id);
    return BitWriter.EncodeVariableLength(28u, writer.Buffer);
  }
}
