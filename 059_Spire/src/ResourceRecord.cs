/*
 * Writes Index, a flag byte of 0 or 1, a 16-bit length, the header bytes, a zero byte, the extra
 * bytes and a closing zero byte, under code 34.
 */
using System;
internal class ResourceRecord
{
  internal ushort Index;
  internal byte Flag;
  internal HeaderList Header;
  internal ExtraList Extra;
  internal ResourceRecord(ushort index, bool flag)
  {
    this.Index = index;
    if (flag)
    {
      this.Flag = 1;
    }
    else
    {
      this.Flag = 0;
    }
    this.Header = new HeaderList();
    this.Extra = new ExtraList();
  }
  internal Array Serialize()
  {
    BitWriter writer = new BitWriter();
    writer.WriteUInt16(this.Index);
    writer.WriteByte(this.Flag);
    // The stored length counts only the header plus 3 and does not include the extra bytes.
    writer.WriteUInt16(3u + this.Header.Length());
    writer.WriteBytes(this.Header.ToArray());
    writer.WriteByte(0u);
    writer.WriteBytes(this.Extra.ToArray());
    writer.WriteByte(0u);
    return BitWriter.EncodeVariableLength(34u, writer.Buffer);
  }
}
