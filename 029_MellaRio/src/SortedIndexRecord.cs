/*
 * Writes palette entries 8 through 63 as 32-bit values from offset 2, with their count of 56 in
 * byte 0. That gives 2 + 56×4 = 226 bytes, the record size.
 */
using System;
using System.Collections;

internal class SortedIndexRecord : PacketBase
{
  internal SortedIndexRecord()
  {
    this.Tag(146);
    this.Size(226);
  }

  internal void WriteSortedIndexes(ColorPalette2 palette)
  {
    SortedList sortedList = palette.IndexedColors();
    this.data = new byte[this.Size()];
    this.data[0] = 56;
    int offset = 2;
    for (int index = 8; index < 64; ++index)
    {
      // Every key from 8 to 63 must be in the list with an int value, or the unboxing cast throws.
      Array.Copy((Array) BitConverter.GetBytes((int) sortedList[(object) index]), 0, (Array) this.data, offset, 4);
      offset += 4;
    }
  }
}
