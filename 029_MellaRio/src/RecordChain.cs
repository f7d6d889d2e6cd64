using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Spire.CompoundFile.XLS.Native;

internal class RecordChain
{
    // MS-CFB2.6
    // Header block: always 109 entries (bytes 76..511) - the first entries of the DIFAT array.
    // The remainder of DIFAT entries are spread over DIFAT data blocks
    // that are referenced from this header block. So the total DIFAT pointers count depends
    // on the file size. As the data block number is stored in the last pointer item of the
    // preceding block, a block contains (block size)/4-1 items.
    public const int HeaderBlockFATPtrsNumber = 109;

    private List<int> m_rgPointers;
    private List<int> m_rgDifPointers = new List<int>();

    public RecordChain()
    {
        m_rgPointers = new List<int>();
    }

    public RecordChain(Stream myFile, CompoundFileHeader myHeader)
    {
        int difCount = myHeader.DifatSectorCount;
        int sectorSize = myHeader.SectorSize;
        ushort shift = myHeader.SectorShift;
        int FATIndexCount = HeaderBlockFATPtrsNumber + (difCount * (sectorSize - 0x4) / 0x4);
        m_rgPointers = new List<int>(FATIndexCount);
        m_rgPointers.AddRange(myHeader.DifatEntries);
        if (difCount > 0)
        {
            int nextPointer = myHeader.FirstDifatSectorId;

            byte[] data = new byte[sectorSize];
            int[] items = new int[sectorSize / 4 - 1];
            HashSet<int> visited = new HashSet<int>();
            while (nextPointer >= 0)
            {
                if (!visited.Add(nextPointer))
                    throw new InvalidDataException("DIFAT sector chain contains a loop.");

                long difPointer = CompoundFile2.SectorOffset(nextPointer, shift);
                m_rgDifPointers.Add(nextPointer); //now we are saving target block or big block index

                myFile.Position = difPointer;
                myFile.Read(data, 0, sectorSize);
                Buffer.BlockCopy(data, 0, items, 0, sectorSize - 0x4);
                m_rgPointers.AddRange(items);

                nextPointer = BitConverter.ToInt32(data, sectorSize - 0x4); //the last one - is the NextDifSectID if exist         
            }
        }
    }

    public List<int> FatEntries
    {
        get
        {
            return m_rgPointers;
        }
    }

    internal void SaveChain(Stream myFile, CompoundFileHeader myHeader)
    {
        if (myFile == null)
            throw new ArgumentNullException("myFile");

        int difCount = m_rgPointers.Count;
        int[] items = myHeader.DifatEntries;
        int count = 0;

        while (count < difCount && count < HeaderBlockFATPtrsNumber)
        {
            items[count] = m_rgPointers[count];
            count++;
        }

        while (count < HeaderBlockFATPtrsNumber)
        {
            items[count] = -1;
            count++;
        }

        if (m_rgDifPointers.Count > 0)
        {
            myHeader.FirstDifatSectorId = m_rgDifPointers[0];
            myHeader.DifatSectorCount = m_rgDifPointers.Count;
        }

        byte[] data = new byte[myHeader.SectorSize];
        int size = myHeader.SectorSize;
        int max_count = size / 4 - 1;
        int i = 0, j = m_rgDifPointers.Count; //j - DIF sectors count

        byte[] bytes;
        while (i < j)
        {
            int target = m_rgDifPointers[i];
            long pos = myHeader.GetSectorOffset(target);

            int count2 = 0;
            int offset = 0;

            //size == 512 and max_count == 127   512/4 - 1 = 127
            while (count2 < max_count)
            {
                int value = count < difCount ? m_rgPointers[count] : -1;
                bytes = BitConverter.GetBytes(value);
                Buffer.BlockCopy(bytes, 0, data, offset, 4);

                count++;
                count2++;
                offset += 4;
            }

            int nextValue = i == j - 1 ? -2 : m_rgDifPointers[i + 1];
            bytes = BitConverter.GetBytes(nextValue);
            Buffer.BlockCopy(bytes, 0, data, size - 0x4, 4);

            myFile.Position = pos;
            myFile.Write(data, 0, size);

            i++;
        }
    }

    /// <summary>
    /// Adjusts the DIFAT sectors to the number needed for "nCount" FAT sectors.
    /// </summary>
    internal void LoadChain(int nCount, FatTable writer)
    {
        int sizeCount = nCount - 109;
        if (sizeCount > 0)
        {
            int addSectors = (int)Math.Ceiling((double)(sizeCount * 0x4) / (double)(writer.SectorSize() - 0x4));
            Add(addSectors, writer);
        }
    }

    private void Add(int nCount, FatTable writer)
    {
        int difSectCount = m_rgDifPointers.Count;

        if (difSectCount == nCount)
            return;

        /*
         * If there are more DIF sectors than nCount, remove the extra ones.
         */
        if (difSectCount > nCount)
        {
            int difRemovingCount = difSectCount - nCount;
            Remove(difRemovingCount, writer);
        }
        else
        {
            /*
             * If there are fewer DIF sectors than nCount, add the missing ones.
             */
            int difAddingCount = nCount - difSectCount;
            AddFreeDifPointers(difAddingCount, writer);
        }
    }

    private void Remove(int nCount, FatTable writer)
    {
        if (nCount < 0)
            throw new ArgumentOutOfRangeException("nCount");

        if (nCount == 0)
            return;

        if (writer == null)
            throw new ArgumentNullException("writer");

        int unused = 0;
        int index = m_rgDifPointers.Count - 1;

        while (unused < nCount)
        {
            int sector = m_rgDifPointers[index];
            writer.FreeSector(sector);
            unused++;
            index--;
        }

        m_rgDifPointers.RemoveRange(m_rgDifPointers.Count - nCount, nCount);
    }

    private void AddFreeDifPointers(int nCount, FatTable writer)
    {
        if (nCount < 0)
            throw new ArgumentOutOfRangeException("nCount");

        if (writer == null)
            throw new ArgumentNullException("writer");

        for (int i = 0; i < nCount; i++)
        {
            int sector = writer.AllocateSector(-4);
            m_rgDifPointers.Add(sector);
        }
    }
}
