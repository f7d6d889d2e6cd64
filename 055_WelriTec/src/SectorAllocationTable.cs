using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal class SectorAllocationTable
{
    private const int FreeSector = -1;
    private const int EndOfChain = -2;
    private const int FatSector = -3;

    public int SectorSize
    {
        get { return 1 << _sectorShift; }
    }

    private ushort _sectorShift;
    private Stream _stream;
    private List<int> _table = new List<int>();
    private List<int> _valuesFreed = new List<int>();

    private int _firstSectorPos;

    public SectorAllocationTable(Stream stream, ushort sectorShift, int firstSectorPos)
    {
        _stream = stream;
        _sectorShift = sectorShift;
        _firstSectorPos = firstSectorPos;
    }


    public SectorAllocationTable(Stream stream, ushort sectorShift, Stream dataStream, int firstSectorPos)
    {
        _sectorShift = sectorShift;
        _firstSectorPos = firstSectorPos;
        _stream = stream;
        // load the file into the table
        dataStream.Position = 0;

        byte[] buffer = new byte[4];

        while (dataStream.Read(buffer, 0, 4) > 0)
        {
            _table.Add(BitConverter.ToInt32(buffer, 0));
        }
    }

    public SectorAllocationTable(SectorAddressing reader, Stream stream, ChainSource table, FileHeader header)
    {
        if (reader == null) throw new ArgumentNullException("");

        if (stream == null) throw new ArgumentNullException("");

        _stream = reader.ᜉ();
        List<int> sectorChain = table.ᜀ();

        int bbSize = header.ᜁ();
        _sectorShift = header.ᜍ();
        byte[] buffer = new byte[bbSize];
        int[] arrInt = new int[(int)(bbSize >> 2)];
        _firstSectorPos = 512;

        for (int i = 0, count = sectorChain.Count; i < count; i++)
        {
            var value = sectorChain[i];

            if (value < 0)
                continue;

            // read the bytes and convert them 
            //  into values used to extend the SAT
            reader.ᜀ(buffer, 0, value, header);
            
            Buffer.BlockCopy(buffer, 0, arrInt, 0, (int)bbSize);
            _table.AddRange(arrInt);
        }
    }

    public byte[] ReadSectors(Stream stream, int firstSector, SectorAddressing SAT)
    {
        if (stream == null) throw new ArgumentNullException("");

        if (SAT == null) throw new ArgumentNullException("");

        if (firstSector < 0)
            return null;

        // build the sector chain by following the table
        List<int> SATSectorChain = new List<int>();
        SAT.ᜅ();

        int nextSector = firstSector;
        while (nextSector != EndOfChain)
        {
            if (nextSector < 0 || nextSector >= _table.Count)
                throw new ApplicationException();

            // a chain can visit each sector at most once
            if (SATSectorChain.Count >= _table.Count)
                throw new ApplicationException();

            SATSectorChain.Add(nextSector);
            nextSector = _table[nextSector];
        }

        // build the data file by reading
        //  each sector and piecing the bytes together
        int sectors = SATSectorChain.Count;
        byte[] buffer = new byte[sectors << _sectorShift];

        int sectorSize = 1 << _sectorShift;

        for (int i = 0, pos = 0; i < sectors; i++)
        {
            long sectorPos = GetSectorOffset(SATSectorChain[i]);
            stream.Position = sectorPos;
            stream.Read(buffer, pos, sectorSize);
            pos += sectorSize;
        }

        return buffer;
    }


    /// <summary>
    /// Gets the table value stored for the specified sector
    /// </summary>
    /// <returns>The next sector in the chain</returns>
    internal int GetNextSector(int index)
    {
        return _table[index];
    }

    /// <summary>
    /// Marks and frees the sector chain at the specified sector index
    /// </summary>
    /// <param name="index"></param>
    internal void ReleaseChain(int index)
    {
        int nextIndex = _table[index];

        _table[index] = EndOfChain;

        while (nextIndex != EndOfChain)
        {
            index = nextIndex;
            nextIndex = _table[index];
            _table[index] = FreeSector;
            _valuesFreed.Add(index);
        }
    }

    /// <summary>
    /// Grabs a new chain of sectors
    /// </summary>
    /// <param name="firstSector">Sector the chain continues from; negative for a new chain</param>
    /// <param name="sectorCount">Total number of sectors to allocate</param>
    /// <returns>The sector returned by the chain extension</returns>
    internal int AllocateSectors(int firstSector, int sectorCount)
    {
        if (sectorCount <= 0)
            return firstSector;

        int valuesFreed = _valuesFreed.Count;
        int usedFromFreed = Math.Min(sectorCount, valuesFreed);
        int valuesToSet = sectorCount - usedFromFreed;

        int firstSectorIndex = ReuseFreedSectors(ref firstSector, usedFromFreed);     // reuses previously freed sectors
        firstSectorIndex = AppendChain(ref firstSector, valuesToSet);    // grabs any sectors needed from the stream

        _table[firstSector] = EndOfChain;
        return firstSectorIndex;
    }

    internal void RemoveChainEntry(int index)
    {
        if (index < 0 ||
            index >= _table.Count)
            throw new ArgumentOutOfRangeException(nameof(index));
        else if (index == _table.Count - 1)
        {
            _table.RemoveAt(index); // we allow for one trailing -1 to be trimmed
            TrimStream();    // and try to trim from the stream
        }
        else
        {
            _table[index] = FreeSector;
            _valuesFreed.Add(index);
        }
    }

    /// <summary>
    /// Attempts to shrink the size of the file
    /// </summary>
    private void TrimStream()
    {
        long sizeAvailForReduction = Math.Max(0, _stream.Length - SectorSize);
        _stream.SetLength(sizeAvailForReduction);

    }

    /// <summary>
    /// Extends a sector chain with sectors obtained by growing the file
    /// </summary>
    /// <param name="lastSector">Last sector of the chain; negative for a new chain. Receives the new last sector.</param>
    /// <param name="valuesToSet">Total number of sectors to obtain</param>
    /// <returns>The sector passed in, or the first new sector when none was passed</returns>
    private int AppendChain(ref int lastSector, int valuesToSet)
    {
        int retVal = lastSector;
        int priorSectorValue = lastSector;

        lastSector = GrowFile(valuesToSet);

        if (retVal < 0)
            retVal = lastSector;

        for (int i = 0; i < valuesToSet; i++)
        {
            _table.Add(lastSector + 1);

            if (priorSectorValue >= 0)
                _table[priorSectorValue] = lastSector;

            priorSectorValue = lastSector;
            lastSector = lastSector + 1;
        }

        lastSector = lastSector - 1;
        _table[lastSector] = EndOfChain;

        return retVal;
    }

    /// <summary>
    /// Adds sectors to the end of the file and creates a sector chain value
    /// </summary>
    /// <param name="sectorCount">Number of sectors to create</param>
    /// <returns>The first sector chain value</returns>
    private int GrowFile(int sectorCount)
    {
        // grow the file to obtain the needed sectors
        long length = _stream.Length;
        _stream.SetLength(length + (sectorCount << _sectorShift));
        return (int)((length - _firstSectorPos) >> _sectorShift);
    }

    /// <summary>
    /// Links previously freed sectors onto a sector chain
    /// </summary>
    /// <param name="lastSector">Last sector of the chain; negative for a new chain. Receives the new last sector.</param>
    /// <param name="valuesToSet">Number of freed sectors to reuse</param>
    /// <returns>First sector of the chain</returns>
    private int ReuseFreedSectors(ref int lastSector, int valuesToSet)
    {
        int retVal = lastSector;

        for (int i = 0; i < valuesToSet; i++)
        {
            int freedSector = _valuesFreed[i];

            if (lastSector < 0)
                retVal = freedSector;
            else
                _table[lastSector] = freedSector;

            lastSector = freedSector;
        }

        _valuesFreed.RemoveRange(0, valuesToSet);
        return retVal;
    }

    public void Save(Stream stream, ChainSource chain, FileHeader header)
    {
        int tableCount = _table.Count;
        int blockSize = header.ᜁ();
        ushort sectorShift = header.ᜍ();

        // calculate the number of sectors needed to hold the table
        int valuesPerSector = SectorSize / 4;
        int valuesPerLink = valuesPerSector - 1;
        double numerator = (double)valuesPerLink * (double)tableCount - 109d;
        double denominator = (double)valuesPerLink * (double)valuesPerLink - 1d;
        int sectorCount = (int)Math.Ceiling(numerator / denominator);

        header.ᜁ(sectorCount);
        byte[] data = new byte[blockSize];

        chain.ᜃ(sectorCount, this);
        EnsureChainLength(sectorCount, chain);
        List<int> sectorChain = chain.ᜀ();

        int listIndex = 0;
        for (int i = 0; i < sectorCount; i++)
        {
            listIndex = ConvertList(listIndex, data);

            long sectorPos = SectorAddressing.ᜀ(sectorChain[i], sectorShift);
            stream.Seek(sectorPos, SeekOrigin.Begin);
            stream.Write(data, 0, blockSize);
        }
    }

    private void EnsureChainLength(int sectorCount, ChainSource chain)
    {
        if (chain == null)
            throw new ArgumentNullException("");

        List<int> sectorChain = chain.ᜀ();
        int count = sectorChain.Count;

        if (count >= sectorCount)
            return;

        for (int i = count; i < sectorCount; i++)
        {
            int sector = InsertSector(FatSector);
            sectorChain.Add(sector);
        }
    }

    internal void WriteBlocks(MemoryStream mem, int size)
    {
        int arrPerBlock;
        byte[] data;

        if (mem == null)
            throw new ArgumentNullException("");

        if (size <= 0)
            throw new ArgumentOutOfRangeException("");

        // calculate the number of blocks we'll need
        //  with the block size passed in
        arrPerBlock = _table.Count;
        int blockCount = (int)Math.Ceiling((arrPerBlock * 4) / (double)size);

        data = new byte[size];
        int listIndex = size / 4;
        int i = 0;

        while (i < blockCount)
        {
            int dataIndex = i * listIndex;
            ConvertList(dataIndex, data);

            // and save the buffer
            mem.Write(data, 0, size);
            i++;
        }
    }

    private int ConvertList(int listIndex, byte[] data)
    {
        // converts values in the list into bytes, placing them
        //  into the buffer
        int listCount = _table.Count;
        int dataCount = data.Length;
        int dataIndex = 0;
        byte[] arrFreeProxy = null;

        while (dataIndex < dataCount)
        {
            // obtain the bytes
            byte[] arrBytes;

            // copy the table values first
            if (listIndex < listCount)
            {
                int value = _table[listIndex];
                arrBytes = BitConverter.GetBytes(value);
                listIndex++;
            }
            // write out our proxy free value if we're
            //  not done writing out the table
            else if (dataIndex < dataCount)
            {
                if (arrFreeProxy == null)
                    arrFreeProxy = BitConverter.GetBytes(FreeSector);

                arrBytes = arrFreeProxy;
            }
            else
                break;

            Buffer.BlockCopy(arrBytes, 0, data, dataIndex, 4);
            dataIndex += 4;
        }

        return listIndex;
    }

    /// <summary>
    /// Adds the sector to the _table/FAT chain or any previously removed sector, and allocates
    /// additional sectors from the file as needed
    /// </summary>
    /// <param name="value">Value to store for the new sector</param>
    /// <returns>Index of the sector used</returns>
    internal int InsertSector(int value)
    {
        int temp;
        int newValue;

        if (_valuesFreed.Count > 0)
        {
            temp = _valuesFreed.Count - 1;
            newValue = _valuesFreed[temp];

            _valuesFreed.RemoveAt(temp);
            _table[newValue] = value;
        }
        else
        {
            newValue = AppendSector();
            _table.Add(value);
        }

        return newValue;
    }

    /// <summary>
    /// Request a new file sector be added to the _table
    /// </summary>
    /// <returns>the file sector index added</returns>
    internal int AppendSector()
    {
        // create the new sector the file
        long length = _stream.Length;
        int blockSize = SectorSize;
        _stream.SetLength(length + blockSize);

        // calculate the sat/_table value
        return (int)((length - _firstSectorPos) >> _sectorShift);
    }

    /// <summary>
    /// Calculates sector position
    /// </summary>
    /// <param name="sectorIndex">Sector's index</param>
    /// <returns>Sector position in bytes</returns>
    internal long GetSectorOffset(int sectorIndex)
    {
        return SectorAddressing.ᜀ(sectorIndex, _sectorShift, _firstSectorPos);
    }

    /// <summary>
    /// Gets chainsize from sector
    /// </summary>
    /// <param name="sectorIndex">Sector's index</param>
    /// <returns>Chainsize</returns>
    internal int CountChains(int sectorIndex)
    {
        int hops = 1;

        while ((sectorIndex = GetNextSector(sectorIndex)) >= 0)
        {
            hops++;
        }

        return hops;
    }
}
