/*
 * Writes Index as 16 bits, followed by the serialized Target, under code 59. Target is
 * dereferenced, so it must be set before Serialize is called.
 */
using System;
internal class ItemRecord
{
  internal Reference Target = null;
  internal int Index = 0;
  internal ItemRecord(int index, Reference target)
  {
    this.Index = index;
    this.Target = target;
  }
  internal Array Serialize()
  {
    BitWriter writer = new BitWriter();
    writer.WriteUInt16((ushort) this.Index);
    writer.WriteBytes(this.Target.Serialize());
    return BitWriter.EncodeVariableLength(59u, writer.Buffer);
  }
}
