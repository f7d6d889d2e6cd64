/*
 * Fills a fixed 16-byte record for a track. Channel, first time, end time and length go in as
 * 16-bit values, and a remapped channel word goes at offset 12. WriteRange works out the bounds
 * and passes them to WriteRangeBounds.
 */
using System;

internal class CellRangeRecord : PacketBase
{
  internal CellRangeRecord()
  {
    this.Tag(520);
    this.Size(16);
    this.data = new byte[this.Size()];
  }

  internal void WriteRange(Track track)
  {
    // An empty track writes 0 and 0. Otherwise the end is one past LastTime, so times 3 through 7
    // give 3 and 8.
    if (track.Count() > 0)
      this.WriteRangeBounds(track, track.FirstTime(), track.LastTime() + 1);
    else
      this.WriteRangeBounds(track, 0, 0);
  }

  internal void WriteRangeBounds(Track track, int first, int last)
  {
    Array.Copy((Array) BitConverter.GetBytes((ushort) track.channel), 0, (Array) this.data, 0, 2);
    Array.Copy((Array) BitConverter.GetBytes((ushort) first), 0, (Array) this.data, 2, 2);
    Array.Copy((Array) BitConverter.GetBytes((ushort) last), 0, (Array) this.data, 4, 2);
    Array.Copy((Array) BitConverter.GetBytes(track.Length()), 0, (Array) this.data, 6, 2);
    int num = track.Channel();
    // Moves bits 12–15 up to bits 28–31 and keeps bits 0–11 and 16–27. For example, 0x1234 becomes
    // 0x10000234.
    int value = (num & 61440) << 16 | num & 268374015;
    Array.Copy((Array) BitConverter.GetBytes(value), 0, (Array) this.data, 12, 4);
  }
}
