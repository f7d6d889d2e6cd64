/*
 * Keeps an in-memory table of 32-bit entries in which entry i gives the id of the sector that
 * follows sector i in a chain, with -2 ending a chain and -1 marking a free sector. The table is
 * loaded either from the raw bytes of a stream or by reading, through CompoundFile2, each sector
 * listed in a BlockChain. ReadStreamData follows a chain through the table and copies every
 * sector's bytes from the stream into one buffer. Chains grow by reusing ids in freeSectors before
 * extending the stream, and shrink by marking ids free or trimming the stream. WriteSectors and
 * WriteChainBuffer write the table back out as sector-sized blocks padded with -1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Spire.CompoundFile.Doc;

internal class CompoundSectorTable
{
    /// <summary>
    /// Base-two logarithm of the sector size; for example, 9 gives 512-byte sectors.
    /// </summary>
    ushort sectorBits;
    /// <summary>
    /// Stream whose length is extended when sectors are appended and cut when the last sector is
    /// freed; sector ids count from headerSize bytes into it.
    /// </summary>
    Stream stream;
    int headerSize;
    List<int> entries = new List<int>();
    /// <summary>
    /// Released ids waiting for reuse: UseFreeSectors takes them from the front, AllocateSector
    /// from the back.
    /// </summary>
    List<int> freeSectors = new List<int>();
    public int SectorSize()
    {
        return 1 << sectorBits;
    }
    public CompoundSectorTable(Stream stream, ushort sectorBits, int headerSize)
    {
        this.stream = stream;
        this.sectorBits = sectorBits;
        this.headerSize = headerSize;
    }
    /// <summary>
    /// Decodes the mini stream from its start as consecutive Int32 values with BitConverter, one
    /// table entry per four bytes read.
    /// </summary>
    public CompoundSectorTable(Stream st, ushort sectorBits, Stream miniFatStream,
       int headerSize)
    {
        this.sectorBits = sectorBits;
        this.headerSize = headerSize;
        stream = st;
        miniFatStream.Position = 0;
        byte[] intBytes = new byte[sizeof(int)];
        while (miniFatStream.Read(intBytes, 0, sizeof(int)) > 0)
            entries.Add(BitConverter.ToInt32(intBytes, 0));
    }
    /// <summary>
    /// Loads the table by reading every non-negative sector id in directoryEntries and appending
    /// all the Int32 values of that sector, so a 512-byte sector adds 128 entries.
    /// </summary>
    public CompoundSectorTable(CompoundFile2 cdfReader, Stream miniFatStream,
        BlockChain directoryEntries, FileHeader fileHeader)
    {
        if (cdfReader == null)
            throw new ArgumentNullException(ClipboardData.b("緦籶穐穊笼聮緰網穴秶秸眶窸", 16));
        if (miniFatStream == null)
            throw new ArgumentNullException(ClipboardData.b("緦籶穐穊笼聮緰網穴秶秸眶窸", 16));
        stream = cdfReader.BaseStream();
        List<int> directoryEntryIds = directoryEntries.Entries;
        int miniFATSize = fileHeader.SectorSize;
        sectorBits = fileHeader.SectorShift;
        byte[] byteMiniFAT = new byte[miniFATSize];
        // One int per four bytes, so BlockCopy below fills the whole array from the byte buffer.
        int[] intMiniFAT = new int[miniFATSize >> 2];
        headerSize = 512;
        for (int i = 0, count = directoryEntryIds.Count; i < count; i++)
        {
            int miniStreamId = directoryEntryIds[i];
            if (miniStreamId < 0)
                continue;
            cdfReader.ReadSector(byteMiniFAT, 0, miniStreamId, fileHeader);
            Buffer.BlockCopy(byteMiniFAT, 0, intMiniFAT, 0, miniFATSize);
            entries.AddRange(intMiniFAT);
        }
    }
    public byte[] ReadStreamData(Stream cfStream, int startId,
       CompoundFile2 miniFatReader)
    {

        if (cfStream == null)
            throw new ArgumentNullException(ClipboardData.b("緦籶穐穊笼聮緰網穴秶秸眶窸", 1));
        if (miniFatReader == null)
            throw new ArgumentNullException(ClipboardData.b("緦籶穐穊笼聮緰網穴秶秸眶窸", 1));
        if (startId < 0)
            return null;
        // store all chain's sectors into a list
        List<int> chain = new List<int>();
        miniFatReader.Header();
        int id = startId;
        while (id != -2)
        {
            // An out-of-range id, or a chain longer than the table itself (which can only happen
            // through a cycle), throws ApplicationException.
            if (id < 0 || id >= entries.Count || chain.Count >= entries.Count)
                throw new ApplicationException();
            chain.Add(id);
            id = entries[id];
        }
        // assemble all sectors data into a continuous memory
        int chainSize = chain.Count;

        // Three chained sectors with sectorBits 6 give a 192-byte result.
        byte[] result = new byte[chainSize << sectorBits];
        int sectorSize = 1 << sectorBits;

        int m = 0;
        int offset = 0;
        while (m < chainSize)
        {
            long sectorOffset = GetSectorOffset(chain[m]);
            cfStream.Position = sectorOffset;
            cfStream.Read(result, offset, sectorSize);
            m++;
            offset += sectorSize;
        }
        return result;
    }

    internal int GetChainEntry(int id)
    {
        return entries[id];
    }

    /// <summary>
    /// Keeps the given sector as the end of its chain and frees every sector after it; for example,
    /// with 4-&gt;7-&gt;9-&gt;-2, entry 4 becomes -2 while 7 and 9 become -1 and join freeSectors.
    /// </summary>
    internal void ReleaseSector(int shortSectorId)
    {
        int value = entries[shortSectorId];
        entries[shortSectorId] = -2;
        while (value != -2)
        {
            shortSectorId = value;
            value = entries[shortSectorId];
            entries[shortSectorId] = -1;
            freeSectors.Add(shortSectorId);
        }
    }

    /// <summary>
    /// Extends the chain at headOfChain by freeSectCount sectors, taking free ids first and
    /// appending the rest; asking for 5 with 2 free reuses 2 and appends 3.
    /// </summary>
    internal int TakeFreeSectors(int headOfChain, int freeSectCount)
    {
        if (freeSectCount <= 0)
        {
            return headOfChain;
        }
        // Make universal sectors bigger
        int mnfreesize = freeSectors.Count;
        int sincnt = Math.Min(freeSectCount, mnfreesize);
        int sarcnt = freeSectCount - sincnt; // size of small increase
        int prevsec = UseFreeSectors(ref headOfChain, sincnt);
        prevsec = AppendSectors(ref headOfChain, sarcnt);
        entries[headOfChain] = -2;

        return prevsec;
    }

    /// <summary>
    /// Free sector from chain
    /// </summary>
    internal void FreeSector(int id)
    {
        // A sector other than the last is only marked -1 and queued for reuse; the last one is
        // removed from the table and the stream is cut by one sector.
        int count = entries.Count;
        if (id < 0 || id >= count)
            throw new ArgumentOutOfRangeException(ClipboardData.b("", 0));
        if (id != count - 1)
        {
            entries[id] = -1;
            freeSectors.Add(id);
            return;
        }
        entries.RemoveAt(id);
        TrimLastSector();
    }


    void TrimLastSector()
    {
        // Math.Max keeps the new length from going below zero.
        long length = Math.Max(0L, stream.Length - SectorSize());
        stream.SetLength(length);
    }

    /// <summary>
    /// Each new sector's entry points to the next new id, and the previous tail is linked to it;
    /// with head 5, count 2 and GrowStream returning 10, entries[5]=10, entries[10]=11 and
    /// entries[11]=-2. The entries.Add calls land at the right indexes only while entries.Count
    /// equals the id GrowStream returns. When the head was negative, the first new id is returned
    /// instead of it.
    /// </summary>
    int AppendSectors(ref int pHeadOfChain, int pSectCount)
    {
        int lOldHead = pHeadOfChain;
        int lTail = pHeadOfChain;
        pHeadOfChain = GrowStream(pSectCount);
        if (lOldHead < 0)
            lOldHead = pHeadOfChain;
        for (int lTailOfChain = 0; lTailOfChain < pSectCount; lTailOfChain++)
        {
            entries.Add(pHeadOfChain + 1);
            if (lTail >= 0)
                entries[lTail] = pHeadOfChain;
            lTail = pHeadOfChain;
            pHeadOfChain += 1;
        }
        pHeadOfChain -= 1;
        entries[pHeadOfChain] = -2;
        return lOldHead;
    }

    int GrowStream(int pSectCount)
    {
        long lSize = stream.Length;

        // Simply write at end of file
        stream.SetLength(lSize + (pSectCount << sectorBits));

        // Subtraction binds tighter than the shift; a 2560-byte stream with a 512-byte header and
        // sectorBits 9 gives first new id 2048>>9 = 4.
        return (int)(lSize - headerSize >> sectorBits);
    }
    /// <summary>
    /// Links the first pCount free ids one after another onto the chain, leaving pListFree at the
    /// last one used; returns the first id used if the chain was empty, otherwise the original
    /// head.
    /// </summary>
    int UseFreeSectors(ref int pListFree, int pCount)
    {
        int prevSector = pListFree;
        for (int lIndex = 0; lIndex < pCount; lIndex++)
        {
            int sector = freeSectors[lIndex];
            if (pListFree < 0)
                prevSector = sector;
            else
                entries[pListFree] = sector;
            pListFree = sector;
        }
        freeSectors.RemoveRange(0, pCount);
        return prevSector;
    }

    /// <summary>
    /// Saves the sector table to disk
    /// </summary>
    public void WriteSectors(Stream pFileStream, BlockChain pFileHeader, FileHeader pDirIds)
    {

        int lCount = entries.Count;
        int lMiniFatSize = pDirIds.SectorSize;
        ushort lBits = pDirIds.SectorShift;
        int lSectorSize = SectorSize() / 4;
        // lSectorSize counts ints per sector; with 512-byte sectors (128 ints) and 1000 entries,
        // (127*1000-109)/(127*127-1) is about 7.87, so 8 table sectors are used.
        long lMFatSecNo =
           (long)Math.Ceiling(
               (((lSectorSize - 1d) * lCount) - 109d) /
               (((lSectorSize - 1d) * (lSectorSize - 1d)) - 1d));      // Now we calculate the number of MFAT sectors

        // Save this number into the directory


        pDirIds.BBDStreamCount = (int)lMFatSecNo;

        byte[] lBBuf = new byte[lMiniFatSize];               // Buffer

        pFileHeader.PrepareBlocks((int)lMFatSecNo, this);      // Assign the number of sectors to use to in the header
        // AllocateTableSectors only adds ids beyond those already in pFileHeader.Entries, so
        // lSectIds must be read after it for the loop to index every table sector.
        AllocateTableSectors((int)lMFatSecNo, pFileHeader);                  // Save new sector chain to it

        List<int> lSectIds = pFileHeader.Entries;              // To be used to access sector ids

        int lCInd = 0, lNInd = 0;

        while (lCInd < lMFatSecNo)
        {
            // FillBuffer resumes from lNInd, so consecutive sectors receive consecutive slices of
            // the table.
            lNInd = FillBuffer(lNInd, lBBuf);

            // Write current buffer to file
            int lSectId = lSectIds[lCInd];
            long lOffset = CompoundFile2.SectorOffset(lSectId, lBits);

            pFileStream.Seek(lOffset, SeekOrigin.Begin);
            pFileStream.Write(lBBuf, 0, lMiniFatSize);
            ++lCInd;
        }
    }

    /**
     * Allocates MFAT sectors until the chain holds the given number of ids
     *
     * @param pSectorCount Total number of sectors in MFAT chain
     */
    void AllocateTableSectors(int pSectorCount, BlockChain pFileHeader)
    {
        if (pFileHeader == null)
            throw new ArgumentNullException(ClipboardData.b("", 15));
        List<int> lSectIds = pFileHeader.Entries;
        // Each added sector gets the entry -3; if Entries already holds pSectorCount ids, nothing
        // is allocated.
        for (int lInd = lSectIds.Count; lInd < pSectorCount; lInd++)
        {
            int lFirstSecId = AllocateSector(-3);   // MFAT sector
            lSectIds.Add(lFirstSecId);
        }
    }


    /// <summary>
    /// Copies entries from pStart as 4-byte values until the buffer is full or the table ends, pads
    /// the rest with -1 and returns the next unwritten index; with a 512-byte buffer, 200 entries
    /// and start 128, it copies 72, pads 56 slots and returns 200.
    /// </summary>
    int FillBuffer(int pStart, byte[] pBuf)
    {
        int lBSize = entries.Count;
        int lBBufSize = pBuf.Length;  // Compare integers rather than keep evaluating length
        int i = 0;
        while (i < lBBufSize && pStart < lBSize)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(entries[pStart]), 0, pBuf, i, 4);
            i += 4;
            pStart++;
        }
        if (i < lBBufSize)
        {
            byte[] ldata = BitConverter.GetBytes(-1);
            while (i < lBBufSize)
            {
                Buffer.BlockCopy(ldata, 0, pBuf, i, 4);
                i += 4;
            }
        }
        return pStart;
    }

    /// <summary>
    /// Allocates a sector, reusing a free one when available,
    /// and stores the given value in its entry
    /// </summary>
    /// <param name="pSectorSize">Value stored in the entry of the new sector</param>
    /// <returns>Id of the allocated sector</returns>
    internal int AllocateSector(int pSectorSize)
    {
        int lNSect;
        int lFreeCount = freeSectors.Count;
        // With no free ids the stream grows by one sector and the entry is appended, which lands
        // on the new id only while the table covers the whole stream; otherwise the most recently
        // freed id is reused.
        if (lFreeCount <= 0)
        {
            lNSect = AppendFreeSector();
            entries.Add(pSectorSize);
            return lNSect;
        }
        int lTail = lFreeCount - 1;
        lNSect = freeSectors[lTail];
        freeSectors.RemoveAt(lTail);                     // Remove last element...
        entries[lNSect] = pSectorSize;
        return lNSect;
    }

    /// <summary>
    /// Adds a new sector at the end of the stream
    /// </summary>
    /// <returns>New sector Id</returns>
    internal int AppendFreeSector()
    {
        long lSize = stream.Length;
        // Simply write at end of file...
        int sectorSize = SectorSize();
        stream.SetLength(lSize + sectorSize);
        return (int)(lSize - headerSize >> sectorBits);
    }

    internal void WriteChainBuffer(MemoryStream ms, int paddingSize)
    {
        if (ms == null)
            throw new ArgumentNullException(ClipboardData.b("", 16));
        if (paddingSize <= 0)
            throw new ArgumentOutOfRangeException(ClipboardData.b("", 16));

        int miniFATSize = entries.Count;
        // For 300 entries and 512-byte chunks, ceil(1200/512) gives 3 chunks starting at entries
        // 0, 128 and 256, the last holding 44 entries and 84 padding slots of -1.
        int sectorCount = (int)Math.Ceiling(miniFATSize * 4.0 / paddingSize);
        byte[] sectorBytes = new byte[paddingSize];
        int unitSize = paddingSize / 4;

        for (int i = 0; i < sectorCount; i++)
        {
            int miniFatStart = i * unitSize;
            FillBuffer(miniFatStart, sectorBytes);
            ms.Write(sectorBytes, 0, paddingSize);
        }
    }

    internal long GetSectorOffset(int id)
    {
        return CompoundFile2.SectorOffsetWithBase(id, sectorBits, headerSize);
    }

    /// <summary>
    /// Counts the sectors of a chain including sStart, stopping at the first negative entry;
    /// 3-&gt;8-&gt;-2 gives 2, and exceeding the table size throws ApplicationException.
    /// </summary>
    internal int CountChain(int sStart)
    {

        int infoCount = 1;
        while ((sStart = GetChainEntry(sStart)) >= 0)
        {
            infoCount++;
            if (infoCount > entries.Count)
                throw new ApplicationException();
        }
        return infoCount;
    }
}
