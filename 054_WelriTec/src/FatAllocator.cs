/// <summary>
/// Keeps an in-memory sector allocation table for a sector-based stream: each list entry gives the
/// next sector of a chain, with -2 ending a chain and -1 marking a freed sector. The table can
/// start empty, be read as raw 4-byte entries, or be loaded from the sectors listed in a
/// MasterSectorTable. Allocation reuses sectors from freeSectors before growing the stream, and
/// growing assumes the list holds exactly one entry per sector already in the stream. SaveTable and
/// WriteFatBlocks serialise the list back into sector-sized blocks, padding past the end with -1.
/// </summary>
internal class FatAllocator
{
    public int SectorSize()
    {
        return 1 << sectorShift;
    }

    private System.Collections.Generic.List<int> fat = new System.Collections.Generic.List<int>();
    private System.Collections.Generic.List<int> freeSectors = new System.Collections.Generic.List<int>();
    private ushort sectorShift;
    private System.IO.Stream stream;
    private int headerSize;

    public FatAllocator(System.IO.Stream stream, ushort sectorShift, int headerSize)
    {
        this.stream = stream;
        this.sectorShift = sectorShift;
        this.headerSize = headerSize;
    }

    /// <summary>
    /// Reads the whole fatStream from the start, one little 4-byte entry at a time, appending each
    /// as the next sector's entry.
    /// </summary>
    public FatAllocator(System.IO.Stream stream, ushort sectorShift, System.IO.Stream fatStream, int headerSize)
    {
        this.sectorShift = sectorShift;
        this.headerSize = headerSize;
        this.stream = stream;
        fatStream.Position = 0;
        byte[] entry = new byte[4];
        while (fatStream.Read(entry, 0, 4) > 0)
            fat.Add(System.BitConverter.ToInt32(entry, 0));
    }

    public FatAllocator(CompoundFile2 file, System.IO.Stream source, MasterSectorTable header, AllocationParams parameters)
    {
        int key = 16;
        if (file == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        if (source == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        stream = file.ᜉ();
        System.Collections.Generic.List<int> entries = header.Entries;
        int blockSize = parameters.ᜁ();
        sectorShift = parameters.ᜍ();
        byte[] buffer = new byte[blockSize];
        int[] values = new int[blockSize >> 2];
        headerSize = 512;
        // Negative master entries are skipped, and each remaining sector adds blockSize / 4
        // entries in platform byte order, so with 512-byte blocks each listed sector adds 128
        // entries.
        for (int i = 0, count = entries.Count; i < count; ++i)
        {
            int sector = entries[i];
            if (sector < 0)
                continue;
            file.ᜀ(buffer, 0, sector, parameters);
            System.Buffer.BlockCopy(buffer, 0, values, 0, blockSize);
            fat.AddRange(values);
        }
    }

    public byte[] ReadChain(System.IO.Stream source, int startSector, CompoundFile2 file)
    {
        int key = 1;
        if (source == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        if (file == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        // A negative start means there is no chain, so null is returned instead of an empty array.
        if (startSector < 0)
            return null;
        System.Collections.Generic.List<int> chain = new System.Collections.Generic.List<int>();
        file.ᜅ();
        int sector = startSector;
        while (sector != -2)
        {
            // Rejects links outside the table, and stops a looping chain once it has visited as
            // many sectors as the table holds.
            if (sector < 0 || sector >= fat.Count || chain.Count >= fat.Count)
                throw new System.ApplicationException();
            chain.Add(sector);
            sector = fat[sector];
        }
        int count = chain.Count;
        // The buffer is always whole sectors, e.g. a 3-sector chain with shift 9 gives 1536 bytes,
        // even if the stored data is shorter.
        byte[] data = new byte[count << sectorShift];
        int size = 1 << sectorShift;
        int index = 0;
        int offset = 0;
        while (index < count)
        {
            long position = GetSectorOffset(chain[index]);
            source.Position = position;
            source.Read(data, offset, size);
            ++index;
            offset += size;
        }
        return data;
    }

    internal int GetNext(int sector)
    {
        return fat[sector];
    }

    /// <summary>
    /// Cuts the chain after the given sector: that sector becomes the chain end, and every later
    /// sector is marked -1 and queued for reuse.
    /// </summary>
    internal void DetachSector(int sector)
    {
        int next = fat[sector];
        fat[sector] = -2;
        while (next != -2)
        {
            sector = next;
            next = fat[sector];
            fat[sector] = -1;
            freeSectors.Add(sector);
        }
    }

    /// <summary>
    /// Takes free sectors first and only grows the stream for the remainder, e.g. 5 requested with
    /// 2 free gives 2 reused and 3 new; the final sector is written as the chain end.
    /// </summary>
    internal int AllocateChain(int lastSector, int count)
    {
        if (count <= 0)
            return lastSector;
        int freeCount = freeSectors.Count;
        int fromFree = System.Math.Min(count, freeCount);
        int fromNew = count - fromFree;
        int head = TakeFreeSectors(ref lastSector, fromFree);
        head = AppendNewSectors(ref lastSector, fromNew);
        fat[lastSector] = -2;
        return head;
    }

    internal void ReleaseSector(int sector)
    {
        int count = fat.Count;
        if (sector < 0 || sector >= count)
        {
            int key = 7;
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key));
        }

        // Releasing the last sector shrinks both the table and the stream, which keeps the
        // one-entry-per-sector rule that GrowStream and AppendSector rely on.
        if (sector == count - 1)
        {
            fat.RemoveAt(sector);
            TruncateLastSector();
            return;
        }

        fat[sector] = -1;
        freeSectors.Add(sector);
    }

    private void TruncateLastSector()
    {
        // Clamped at zero so an empty stream cannot get a negative length.
        long length = System.Math.Max(0, stream.Length - SectorSize());
        stream.SetLength(length);
    }

    private int AppendNewSectors(ref int lastSector, int count)
    {
        int index = 0;
        int head = lastSector;

        int previous = lastSector;
        // The stream is grown before entries are added, so the first new index comes from the old
        // length, e.g. length 5632 with header 512 and shift 9 gives index 10.
        lastSector = GrowStream(count);
        if (head < 0)
            head = lastSector;
        while (index < count)
        {
            // Each new entry points at the following index; fat.Add lands on the right index only
            // while fat.Count equals the first new sector.
            fat.Add(lastSector + 1);
            if (previous >= 0)
                fat[previous] = lastSector;
            previous = lastSector;
            ++index;
            lastSector = lastSector + 1;
        }

        lastSector = lastSector - 1;
        // Overwrites the last added link, which points one past the new sectors, with the chain
        // end.
        fat[lastSector] = -2;
        return head;
    }

    private int GrowStream(int count)
    {
        long length = stream.Length;
        stream.SetLength(length + (count << sectorShift));
        // The return value is the index of the first added sector, counted after the header.
        return (int)(length - headerSize >> sectorShift);
    }

    private int TakeFreeSectors(ref int lastSector, int count)
    {
        int sector;
        int head = lastSector;

        int index = 0;
        while (index < count)
        {
            // Free sectors are consumed from the front of the list, and the last one is left
            // linked to nothing so the caller must write the chain end.
            sector = freeSectors[index];
            if (lastSector < 0)
                head = sector;
            else
                fat[lastSector] = sector;
            lastSector = sector;
            ++index;
        }

        // Removed after the loop so the indices read above stay valid.
        freeSectors.RemoveRange(0, count);
        return head;
    }

    public void SaveTable(System.IO.Stream target, MasterSectorTable header, AllocationParams parameters)
    {
        int entryCount = fat.Count;
        int blockSize = parameters.ᜁ();
        ushort shift = parameters.ᜍ();
        int entriesPerSector = SectorSize() / 4;
        int usable = entriesPerSector - 1;
        // Works out how many table sectors are needed, e.g. 512-byte sectors give usable 127, and
        // 1000 entries give ceil((127000 - 109) / 16128) = 8.
        double numerator = (double)usable * (double)entryCount - 109;
        double denominator = (double)usable * (double)usable - 1;
        int fatSectorCount = (int)System.Math.Ceiling((double)numerator / (double)denominator);
        parameters.ᜁ(fatSectorCount);
        byte[] buffer = new byte[blockSize];
        // The header is prepared and any missing table sectors are acquired before writing, and
        // acquiring can itself add entries to the table.
        header.PrepareBlocks(fatSectorCount, this);
        EnsureFatSectors(fatSectorCount, header);
        System.Collections.Generic.List<int> entries = header.Entries;
        for (int i = 0, next = 0; i < fatSectorCount; ++i)
        {
            // FillBlock returns the next unwritten index, so consecutive blocks continue the table
            // without overlap.
            next = FillBlock(next, buffer);
            int sector = entries[i];
            long offset = CompoundFile2.ᜀ(sector, shift);
            target.Seek(offset, System.IO.SeekOrigin.Begin);
            target.Write(buffer, 0, blockSize);
        }
    }

    private void EnsureFatSectors(int required, MasterSectorTable header)
    {
        int key = 3;
        if (header == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        System.Collections.Generic.List<int> entries = header.Entries;
        int existing = entries.Count;
        if (existing >= required)
            return;
        int index = existing;
        while (index < required)
        {
            // New table sectors are recorded with -3 as their own entry value and appended to the
            // header's entry list.
            int sector = AcquireSector(-3);
            entries.Add(sector);
            ++index;
        }
    }

    private int FillBlock(int start, byte[] buffer)
    {
        int count = fat.Count;
        int length = buffer.Length;
        int offset = 0;
        while (offset < length)
        {
            // Once the table is exhausted, the rest of the buffer is filled with -1, which assumes
            // the buffer length is a multiple of four.
            if (start >= count)
            {
                byte[] empty = System.BitConverter.GetBytes(-1);
                while (offset < length)
                {
                    System.Buffer.BlockCopy(empty, 0, buffer, offset, 4);
                    offset += 4;
                }
            }
            else
            {
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(fat[start]), 0, buffer, offset, 4);
                offset += 4;
                ++start;
            }
        }

        return start;
    }

    internal int AcquireSector(int value)
    {
        int sector = default;
        int freeCount = freeSectors.Count;
        if (freeCount <= 0)
        {
            sector = AppendSector();
            fat.Add(value);
        }
        else
        {
            // Reuses the most recently freed sector, unlike TakeFreeSectors, which starts from the
            // front of the list.
            int last = freeCount - 1;
            sector = freeSectors[last];
            freeSectors.RemoveAt(last);
            fat[sector] = value;
        }

        return sector;
    }

    internal int AppendSector()
    {
        long length = stream.Length;
        int size = SectorSize();
        stream.SetLength(length + size);
        // Same index formula as GrowStream, applied to a single new sector.
        return (int)(length - headerSize >> sectorShift);
    }

    internal void WriteFatBlocks(System.IO.MemoryStream target, int blockSize)
    {
        int key = 10;
        if (target == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        if (blockSize <= 0)
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key));
        int count = fat.Count;
        // Rounds up to whole blocks, e.g. 300 entries in 512-byte blocks is 1200 / 512, so 3
        // blocks, the last one padded with -1.
        int blockCount = (int)System.Math.Ceiling((double)(count * 4) / (double)blockSize);
        byte[] buffer = new byte[blockSize];
        int entriesPerBlock = blockSize / 4;
        int block = 0;
        while (block < blockCount)
        {
            int start = block * entriesPerBlock;
            FillBlock(start, buffer);
            target.Write(buffer, 0, blockSize);
            ++block;
        }
    }

    internal long GetSectorOffset(int sector)
    {
        return CompoundFile2.ᜀ(sector, sectorShift, headerSize);
    }

    /// <summary>
    /// Counts the given sector plus every sector reached until a negative entry, throwing once the
    /// count reaches the table size to stop a looping chain.
    /// </summary>
    internal int CountChain(int sector)
    {
        int count = 1;
        while ((sector = GetNext(sector)) >= 0)
        {
            if (count >= fat.Count)
                throw new System.ApplicationException();
            ++count;
        }
        return count;
    }
}
