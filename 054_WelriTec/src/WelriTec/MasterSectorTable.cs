/*
 * Loads, resizes and writes a table of sector indices whose first 109 entries live in the stream
 * header and whose overflow lives in a linked chain of extra sectors. The constructor copies the
 * header entries, then follows the chain and appends each sector's entries. Save writes them back
 * in the same order, filling the header array first and the chain after it. Extend sizes the chain
 * for an entry count, freeing or allocating sectors through a SectorAllocator; Save writes only as
 * many entries as the header and the chain can hold.
 */
using System;
using System.Collections.Generic;
using System.IO;

#nullable disable
namespace WelriTec;

internal class MasterSectorTable
{
  public const int HeaderSize = 109;
  private List<int> entries;
  /// <summary>
  /// Extra sector indices in chain order; Save links each one to the next.
  /// </summary>
  private List<int> sectors = new List<int>();

  public MasterSectorTable() => this.entries = new List<int>();

  public MasterSectorTable(Stream stream, StreamHeader header)
  {
    int num1 = header.GetMasterSectorCount();
    int num2 = header.GetSectorSize();
    ushort num3 = header.GetSectorShift();
    long capacityLong = 109L + (long) num1 * (long) (num2 - 4) / 4L;
    // Estimates 109 plus (sectorSize-4)/4 per extra sector, so two 512-byte sectors give 109 + 254
    // = 363. It falls back to 109 when the count is not positive, the sector size is at most 4,
    // the sectors would exceed the stream length, or the total would overflow int.
    int capacity = num1 > 0 && num2 > 4 && (long) num1 * (long) num2 <= stream.Length && capacityLong <= (long) int.MaxValue ? (int) capacityLong : 109;
    this.entries = new List<int>(capacity);
    this.entries.AddRange(header.GetHeaderEntries());
    if (num1 <= 0)
      return;
    int sector = header.GetFirstMasterSector();
    header.GetSectorShift();
    byte[] buffer = new byte[num2];
    int[] dst = new int[num2 / 4 - 1];
    HashSet<int> visited = new HashSet<int>();
    // Each sector holds sectorSize/4-1 entries followed by the next sector's index in its last 4
    // bytes. A negative index ends the chain, and a repeated index throws instead of looping.
    for (; sector >= 0; sector = BitConverter.ToInt32(buffer, num2 - 4))
    {
      if (!visited.Add(sector))
        throw new InvalidDataException("Master sector chain contains a cycle.");
      long offset = BlockLayout.GetSectorOffset(sector, num3);
      this.sectors.Add(sector);
      stream.Position = offset;
      stream.Read(buffer, 0, num2);
      // Copies only the entry bytes, so the trailing link never enters the table.
      Buffer.BlockCopy(buffer, 0, dst, 0, num2 - 4);
      this.entries.AddRange(dst);
    }
  }

  public List<int> Entries => this.entries;

  internal void Save(Stream stream, StreamHeader header)
  {
    if (stream == null)
      throw new ArgumentNullException(nameof (stream));
    int count = this.entries.Count;
    int[] numArray = header.GetHeaderEntries();
    int entryIndex = 0;
    // entryIndex carries past 109 into the sector loop, so the chain receives the entries that
    // follow the header's.
    for (; entryIndex < count && entryIndex < 109; ++entryIndex)
      numArray[entryIndex] = this.entries[entryIndex];
    for (; entryIndex < 109; ++entryIndex)
      numArray[entryIndex] = -1;
    if (this.sectors.Count > 0)
    {
      header.SetFirstMasterSector(this.sectors[0]);
      header.SetMasterSectorCount(this.sectors.Count);
    }
    byte[] buffer = new byte[header.GetSectorSize()];
    int num1 = header.GetSectorSize();
    int num2 = num1 / 4 - 1;
    int sectorCount = this.sectors.Count;
    for (int index = 0; index < sectorCount; ++index)
    {
      int num3 = this.sectors[index];
      long offset = header.GetSectorOffset(num3);
      int index1 = 0;
      int index2 = 0;
      for (; index1 < num2; ++index1)
      {
        // Unused slots are padded with -1, and the last sector's link is set to -2.
        int value = entryIndex < count ? this.entries[entryIndex] : -1;
        byte[] bytes = BitConverter.GetBytes(value);
        Buffer.BlockCopy(bytes, 0, buffer, index2, 4);
        ++entryIndex;
        index2 += 4;
      }
      int next = index == sectorCount - 1 ? -2 : this.sectors[index + 1];
      byte[] nextBytes = BitConverter.GetBytes(next);
      Buffer.BlockCopy(nextBytes, 0, buffer, num1 - 4, 4);
      stream.Position = offset;
      stream.Write(buffer, 0, num1);
    }
  }

  internal void Extend(int entryCount, SectorAllocator allocator)
  {
    int excess = entryCount - 109;
    if (excess <= 0)
      return;
    // Each entry beyond 109 takes 4 bytes, and each sector gives sectorSize-4 bytes: 300 entries
    // with 512-byte sectors leave 191 extra, and 764/508 rounds up to 2 sectors.
    int required = (int) Math.Ceiling((double) (excess * 4) / (double) (allocator.GetSectorSize() - 4));
    this.Resize(required, allocator);
  }

  private void Resize(int required, SectorAllocator allocator)
  {
    int count = this.sectors.Count;
    if (count == required)
      return;
    if (count > required)
      this.Shrink(count - required, allocator);
    else
      this.Grow(required - count, allocator);
  }

  private void Shrink(int amount, SectorAllocator allocator)
  {
    if (amount < 0)
      throw new ArgumentOutOfRangeException(nameof (amount));
    if (amount == 0)
      return;
    if (allocator == null)
      throw new ArgumentNullException(nameof (allocator));
    int removed = 0;
    // Frees sectors from the tail of the chain, so the sectors that remain keep their order.
    int index1 = this.sectors.Count - 1;
    while (removed < amount)
    {
      int sector = this.sectors[index1];
      allocator.FreeSector(sector);
      ++removed;
      --index1;
    }
    this.sectors.RemoveRange(this.sectors.Count - amount, amount);
  }

  private void Grow(int amount, SectorAllocator allocator)
  {
    if (amount < 0)
      throw new ArgumentOutOfRangeException(nameof (amount));
    if (allocator == null)
      throw new ArgumentNullException(nameof (allocator));
    for (int index = 0; index < amount; ++index)
    {
      int num = allocator.AllocateSector(-4);
      this.sectors.Add(num);
    }
  }
}
