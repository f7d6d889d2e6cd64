/*
 * Keeps an in-memory table that holds one int per sector, naming the next sector of a chain, and
 * uses it to read, grow, shorten and rewrite sector chains in a backing stream. The table is
 * loaded from a raw table stream or from the sectors a DifatTable lists. Chains are walked until
 * an entry of -2. Freed sectors are marked -1 and queued in a free list, which ClaimSector and
 * ReserveSectors use before growing the stream. WriteTable and WriteEntries serialise the entries
 * back, four bytes each, padding the last sector with -1.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class FatTable
{
    /// <summary>
    /// SectorSize is 1 &lt;&lt; m_sectorShift, so a shift of 9 gives 512-byte sectors.
    /// </summary>
    private ushort m_sectorShift;
    private Stream m_stream;
    private int m_headerSize;
    /// <summary>
    /// Index is the sector number and value is the next sector in its chain; the append paths
    /// expect this count to match the number of sectors after the header in m_stream.
    /// </summary>
    private List<int> m_entries = new List<int>();
    /// <summary>
    /// Sectors marked -1 by UnlinkSector or ReleaseSector, reused before the stream grows.
    /// </summary>
    private List<int> m_freeSectors = new List<int>();

    public int SectorSize
    {
        get { return 1 << m_sectorShift; }
    }

    public FatTable(Stream stream, ushort sectorShift, int headerSize)
    {
        m_stream = stream;
        m_sectorShift = sectorShift;
        m_headerSize = headerSize;
    }

    public FatTable(Stream stream, ushort sectorShift, Stream tableStream, int headerSize)
    {
        m_sectorShift = sectorShift;
        m_headerSize = headerSize;
        m_stream = stream;
        tableStream.Position = 0L;
        byte[] buffer = new byte[4];
        // Each 4-byte group becomes one entry, read until Read returns zero.
        while (tableStream.Read(buffer, 0, 4) > 0)
        {
            m_entries.Add(BitConverter.ToInt32(buffer, 0));
        }
    }

    public FatTable(FileContainer container, Stream stream, DifatTable difat, HeaderInfo header)
    {
        if (container == null)
        {
            throw new ArgumentNullException();
        }
        if (stream == null)
        {
            throw new ArgumentNullException();
        }

        m_stream = container.GetStream();
        List<int> sectors = difat.GetFatSectors();
        int sectorSize = header.GetSectorSize();
        m_sectorShift = header.GetSectorShift();
        byte[] buffer = new byte[sectorSize];
        // The same int array is refilled for every sector; AddRange copies its contents each time,
        // so reuse is fine. A 512-byte sector yields 128 entries.
        int[] values = new int[sectorSize >> 2];
        m_headerSize = 512;

        int count = sectors.Count;
        for (int i = 0; i < count; i++)
        {
            int sector = sectors[i];
            // Negative sector numbers in the list are skipped instead of being read.
            if (sector < 0)
            {
                continue;
            }
            container.ReadSector(buffer, 0, sector, header);
            Buffer.BlockCopy(buffer, 0, values, 0, sectorSize);
            m_entries.AddRange(values);
        }
    }

    public byte[] ReadChain(Stream stream, int startSector, FileContainer container)
    {
        if (stream == null)
        {
            throw new ArgumentNullException();
        }
        if (container == null)
        {
            throw new ArgumentNullException();
        }
        if (startSector < 0)
        {
            return null;
        }

        List<int> chain = new List<int>();
        container.ResetReadState();
        int sector = startSector;
        while (sector != -2)
        {
            // A chain longer than the table can only be a cycle, so that check, like the range
            // check, stops the walk with an exception.
            if (sector < 0 || sector >= m_entries.Count || chain.Count >= m_entries.Count)
            {
                throw new ApplicationException();
            }
            chain.Add(sector);
            sector = m_entries[sector];
        }

        int count = chain.Count;
        // Example: three sectors with shift 9 give a 1536-byte buffer, filled in chain order.
        byte[] data = new byte[count << m_sectorShift];
        int sectorSize = 1 << m_sectorShift;
        int offset = 0;
        for (int i = 0; i < count; i++)
        {
            stream.Position = SectorOffset(chain[i]);
            stream.Read(data, offset, sectorSize);
            offset += sectorSize;
        }
        return data;
    }

    internal int GetEntry(int index)
    {
        return m_entries[index];
    }

    internal void UnlinkSector(int sector)
    {
        // The given sector stays in the chain as its new end, and every sector after it is freed.
        // For example, with 5→8→9→end, entry 5 becomes -2 and 8 and 9 become -1 and join the free
        // list.
        int next = m_entries[sector];
        m_entries[sector] = -2;
        while (next != -2)
        {
            sector = next;
            next = m_entries[sector];
            m_entries[sector] = -1;
            m_freeSectors.Add(sector);
        }
    }

    internal int ReserveSectors(int startSector, int count)
    {
        if (count <= 0)
        {
            return startSector;
        }
        int freeCount = m_freeSectors.Count;
        int fromFree = Math.Min(count, freeCount);
        int remaining = count - fromFree;
        // startSector is passed by reference, so appended sectors link on from the last free
        // sector taken.
        int result = TakeFreeSectors(ref startSector, fromFree);
        result = AppendSectors(ref startSector, remaining);
        m_entries[startSector] = -2;
        return result;
    }

    internal void ReleaseSector(int sector)
    {
        int count = m_entries.Count;
        if (sector < 0 || sector >= count)
        {
            throw new ArgumentOutOfRangeException();
        }
        // Releasing the final sector drops its entry and shrinks the stream, keeping entries and
        // stream length aligned; any other sector is only marked free.
        if (sector == count - 1)
        {
            m_entries.RemoveAt(sector);
            TrimStream();
            return;
        }
        m_entries[sector] = -1;
        m_freeSectors.Add(sector);
    }

    private void TrimStream()
    {
        // Clamped so that a stream shorter than one sector is set to zero length.
        long length = Math.Max(0L, m_stream.Length - SectorSize);
        m_stream.SetLength(length);
    }

    private int AppendSectors(ref int sector, int count)
    {
        int first = sector;
        int previous = sector;
        sector = GrowStream(count);
        if (first < 0)
        {
            first = sector;
        }
        // Each new entry first points to the next index, and the previous sector is linked to it.
        // For example, with sector 7 and count 2, and GrowStream returning 10, entry 7 becomes 10,
        // entry 10 points to 11, and entry 11 is then set to -2.
        for (int i = 0; i < count; i++)
        {
            m_entries.Add(sector + 1);
            if (previous >= 0)
            {
                m_entries[previous] = sector;
            }
            previous = sector;
            sector = sector + 1;
        }
        sector = sector - 1;
        m_entries[sector] = -2;
        return first;
    }

    private int GrowStream(int count)
    {
        long length = m_stream.Length;
        m_stream.SetLength(length + (count << m_sectorShift));
        // Index of the first new sector: with a length of 2560, a header of 512 and shift 9, it
        // returns (2560-512)>>9 = 4.
        return (int)(length - m_headerSize >> m_sectorShift);
    }

    private int TakeFreeSectors(ref int sector, int count)
    {
        int first = sector;
        for (int i = 0; i < count; i++)
        {
            // Free sectors are consumed from the front of the list, and each one is linked from
            // the current chain end. The first one becomes the head when the chain was empty.
            int free = m_freeSectors[i];
            if (sector < 0)
            {
                first = free;
            }
            else
            {
                m_entries[sector] = free;
            }
            sector = free;
        }
        m_freeSectors.RemoveRange(0, count);
        return first;
    }

    public void WriteTable(Stream stream, DifatTable difat, HeaderInfo header)
    {
        int entryCount = m_entries.Count;
        int sectorSize = header.GetSectorSize();
        ushort sectorShift = header.GetSectorShift();
        int entriesPerSector = SectorSize / 4;
        int usable = entriesPerSector - 1;
        // Example: with 512-byte sectors, usable is 127; for 1000 entries,
        // (127*1000-109)/(127*127-1) = 126891/16128 ≈ 7.87, rounded up to 8 table sectors.
        double numerator = (double)usable * (double)entryCount - 109d;
        double denominator = (double)usable * (double)usable - 1d;
        int tableSectorCount = (int)Math.Ceiling(numerator / denominator);
        header.SetFatSectorCount(tableSectorCount);
        byte[] buffer = new byte[sectorSize];
        // The DIFAT is resized and table sectors are claimed before writing, so the entries
        // written below already include those claims.
        difat.Resize(tableSectorCount, this);
        AllocateTableSectors(tableSectorCount, difat);
        List<int> sectors = difat.GetFatSectors();

        int index = 0;
        for (int i = 0; i < tableSectorCount; i++)
        {
            // FillBuffer returns the next unwritten index, so successive sectors continue the
            // entry sequence.
            index = FillBuffer(index, buffer);
            int sector = sectors[i];
            long offset = FileContainer.GetSectorOffset(sector, sectorShift);
            stream.Seek(offset, SeekOrigin.Begin);
            stream.Write(buffer, 0, sectorSize);
        }
    }

    private void AllocateTableSectors(int count, DifatTable difat)
    {
        if (difat == null)
        {
            throw new ArgumentNullException();
        }
        List<int> sectors = difat.GetFatSectors();
        int existing = sectors.Count;
        if (existing >= count)
        {
            return;
        }
        for (int i = existing; i < count; i++)
        {
            // New table sectors are taken through ClaimSector, so they reuse freed sectors when
            // any exist.
            int sector = ClaimSector(-3);
            sectors.Add(sector);
        }
    }

    private int FillBuffer(int index, byte[] buffer)
    {
        int count = m_entries.Count;
        int length = buffer.Length;
        int offset = 0;
        while (offset < length && index < count)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(m_entries[index]), 0, buffer, offset, 4);
            offset += 4;
            index++;
        }
        // The remainder after the last entry is padded with -1. For example, a 128-slot buffer
        // given entries 128 to 199 gets 72 entries and 56 padding slots.
        if (offset < length)
        {
            byte[] unused = BitConverter.GetBytes(-1);
            while (offset < length)
            {
                Buffer.BlockCopy(unused, 0, buffer, offset, 4);
                offset += 4;
            }
        }
        return index;
    }

    internal int ClaimSector(int value)
    {
        int sector;
        int freeCount = m_freeSectors.Count;
        // The most recently freed sector is reused first; only when the free list is empty does
        // the stream grow by a sector.
        if (freeCount > 0)
        {
            int last = freeCount - 1;
            sector = m_freeSectors[last];
            m_freeSectors.RemoveAt(last);
            m_entries[sector] = value;
        }
        else
        {
            sector = AllocateSector();
            // The new entry's index equals the returned sector only while the entry count matches
            // the stream's sector count.
            m_entries.Add(value);
        }
        return sector;
    }

    internal int AllocateSector()
    {
        long length = m_stream.Length;
        int sectorSize = SectorSize;
        m_stream.SetLength(length + sectorSize);
        return (int)(length - m_headerSize >> m_sectorShift);
    }

    internal void WriteEntries(MemoryStream stream, int sectorSize)
    {
        if (stream == null)
        {
            throw new ArgumentNullException();
        }
        if (sectorSize <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        int count = m_entries.Count;
        // Rounded up, so 130 entries in 512-byte sectors take 520/512 → 2 sectors, the second
        // padded with -1.
        int sectorCount = (int)Math.Ceiling((double)(count * 4) / (double)sectorSize);
        byte[] buffer = new byte[sectorSize];
        int entriesPerSector = sectorSize / 4;
        for (int i = 0; i < sectorCount; i++)
        {
            int start = i * entriesPerSector;
            FillBuffer(start, buffer);
            stream.Write(buffer, 0, sectorSize);
        }
    }

    internal long SectorOffset(int sector)
    {
        return FileContainer.GetSectorOffset(sector, m_sectorShift, m_headerSize);
    }

    internal int CountChain(int sector)
    {
        int count = 1;
        // Any negative entry ends the count, so a chain 5→8→-2 returns 2. Exceeding the entry
        // count means a cycle and throws.
        while ((sector = GetEntry(sector)) >= 0)
        {
            count++;
            if (count > m_entries.Count)
            {
                throw new ApplicationException();
            }
        }
        return count;
    }
}
