/*
 * Builds a record with a 20-byte header followed by Text and then BaseName as UTF-16, sizing the
 * buffer to fit both. For example, Text "ab" with no BaseName gives 24 bytes.
 */
using System;

internal class StringHeaderRecord : PacketBase
{
  internal StringHeaderRecord(ObjectNameCollection names)
  {
    this.Tag(2190);
    this.Size(20);
    if (names.Text() != null)
      this.Size((short) (this.Size() + names.Text().Length * 2));
    if (names.BaseName() != null)
      this.Size((short) (this.Size() + names.BaseName().Length * 2));
    this.data = new byte[this.Size()];
    // 142 and 8 repeat the tag 2190 (0x088E) in little-endian order.
    this.data[0] = 142;
    this.data[1] = 8;
    this.data[12] = 145;
    int offset = 20;
    if (names.Text() != null)
    {
      // Character counts go in single bytes at offsets 16 and 18, while the strings themselves
      // start at offset 20.
      this.data[16] = (byte) names.Text().Length;
      byte[] bytes = System.Text.Encoding.Unicode.GetBytes(names.Text());
      Array.Copy((Array) bytes, 0, (Array) this.data, offset, bytes.Length);
      offset += bytes.Length;
    }
    if (names.BaseName() == null)
      return;
    this.data[18] = (byte) names.BaseName().Length;
    byte[] bytes1 = System.Text.Encoding.Unicode.GetBytes(names.BaseName());
    Array.Copy((Array) bytes1, 0, (Array) this.data, offset, bytes1.Length);
  }
}
