using System;
using System.IO;
using System.Text;
using RenvoNex.Implementation.Parsing.Outlook.Storage.System;

/// <summary>
/// This class is used for parse or build structured storage.
/// </summary>
internal class StructuredStorageFile
{
	private const uint EndOfChain = 0xFFFFFFFE;
	private const uint NoStream = uint.MaxValue;
	private const int MiniSectorSize = 64;
	private const int DirectoryEntrySize = 128;

	private Stream file;
	private PstHeader header;
	private CompoundFileStorage sectors;
	private EntryList2 miniFat;
	private DirEntryList directoryEntries;
	private MemoryStream miniStream;
	private StreamStorage directory;

	/// <summary>
	/// Creates storage from file using guid.
	/// </summary>
	/// <param name="guid">Guid of message content.</param>
	public StructuredStorageFile(Guid guid)
			: this(new StreamStorage(guid)) {}

	/// <summary>
	/// Creates storage from <see cref="StreamStorage"/>.
	/// </summary>
	/// <param name="directory">File Directory.</param>
	public StructuredStorageFile(StreamStorage directory)
	{
		this.directory = directory;
	}

	/// <summary>
	/// Creates storage from file.
	/// </summary>
	/// <param name="path">File path.</param>
	public StructuredStorageFile(string path)
	{
		LoadFile(path);
	}

	/// <summary>
	/// Creates storage from <see cref="Stream"/>.
	/// </summary>
	/// <param name="stream">Stream with data.</param>
	public StructuredStorageFile(Stream stream)
	{
		Load(stream);
	}

	/// <summary>
	/// Loads data from storage file.
	/// </summary>
	/// <param name="path">Storage file path.</param>
	public void LoadFile(string path)
	{
		using (Stream stream = File.OpenRead(path))
		{
			Load(stream);
		}
	}

	/// <summary>
	/// Loads data from storage file.
	/// </summary>
	/// <param name="stream">Storage stream.</param>
	public void Load(Stream stream)
	{
		file = stream;
		file.Position = 0;

		header = new PstHeader(new BinaryReader(file, Encoding.Unicode));
		sectors = new CompoundFileStorage(file, header);
		sectors.ReadDirectory();

		miniFat = new EntryList2(ExtractStream(header.AmapBlockOffset, header.FileSize, true));

		Parse();

		DirEntry rootEntry = directoryEntries.Get(0u);

		if (rootEntry.StartSector != NoStream)
		{
			miniStream = ExtractStream(rootEntry.StartSector, GetStreamSize(rootEntry), true);
		}

		ReadEntry(rootEntry, null);
	}

	/// <summary>
	/// Saves to file.
	/// </summary>
	/// <param name="path">Path to file.</param>
	public void SaveFile(string path)
	{
		using (Stream stream = File.Create(path))
		{
			Save(stream);
		}
	}

	/// <summary>
	/// Saves to stream.
	/// </summary>
	/// <param name="stream">Stream with data.</param>
	public void Save(Stream stream)
	{
		BlockSizing.SetActiveSize(BlockSizing.Size.Version3);

		file = stream;

		file.Position = BlockSizing.GetActiveSize();
		header = new PstHeader();
		sectors = new CompoundFileStorage(file, header);
		miniFat = new EntryList2();

		miniStream = new MemoryStream();
		directoryEntries = new DirEntryList();

		Generate(directory, null);

		if (miniStream.Length > 0)
		{
			directoryEntries.Get(0u).StartSector = InsertStream(miniStream, true);
			directoryEntries.Get(0u).StreamSize = miniStream.Length;
			header.AmapBlockOffset = InsertStream(miniFat.GetStream(), true, out header.BlockCount);
		}
		else
		{
			header.AmapBlockOffset = EndOfChain;
		}

		header.RootBTreeOffset = InsertStream(directoryEntries.Serialize(), true);
		sectors.WriteDirectory();
		file.Position = 0;

		header.WriteHeader(new BinaryWriter(file, Encoding.Unicode));
		file.Position = file.Length;
	}

	/// <summary>
	/// Gets generated <see cref="StreamStorage"/>.
	/// </summary>
	public StreamStorage Root
	{
		get { return directory; }
	}

	/// <summary>
	/// Gets the sector storage of the file.
	/// </summary>
	internal CompoundFileStorage PageMap
	{
		get { return sectors; }
	}

	/// <summary>
	/// Generates <see cref="DirEntry"/>s from <see cref="StreamStorage"/>.
	/// </summary>
	/// <param name="directory">Directory class.</param>
	/// <param name="entry">Entry associated with directory class.</param>
	private void Generate(StreamStorage directory, DirEntry entry)
	{
		if (entry == null)
		{
			entry = new DirEntry("Root Entry", true, directory.StorageId);
			directoryEntries.Add(entry);
		}

		if (directory.Count > 0)
		{
			entry.ChildId = (uint)directoryEntries.Count;
		}

		for (int i = 0; i < directory.Count; i++)
		{
			DirEntry directoryEntry = null;

			string key = directory.GetKey(i) as string;
			object value = directory.GetByIndex(i);

			if (value is StreamStorage)
			{
				StreamStorage subMemory = value as StreamStorage;

				directoryEntry = new DirEntry(key, false, subMemory.StorageId);

				directoryEntries.Add(directoryEntry);

				Generate(subMemory, directoryEntry);
			}
			else if (value is MemoryStream)
			{
				MemoryStream memoryStream = value as MemoryStream;

				directoryEntry = new DirEntry(
					key,
					DirEntryType.Stream,
					memoryStream.Length);

				directoryEntries.Add(directoryEntry);

				directoryEntry.StartSector = InsertStream(memoryStream, false);
			}
			else
			{
				throw new InvalidOperationException("None object in memory storage.");
			}

			if (i < directory.Count - 1)
			{
				directoryEntry.RightSiblingId = (uint)directoryEntries.Count;
			}
		}
	}

	/// <summary>
	/// Inserts stream in file or mini stream and fills it with zero bytes up to the block boundary.
	/// </summary>
	/// <param name="stream">Input stream.</param>
	/// <param name="isLongStream">If true, stream is written to sectors.</param>
	/// <param name="blockCount">Number of blocks occupied by the stream.</param>
	/// <returns>Index of the first block of inserted stream.</returns>
	private uint InsertStream(MemoryStream stream, bool isLongStream, out int blockCount)
	{
		blockCount = 0;

		if (stream.Length == 0)
			return EndOfChain;

		bool isLong = header.IsBeyondFileSizeLimit(stream.Length) || isLongStream;
		EntryList2 table = isLong ? sectors : miniFat;
		Stream target = isLong ? file : miniStream;
		int blockSize = isLong ? BlockSizing.GetActiveSize() : MiniSectorSize;

		uint startIndex = BlockSizing.ToBlockIndex(target.Position, isLong);

		stream.Position = 0;

		ArgumentGuard.CopyStream(stream, target);
		ArgumentGuard.PadStream(target, blockSize);

		blockCount = ArgumentGuard.GetBlockCount(stream.Length, blockSize);

		for (uint i = 1; i < blockCount; i++)
		{
			table.Add(startIndex + i);
		}

		table.Add(EndOfChain);

		return startIndex;
	}

	/// <summary>
	/// Inserts stream in file or mini stream.
	/// </summary>
	/// <param name="stream">Input stream.</param>
	/// <param name="isLongStream">If true, stream is written to sectors.</param>
	/// <returns>Index of the first block of inserted stream.</returns>
	private uint InsertStream(MemoryStream stream, bool isLongStream)
	{
		int blockCount;

		return InsertStream(stream, isLongStream, out blockCount);
	}

	/// <summary>
	/// Parses directory.
	/// </summary>
	private void Parse()
	{
		directoryEntries = new DirEntryList();

		BinaryReader reader = new BinaryReader(file, Encoding.Unicode);
		int length          = BlockSizing.GetActiveSize() / DirectoryEntrySize;

		uint nextBlock = header.RootBTreeOffset;
		long maxBlocks = file.Length / BlockSizing.GetActiveSize() + 1;
		long visitedBlocks = 0;

		while (nextBlock != EndOfChain)
		{
			if (++visitedBlocks > maxBlocks)
			{
				throw new InvalidOperationException("Structured storage.");
			}

			file.Position = BlockSizing.ToFileOffset(nextBlock, true);

			for (int i = 0; i < length; i++)
			{
				directoryEntries.Add(new DirEntry(reader));
			}

			nextBlock = sectors.GetNextBlockIndex(nextBlock);
		}
	}

	/// <summary>
	/// Extracts stream
	/// </summary>
	/// <param name="startSecID">Star index in FAT.</param>
	/// <param name="size">Stream length.</param>
	/// <param name="isLongStream">If true, stream extracts from sector.</param>
	/// <returns>Extracted stream.</returns>
	private MemoryStream ExtractStream(uint startSecID, int size, bool isLongStream)
	{
		MemoryStream memory = new MemoryStream(size);
		memory.SetLength(size);

		bool isLong = header.IsBeyondFileSizeLimit(size) || isLongStream;
		EntryList2 table = isLong ? sectors : miniFat;
		Stream baseStream = isLong ? file : miniStream;
		int sectorSize = isLong ? BlockSizing.GetActiveSize() : MiniSectorSize;

		int sizeTail = 0;
		long position = baseStream.Position;
		uint nextBlock = startSecID;

		while (nextBlock != EndOfChain)
		{
			long blockPosition = BlockSizing.ToFileOffset(nextBlock, isLong);

			if (position != blockPosition)
			{
				baseStream.Position = position = blockPosition;
			}

			int remaining = size - sizeTail;

			if (remaining == 0)
				break;

			int cur = Math.Min(sectorSize, remaining);

			baseStream.Read(memory.GetBuffer(), sizeTail, cur);

			sizeTail += cur;
			position += cur;
			nextBlock = table.GetNextBlockIndex(nextBlock);
		}

		return memory;
	}

	/// <summary>
	/// Gets the stream size of a directory entry, which cannot exceed the file length.
	/// </summary>
	/// <param name="entry">Directory entry.</param>
	/// <returns>Stream length.</returns>
	private int GetStreamSize(DirEntry entry)
	{
		if (entry.StreamSize < 0 || entry.StreamSize > file.Length)
		{
			throw new InvalidOperationException("Structured storage.");
		}

		return (int)entry.StreamSize;
	}

	/// <summary>
	/// Builds <see cref="StreamStorage"/> tree from directory entry and its siblings.
	/// </summary>
	/// <param name="entry">Directory entry.</param>
	/// <param name="parent">Storage that receives the entry.</param>
	private void ReadEntry(DirEntry entry, StreamStorage parent)
	{
		if (entry.IsFlagged)
			return;

		entry.IsFlagged = true;

		switch (entry.EntryType)
		{
			case DirEntryType.Root:
			case DirEntryType.Storage:
				StreamStorage storage = new StreamStorage(entry.ClassId);

				if (entry.EntryType == DirEntryType.Root)
				{
					directory = storage;
				}
				else
				{
					parent.AddStorage(entry.Name, storage);
				}

				DirEntry child = directoryEntries.GetOrNull(entry.ChildId);

				if (child != null)
				{
					ReadEntry(child, storage);
				}
				break;
			case DirEntryType.Stream:
				parent.AddStream(entry.Name, ExtractStream(
											entry.StartSector,
											GetStreamSize(entry),
											false));
				break;
			default:
				throw new InvalidOperationException("Structured storage.");
		}

		DirEntry left = directoryEntries.GetOrNull(entry.LeftSiblingId);

		if (left != null)
		{
			ReadEntry(left, parent);
		}

		DirEntry right = directoryEntries.GetOrNull(entry.RightSiblingId);

		if (right != null)
		{
			ReadEntry(right, parent);
		}
	}
}
