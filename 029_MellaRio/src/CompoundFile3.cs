/*
 * Reads and writes a sector-based compound file: a 512-byte header, a sector allocation table, a
 * mini table for small streams, a directory of entries, and stream data stored as chains of
 * sectors. Loading reads the header, the allocation table, the mini table and the directory in
 * that order, and then turns the directory tree into a StreamCollection. Saving walks a
 * StreamCollection, writes stream data and builds the tables and directory as it goes, and writes
 * the header last. Small streams go into an in-memory mini stream, which is written out as one
 * chain owned by the root entry.
 */
using System;
using System.IO;
using System.Text;

internal class CompoundFile3
{
	private const uint EndOfChain = 0xFFFFFFFEu;

	private const string RootEntryName = "Root Entry";

	/// <summary>
	/// Reads four bytes and seeks back, so the caller's stream position is unchanged.
	/// </summary>
	public static bool IsCompoundFile(Stream stream)
	{
		long position = stream.Position;
		byte[] array = new byte[4];
		int num = stream.Read(array, 0, 4);
		stream.Position = position;
		return HasSignature(array, num);
	}

	/// <summary>
	/// Fails on fewer than four bytes, then compares each byte with the fixed signature.
	/// </summary>
	public static bool HasSignature(byte[] bytes, int length)
	{
		if (length < 4)
		{
			return false;
		}
		if (bytes[0] != 208)
		{
			return false;
		}
		if (bytes[1] != 207)
		{
			return false;
		}
		if (bytes[2] != 17)
		{
			return false;
		}
		if (bytes[3] != 224)
		{
			return false;
		}
		return true;
	}

	private Stream baseStream;

	private FileHeader3 header;

	private FatTable fat;

	private MiniFatTable miniFat;

	private NameTable2 directory;

	private MemoryStream miniStream;

	private StreamCollection root;

	public CompoundFile3(StreamCollection collection)
	{
		root = collection;
	}

	public CompoundFile3(Guid containerId)
		: this(new StreamCollection(containerId))
	{
	}

	/// <summary>
	/// Builds the collection tree at once because the file stream is closed when the constructor
	/// returns.
	/// </summary>
	public CompoundFile3(string fileName)
	{
		using (Stream stream = File.OpenRead(fileName))
		{
			Load(stream);
			LoadRoot();
		}
	}

	/// <summary>
	/// Does not build the tree; Root does that on first use, so the caller must keep the stream
	/// open.
	/// </summary>
	public CompoundFile3(Stream stream)
	{
		Load(stream);
	}

	/// <summary>
	/// The mini table is read from large sectors before the directory exists, because small-stream
	/// reads need the directory's root entry.
	/// </summary>
	private void Load(Stream stream)
	{
		baseStream = stream;
		baseStream.Position = 0L;
		header = new FileHeader3(new BinaryReader(baseStream, Encoding.Unicode));
		fat = new FatTable(baseStream, header);
		fat.Load();
		ValidateFat();
		miniFat = new MiniFatTable(ReadStream(header.MiniFatStart, header.MiniFatSize(), header.MiniFatSize(), true));
		ReadDirectory();
	}

	/// <summary>
	/// Throws when the first ten entries, or all of them if there are fewer, are zero; an empty
	/// table also throws because the loop never runs.
	/// </summary>
	private void ValidateFat()
	{
		int num = Math.Min(10, fat.EntryCount());
		for (uint num2 = 0u; num2 < num; num2++)
		{
			if (fat[num2] != 0)
			{
				return;
			}
		}
		throw new InvalidOperationException("パイル?チェーンが互換性のない長さを持っています。");
	}

	public void SaveToFile(string fileName)
	{
		using (Stream stream = File.Create(fileName))
		{
			SaveToStream(stream);
		}
	}

	/// <summary>
	/// Writing starts at offset 512 to leave room for the header, which is written last because it
	/// holds start sectors known only after everything else is written.
	/// </summary>
	public void SaveToStream(Stream stream)
	{
		baseStream = stream;
		baseStream.Position = 512L;
		header = new FileHeader3();
		fat = new FatTable(baseStream, header);
		miniFat = new MiniFatTable();
		miniStream = new MemoryStream();
		directory = new NameTable2();
		WriteCollection(root, null);
		// Small streams were buffered into miniStream during the walk, so the mini stream and its
		// table can only be written now; entry 0 is the root entry, which owns the mini stream.
		if (miniStream.Length > 0)
		{
			directory[0u].StartSector = WriteStream(miniStream, true);
			directory[0u].Size = miniStream.Length;
			header.MiniFatStart = WriteStream(miniFat.GetStream(), true, out var sectorCount);
			header.MiniFatSectorCount = sectorCount;
		}
		else
		{
			header.MiniFatStart = EndOfChain;
		}
		// The directory is serialized last so that every entry already has its start sector.
		header.DirectoryStart = WriteStream(directory.Serialize(), true);
		fat.Save();
		baseStream.Position = 0L;
		header.Write(new BinaryWriter(baseStream, Encoding.Unicode));
		baseStream.Position = baseStream.Length;
	}

	/// <summary>
	/// The first child's index is the directory count before it is added, for example 1 when only
	/// the root is at index 0. Siblings are linked only through RightSibling, each pointing to the
	/// next entry to be added.
	/// </summary>
	private void WriteCollection(StreamCollection collection, DirectoryEntry parent)
	{
		if (parent == null)
		{
			parent = new DirectoryEntry(RootEntryName, true, collection.ContainerId);
			directory.Add(parent);
		}
		if (collection.Count > 0)
		{
			parent.Child = (uint)directory.Count();
		}
		DirectoryEntry entry = null;
		for (int i = 0; i < collection.Count; i++)
		{
			string text = collection.GetKey(i) as string;
			object byIndex = collection.GetByIndex(i);
			if (byIndex is StreamCollection)
			{
				StreamCollection childCollection = byIndex as StreamCollection;
				entry = new DirectoryEntry(text, false, childCollection.ContainerId);
				directory.Add(entry);
				WriteCollection(childCollection, entry);
			}
			else
			{
				if (!(byIndex is Stream))
				{
					throw new InvalidOperationException("無効な値?タイプ");
				}
				Stream stream = (Stream)byIndex;
				entry = new DirectoryEntry(text, ObjectType.stream, stream.Length);
				directory.Add(entry);
				entry.StartSector = WriteStream(stream, false);
			}
			if (i < collection.Count - 1)
			{
				entry.RightSibling = (uint)directory.Count();
			}
		}
	}

	/// <summary>
	/// Data is copied in one piece and padded to a whole sector, so the chain is consecutive
	/// numbers. For example, 1300 bytes in 512-byte sectors takes 3 sectors and appends
	/// firstSector+1, firstSector+2, then EndOfChain. Empty input writes nothing and returns
	/// EndOfChain.
	/// </summary>
	private uint WriteStream(Stream source, bool useLargeSectors, out int sectorCount)
	{
		sectorCount = 0;
		if (source.Length == 0L)
		{
			return EndOfChain;
		}
		bool isLarge = header.IsLargeStream(source.Length) || useLargeSectors;
		MiniFatTable table = isLarge ? fat : miniFat;
		Stream target = isLarge ? baseStream : miniStream;
		int sectorSize = isLarge ? 512 : 64;
		uint firstSector = SectorMath.OffsetToSector(target.Position, isLarge);
		source.Position = 0L;
		GeneralHelper.CopyStream(source, target);
		GeneralHelper.AlignStreamPosition(target, sectorSize);
		sectorCount = GeneralHelper.DivideRoundUp(source.Length, sectorSize);
		for (uint num = 1u; num < sectorCount; num++)
		{
			table.Append(firstSector + num);
		}
		table.Append(EndOfChain);
		return firstSector;
	}

	private uint WriteStream(Stream source, bool useLargeSectors)
	{
		return WriteStream(source, useLargeSectors, out var sectorCount);
	}

	private void ReadDirectory()
	{
		directory = new NameTable2();
		BinaryReader binaryReader = new BinaryReader(baseStream, Encoding.Unicode);
		int sectorsRead = 0;
		// Each directory sector is read as four entries, and the chain is followed through the
		// allocation table.
		for (uint num = header.DirectoryStart; num != EndOfChain; num = fat[num])
		{
			// Stops a looping chain once it has visited more sectors than the table has entries.
			if (++sectorsRead > fat.EntryCount())
			{
				throw new InvalidOperationException("Directory chain is longer than the allocation table.");
			}
			baseStream.Position = SectorMath.SectorToOffset(num, true);
			for (int i = 0; i < 4; i++)
			{
				directory.Add(new DirectoryEntry(binaryReader));
			}
		}
	}

	private MemoryStream ReadStream(uint startSector, int size, int maxLength, bool useLargeSectors)
	{
		if (size < 0)
		{
			throw new InvalidOperationException("Invalid stream size.");
		}
		// The result is capped at the smaller of size, maxLength and the source length.
		maxLength = Math.Min(size, maxLength);
		bool isLarge = useLargeSectors || header.IsLargeStream(size);
		if (!isLarge)
		{
			DirectoryEntry rootEntry = directory[0u];
			if (rootEntry.StartSector != uint.MaxValue && miniStream == null)
			{
				// The mini stream is loaded once, from the root entry's chain in large sectors.
				miniStream = ReadStream(rootEntry.StartSector, (int)rootEntry.Size, (int)rootEntry.Size, true);
			}
			if (header.MiniFatSize() == 0 || miniStream == null)
			{
				return new MemoryStream();
			}
		}
		MiniFatTable table = isLarge ? fat : miniFat;
		Stream source = isLarge ? baseStream : miniStream;
		maxLength = (int)Math.Max(0L, Math.Min(maxLength, source.Length));
		MemoryStream memoryStream = new MemoryStream(maxLength);
		// Setting the length first lets Read fill the buffer from GetBuffer directly.
		memoryStream.SetLength(maxLength);
		int sectorSize = isLarge ? 512 : 64;
		int offset = 0;
		long position = source.Position;
		uint sector = startSector;
		while (sector != EndOfChain)
		{
			long sectorOffset = SectorMath.SectorToOffset(sector, isLarge);
			// Seeks only when the next sector does not follow the last one read.
			if (position != sectorOffset)
			{
				source.Position = position = sectorOffset;
			}
			int remaining = maxLength - offset;
			if (remaining == 0)
			{
				break;
			}
			// The last sector is read only in part; for example, 100 bytes in 64-byte sectors
			// reads 64 and then 36.
			int count = Math.Min(sectorSize, remaining);
			source.Read(memoryStream.GetBuffer(), offset, count);
			offset += count;
			position += count;
			sector = table[sector];
		}
		return memoryStream;
	}

	public MemoryStream OpenStream(string name)
	{
		DirectoryEntry entry = directory.FindByName(name);
		if (entry == null)
		{
			throw new InvalidOperationException(string.Format("Storage {0} no eista.", name));
		}
		return ReadStream(entry.StartSector, (int)entry.Size, 512, false);
	}

	private void LoadRoot()
	{
		ReadEntry(directory[0u], null);
	}

	/// <summary>
	/// Visited stops endless loops when sibling or child links form a cycle.
	/// </summary>
	private void ReadEntry(DirectoryEntry entry, StreamCollection parent)
	{
		if (entry.Visited)
		{
			return;
		}
		entry.Visited = true;
		switch (entry.Type)
		{
		case ObjectType.empty:
			return;
		case ObjectType.storage:
		case ObjectType.root_storage:
		{
			StreamCollection collection = new StreamCollection(entry.ClassId);
			// The first root storage becomes Root; any other storage is added under its parent.
			if (entry.Type == ObjectType.root_storage && root == null)
			{
				root = collection;
			}
			else
			{
				parent.AddCollection(entry.Name, collection);
			}
			DirectoryEntry child = directory.TryGetAt(entry, entry.Child);
			if (child != null)
			{
				ReadEntry(child, collection);
			}
			break;
		}
		case ObjectType.stream:
			parent.AddStream(entry.Name, ReadStream(entry.StartSector, (int)entry.Size, (int)entry.Size, false));
			break;
		default:
			throw new InvalidOperationException("鐃緒申鐃溯申申申申鍛蓬崙鐃緒申申鐃緒申申絞申申申鐃緒申拓申申鐃緒申申申申申申申申申申申申申申申申");
		}
		// Siblings are added to the same parent as this entry, left side first, then right side.
		DirectoryEntry left = directory.TryGetAt(entry, entry.LeftSibling);
		if (left != null)
		{
			ReadEntry(left, parent);
		}
		DirectoryEntry right = directory.TryGetAt(entry, entry.RightSibling);
		if (right != null)
		{
			ReadEntry(right, parent);
		}
	}

	public bool ContainsStream(string name)
	{
		return directory.FindByName(name) != null;
	}

	public StreamCollection Root
	{
		get
		{
			if (root == null)
			{
				LoadRoot();
			}
			return root;
		}
	}

	internal FatTable Fat
	{
		get
		{
			return fat;
		}
	}
}
