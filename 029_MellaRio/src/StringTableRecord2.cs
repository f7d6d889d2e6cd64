/*
 * Serializes a NameDefinition. A 27-byte header holds the area count at offset 19, and each area
 * follows as four 16-bit bounds. Then come a raw-data flag, the sheet index, the name length, the
 * UTF-16 name and any raw bytes.
 */
using System;

internal class StringTableRecord2 : PacketBase
{
  public StringTableRecord2()
  {
    this.Tag(2152);
  }

  internal void WriteStringTable(NameDefinition name)
  {
    // The size works out to 38 + 8 per area + 2 per character + the raw length. For example, one
    // area and the name "Ab" give 27+8+8+3+4 = 50.
    this.Size((short) (27 + name.Areas.Count * 8 + 8 + 3 + name.Name.Length * 2));
    if (name.RawData != null)
      this.Size((short) (this.Size() + name.RawData.Length));
    this.data = new byte[this.Size()];
    // 104 and 8 repeat the tag 2152 (0x0868).
    this.data[0] = 104;
    this.data[1] = 8;
    this.data[12] = 2;
    int offset = 19;
    Array.Copy((Array) BitConverter.GetBytes((ushort) name.Areas.Count), 0, (Array) this.data, offset, 2);
    // Jumps to offset 27, where the first area begins; bytes 21–26 stay zero.
    offset += 8;
    for (int index = 0; index < name.Areas.Count; ++index)
    {
      RangeBounds bounds = (RangeBounds) name.Areas[index];
      Array.Copy((Array) BitConverter.GetBytes((ushort) bounds.FirstX), 0, (Array) this.data, offset, 2);
      Array.Copy((Array) BitConverter.GetBytes((ushort) bounds.LastX), 0, (Array) this.data, offset + 2, 2);
      Array.Copy((Array) BitConverter.GetBytes((ushort) bounds.FirstY), 0, (Array) this.data, offset + 4, 2);
      Array.Copy((Array) BitConverter.GetBytes((ushort) bounds.LastY), 0, (Array) this.data, offset + 6, 2);
      offset += 8;
    }
    // This flag byte is set to 1 only when raw bytes follow the name.
    if (name.RawData != null)
      this.data[offset] = 1;
    offset += 4;
    // Only the first two bytes of SheetIndex are copied, and two zero bytes follow.
    Array.Copy((Array) BitConverter.GetBytes(name.SheetIndex), 0, (Array) this.data, offset, 2);
    offset += 4;
    Array.Copy((Array) BitConverter.GetBytes((ushort) name.Name.Length), 0, (Array) this.data, offset, 2);
    // The byte after the 16-bit name length is set to 1, and the name follows at two bytes per
    // character.
    this.data[offset + 2] = 1;
    offset += 3;
    Array.Copy((Array) System.Text.Encoding.Unicode.GetBytes(name.Name), 0, (Array) this.data, offset, name.Name.Length * 2);
    offset += name.Name.Length * 2;
    if (name.RawData != null)
      Array.Copy((Array) name.RawData, 0, (Array) this.data, offset, name.RawData.Length);
  }
}
