/*
 * Wraps one color as three bytes (red, green, then blue) under code 9; the alpha channel is not
 * written.
 */
using System;
internal class ColorRecord
{
  public System.Drawing.Color Value;
  public ColorRecord(System.Drawing.Color value)
  {
    this.Value = value;
  }
  public Array Serialize()
  {
    BitWriter writer = new BitWriter();
    writer.WriteByte(this.Value.R);
    writer.WriteByte(this.Value.G);
    writer.WriteByte(this.Value.B);
    return BitWriter.EncodeVariableLength(9u, writer.Buffer);
  }
}
