/*
 * Keeps a compound file's flat list of FAT sector locations. The first 109 come from an array in
 * the header, and the rest come from a chain of DIFAT sectors. Each DIFAT sector holds
 * sectorSize/4 - 1 entries and keeps the next sector's index in its last four bytes. The reading
 * constructor walks that chain from the stream, and Serialize writes the list back into the header
 * array and the recorded sectors. AllocateBlocks sizes the DIFAT sector list first, so that the
 * entries past 109 fit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Spire.CompoundFile.Doc;

internal partial class FatTable
{
    /// <summary>
    /// Count of FAT locations held in the header array before any DIFAT sector is needed.
    /// </summary>
    public const int HeaderDifatCount = 109;

    private List<int> fatEntries = null;

    /// <summary>
    /// Sector indices of the DIFAT chain in chain order; Serialize links each one to the next, and
    /// SetDifatSectorCount grows or shrinks the list.
    /// </summary>
    private List<int> difatSectors = new List<int>();


    public FatTable()
    {
        fatEntries = new List<int>();
    }

    public FatTable(Stream reader, TableStream2 header)
    {
        int difatCount = header.tss();
        int sectorSize = header.tsc();
        ushort sectorShift = header.tsf();
        // Caps the header's count at the number of whole sectors in the stream, so a large count
        // cannot inflate the preallocation; with 512-byte sectors, each sector adds 127 entries,
        // giving 109 + 127 × count.
        long fileSectors = (sectorSize > 0) ? reader.Length / sectorSize : 0;
        long declaredCount = Math.Min((long)Math.Max(difatCount, 0), fileSectors);
        int capacity = (int)Math.Min(109L + declaredCount * Math.Max(sectorSize - 4, 0) / 4, (long)int.MaxValue);
        fatEntries = new List<int>(capacity);
        fatEntries.AddRange(header.tsm());
        if (difatCount > 0)
        {
            int firstSector = header.tsr();
            header.tsf();
            byte[] buffer = new byte[sectorSize];
            // One slot fewer than the sector holds, because the last four bytes are the link to
            // the next sector, not a FAT entry.
            int[] entries = new int[sectorSize / 4 - 1];
            HashSet<int> visitedSectors = new HashSet<int>();
            for (int sector = firstSector; sector >= 0; sector = BitConverter.ToInt32(buffer, sectorSize - 4))
            {
                // Stops on a repeated sector, or once more sectors were visited than the header
                // declares, so a cyclic or overlong chain cannot loop forever.
                if (!visitedSectors.Add(sector) || visitedSectors.Count > difatCount)
                {
                    break;
                }
                long offset = CompoundFile2.hlj(sector, sectorShift);
                difatSectors.Add(sector);
                reader.Position = offset;
                reader.Read(buffer, 0, sectorSize);
                // Copies only the entry bytes; the link stays in the buffer for the loop's update
                // step to read.
                Buffer.BlockCopy(buffer, 0, entries, 0, sectorSize - 4);
                fatEntries.AddRange(entries);
            }
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy, so callers' changes reach the next Serialize.
    /// </summary>
    public List<int> GetFatEntries()
    {
        return fatEntries;
    }

    internal void Serialize(Stream stream, TableStream2 header)
    {
        if (stream != null)
        {
            int entryCount = fatEntries.Count;
            int[] headerEntries = header.tsm();
            int entryIndex = 0;
            // The first 109 entries go into the header array, and unused header slots are filled
            // with -1.
            while (entryIndex < entryCount && entryIndex < 109)
            {
                headerEntries[entryIndex] = fatEntries[entryIndex];
                entryIndex++;
            }
            while (entryIndex < 109)
            {
                headerEntries[entryIndex] = -1;
                entryIndex++;
            }
            // With no DIFAT sectors, the header's start and count values are left as they were.
            if (difatSectors.Count > 0)
            {
                header.tsk(difatSectors[0]);
                header.tsh(difatSectors.Count);
            }
            byte[] buffer = new byte[header.tsc()];
            int sectorSize = header.tsc();
            int entriesPerSector = sectorSize / 4 - 1;
            int sectorCount = difatSectors.Count;
            for (int j = 0; j < sectorCount; j++)
            {
                int sector = difatSectors[j];
                long offset = header.tsa(sector);
                int written = 0;
                int bufferOffset = 0;
                // entryIndex carries on past the header's share, so each sector takes the next
                // entriesPerSector entries, padded with -1 after the list ends.
                while (written < entriesPerSector)
                {
                    int entry = (entryIndex < entryCount) ? fatEntries[entryIndex] : -1;
                    Buffer.BlockCopy(BitConverter.GetBytes(entry), 0, buffer, bufferOffset, 4);
                    written++;
                    entryIndex++;
                    bufferOffset += 4;
                }
                // Links each sector to the next in the list, and the last one to -2.
                int nextSector = (j == sectorCount - 1) ? -2 : difatSectors[j + 1];
                Buffer.BlockCopy(BitConverter.GetBytes(nextSector), 0, buffer, sectorSize - 4, 4);
                stream.Position = offset;
                stream.Write(buffer, 0, sectorSize);
            }
        }
        else
        {
            throw new ArgumentNullException(ClipboardData.b("", 4));
        }
    }

    internal void AllocateBlocks(int maxSect, ChainStream faStream)
    {
        int remaining = maxSect - 109;
        if (remaining > 0)
        {
            // Ceiling of entry bytes over per-sector payload; with maxSect 300 and ncr() at 512,
            // 191 × 4 / 508 ≈ 1.5 gives 2 sectors. At maxSect 109 or below, nothing changes.
            int blockCount = (int)Math.Ceiling((double)(remaining * 4) / (double)(faStream.ncr() - 4));
            SetDifatSectorCount(blockCount, faStream);
        }
    }

    /// <summary>
    /// Brings the list to exactly blocks sectors, adding the shortfall or handing the surplus count
    /// to ukp.
    /// </summary>
    private void SetDifatSectorCount(int blocks, ChainStream faStream)
    {
        int count = difatSectors.Count;
        if (count == blocks)
        {
            return;
        }
        if (count <= blocks)
        {
            AddDifatSectors(blocks - count, faStream);
        }
        else
        {
            ukp(count - blocks, faStream);
        }
    }

    /// <summary>
    /// Appends one sector from faStream.ncr(-4) per block; zero blocks adds nothing, while a
    /// negative count or a null stream throws.
    /// </summary>
    private void AddDifatSectors(int blocks, ChainStream faStream)
    {
        if (blocks >= 0)
        {
            if (faStream != null)
            {
                for (int i = 0; i < blocks; i++)
                {
                    int sector = faStream.ncr(-4);
                    difatSectors.Add(sector);
                }
            }
            else
            {
                throw new ArgumentNullException(ClipboardData.b("", 15));
            }
            return;
        }
        throw new ArgumentOutOfRangeException(ClipboardData.b("", 15));
    }
}
