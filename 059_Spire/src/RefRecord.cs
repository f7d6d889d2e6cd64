/*
 * Writes the serialized Target and then one zero byte under code 12. A null Target throws when
 * Serialize dereferences it.
 */
using System;
internal class RefRecord
{
  internal Reference Target = null;
  internal RefRecord(Reference target)
  {
    this.Target = target;
  }
  internal Array Serialize()
  {
    BitWriter writer = new BitWriter();
    writer.WriteBytes(this.Target.Serialize());
    writer.WriteByte(0u);
    return BitWriter.EncodeVariableLength(12u, writer.Buffer);
  }
}
