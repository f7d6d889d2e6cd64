using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

/// <summary> Fat (file allocation table) Support
/// </summary>
internal class SectorAllocator
{
	private const int FreeSector = -1;
	private const int EndOfChain = -2;
	private const int FatSector = -3;

	private ushort bigBlockSizeDetails;
	private System.IO.Stream _data;
	private int _offset;

	/// <summary> Size (in bytes) of a big block</summary>
	public int SectorSize
	{
		get
		{
			return 1 << bigBlockSizeDetails;
		}
	}

	/// <summary> all big block indices (in our case the blocks in the file)
	/// </summary>
	private List<int> _blocks = new List<int>();

	/// <summary> indices of blocks that were freed and can be used again
	/// </summary>
	private List<int> _available = new List<int>();

	/// <summary> create an empty FAT</summary>
	public SectorAllocator(System.IO.Stream data, ushort sectorSize, int offset)
	{
		_data = data;
		bigBlockSizeDetails = sectorSize;
		_offset = offset;
	}

	/// <summary> create the FAT from a stream of int values</summary>
	public SectorAllocator(System.IO.Stream data, ushort sectorSize, Stream xfat, int offset)
	{
		this._data = data;
		this.bigBlockSizeDetails = sectorSize;
		this._offset = offset;
		xfat.Position = 0;
		byte[] buffer4Read = new byte[4];
		while (xfat.Read(buffer4Read, 0, 4) > 0)
		{
			_blocks.Add(BitConverter.ToInt32(buffer4Read, 0));
		}
	}

	/// <summary> load the FAT from the sectors listed in the given chain</summary>
	public SectorAllocator(CompoundStorage ole, System.IO.Stream stream, SectorChain propertyTable, SectorHeader header)
	{
		if (ole == null)
		{
			throw new System.ArgumentNullException("regularBlocks = null");
		}
		if (stream == null)
		{
			throw new System.ArgumentNullException("regularBlocks = null");
		}
		this._data = ole.acfk();
		List<int> blocks = propertyTable.ibg();
		int length = header.aakv();
		this.bigBlockSizeDetails = header.aaky();

		byte[] bigBlock = new byte[length];

		int[] intArray = new int[length >> 2];
		_offset = 512;
		for (int j = 0; j < blocks.Count; j++)
		{
			int k = blocks[j];
			if (k < 0)
			{
				continue;
			}

			ole.acfm(bigBlock, 0, k, header);
			System.Buffer.BlockCopy(bigBlock, 0, intArray, 0, length);
			_blocks.AddRange(intArray);
		}
	}

	/// <summary> Reads all blocks of the chain that starts at the given block.</summary>
	/// <returns> the bytes of the chain, or null if the start block is negative
	/// </returns>
	public byte[] ReadSectors(System.IO.Stream _data, int startBlock, CompoundStorage ole)
	{
		if (_data == null)
		{
			throw new System.ArgumentNullException("stream = null ?!");
		}
		if (ole == null)
		{
			throw new System.ArgumentNullException("stream = null ?!");
		}
		if (startBlock < 0)
		{
			return null;
		}

		List<int> chain = new List<int>();
		ole.acfg();
		int block = startBlock;
		while (block != EndOfChain)
		{
			if (block < 0 || block >= _blocks.Count || chain.Count >= _blocks.Count)
			{
				throw new System.ApplicationException();
			}
			chain.Add(block);
			block = _blocks[block];
		}

		int count = chain.Count;
		byte[] bytes = new byte[count << bigBlockSizeDetails];
		int length = 1 << bigBlockSizeDetails;
		int offset = 0;

		for (int i = 0; i < count; i++)
		{
			long pos = SectorOffset(chain[i]);
			_data.Position = pos;
			_data.Read(bytes, offset, length);
			offset += length;
		}
		return bytes;
	}

	/// <summary>
	/// Works out what block follows the specified one.
	/// </summary>
	internal int GetNext(int offset)
	{
		return _blocks[offset];
	}

	/// <summary> Ends the chain at the given block and frees all blocks that followed it.</summary>
	internal void ReleaseChain(int index)
	{
		int next = _blocks[index];
		_blocks[index] = EndOfChain;
		while (next != EndOfChain)
		{
			index = next;
			next = _blocks[index];
			_blocks[index] = FreeSector;
			_available.Add(index);
		}
	}

	/// <summary> Appends the given number of blocks to the chain ending at the given block,
	/// using freed blocks first and extending the file for the rest.
	/// </summary>
	/// <returns> the given block, or the first block of the new chain if it was negative
	/// </returns>
	internal int ReuseFreeSectors(int block, int blockCount)
	{
		if (blockCount <= 0)
		{
			return block;
		}
		int availableCount = _available.Count;
		int reused = System.Math.Min(blockCount, availableCount);
		int appended = blockCount - reused;
		int first = LinkAvailableBlocks(ref block, reused);
		if (appended > 0)
		{
			int start = AppendBlocks(ref block, appended);
			if (first < 0)
			{
				first = start;
			}
		}
		_blocks[block] = EndOfChain;
		return first;
	}

	/// <summary> Removes the given block; the last block shrinks the file,
	/// any other is marked as free.
	/// </summary>
	internal void RemoveSector(int index)
	{
		int blockCount = _blocks.Count;
		if (index < 0 || index >= blockCount)
		{
			throw new System.ArgumentOutOfRangeException("index is out of bound");
		}
		if (index == blockCount - 1)
		{
			_blocks.RemoveAt(index);
			ShrinkFile();
			return;
		}
		_blocks[index] = FreeSector;
		_available.Add(index);
	}

	private void ShrinkFile()
	{
		long newSize = System.Math.Max(0L, _data.Length - SectorSize);
		_data.SetLength(newSize);
	}

	private int AppendBlocks(ref int block, int blockCount)
	{
		int first = block;
		int previous = block;
		block = ExtendFile(blockCount);
		if (first < 0)
		{
			first = block;
		}
		for (int i = 0; i < blockCount; i++)
		{
			_blocks.Add(block + 1);
			if (previous >= 0)
			{
				_blocks[previous] = block;
			}
			previous = block;
			block = block + 1;
		}
		block = block - 1;
		_blocks[block] = EndOfChain;
		return first;
	}

	private int ExtendFile(int blockCount)
	{
		long length = _data.Length;
		_data.SetLength(length + (blockCount << bigBlockSizeDetails));
		return (int)(length - _offset >> bigBlockSizeDetails);
	}

	private int LinkAvailableBlocks(ref int block, int blockCount)
	{
		int first = block;
		for (int i = 0; i < blockCount; i++)
		{
			int freeBlock = _available[i];
			if (block < 0)
			{
				first = freeBlock;
			}
			else
			{
				_blocks[block] = freeBlock;
			}
			block = freeBlock;
		}
		_available.RemoveRange(0, blockCount);
		return first;
	}

	/// <summary> Writes the FAT into its own blocks of the file.</summary>
	public void WriteSectors(System.IO.Stream stream, SectorChain fatChain, SectorHeader header)
	{
		int blockCount = _blocks.Count;
		int length = header.aakv();
		ushort sectorShift = header.aaky();
		int entriesPerBlock = SectorSize / 4;
		int limit = entriesPerBlock - 1;
		double numerator = (double)limit * (double)blockCount - 109d;
		double denominator = (double)limit * (double)limit - 1d;
		int fatBlockCount = (int)System.Math.Ceiling(numerator / denominator);
		header.aaku(fatBlockCount);
		byte[] block = new byte[length];
		fatChain.ibh(fatBlockCount, this);
		EnsureFatBlocks(fatBlockCount, fatChain);
		List<int> fatBlocks = fatChain.ibg();
		int offset = 0;
		for (int i = 0; i < fatBlockCount; i++)
		{
			offset = FillBlock(offset, block);
			int fatBlock = fatBlocks[i];
			long pos = CompoundStorage.acfm(fatBlock, sectorShift);
			stream.Seek(pos, System.IO.SeekOrigin.Begin);
			stream.Write(block, 0, length);
		}
	}

	private void EnsureFatBlocks(int fatBlockCount, SectorChain fatChain)
	{
		if (fatChain == null)
		{
			throw new System.ArgumentNullException("fatChain");
		}
		List<int> fatBlocks = fatChain.ibg();
		int existing = fatBlocks.Count;
		if (existing >= fatBlockCount)
		{
			return;
		}
		for (int i = existing; i < fatBlockCount; i++)
		{
			int newBlock = AllocateSector(FatSector);
			fatBlocks.Add(newBlock);
		}
	}

	/// <summary> Fills the block with FAT entries starting at the given offset,
	/// padding with free entries.
	/// </summary>
	/// <returns> the offset of the next entry to write
	/// </returns>
	private int FillBlock(int offset, byte[] block)
	{
		int blockCount = _blocks.Count;
		int limit = block.Length;
		int idx = 0;
		while (idx < limit && offset < blockCount)
		{
			System.Buffer.BlockCopy(BitConverter.GetBytes(_blocks[offset]), 0, block, idx, 4);
			idx += 4;
			offset++;
		}
		if (idx < limit)
		{
			byte[] intBuffer = BitConverter.GetBytes(-1);
			while (idx < limit)
			{
				System.Buffer.BlockCopy(intBuffer, 0, block, idx, 4);
				idx += 4;
			}
		}
		return offset;
	}

	/// <summary> Gets a block for the given entry value, reusing a freed block
	/// or extending the file.
	/// </summary>
	internal int AllocateSector(int value)
	{
		int block;
		int size = _available.Count;
		if (size <= 0)
		{
			block = AddSector();
			_blocks.Add(value);
		}
		else
		{
			int last = size - 1;
			block = _available[last];
			_available.RemoveAt(last);
			_blocks[block] = value;
		}
		return block;
	}

	/// <summary> Extends the file by one block and returns its index.</summary>
	internal int AddSector()
	{
		long length = _data.Length;
		int size = SectorSize;
		_data.SetLength(length + size);
		return (int)(length - _offset >> bigBlockSizeDetails);
	}

	/// <summary> Writes the FAT as blocks of the given size.</summary>
	internal void WriteFatTable(System.IO.MemoryStream _outPutStream, int BIG_BLOCK_SIZE)
	{
		if (_outPutStream == null)
		{
			throw new System.ArgumentNullException("_outPutStream");
		}
		if (BIG_BLOCK_SIZE <= 0)
		{
			throw new System.ArgumentOutOfRangeException("BIG_BLOCK_SIZE");
		}
		int blockCount = _blocks.Count;
		int totalBlockCount =
			(int)
				System.Math.Ceiling((double)(blockCount * 4) / (double)BIG_BLOCK_SIZE);
		byte[] _block = new byte[BIG_BLOCK_SIZE];
		int limit = BIG_BLOCK_SIZE / 4;
		for (int i = 0; i < totalBlockCount; i++)
		{
			int offset = i * limit;
			FillBlock(offset, _block);
			_outPutStream.Write(_block, 0, BIG_BLOCK_SIZE);
		}
	}

	internal long SectorOffset(int blockIndex)
	{
		return CompoundStorage.acfm(blockIndex, bigBlockSizeDetails, _offset);
	}

	/// <summary> Counts the blocks of the chain that starts at the given block.</summary>
	internal int CountChain(int block)
	{
		int count = 1;
		while ((block = GetNext(block)) >= 0)
		{
			count++;
			if (count > _blocks.Count)
			{
				throw new System.ApplicationException();
			}
		}
		return count;
	}
}
