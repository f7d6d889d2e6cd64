using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// This class handles all operations of a Files Allocation Table (FAT). The structure
/// of the FAT is a bunch of integers strung together. They can, and often do, point
/// to other ints in the FAT. When retrieving a stream from the file, the integer in
/// the properties points to the first block. As we go we check the FAT to find out
/// what the next block is.
/// </summary>
internal class SectorChainStore
{
    private System.IO.Stream stream;
    private int headerSize;
    private System.Collections.Generic.List<int> entries = new System.Collections.Generic.List<int>();
    private System.Collections.Generic.List<int> freeList = new System.Collections.Generic.List<int>();
    private ushort sectorShift;
	/// <summary>
	/// Gets the size of the sectors managed by this FAT.
	/// </summary>
	public int SectorSize()
	{
		return 1<<sectorShift;
	}

	/// <summary>
	/// This is the constructor used to create a new FAT.
	/// </summary>
	/// <param name="stream">The outer most stream to read and write from.</param>
	/// <param name="sectorShift">The sector shift of the FAT to create.</param>
	/// <param name="headerSize">The size of the header.</param>
	public SectorChainStore(Stream stream, ushort sectorShift, int headerSize)
	{
        this.stream = stream;
        this.sectorShift = sectorShift;
        this.headerSize = headerSize;
	}

	/// <summary>
	/// This is an overloaded constructor used when reading in existing FATs.
	/// </summary>
	/// <param name="stream">The outer most stream to read and write from.</param>
	/// <param name="sectorShift">The sector shift of the FAT to create.</param>
	/// <param name="difStream">A stream holding the table entries to read.</param>
	/// <param name="headerSize">The size of the header.</param>
	public SectorChainStore(Stream stream, ushort sectorShift, Stream difStream, int headerSize)
	{
        this.sectorShift = sectorShift;
        this.headerSize = headerSize;
        this.stream = stream;
        difStream.Position = 0;
		byte[] data = new byte[4];         
		
		while (difStream.Read(data, 0, 4) > 0)
            this.entries.Add(BitConverter.ToInt32(data, 0));         
	}

	/// <summary>
	/// This is an overloaded constructor, used when reading an existing file.
	/// </summary>
	/// <param name="difBlock">The locator that reads the table sectors of the compound file.</param>
	/// <param name="fileStream">The stream of the file we are reading.</param>
	/// <param name="cfp">The list of sectors that hold the table.</param>
	/// <param name="cfs">The stream that gives the sector size and shift.</param>
	public SectorChainStore(BlockLocator difBlock, Stream fileStream, 
		IntBlockList cfp, BlockStream cfs)
	{
		if(difBlock == null)
		{
			throw new ArgumentNullException();
		}

		if(fileStream == null)
		{
			throw new ArgumentNullException();
		}

        this.stream = difBlock.acgl();

		List<int> sectors = cfp.Values();

        int sectorSize = cfs.aaly();
        this.sectorShift = cfs.aamb();

		byte[] data = new byte[sectorSize];
		int[] nextBlock = new int[sectorSize>>2];
        this.headerSize = 512;

		int j = 0;
		int count = sectors.Count;
        while (j < count)
        {
            if (sectors[j] >= 0)
            {
                difBlock.acgn(data, 0, sectors[j], cfs);
                Buffer.BlockCopy(data, 0, nextBlock, 0, sectorSize);
                this.entries.AddRange(nextBlock);
            }
            j++;
        } 
	}
   
	/// <summary>
	/// Reads the whole chain of sectors that starts at the given sector.
	/// </summary>
    public byte[] ReadChain(System.IO.Stream xbatBlockStream, int offset, BlockLocator difBlock)
	{
		List<int> blockList;
		byte[] miniBlock;
		int blockCount;
		int localIndex;
		int miniBlockSize;
		int next;

        if (difBlock == null)
            throw new ArgumentNullException();

        if (xbatBlockStream == null)
            throw new ArgumentNullException();

        if (offset < 0)
            return null;
		
		// Create a List to store the XBAT entries we follow to get to the right spot
		blockList = new List<int>();

        difBlock.acgh();

		next = offset;
		
        // Navigate down the FAT chain to determine the chain location of content			
		while (next != -2)
		{
			if (next >= 0 && next < this.entries.Count && blockList.Count < this.entries.Count)
			{
				blockList.Add(next);
				next = this.entries[next];
			}
			else
				throw new ApplicationException();
		}			
		
		// Now construct the data block that constitutes this chained contents
		blockCount = blockList.Count;
		miniBlock = new byte[blockCount << sectorShift];
		miniBlockSize = 1 << sectorShift;
		localIndex = 0;
		for (int i = 0; i < blockCount; i++)
		{
			// Read the contents of the current sector into the buffer
            long dataOffset = this.GetSectorOffset(blockList[i]);
            xbatBlockStream.Position = dataOffset;
            xbatBlockStream.Read(miniBlock, localIndex, miniBlockSize);
			
			localIndex += miniBlockSize;
		}

		return miniBlock;
	}

	/// <summary>
	/// Returns a sector from the FAT list.
	/// </summary>
	internal int GetChainEntry(int index)
	{
		return this.entries[index];
	}

	/// <summary>
	/// Ends the chain at the given sector and frees the sectors that followed it.
	/// </summary>
	internal void FreeChain(int sectorIndex)
	{
		int currentValue = this.entries[sectorIndex];
		this.entries[sectorIndex] = -2;
	
		while (currentValue != -2)
		{
			sectorIndex = currentValue;
			currentValue = this.entries[sectorIndex];
			this.entries[sectorIndex] = -1;
            this.freeList.Add(sectorIndex);
		}
    }
	
	/// <summary>
	/// Allocates a chain of sectors in the FAT list, first from the free sectors, then by growing the stream.
	/// </summary>
	internal int AllocateFromFreeList(int startsector, int count)
	{
		if (count > 0)
		{
			int freeCount = this.freeList.Count;
			int fromFreeList = Math.Min(count, freeCount);
			int fromStream = count - fromFreeList;
			this.TakeFreeSectors(ref startsector, fromFreeList);
			int result = this.AppendSectors(ref startsector, fromStream);	
			this.entries[startsector] = -2;

            return result;
		}

        return startsector;
	}

	/// <summary>
	/// Releases a sector; the last sector is cut off the FAT list and the stream.
	/// </summary>
	internal void RemoveSectorAt(int firstFreeSector)
	{
		int count = this.entries.Count;
		if (firstFreeSector < 0)
			throw new ArgumentOutOfRangeException();
		
		if (firstFreeSector >= count)
			throw new ArgumentOutOfRangeException();

        if (firstFreeSector != count - 1)
        {
            this.entries[firstFreeSector] = -1;
            this.freeList.Add(firstFreeSector);
        }
        else
        {
            this.entries.RemoveAt(firstFreeSector);
            ShrinkStream();
        }
	}

	private void ShrinkStream()
	{
        long length = System.Math.Max(0, this.stream.Length - this.SectorSize());
        this.stream.SetLength(length);
	}

	private int AppendSectors(ref int sector, int maxFreeSectors)
	{
        int firstSector = sector;
        int previous = sector;
        sector = this.ExtendStream(maxFreeSectors);
        if (firstSector < 0)
            firstSector = sector;

        for (int i = 0; i < maxFreeSectors; i++)
        {
            this.entries.Add(sector + 1);
            if (previous >= 0)
                this.entries[previous] = sector;

            previous = sector;
            sector++;
        }

        sector--;
        this.entries[sector] = -2;

		return firstSector;
	}

	private int ExtendStream(int numberofblocks)
	{
        long position = this.stream.Length;
        this.stream.SetLength(position + (numberofblocks << sectorShift));

        return (int)((position - headerSize) >> sectorShift);
	}
	
	private int TakeFreeSectors(ref int sector, int maxFreeSectors)
	{
		int freeSector;
		int currentIndex;
		int result = sector;
        currentIndex = 0;
        while (currentIndex < maxFreeSectors)
		{
			freeSector = this.freeList[currentIndex];
			if (sector < 0)
				result = freeSector;
			else
				this.entries[sector] = freeSector;
			sector = freeSector;
			currentIndex ++;
		} 
		this.freeList.RemoveRange(0, maxFreeSectors);

		return result;
	}

	/// <summary>
	/// Save the SAT table to the defined stream.
	/// </summary>
    public void WriteChains(System.IO.Stream fileStream, IntBlockList cfp, BlockStream cfs)
	{
		int sectorSize = cfs.aaly();
        int numberofsectors = this.entries.Count;
        ushort sectorShift = cfs.aamb();
        int entriesPerSector = this.SectorSize() / 4;
        double val1 = (double)(entriesPerSector - 1) * numberofsectors - 109;
        double val2 = (double)(entriesPerSector - 1) * (entriesPerSector - 1) - 1;
		int difsectors = (int)System.Math.Ceiling(val1 / val2);

		cfs.aalx(difsectors);
		byte[] data = new byte[sectorSize];

		cfp.Reserve(difsectors, this);

		this.AllocateTableSectors(difsectors, cfp);

        int startOffset;

		// Write out all SAT sectors
		List<int> sectors = cfp.Values();
		startOffset=0;
		for (int i = 0; i < difsectors; i++)
		{				
			startOffset = this.FillEntryBlock(startOffset, data);
			int sectorNumber=sectors[i];
			long targetOffset = BlockLocator.acgn(sectorNumber, sectorShift);
			fileStream.Seek(targetOffset, System.IO.SeekOrigin.Begin);
			fileStream.Write(data, 0, sectorSize);
		}
	}

	private void AllocateTableSectors(int SatSectors, IntBlockList cfp)
	{
		if (cfp == null)
			throw new ArgumentNullException();
		
		List<int> difSectors = cfp.Values();
		int numberofsectors = difSectors.Count;

        int sectorID;
		for (int i = numberofsectors; i < SatSectors; i++)
		{
            sectorID = this.AllocateSector(-3);
			difSectors.Add(sectorID);
		}
	}

	private int FillEntryBlock(int startOffset, byte[] data)
	{
        int entryCount = this.entries.Count;
        int size = data.Length;
		
        byte[] nexsect;

		for(int i=0; i<size; i+=4)
		{
			if (entryCount > startOffset)
			{
				Buffer.BlockCopy(BitConverter.GetBytes(this.entries[startOffset]), 0, data, i, 4);
				// move on to the next entry of the sector allocation table
				startOffset++;
			}
			else
			{
                nexsect = BitConverter.GetBytes(-1);
				Buffer.BlockCopy(nexsect, 0, data, i, 4);
			}
		}

		return startOffset;
	}
	
	internal int AllocateSector(int sector)
	{
		int freesector;
		int fsectorlegth;
	    int lastIndex;

        fsectorlegth = this.freeList.Count;
        if (fsectorlegth > 0)
        {
            lastIndex = fsectorlegth - 1;
            freesector = this.freeList[lastIndex];
            this.freeList.RemoveAt(lastIndex);
            this.entries[freesector] = sector;
        }
        else
        {
            freesector = this.GrowStream();
            this.entries.Add(sector);
        }

        return freesector;
    }

	internal int GrowStream()
	{
		long position = this.stream.Length;
        int length = this.SectorSize();
        this.stream.SetLength(position + length);

        return (int)((position - headerSize) >> sectorShift);
    }

	internal void WriteChainTable(MemoryStream outputstream, int length)
	{
		if(outputstream == null)
			throw new ArgumentNullException();
		
		if(length <= 0)
			throw new ArgumentOutOfRangeException();
		
		// Compute the number of blocks in the SAT
		int totalEntries = this.entries.Count;
		int totalBlocks = (int)(System.Math.Ceiling((double)(totalEntries*4)/(double)length));
		
		// Preallocate a block buffer
		byte[] satBlockBuffer = new byte[length];
		
		// Determine the number of entries in a single buffer
		int entriesInBuffer = length/4;

        // Write the bytes from SAT list into steam buffer
		for(int i=0; i<totalBlocks; i++)
		{
			int offset = i*entriesInBuffer;
			this.FillEntryBlock(offset, satBlockBuffer);
			outputstream.Write(satBlockBuffer,0,length);
		}
	}
	
	internal long GetSectorOffset(int index)
	{
        return BlockLocator.acgn(index, sectorShift, headerSize);
	}

	internal int CountChainLength(int srcIndex)
	{
		int count;

        // Count the sectors along the chain
        count = 1;
        while ((srcIndex = this.GetChainEntry(srcIndex)) >= 0)
        {
            count++;
            if (count > this.entries.Count)
                throw new ApplicationException();
        }

        return count;
    }
}
