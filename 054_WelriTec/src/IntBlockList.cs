/*
 * Keeps a list of integers made of a fixed block of 109 header entries followed by any number of
 * chained sectors. Each sector carries its integers and ends with the index of the next sector.
 * The stream constructor takes the header entries from the BlockStream, then follows the chain
 * from its start index until a negative link, recording each sector index in order. Reserve grows
 * or shrinks that recorded sector list through a SectorChainStore. Save then writes the values
 * back over the header and the recorded sectors in the same order, padding with -1.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

internal class IntBlockList
{
    /// <summary>
    /// Number of values held in the header array; values from this index on are stored in the
    /// chained sectors.
    /// </summary>
    public const int HeaderSize = 109;

    private List<Int32> values;
    /// <summary>
    /// Sector indices in chain order; Save fills and links them in exactly this order.
    /// </summary>
    private List<Int32> sectors = new List<Int32>();

    /// <summary>
    /// Create new instance of IntBlockList class.
    /// </summary>
    public IntBlockList()
    {
        values = new System.Collections.Generic.List<int>();
    }
    /// <summary>
    /// Create new instance of IntBlockList from reader.
    /// </summary>
    /// <param name="stream">Source stream.</param>
    /// <param name="reader"><see cref="BlockStream"/> instance to read file.</param>
    public IntBlockList(Stream stream, BlockStream reader)
    {
        int sectorsCount = reader.aamo();
        int segmentSize = reader.aaly();
        ushort sectorShift = reader.aamb();

        // Estimated list size, e.g. 2 sectors of 512 bytes give 109 + 2 * 508 / 4 = 363 entries.
        long capacity = HeaderSize + (long)sectorsCount * (segmentSize - 4) / 4;
        long maxCapacity = Math.Min(HeaderSize + stream.Length / 4, (long)int.MaxValue);
        // Clamping keeps a large sector count from the header from reserving more than the stream
        // could hold or overflowing the int cast.
        capacity = Math.Max((long)HeaderSize, Math.Min(capacity, maxCapacity));
        values = new System.Collections.Generic.List<int>((int)capacity);

        values.AddRange( reader.aami());

        if (sectorsCount > 0)
        {
            int nextSectionIndex = reader.aamn();
            reader.aamb();

            byte[] dumpBuffer = new byte[segmentSize];
            // A sector holds segmentSize / 4 - 1 integers, because its last 4 bytes are the link;
            // 512-byte sectors carry 127 values.
            int[] buffer = new int[segmentSize/4 - 1];
            HashSet<int> visitedSectors = new HashSet<int>();
            while (nextSectionIndex >= 0)
            {
                // A sector reached twice means the chain loops back on itself, which would
                // otherwise read forever.
                if (!visitedSectors.Add(nextSectionIndex))
                {
                    throw new InvalidDataException();
                }
                long fileOffset = BlockLocator.acgn(nextSectionIndex, sectorShift);
                if (fileOffset < 0 || fileOffset >= stream.Length)
                {
                    throw new InvalidDataException();
                }
                this.sectors.Add(nextSectionIndex);

                stream.Position = fileOffset;
                stream.Read(dumpBuffer, 0, segmentSize);

                Buffer.BlockCopy(dumpBuffer, 0, buffer, 0, segmentSize - 4);
                // The whole sector is appended, padding included, so the list grows by segmentSize
                // / 4 - 1 entries per sector.
                values.AddRange( buffer);

                // The link sits in the last 4 bytes; any negative value ends the loop.
                nextSectionIndex = BitConverter.ToInt32(dumpBuffer, segmentSize - 4);
            }
        }
    }
 public	System.Collections.Generic.List<System.Int32>	Values()
    {
        return this.values;
    }

    /// <summary>
    /// Write the list to a stream.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="reader"><see cref="BlockStream"/> instance that was used to allocate data.</param>
    internal void Save(Stream stream, BlockStream reader)
    {
        if(stream == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 19));
        }
        int count = this.values.Count;
        // Header values are written into the array returned by the reader, and slots past the
        // list's end are filled with -1.
        int[] buffer = reader.aami();
        int index = 0;
        while (index < count && index < HeaderSize)
        {
            buffer[index] = this.values[index];
            index++;
        }
        while (index < HeaderSize)
        {
            buffer[index] = -1;
            index++;
        }

        // The chain start and length are passed to the reader only when at least one sector is
        // recorded.
        if (this.sectors.Count > 0)
        {
            reader.aamg(this.sectors[0]);
            reader.aamd(this.sectors.Count);
        }

        byte[] source = new byte[reader.aaly()];
        int segmentSize = reader.aaly();
        int maxIndex = (segmentSize / 4) - 1;
        int index1 = 0;
        int sectorCount = this.sectors.Count;
        while (index1 < sectorCount)
        {
            int sectorIndex = this.sectors[index1];
            long offset = reader.aalw(sectorIndex);
            int bufferIndex = 0;
            int offsetBufferIndex = 0;
            while (bufferIndex < maxIndex)
            {
                // The index continues from where the header stopped, so value 109 goes to the
                // first slot of the first sector; slots past the list's end get -1.
                int num = (index < count) ? this.values[index] : -1;
                byte[] buffer2 = BitConverter.GetBytes(num);
                Buffer.BlockCopy(buffer2, 0, source, offsetBufferIndex, 4);
                bufferIndex++;
                index++;
                offsetBufferIndex += 4;
            }

            // The last sector is linked to -2, and the constructor stops on any negative link.
            int nextIndex = (index1 == (sectorCount - 1)) ? -2 : this.sectors[index1 + 1];
            byte[] bytes = BitConverter.GetBytes(nextIndex);
            Buffer.BlockCopy(bytes, 0, source, segmentSize - 4, 4);
            stream.Position = offset;
            stream.Write(source, 0, segmentSize);
            index1++;
        }
    }

 	

    /// <summary>
    /// Reserves sectors for the given length.
    /// </summary>
    /// <param name="lenInBytes">The length in bytes.</param>
    /// <param name="alloc"><see cref="SectorChainStore"/> instance that's used to allocate data.</param>
    internal void Reserve(int lenInBytes, SectorChainStore alloc)
    {
        int num = lenInBytes - HeaderSize;
        // When the length does not exceed HeaderSize, nothing changes, and existing sectors are
        // kept.
        if (num > 0)
        {
            // Rounds up to whole sectors, e.g. lenInBytes 236 with 512-byte sectors gives (127 *
            // 4) / 508 = 1 sector.
            num = (int)Math.Ceiling((double)(num * 4) / (double)((alloc.SectorSize() - 4)));
            this.ResizeSectors(num, alloc);
        }
    }


    private void ResizeSectors(int sectorsCount, SectorChainStore alloc)
    {
        int num = this.sectors.Count;
        if (num == sectorsCount)
        {
            return;
        }
        if (num <= sectorsCount)
        {
            this.AddSectors(sectorsCount - num, alloc);
        }
        else
        {
            this.RemoveSectors(num - sectorsCount, alloc);
        }
    }

    private void RemoveSectors(int removeSectors, SectorChainStore alloc)
    {
        if (removeSectors < 0)
        {
            throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 2));
        }
        if (removeSectors == 0)
        {
            return;
        }
        if (alloc == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 2));
        }
        // Sectors are released from the tail, so the remaining head of the chain keeps its order.
        int count = this.sectors.Count - 1;
        int index = 0;
        while (index < removeSectors)
        {
            int num2 = this.sectors[count];
            alloc.RemoveSectorAt(num2);
            index++;
            count--;
        }
        this.sectors.RemoveRange(this.sectors.Count - removeSectors, removeSectors);
    }

    private void AddSectors(int addSectors, SectorChainStore alloc)
    {
        if (addSectors >= 0)
        {
            if (alloc != null)
            {
                int i = 0;
                while (i < addSectors)
                {
                    // New sectors are appended to the tail of the chain.
                    int num2 = alloc.AllocateSector(-4);
                    this.sectors.Add(num2);
                    i++;
                }
            }
            else
            {
                throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 6));
            }
            return;
        }
        throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 6));
    }
}
