/*
 * Fixed 20-byte packet with tag 4116, exposing a flag byte at offset 16 and a 16-bit value at 18.
 */
using System;

internal class FormatRecord7 : PacketBase
{
  internal FormatRecord7()
  {
    this.Tag(4116);
    this.Size(20);
    this.data = new byte[20];
  }

  internal void SetFlagAt16()
  {
    this.data[16] = 1;
  }

  internal void WriteValueAt18(int value)
  {
    // Values outside 0 to 65535 keep only their low 16 bits.
    Array.Copy((Array) BitConverter.GetBytes((ushort) value), 0, (Array) this.data, 18, 2);
  }
}
