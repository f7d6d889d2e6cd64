/*
 * Holds a table of uint offsets and PieceTableEntry records, with one more offset than entries,
 * and converts it to and from bytes. LoadFromBytes fills both arrays from raw data. ComputeSize
 * and CopyToBuffer write the arrays back after a one-byte marker and a four-byte length.
 * SetEntryCount reallocates both arrays together so their lengths stay paired.
 */
using System;

[System.CLSCompliant(false)]
class EntryTable:BinaryIoHelper {

  private uint[] offsets;
  private PieceTableEntry[] entries;

  internal EntryTable() {
  }

  internal EntryTable(byte[] data)
    : base(data) {
  }

  internal override void LoadFromBytes(byte[] data) {
    // Each entry takes 12 bytes, a 4-byte offset plus an 8-byte record, and the extra trailing
    // offset takes 4 more. For 40 bytes, count is 3, the offsets fill bytes 0-15 and the entries
    // start at 16, 24 and 32.
    int length = data.Length, count = (length - 4) / 12;
    this.offsets = new uint[count + 1];
    this.entries = new PieceTableEntry[count];
    int offsetBytes = (count + 1) * 4;
    // BlockCopy moves raw bytes, so the offsets are read in the machine's byte order.
    Buffer.BlockCopy(data, 0, this.offsets, 0, offsetBytes);
    int position = offsetBytes;
    for (int index = 0; index < count; index++) {
      this.entries[index] = new PieceTableEntry();
      this.entries[index].LoadFromBytesAt(data, position);
      position += 8;
    }
  }

  internal override int CopyToBuffer(
      byte[] buffer,
      int offset) {
    if (buffer == null) {
      throw new ArgumentNullException("ansi|xf");
    }
    int size = ComputeSize();
    if (offset < 0) {
      throw new ArgumentOutOfRangeException("xo");
    }
    if (offset + size > buffer.Length) {
      throw new ArgumentOutOfRangeException("ansi");
    }
    int start = offset;
    // Marker byte 2 comes first. The length that follows counts everything after the marker and
    // the length field, hence size minus 5.
    buffer[offset++] = 2;
    {
      BitConverter.GetBytes(size - 1 - 4).CopyTo(buffer, offset);
    }
    offset += 4;
    if (EntryCount() > 0) {
      {
        int offsetBytes = offsets.Length * 4;
        Buffer.BlockCopy(offsets, 0, buffer, offset, offsetBytes);
        offset += offsetBytes;
      }
      {
        for (int index = 0, count = EntryCount(); index < count; ++index) {
          offset += entries[index].CopyToBuffer(buffer, offset);
        }
      }
    }
    // Returns the number of bytes written, which the caller can add to its own offset.
    return offset - start;
  }

  internal uint[] Offsets() {
    return this.offsets;
  }

  internal PieceTableEntry[] Entries() {
    return this.entries;
  }

  internal override int ComputeSize() {
    // Five bytes for the marker and the length field come before the offsets.
    int size = (offsets.Length * 4) + 1 + 4, index = 0, count = entries.Length;
    for (; index < count; index++) {
      size += entries[index].ComputeSize();
    }
    return size;
  }

  internal int EntryCount() {
    if (this.entries == null) {
      return 0;
    }
    return this.entries.Length;
  }

  internal void SetEntryCount(
      int count) {
    if (count < 0) {
      throw new ArgumentOutOfRangeException("value");
    }
    // An unchanged count keeps the existing entries. Any other count discards them and starts over
    // with default entries and zeroed offsets.
    if (count == EntryCount()) {
      return;
    }
    this.entries = new PieceTableEntry[count];
    this.offsets = new uint[count + 1];
    for (int index = 0, length = this.entries.Length; index < length; index++) {
      this.entries[index] = new PieceTableEntry();
    }
  }
}
