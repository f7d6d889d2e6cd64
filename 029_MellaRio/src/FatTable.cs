/*
 * Keeps a compound-file allocation table as a list of int entries in which each entry holds the
 * next sector of its chain, -2 ends a chain and -1 marks a free sector that is also kept in a side
 * list. Entries are loaded either from a raw stream or from the table sectors listed in a
 * RecordChain. They are then used to follow chains when reading, to link sectors when the backing
 * stream grows, and to serialize the table back into sector-sized buffers. Sector numbers map to
 * byte offsets through the sector shift and a header size that sits before sector zero.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class FatTable
{
  private List<int> entries = new List<int>();
  private ushort sectorShift;
  /// <summary>
  /// Sectors marked -1 and waiting for reuse; AllocateSector takes them from the end of this list,
  /// TakeFromFreeList from the front.
  /// </summary>
  private List<int> freeSectors = new List<int>();
  private Stream stream;
  private int headerSize;

  public FatTable(Stream stream, ushort sectorShift, int headerSize)
  {
    this.stream = stream;
    this.sectorShift = sectorShift;
    this.headerSize = headerSize;
  }

  public FatTable(Stream stream, ushort sectorShift, Stream fatStream, int headerSize)
  {
    this.sectorShift = sectorShift;
    this.headerSize = headerSize;
    this.stream = stream;
    // The stream is rewound and read four bytes at a time; a final read of fewer than four bytes
    // still adds an entry, built from the new bytes plus those left over from the previous read.
    fatStream.Position = 0L;
    byte[] buffer = new byte[4];
    while (true)
    {
      if (fatStream.Read(buffer, 0, 4) > 0)
        this.entries.Add(BitConverter.ToInt32(buffer, 0));
      else
        break;
    }
  }

  public FatTable(
    CompoundFile2 file,
    Stream source,
    RecordChain chain,
    CompoundFileHeader header)
  {
    int sectorSize;
    int bytesPerExtent;
    byte[] buffer;
    int[] sectorEntries;
    int index;
    int count;
    if (file == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
    if (source == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
    this.stream = file.BaseStream;
    List<int> startBlocks = chain.FatEntries;
    sectorSize = header.SectorSize;
    this.sectorShift = header.SectorShift;
    bytesPerExtent = sectorSize;
    buffer = new byte[sectorSize];
    // One table sector yields a quarter as many entries as it has bytes, so a 512-byte sector
    // gives 128 entries.
    sectorEntries = new int[bytesPerExtent >> 2];
    // Sector zero starts after a fixed 512-byte header, whatever the sector size in the header.
    this.headerSize = 512;
    index = 0;
    count = startBlocks.Count;
    while (index < count)
    {
      int sector = startBlocks[index];
      // Negative slots in the chain's list hold no table sector and are skipped.
      if (sector >= 0)
      {
        file.ReadSectorBytes(buffer, 0, sector, header);
        Buffer.BlockCopy((Array) buffer, 0, (Array) sectorEntries, 0, bytesPerExtent);
        this.entries.AddRange(sectorEntries);
      }
      ++index;
    }
  }

  public int SectorSize() => 1 << this.sectorShift;

  public byte[] ReadChain(Stream source, int startSector, CompoundFile2 file)
  {
    if (source == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
    if (file == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
    // A negative start means there is no chain, so null comes back rather than an empty array.
    if (startSector < 0)
      return null;
    List<int> startBlocks = new List<int>();
    CompoundFileHeader header = file.Header;
    int sector = startSector;
    while (sector != -2)
    {
      // Any link outside the table, or a negative link other than the -2 terminator, throws.
      if (sector < 0 || sector >= this.entries.Count)
        throw new ApplicationException();
      startBlocks.Add(sector);
      sector = this.entries[sector];
    }
    int count = startBlocks.Count;
    // The output size is the sector count times the sector size, so three sectors at shift 9 give
    // 3 << 9 = 1536 bytes.
    byte[] data = new byte[count << this.sectorShift];
    int sectorSize = 1 << this.sectorShift;
    int offset = 0;
    int index = 0;
    while (index < count)
    {
      long position = this.GetSectorOffset(startBlocks[index]);
      source.Position = position;
      source.Read(data, offset, sectorSize);
      ++index;
      offset += sectorSize;
    }
    return data;
  }

  internal int GetFatEntry(int sector) => this.entries[sector];

  /// <summary>
  /// Keeps the given sector as a one-sector chain ending in -2 and marks every sector that followed
  /// it as -1, adding each to the free list.
  /// </summary>
  internal void ReleaseSector(int sector)
  {
    int next = this.entries[sector];
    this.entries[sector] = -2;
    while (next != -2)
    {
      sector = next;
      next = this.entries[sector];
      this.entries[sector] = -1;
      this.freeSectors.Add(sector);
    }
  }

  /// <summary>
  /// Extends a chain that ends at last by count sectors, reusing free sectors first and appending
  /// new sectors at the end of the stream for the rest, then terminates the tail with -2.
  /// </summary>
  internal int TakeFreeSectors(int last, int count)
  {
    if (count <= 0)
      return last;
    int freeCount = this.freeSectors.Count;
    int fromFree = Math.Min(count, freeCount);
    int remaining = count - fromFree;
    int first = this.TakeFromFreeList(ref last, fromFree);
    first = this.AppendNewSectors(ref last, remaining);
    this.entries[last] = -2;
    return first;
  }

  /// <summary>
  /// Freeing the table's last entry shrinks both the table and the stream by one sector; any other
  /// sector is marked -1 and queued for reuse.
  /// </summary>
  internal void FreeSector(int sector)
  {
    int count = this.entries.Count;
    if (sector < 0 || sector >= count)
      throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 6));
    if (sector == count - 1)
    {
      this.entries.RemoveAt(sector);
      this.TrimLastSector();
      return;
    }
    this.entries[sector] = -1;
    this.freeSectors.Add(sector);
  }

  private void TrimLastSector()
  {
    // The length is clamped at zero, so a stream shorter than one sector becomes empty rather than
    // negative.
    long length = Math.Max(0L, this.stream.Length - this.SectorSize());
    this.stream.SetLength(length);
  }

  /// <summary>
  /// Links count new sectors after last. Each new entry is first set to point at the next index,
  /// the previous entry is then pointed at the current sector, and the final entry is set to -2
  /// after the loop. With last = 7 and new sectors 20 and 21, entry 7 becomes 20, entry 20 becomes
  /// 21 and entry 21 becomes -2. Add only lands at index last while the table has as many entries
  /// as the stream has sectors.
  /// </summary>
  private int AppendNewSectors(ref int last, int count)
  {
    int first = last;
    int previous = last;
    last = this.GrowStream(count);
    if (first < 0)
      first = last;
    int index = 0;
    while (index < count)
    {
      this.entries.Add(last + 1);
      if (previous >= 0)
        this.entries[previous] = last;
      previous = last;
      ++index;
      ++last;
    }
    --last;
    this.entries[last] = -2;
    return first;
  }

  /// <summary>
  /// Returns the number of the first added sector, taken from the old length: a 512-byte header
  /// plus 10 sectors of 512 bytes (length 5632, shift 9) gives (5632 - 512) &gt;&gt; 9 = 10.
  /// </summary>
  private int GrowStream(int count)
  {
    long length = this.stream.Length;
    this.stream.SetLength(length + (long) (count << (int) this.sectorShift));
    return (int) (length - (long) this.headerSize >> (int) this.sectorShift);
  }

  /// <summary>
  /// Links the first count free sectors after last in list order; if last is negative, the first
  /// sector taken becomes the chain head. The new tail is left for the caller to terminate.
  /// </summary>
  private int TakeFromFreeList(ref int last, int count)
  {
    int first = last;
    int index = 0;
    while (index < count)
    {
      int sector = this.freeSectors[index];
      if (last < 0)
        first = sector;
      else
        this.entries[last] = sector;
      last = sector;
      ++index;
    }
    this.freeSectors.RemoveRange(0, count);
    return first;
  }

  /// <summary>
  /// Works out how many sectors the table needs and stores that count in
  /// header.FirstDirectorySectorId. It then makes sure the chain lists that many table sectors and
  /// writes the entries one sector buffer at a time at each listed sector's offset.
  /// </summary>
  public void WriteFat(Stream output, RecordChain chain, CompoundFileHeader header)
  {
    int count = this.entries.Count;
    int length = header.SectorSize;
    ushort shift = header.SectorShift;
    int entriesPerSector = this.SectorSize() / 4;
    int usable = entriesPerSector - 1;
    double numerator = (double) usable * (double) count - 109.0;
    double denominator = (double) usable * (double) usable - 1.0;
    // With 512-byte sectors (127 usable) and 1000 entries, this gives ceil((127 * 1000 - 109) /
    // (127 * 127 - 1)) = ceil(126891 / 16128) = ceil(7.87) = 8 sectors.
    int fatSectorCount = (int) Math.Ceiling(numerator / denominator);
    header.FirstDirectorySectorId = fatSectorCount;
    byte[] buffer = new byte[length];
    chain.LoadChain(fatSectorCount, this);
    this.EnsureFatSectors(fatSectorCount, chain);
    List<int> fatSectors = chain.FatEntries;
    int index = 0;
    int entryIndex = 0;
    while (index < fatSectorCount)
    {
      // Each pass continues from the entry index at which the previous buffer stopped.
      entryIndex = this.FillFatBuffer(entryIndex, buffer);
      int sector = fatSectors[index];
      long offset = CompoundFile2.SectorOffset(sector, shift);
      output.Seek(offset, SeekOrigin.Begin);
      output.Write(buffer, 0, length);
      ++index;
    }
  }

  /// <summary>
  /// Adds table sectors until the chain lists as many as required; each new sector gets the value
  /// -3 in its own entry.
  /// </summary>
  private void EnsureFatSectors(int required, RecordChain chain)
  {
    if (chain == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
    List<int> fatSectors = chain.FatEntries;
    int count = fatSectors.Count;
    if (count >= required)
      return;
    int index = count;
    while (index < required)
    {
      int sector = this.AllocateSector(-3);
      fatSectors.Add(sector);
      ++index;
    }
  }

  /// <summary>
  /// Copies entries from index into the buffer at four bytes each and pads the rest with -1,
  /// returning the next index to write; once the entries run out, every later buffer is all -1.
  /// </summary>
  private int FillFatBuffer(int index, byte[] buffer)
  {
    int count = this.entries.Count;
    int length = buffer.Length;
    int offset = 0;
    while (offset < length && index < count)
    {
      Buffer.BlockCopy((Array) BitConverter.GetBytes(this.entries[index]), 0, (Array) buffer, offset, 4);
      offset += 4;
      ++index;
    }
    if (offset < length)
    {
      byte[] freeMark = BitConverter.GetBytes(-1);
      while (offset < length)
      {
        Buffer.BlockCopy((Array) freeMark, 0, (Array) buffer, offset, 4);
        offset += 4;
      }
    }
    return index;
  }

  /// <summary>
  /// Prefers the most recently freed sector; otherwise it grows the stream and appends an entry,
  /// which again assumes the table length matches the stream's sector count.
  /// </summary>
  internal int AllocateSector(int value)
  {
    int freeCount = this.freeSectors.Count;
    int index;
    if (freeCount <= 0)
    {
      index = this.AppendSector();
      this.entries.Add(value);
    }
    else
    {
      int last = freeCount - 1;
      index = this.freeSectors[last];
      this.freeSectors.RemoveAt(last);
      this.entries[index] = value;
    }
    return index;
  }

  internal int AppendSector()
  {
    long length = this.stream.Length;
    int sectorSize = this.SectorSize();
    this.stream.SetLength(length + sectorSize);
    return (int) (length - (long) this.headerSize >> (int) this.sectorShift);
  }

  /// <summary>
  /// Writes the whole table as sectorSize blocks; 300 entries with 512-byte sectors need ceil(1200
  /// / 512) = 3 blocks, and the last block is padded with -1.
  /// </summary>
  internal void WriteFatSectors(MemoryStream output, int sectorSize)
  {
    if (output == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
    if (sectorSize <= 0)
      throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 19));
    int count = this.entries.Count;
    int sectorCount = (int) Math.Ceiling((double) (count * 4) / (double) sectorSize);
    byte[] buffer = new byte[sectorSize];
    int entriesPerSector = sectorSize / 4;
    int index = 0;
    while (index < sectorCount)
    {
      int start = index * entriesPerSector;
      this.FillFatBuffer(start, buffer);
      output.Write(buffer, 0, sectorSize);
      ++index;
    }
  }

  internal long GetSectorOffset(int sector) => CompoundFile2.SectorOffsetWithin(sector, this.sectorShift, this.headerSize);

  /// <summary>
  /// Counts the start sector plus each link followed until a negative value, so the chain 4 → 9 →
  /// -2 gives 2.
  /// </summary>
  internal int CountChain(int sector)
  {
    int count = 1;
    while ((sector = this.GetFatEntry(sector)) >= 0)
      ++count;
    return count;
  }
}
