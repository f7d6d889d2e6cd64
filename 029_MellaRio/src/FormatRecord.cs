/*
 * Writes a 38-byte record from a ScreenModel and a range. It holds the tag repeated in bytes 0–1,
 * option bits at byte 12, four 32-bit bounds from offset 14 and the entry count at 30.
 */
using System;

internal class SortDataRecord : PacketBase
{
  internal SortDataRecord()
  {
    this.Tag(2197);
  }

  internal void WriteFormatData(ScreenModel model, RangeBounds bounds)
  {
    this.Size(38);
    this.data = new byte[this.Size()];
    // 149 and 8 are the low and high bytes of the tag 2197 (0x0895).
    this.data[0] = 149;
    this.data[1] = 8;
    if (model.IsLocked)
      this.data[12] |= 1;
    if (model.IsEnabled)
      this.data[12] |= 2;
    // A null label and an empty label both leave bit 2 clear.
    if (model.label != null && model.label != "")
      this.data[12] |= 4;
    byte format = 0;
    if (model.Source is CellRangeState)
      format = 2;
    // The format value starts at bit 3, so a value of 2 sets 0x10.
    this.data[12] |= (byte) ((uint) format << 3);
    Array.Copy((Array) BitConverter.GetBytes(bounds.FirstX), 0, (Array) this.data, 14, 4);
    Array.Copy((Array) BitConverter.GetBytes(bounds.LastX), 0, (Array) this.data, 18, 4);
    Array.Copy((Array) BitConverter.GetBytes(bounds.FirstY), 0, (Array) this.data, 22, 4);
    Array.Copy((Array) BitConverter.GetBytes(bounds.LastY), 0, (Array) this.data, 26, 4);
    Array.Copy((Array) BitConverter.GetBytes(model.Entries.Count), 0, (Array) this.data, 30, 4);
  }
}
