/*
 * Converts between a compound-file byte layout and an in-memory tree of StreamStorage objects.
 * Loading reads the header, the FAT, the mini FAT and the directory, then the root's mini stream,
 * and then walks the directory tree to rebuild the storages. Saving leaves the first block free
 * and writes every stream while building the directory. It then writes the mini stream, mini FAT,
 * directory and FAT, and writes the header at offset 0 last. The stream, header, tables, directory
 * and mini stream fields are replaced on each load or save and shared by the helper methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal class CompoundFile
{
	private const uint EndOfChain = 4294967294u;

	private Stream stream;

	private CompoundFileHeader header;

	private StreamRecordTable fat;

	private ItemCollection3 miniFat;

	private DirectoryEntries directory;

	private MemoryStream miniStream;

	private StreamStorage rootStorage;

	public CompoundFile(Guid id)
		: this(new StreamStorage(id))
	{
	}

	public CompoundFile(StreamStorage storage)
	{
		rootStorage = storage;
	}

	public CompoundFile(string path)
	{
		LoadFromFile(path);
	}

	public CompoundFile(Stream input)
	{
		LoadFromStream(input);
	}

	public void LoadFromFile(string path)
	{
		Stream input = File.OpenRead(path);
		try
		{
			LoadFromStream(input);
		}
		finally
		{
			if (input != null)
			{
				input.Dispose();
			}
		}
	}

	public void LoadFromStream(Stream input)
	{
		stream = input;
		stream.Position = 0L;
		header = new CompoundFileHeader(new BinaryReader(stream, Encoding.Unicode));
		fat = new StreamRecordTable(stream, header);
		fat.ReadItems();
		// The mini FAT is read through the regular FAT (largeBlocks true). It must be ready before
		// any small stream is read.
		miniFat = new ItemCollection3(ReadStream(header.firstMiniFatSector, header.MiniFatByteLength(), true));
		ReadDirectory();
		DirectoryEntry2 root = directory.GetEntry(0u);
		// uint.MaxValue on the root's start sector means there is no mini stream. Small-stream
		// reads need miniStream to be loaded before LoadEntry runs.
		if (root.StartSector != uint.MaxValue)
		{
			miniStream = ReadStream(root.StartSector, (int)root.StreamSize, true);
		}
		LoadEntry(root, null);
	}

	public void SaveToFile(string path)
	{
		Stream output = File.Create(path);
		try
		{
			SaveToStream(output);
		}
		finally
		{
			if (output != null)
			{
				output.Dispose();
			}
		}
	}

	public void SaveToStream(Stream output)
	{
		BlockMath.SetBlockSize(BlockMath.BlockSize.Size512);
		stream = output;
		// The first block is skipped here and filled by the header at the end. The header's sector
		// fields are only known once everything else is written.
		stream.Position = BlockMath.BlockSize;
		header = new CompoundFileHeader();
		fat = new StreamRecordTable(stream, header);
		miniFat = new ItemCollection3();
		miniStream = new MemoryStream();
		directory = new DirectoryEntries();
		WriteStorage(rootStorage, null);
		if (miniStream.Length > 0L)
		{
			// The mini stream is stored as an ordinary large-block stream, with its chain start
			// recorded on root entry 0. The mini FAT is written after it and its sector count goes
			// into the header.
			directory.GetEntry(0u).StartSector = WriteStream(miniStream, true);
			directory.GetEntry(0u).StreamSize = miniStream.Length;
			header.firstMiniFatSector = WriteStream(miniFat.ToStream(), true, out header.miniFatSectorCount);
		}
		else
		{
			header.firstMiniFatSector = EndOfChain;
		}
		// The directory is serialized after every StartSector, including the root's, has been set.
		// The FAT is flushed after that, once all chains have been appended.
		header.firstDirectorySector = WriteStream(directory.ToStream(), true);
		fat.WriteItems();
		stream.Position = 0L;
		header.Write(new BinaryWriter(stream, Encoding.Unicode));
		stream.Position = stream.Length;
	}

	public StreamStorage RootStorage()
	{
		return rootStorage;
	}

	internal StreamRecordTable Allocator()
	{
		return fat;
	}

	private void WriteStorage(StreamStorage storage, DirectoryEntry2 parent)
	{
		if (parent == null)
		{
			parent = new DirectoryEntry2("Root Entry", true, storage.GetId());
			directory.Add(parent);
		}
		if (storage.Count > 0)
		{
			// The first child takes the next directory index, because it is added right after this
			// point.
			parent.ChildId = (uint)directory.Count;
		}
		for (int i = 0; i < storage.Count; i++)
		{
			DirectoryEntry2 entry = null;
			string key = storage.GetKey(i) as string;
			object value = storage.GetByIndex(i);
			if (value is StreamStorage)
			{
				StreamStorage childStorage = value as StreamStorage;
				entry = new DirectoryEntry2(key, false, childStorage.GetId());
				directory.Add(entry);
				WriteStorage(childStorage, entry);
			}
			else if (value is MemoryStream)
			{
				MemoryStream memoryStream = value as MemoryStream;
				entry = new DirectoryEntry2(key, ResponseFormat.Stream, memoryStream.Length);
				directory.Add(entry);
				entry.StartSector = WriteStream(memoryStream, false);
			}
			else
			{
				throw new InvalidOperationException("None object in memory storage.");
			}
			if (i < storage.Count - 1)
			{
				// Read after the entry and, for a storage, all of its descendants have been added.
				// It therefore names the index the next sibling will get, so siblings form a chain
				// linked only to the right.
				entry.RightSiblingId = (uint)directory.Count;
			}
		}
	}

	private uint WriteStream(MemoryStream data, bool largeBlocks, out int blockCount)
	{
		blockCount = 0;
		if (data.Length == 0L)
		{
			return EndOfChain;
		}
		// The size check can force large blocks even when the caller asked for small ones, but
		// never the reverse.
		bool useLargeBlocks = header.IsLargeStream(data.Length) || largeBlocks;
		ItemCollection3 table;
		Stream target;
		int blockSize;
		if (useLargeBlocks)
		{
			table = fat;
			target = stream;
			blockSize = BlockMath.BlockSize;
		}
		else
		{
			table = miniFat;
			target = miniStream;
			blockSize = 64;
		}
		// The first block comes from the target's position before the copy. Padding to a block
		// boundary keeps the next stream block-aligned.
		uint firstBlock = BlockMath.OffsetToBlock(target.Position, useLargeBlocks);
		data.Position = 0L;
		BinaryHelper.CopyStream(data, target);
		BinaryHelper.AlignStreamPosition(target, blockSize);
		blockCount = BinaryHelper.FloorQuotient(data.Length, blockSize);
		// Appends links for contiguous blocks, each pointing to the next, and ends with
		// EndOfChain. For example, blockCount 3 at firstBlock 10 appends 11, 12, EndOfChain.
		for (uint index = 1u; index < blockCount; index++)
		{
			table.Add(firstBlock + index);
		}
		table.Add(EndOfChain);
		return firstBlock;
	}

	private uint WriteStream(MemoryStream data, bool largeBlocks)
	{
		int blockCount;
		return WriteStream(data, largeBlocks, out blockCount);
	}

	private void ReadDirectory()
	{
		directory = new DirectoryEntries();
		BinaryReader binaryReader = new BinaryReader(stream, Encoding.Unicode);
		// Each directory entry is 128 bytes, so a 512-byte block holds 4 entries.
		int entriesPerBlock = BlockMath.BlockSize / 128;
		uint sector = header.firstDirectorySector;
		HashSet<uint> visited = new HashSet<uint>();
		while (sector != EndOfChain)
		{
			// A sector seen twice means the chain loops, so loading fails instead of reading
			// forever.
			if (!visited.Add(sector))
			{
				throw new InvalidOperationException("Structured storage.");
			}
			stream.Position = BlockMath.BlockToOffset(sector, true);
			for (int i = 0; i < entriesPerBlock; i++)
			{
				directory.Add(new DirectoryEntry2(binaryReader));
			}
			sector = fat.GetNext(sector);
		}
	}

	private MemoryStream ReadStream(uint startSector, int length, bool largeBlocks)
	{
		bool useLargeBlocks = header.IsLargeStream(length) || largeBlocks;
		ItemCollection3 table;
		Stream source;
		int blockSize;
		if (useLargeBlocks)
		{
			table = fat;
			source = stream;
			blockSize = BlockMath.BlockSize;
		}
		else
		{
			table = miniFat;
			source = miniStream;
			blockSize = 64;
		}
		// For large blocks the limit is the whole file length, and for small ones it is the mini
		// stream length.
		if (length < 0 || length > source.Length)
		{
			throw new InvalidOperationException("Structured storage.");
		}
		MemoryStream memoryStream = new MemoryStream(length);
		// The buffer is sized to the exact length up front. If the chain ends early, the bytes not
		// yet read stay zero.
		memoryStream.SetLength(length);
		int offset = 0;
		long position = source.Position;
		uint sector = startSector;
		while (sector != EndOfChain)
		{
			long sectorOffset = BlockMath.BlockToOffset(sector, useLargeBlocks);
			// The source is only repositioned when the next sector is not contiguous with the
			// previous read.
			if (position != sectorOffset)
			{
				source.Position = position = sectorOffset;
			}
			int remaining = length - offset;
			// Reading stops once length bytes are copied, even if the chain goes on. The last
			// block may be read only partly.
			if (remaining == 0)
			{
				break;
			}
			int count = Math.Min(blockSize, remaining);
			source.Read(memoryStream.GetBuffer(), offset, count);
			offset += count;
			position += count;
			sector = table.GetNext(sector);
		}
		return memoryStream;
	}

	private void LoadEntry(DirectoryEntry2 entry, StreamStorage parent)
	{
		// IsModified serves as a visited mark, so an entry reached twice (or through a cycle) is
		// loaded only once.
		if (entry.IsModified)
		{
			return;
		}
		entry.IsModified = true;
		switch (entry.Type)
		{
		case ResponseFormat.Storage:
		case ResponseFormat.Root:
		{
			StreamStorage storage = new StreamStorage(entry.ClassId);
			if (entry.Type != ResponseFormat.Root)
			{
				parent.AddStorage(entry.Name, storage);
			}
			else
			{
				rootStorage = storage;
			}
			// The child subtree is loaded into the new storage, while the siblings below stay in
			// the current parent.
			DirectoryEntry2 child = directory.FindEntry(entry.ChildId);
			if (child != null)
			{
				LoadEntry(child, storage);
			}
			break;
		}
		case ResponseFormat.Stream:
			// largeBlocks is false, so the stream's size alone decides between the mini stream and
			// regular sectors.
			parent.AddStream(entry.Name, ReadStream(entry.StartSector, (int)entry.StreamSize, false));
			break;
		default:
			throw new InvalidOperationException("Structured storage.");
		}
		// The order is the entry, then its left subtree, then its right one. Storages and streams
		// are added to the parent in that order.
		DirectoryEntry2 left = directory.FindEntry(entry.LeftSiblingId);
		if (left != null)
		{
			LoadEntry(left, parent);
		}
		DirectoryEntry2 right = directory.FindEntry(entry.RightSiblingId);
		if (right != null)
		{
			LoadEntry(right, parent);
		}
	}
}
