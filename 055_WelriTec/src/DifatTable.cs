/*
 * Keeps the ordered list of FAT sector numbers together with the chain of extension sectors that
 * carries the part of the list not fitting in the header. The stream constructor starts from the
 * header's entries and follows that chain through the stream. ReserveFatSectors sizes the chain
 * through a SectorWriter, and WriteFat then spreads the list over the header array and those
 * sectors, so the chain should be sized first.
 */
using WelriTec;
using System;
using System.Collections.Generic;
using System.IO;

internal class DifatTable
{
    /// <summary>
    /// The header itself holds 109 entries; any further ones go to the chained extension sectors.
    /// </summary>
    public const int HeaderEntryCount = 0x6d;

    private List<int> fatSectors;

    private List<int> difatSectors = new List<int>();

    public DifatTable()
    {
        fatSectors = new List<int>();
    }

    public DifatTable(Stream stream, CompoundHeader header)
    {
        int difatCount = header.GetDifatSectorCount();
        int sectorSize = header.GetSectorSize();
        ushort sectorShift = header.GetSectorShift();

        // Room for the header entries plus every extension sector's entries: with 512-byte sectors
        // and 2 extension sectors, 109 + 2 * 508 / 4 = 363.
        int capacity = 0x6d + difatCount * (sectorSize - 4) / 4;
        fatSectors = new List<int>(capacity);
        fatSectors.AddRange(header.GetHeaderDifat());

        if (difatCount > 0)
        {
            int sector = header.GetFirstDifatSector();
            header.GetSectorShift();

            byte[] buffer = new byte[sectorSize];
            // Each sector stores sectorSize / 4 - 1 entries followed by a four-byte link to the
            // next sector, so 127 entries for 512-byte sectors.
            int[] entries = new int[(sectorSize / 4) - 1];
            HashSet<int> visited = new HashSet<int>();

            // A negative link, such as the -2 that WriteFat puts on the last sector, ends the
            // chain; a sector seen twice means the chain loops, so reading stops there instead of
            // running forever.
            while (sector >= 0)
            {
                if (!visited.Add(sector))
                    break;

                long offset = SectorLayout.GetOffset(sector, sectorShift);

                difatSectors.Add(sector);

                stream.Position = offset;
                stream.Read(buffer, 0, sectorSize);
                Buffer.BlockCopy(buffer, 0, entries, 0, sectorSize - 4);

                fatSectors.AddRange(entries);

                sector = BitConverter.ToInt32(buffer, sectorSize - 4);
            }
        }
    }

    #region Backing Fields

    public List<int> FatEntries
    {
        get { return fatSectors; }
    }

    #endregion

    #region Methods

    internal void WriteFat(Stream stream, CompoundHeader header)
    {
        if (stream == null)
            throw new ArgumentNullException(BookmarkStart.b("", 14));

        int fatCount = fatSectors.Count;
        int[] headerDifat = header.GetHeaderDifat();
        int index = 0;

        // Copies up to the first 109 FAT sector numbers into the header array; header slots left
        // over are set to -1 below.
        for (; index < fatCount && index < HeaderEntryCount; index++)
        {
            headerDifat[index] = fatSectors[index];
        }

        for (; index < HeaderEntryCount; index++)
        {
            headerDifat[index] = -1;
        }

        if (difatSectors.Count > 0)
        {
            header.SetFirstDifatSector(difatSectors[0]);
            header.SetDifatSectorCount(difatSectors.Count);
        }

        byte[] buffer = new byte[header.GetSectorSize()];
        int sectorSize = header.GetSectorSize();
        int entriesPerSector = sectorSize / 4 - 1;
        int difatCount = difatSectors.Count;

        // index continues from 109, so each extension sector takes the next entriesPerSector FAT
        // numbers, padding with -1 once the list is used up.
        for (int sector = 0; sector < difatCount; sector++)
        {
            long offset = header.GetSectorOffset(difatSectors[sector]);

            int position = 0;
            for (int entry = 0; entry < entriesPerSector; entry++)
            {
                int value;
                if (index < fatCount)
                {
                    value = fatSectors[index];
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
            // The last sector gets -2 as its link; every other one points at the next sector in
            // difatSectors.
            if (sector == difatCount - 1)
            {
                next = -2;
            }
            else
            {
                next = difatSectors[sector + 1];
            }

            byte[] nextBytes = BitConverter.GetBytes(next);
            Buffer.BlockCopy(nextBytes, 0, buffer, sectorSize - 4, 4);

            stream.Position = offset;
            stream.Write(buffer, 0, sectorSize);
        }
    }

    internal void ReserveFatSectors(int fat_blocks, SectorWriter writer)
    {
        // Only FAT sectors beyond the header's 109 need extension sectors: 300 FAT sectors with
        // 512-byte sectors leave 191, and ceil(191 * 4 / 508) = 2. With 109 or fewer, the chain is
        // left as it is.
        int needed_bb_blocks = (fat_blocks - HeaderEntryCount);
        if (needed_bb_blocks > 0)
        {
            int blocks_per_bb_block = (int)Math.Ceiling(needed_bb_blocks * 4 / ((double)(writer.GetSectorSize() - 4)));

            WriteXbat(blocks_per_bb_block, writer);
        }
    }

    private void WriteXbat(int xbat_blocks, SectorWriter writer)
    {
        // Brings the chain to exactly xbat_blocks sectors, adding or freeing only the difference.
        int cur_xbat = difatSectors.Count;

        if (xbat_blocks != cur_xbat)
        {
            if (xbat_blocks > cur_xbat)
            {
                AddXbat(xbat_blocks - cur_xbat, writer);
            }
            else
            {
                int removed = cur_xbat - xbat_blocks;

                RemoveXbat(removed, writer);
            }
        }
    }

    private void RemoveXbat(int value, SectorWriter writer)
    {
        if (value < 0)
            throw new ArgumentOutOfRangeException(BookmarkStart.b("WelriTec.FileFormat.Word.cs", 13));

        if (value == 0)
            return;

        if (writer == null)
            throw new ArgumentNullException(BookmarkStart.b("WelriTec.FileFormat.Word.cs", 13));

        // Frees sectors from the end of the chain, then drops the same number of entries from the
        // list's tail.
        int removed = 0;
        int last_xbat_index = difatSectors.Count - 1;
        while (removed < value)
        {
            int xbat_index = difatSectors[last_xbat_index];

            writer.FreeSector(xbat_index);

            ++removed;
            --last_xbat_index;
        }

        difatSectors.RemoveRange(difatSectors.Count - value, value);
    }

    private void AddXbat(int value, SectorWriter writer)
    {
        if (value < 0)
            throw new ArgumentOutOfRangeException(BookmarkStart.b("WelriTec.FileFormat.Word.cs", 2));

        if (writer == null)
            throw new ArgumentNullException(BookmarkStart.b("WelriTec.FileFormat.Word.cs", 2));

        int added = 0;
        while (added < value)
        {
            // Each new extension sector is allocated with the marker -4 and appended at the
            // chain's end.
            int index = writer.AllocateSector(-4);
            difatSectors.Add(index);

            ++added;
        }
    }

    #endregion
}
