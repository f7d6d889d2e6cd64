/// <summary>
/// Keeps a compound file's DIFAT: the list of FAT sector ids, whose first 109 entries live in the
/// header and the rest in a chain of extra sectors, plus the ids of those extra sectors in chain
/// order. The reading constructor collects the header entries and then follows the chain. Resize
/// grows or shrinks the chain through a FatTable. Load writes the entries back into the header
/// array and into each chain sector, relinking the chain.
/// </summary>
internal class SectorTable {
    /// <summary>
    /// The code below uses the literal 109 rather than this constant.
    /// </summary>
    public const int HeaderSize = 109;
    private System.Collections.Generic.List<int> sectors;
    /// <summary>
    /// Chain order matters: Load writes each sector's next-link from the following entry here.
    /// </summary>
    private System.Collections.Generic.List<int> difSectorIds = new System.Collections.Generic.List<int>();

    public SectorTable() {
        sectors = new System.Collections.Generic.List<int>();
    }

    public SectorTable(System.IO.Stream stream, CompoundHeader header) {
        int headerSize = header.awep();
        int sectorSize = header.awdx();
        ushort maxSectorCount = header.awec();
        // Each extra sector holds (sectorSize - 4) / 4 ids, so with headerSize 2 and 512-byte
        // sectors the capacity is 109 + 2 * 508 / 4 = 363.
        int capacity = 109 + headerSize * (sectorSize - 4) / 4;
        sectors = new System.Collections.Generic.List<int>(capacity);
        sectors.AddRange(header.awej());

        if (headerSize > 0) {
            byte[] data = new byte[sectorSize];
            // Leaves out the last 4 bytes of each sector, which hold the next sector id read by
            // the loop update.
            int[] updateBuffer = new int[sectorSize / 4 - 1];
            System.Collections.Generic.HashSet<int> visited = new System.Collections.Generic.HashSet<int>();
            // Ends on a negative next id, or when an id repeats (visited.Add returns false), so a
            // cyclic chain cannot loop forever.
            for (int i = header.aweo(); i >= 0 && visited.Add(i); i = System.BitConverter.ToInt32(data, sectorSize - 4)) {
                long streamPosition = EmbeddingArchive.lkl(i, maxSectorCount);
                difSectorIds.Add(i);
                stream.Position = streamPosition;
                stream.Read(data, 0, sectorSize);
                System.Buffer.BlockCopy(data, 0, updateBuffer, 0, sectorSize - 4);
                // Appends every slot, including -1 padding, so sectors can be longer than the real
                // id count.
                sectors.AddRange(updateBuffer);
            }
        }
    }

    /// <summary>
    /// Returns the live list, so a caller's edits change what Load writes.
    /// </summary>
    public System.Collections.Generic.List<int> Sectors() {
        return sectors;
    }

    /// <summary>
    /// Index i carries on from the header loop into the chain loop. Example: 300 ids and 512-byte
    /// sectors with two chain sectors: the header gets ids 0-108, the first sector 109-235, and the
    /// second 236-299 plus 63 slots of -1.
    /// </summary>
    internal void Load(System.IO.Stream stream, CompoundHeader header) {
        if (stream == null) throw new System.ArgumentNullException("stream");

        int count = sectors.Count;
        int[] buffer = header.awej();
        int i = 0;

        for (; i < count && i < 109; i++) {
            buffer[i] = sectors[i];
        }
        for (; i < 109; i++) {
            buffer[i] = -1;
        }

        // With no chain sectors these two header values are left as they were.
        if (difSectorIds.Count > 0) {
            header.awdy(difSectorIds[0]);
            header.awea(difSectorIds.Count);
        }

        byte[] sectorData = new byte[header.awdx()];
        int sectorSize = header.awdx();
        int updateBufferSize = sectorSize / 4 - 1;
        int sectorCount = difSectorIds.Count;
        for (int k = 0; k < sectorCount; k++) {
            int sectorNumber = difSectorIds[k];
            long streamPosition = header.awef(sectorNumber);
            int startIndex = 0;
            for (int l = 0; l < updateBufferSize; l++) {
                int value = i < count ? sectors[i] : -1;
                byte[] valueBytes = System.BitConverter.GetBytes(value);
                System.Buffer.BlockCopy(valueBytes, 0, sectorData, startIndex, 4);
                i++;
                startIndex += 4;
            }
            // The last sector gets -2, which ends the chain because the reader stops on a negative
            // id; the others point to the next id in difSectorIds.
            int j = k == sectorCount - 1 ? -2 : difSectorIds[k + 1];
            byte[] sectorBytes = System.BitConverter.GetBytes(j);
            System.Buffer.BlockCopy(sectorBytes, 0, sectorData, sectorSize - 4, 4);
            stream.Position = streamPosition;
            stream.Write(sectorData, 0, sectorSize);
        }
    }

    /// <summary>
    /// Ids beyond the header's 109 need ceil(extra * 4 / (sectorSize - 4)) sectors, e.g. 300 ids at
    /// 512 bytes gives ceil(764 / 508) = 2. At 109 or fewer nothing changes, so existing chain
    /// sectors are kept.
    /// </summary>
    internal void Resize(int count, FatTable allocator) {
        int numDIFSectors = count - 109;
        if (numDIFSectors > 0) {
            int sectorsPerDIF = (int)System.Math.Ceiling((double)(numDIFSectors * 4) / (double)(allocator.SectorSize() - 4));
            SetDifSectorCount(sectorsPerDIF, allocator);
        }
    }

    private void SetDifSectorCount(int count, FatTable allocator) {
        int currentCount = difSectorIds.Count;

        if (currentCount == count) {
            return;
        }

        if (currentCount > count) {
            RemoveDifSectors(currentCount - count, allocator);
        } else {
            AddDifSectors(count - currentCount, allocator);
        }
    }

    /// <summary>
    /// Frees chain sectors from the end back through the allocator, then trims the same tail from
    /// the list; a negative count or a null allocator throws.
    /// </summary>
    private void RemoveDifSectors(int count, FatTable allocator) {
        if (count >= 0) {
            if (count == 0) {
                return;
            }
            if (allocator != null) {
                int removed = 0;
                int position = difSectorIds.Count - 1;
                while (removed < count) {
                    int streamSectorStartId = difSectorIds[position];
                    allocator.FreeSector(streamSectorStartId);
                    removed++;
                    position--;
                }

                // Remove the last count entries from the list.
                difSectorIds.RemoveRange(difSectorIds.Count - count, count);
                return;
            }
            throw new System.ArgumentNullException("_streamInfoSectorIDs");
        }
        throw new System.ArgumentOutOfRangeException("newSystemSectors");
    }

    private void AddDifSectors(int count, FatTable allocator) {
        if (count >= 0) {
            if (allocator != null) {
                int added = 0;
                while (added < count) {
                    // New sectors are appended, so they extend the chain at its tail.
                    int streamSectorStartId = allocator.AllocateSector(-4);
                    difSectorIds.Add(streamSectorStartId);
                    added++;
                }
            } else {
                throw new System.ArgumentNullException("_streamInfoSectorIDs");
            }
        } else {
            throw new System.ArgumentOutOfRangeException("newSystemSectors");
        }
    }
}
