/*
 * Manages a table of sector numbers in the style of a compound-file DIFAT. The first 109 entries
 * live in the header, and the rest live in a chain of sectors whose last four bytes link to the
 * next sector. The stream constructor reads the header part through IIndecydaRel, then follows the
 * chain and records the sectors that make it up. Save writes entries back into the header array
 * and those sectors in chain order. Entries beyond the room in the header and the recorded sectors
 * are not written, so EnsureCapacity is what sizes the sector list.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal partial class DifatTable
{
    public DifatTable()
    {
        this.entries = new List<int>();
    }

    public DifatTable(Stream stream, IIndecydaRel source)
    {
        int difatSectorCount = source.DifatSectorCount();
        int sectorSize = source.SectorSize();
        ushort sectorShift = source.SectorShift();
        // This pre-sizes the list: each sector adds sectorSize/4 - 1 entries, so 512-byte sectors
        // and 2 DIFAT sectors give 109 + 2*508/4 = 363. The total is capped by what the stream
        // length could hold, so a corrupt count cannot force a huge allocation.
        long requested = DifatTable.HeaderSize + (long)difatSectorCount * (sectorSize - 4) / 4;
        long available = DifatTable.HeaderSize + stream.Length / 4;
        int capacity = (int)Math.Max(0L, Math.Min(requested, available));
        this.entries = new List<int>(capacity);
        this.entries.AddRange(source.HeaderDifat());
        if (difatSectorCount > 0)
        {
            int sector = source.FirstDifatSector();
            byte[] buffer = new byte[sectorSize];
            // One slot fewer than the sector holds, because the final four bytes are the
            // next-sector link.
            int[] array = new int[sectorSize / 4 - 1];
            HashSet<int> visited = new HashSet<int>();
            // Any negative sector number ends the chain.
            while (sector >= 0)
            {
                // A repeated sector means the chain loops back on itself; without this check the
                // loop would never end.
                if (!visited.Add(sector))
                {
                    throw new DataFormatException("Invalid DIFAT sector chain.");
                }
                long offset = OffsetCalculator.GetSectorOffset(sector, sectorShift);
                this.difatSectors.Add(sector);
                stream.Position = offset;
                stream.Read(buffer, 0, sectorSize);
                // Entries and the link are both taken in the machine's byte order.
                Buffer.BlockCopy(buffer, 0, array, 0, sectorSize - 4);
                this.entries.AddRange(array);
                sector = BitConverter.ToInt32(buffer, sectorSize - 4);
            }
        }
    }

    public List<int> Entries
    {
        get
        {
            return this.entries;
        }
    }

    internal void Save(Stream stream, IIndecydaRel source)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 5));
        }
        int count = this.entries.Count;
        int[] header = source.HeaderDifat();
        int index = 0;
        // The first 109 entries go into the header array, and any header slots left over are set
        // to -1.
        while (index < count && index < DifatTable.HeaderSize)
        {
            header[index] = this.entries[index];
            index++;
        }
        while (index < DifatTable.HeaderSize)
        {
            header[index] = -1;
            index++;
        }
        // The header's chain start and count change only when DIFAT sectors exist; with none, the
        // values already there are left as they are.
        if (this.difatSectors.Count > 0)
        {
            source.SetFirstDifatSector(this.difatSectors[0]);
            source.SetDifatSectorCount(this.difatSectors.Count);
        }
        byte[] buffer = new byte[source.SectorSize()];
        int sectorSize = source.SectorSize();
        int entriesPerSector = sectorSize / 4 - 1;
        int sectorCount = this.difatSectors.Count;
        for (int sectorIndex = 0; sectorIndex < sectorCount; sectorIndex++)
        {
            long offset = source.GetSectorOffset(this.difatSectors[sectorIndex]);
            int position = 0;
            // index continues from where the header part stopped, so each sector takes the next
            // entriesPerSector entries, padded with -1 once the entries run out.
            for (int i = 0; i < entriesPerSector; i++)
            {
                int value;
                if (index < count)
                {
                    value = this.entries[index];
                }
                else
                {
                    value = -1;
                }
                byte[] bytes = BitConverter.GetBytes(value);
                Buffer.BlockCopy(bytes, 0, buffer, position, 4);
                index++;
                position += 4;
            }
            int next;
            // Every sector but the last links to the next recorded sector; the last gets -2, which
            // is negative, so the reading constructor stops there.
            if (sectorIndex == sectorCount - 1)
            {
                next = -2;
            }
            else
            {
                next = this.difatSectors[sectorIndex + 1];
            }
            byte[] nextBytes = BitConverter.GetBytes(next);
            Buffer.BlockCopy(nextBytes, 0, buffer, sectorSize - 4, 4);
            stream.Position = offset;
            stream.Write(buffer, 0, sectorSize);
        }
    }

    internal void EnsureCapacity(int entryCount, IBlockStream blocks)
    {
        int extra = entryCount - DifatTable.HeaderSize;
        if (extra > 0)
        {
            // Rounds up the sectors needed for the overflow. For example, 300 entries with
            // 512-byte blocks give 191 extra, 764 bytes / 508 per sector, so 2 sectors. If the
            // count fits in the header, nothing is resized.
            int required = (int)Math.Ceiling((double)(extra * 4) / (double)(blocks.BlockSize() - 4));
            this.ResizeDifat(required, blocks);
        }
    }

    private void ResizeDifat(int required, IBlockStream blocks)
    {
        // Compares the wanted count with the sectors already recorded, then releases the surplus
        // or allocates the shortfall.
        int current = this.difatSectors.Count;
        if (current == required)
        {
            return;
        }
        if (current > required)
        {
            this.ReleaseSectors(current - required, blocks);
            return;
        }
        this.AllocateSectors(required - current, blocks);
    }

    private void AllocateSectors(int count, IBlockStream blocks)
    {
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 5));
        }
        if (blocks == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 5));
        }
        for (int i = 0; i < count; i++)
        {
            // Each new block is appended, so it becomes the last link in the chain that Save
            // writes.
            int item = blocks.AllocateBlock(-4);
            this.difatSectors.Add(item);
        }
    }

    public const int HeaderSize = 109;

    private List<int> entries;

    /// <summary>
    /// Sector numbers in chain order. The reading constructor or AllocateSectors fills this list,
    /// and it stays empty after the parameterless constructor.
    /// </summary>
    private List<int> difatSectors = new List<int>();
}
