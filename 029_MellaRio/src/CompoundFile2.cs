using System;
using System.IO;

/// <summary>
/// Class for reading and writing structured OLE files.
/// </summary>
internal class CompoundFile2 : IStreamContainer
{
	/// <summary>
	/// Name of root entry of document.
	/// </summary>
	private const string RootEntryName = "Root Entry";

	/// <summary>
	/// Stream holding the whole document.
	/// </summary>
	private Stream _baseStream;

	/// <summary>
	/// Document header.
	/// </summary>
	private CompoundFileHeader _header;

	/// <summary>
	/// Table of big sectors.
	/// </summary>
	private FatTable _sectors;

	/// <summary>
	/// Chain of allocation table records.
	/// </summary>
	private RecordChain _fat;

	/// <summary>
	/// Entries list.
	/// </summary>
	private DirectoryEntryList _directory;

	/// <summary>
	/// Storage of the root entry.
	/// </summary>
	private EntryStorage _rootStorage;

	/// <summary>
	/// Small block stream.
	/// </summary>
	private Stream _miniStream;

	/// <summary>
	/// Small block table stream.
	/// </summary>
	private Stream _miniFatStream;

	/// <summary>
	/// Table of small sectors.
	/// </summary>
	private FatTable _miniFat;

	/// <summary>
	/// Is the document modified?
	/// </summary>
	private bool _dirty;

	/// <summary>
	/// Returns header of document.
	/// </summary>
	internal CompoundFileHeader Header
	{
		get
		{
			return _header;
		}
	}

	/// <summary>
	/// Returns entry list.
	/// </summary>
	public DirectoryEntryList Directory
	{
		get
		{
			return _directory;
		}
	}

	/// <summary>
	/// Returns storage of the root entry.
	/// </summary>
	public IStringList RootStorage
	{
		get
		{
			return _rootStorage;
		}
	}

	/// <summary>
	/// Returns chain of allocation table records.
	/// </summary>
	internal RecordChain Fat
	{
		get
		{
			return _fat;
		}
	}

	/// <summary>
	/// Returns table of big sectors.
	/// </summary>
	internal FatTable Sectors
	{
		get
		{
			return _sectors;
		}
	}

	/// <summary>
	/// Returns stream of document.
	/// </summary>
	internal Stream BaseStream
	{
		get
		{
			return _baseStream;
		}
	}

	/// <summary>
	/// Sets and gets is document modified.
	/// </summary>
	internal bool IsDirty
	{
		get
		{
			return _dirty;
		}

		set
		{
			_dirty = value;
		}
	}

	/// <summary>
	/// Returns storage of the root entry.
	/// </summary>
	public IStringList Storage
	{
		get
		{
			return _rootStorage;
		}
	}

	/// <summary>
	/// Creates new instance of CompoundFile2 class.
	/// </summary>
	public CompoundFile2()
	{
		_baseStream = new MemoryStream();
		Initialize();
	}

	/// <summary>
	/// Creates new instance of CompoundFile2 class from stream.
	/// </summary>
	/// <param name="stream">Stream of file for read.</param>
	public CompoundFile2(Stream stream)
	{
		Load(stream);
	}

	/// <summary>
	/// Opens the document from file path, or creates a new file when hasFile is true.
	/// </summary>
	/// <param name="inputFilePath">Path of the file.</param>
	/// <param name="hasFile">True to create a new file, false to read an existing one.</param>
	public CompoundFile2(string inputFilePath, bool hasFile)
	{
		if (hasFile == false)
		{
			using (FileStream stream = new FileStream(inputFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				Load(stream);
			}
		}
		else
		{
			_baseStream = new FileStream(inputFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
			Initialize();
		}
	}

	/// <summary>
	/// Loads structured document from stream.
	/// </summary>
	/// <param name="stream">Stream of OLE document.</param>
	public void Load(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}

		long initialPosition = stream.Position;
		long length = stream.Length;

		int count = (int)(length - initialPosition);

		MemoryStream memory = new MemoryStream(count);
		memory.SetLength(count);

		stream.Read(memory.GetBuffer(), 0, count);

		memory.Position = 0;
		_baseStream = memory;

		_header = new CompoundFileHeader(_baseStream);
		_fat = new RecordChain(_baseStream, _header);
		_sectors = new FatTable(this, _baseStream, _fat, _header);

		byte[] records = _sectors.ReadChain(_baseStream, _header.TransactionSignature, this);

		_directory = new DirectoryEntryList(records);
		DirectoryEntry rootEntry = _directory.Entries[0];

		_rootStorage = new EntryStorage(this, rootEntry);

		int miniStreamStart = rootEntry.StartSector;
		if (miniStreamStart < 0)
		{
			return;
		}

		_miniStream = new MemoryStream(_sectors.ReadChain(_baseStream, miniStreamStart, this));
		_miniFatStream = new MemoryStream(_sectors.ReadChain(_baseStream, _header.FirstMiniFatSectorId, this));
		_miniFat = new FatTable(_miniStream, _header.MiniSectorShift, _miniFatStream, 0);

		_sectors.ReleaseSector(miniStreamStart);
		_sectors.ReleaseSector(_header.FirstMiniFatSectorId);
	}

	/// <summary>
	/// Initializes created document.
	/// </summary>
	private void Initialize()
	{
		_directory = new DirectoryEntryList();
		_rootStorage = new EntryStorage(this, RootEntryName, 0);

		_baseStream.SetLength(512);
		_header = new CompoundFileHeader();
		_fat = new RecordChain();

		DirectoryEntry rootEntry = _rootStorage.Entry;
		rootEntry.ObjectType = DirectoryEntry.EntryType.Root;
		_directory.SetEntry(rootEntry);

		_sectors = new FatTable(_baseStream, _header.SectorShift, 512);
	}

	/// <summary>
	/// Reads one sector from stream.
	/// </summary>
	internal void ReadSectorBytes(byte[] buffer, int offset, int sector, CompoundFileHeader header)
	{
		ushort sectorShift = header.SectorShift;
		int sectorSize = header.SectorSize;

		long position = SectorOffset(sector, sectorShift);

		_baseStream.Position = position;
		_baseStream.Read(buffer, offset, sectorSize);
	}

	/// <summary>
	/// Returns stream for reading.
	/// </summary>
	/// <param name="entry">Entry of the stream.</param>
	/// <returns>Stream with entry data, or null if entry is not a stream.</returns>
	internal Stream OpenStream(DirectoryEntry entry)
	{
		if (entry == null)
		{
			throw new ArgumentNullException("entry");
		}

		Stream result = null;

		if (entry.ObjectType == DirectoryEntry.EntryType.Stream)
		{
			FatTable table;
			Stream source;

			if (_miniFat != null && entry.StreamSize < _header.MiniStreamCutoffSize)
			{
				table = _miniFat;
				source = _miniStream;
			}
			else
			{
				table = _sectors;
				source = _baseStream;
			}

			byte[] buffer = table.ReadChain(source, entry.StartSector, this);

			if (buffer != null)
			{
				result = new MemoryStream(buffer);
			}
			else
			{
				result = new MemoryStream();
			}

			if (entry.StreamSize > result.Length)
			{
				result.Dispose();
				throw new InvalidDataException("Stream size exceeds the length of its sector chain.");
			}

			result.SetLength(entry.StreamSize);
		}

		return result;
	}

	/// <summary>
	/// Changes data in stream.
	/// </summary>
	/// <param name="entry">Entry of the stream.</param>
	/// <param name="fileStream">New data.</param>
	internal void WriteStream(DirectoryEntry entry, Stream fileStream)
	{
		if (entry == null)
		{
			throw new ArgumentNullException("entry");
		}

		if (fileStream.Length < _header.MiniStreamCutoffSize)
		{
			WriteSmallStreamData(entry, fileStream);
		}
		else
		{
			WriteBigStreamData(entry, fileStream);
		}

		entry.StreamSize = (uint)fileStream.Length;
	}

	private void WriteBigStreamData(DirectoryEntry entry, Stream fileStream)
	{
		// Get count for write.
		int sectorSize = _header.SectorSize;
		long entryLength = entry.StreamSize;
		long streamLength = fileStream.Length;

		int sizeOfWritedData = (int)Math.Ceiling((double)entryLength / (double)sectorSize);
		int count = (int)Math.Ceiling((double)streamLength / (double)sectorSize);

		// Write data.
		ResizeEntryChain(entry, sizeOfWritedData, count, _sectors);
		WriteChain(_baseStream, entry.StartSector, fileStream, _sectors);
	}

	private void WriteSmallStreamData(DirectoryEntry entry, Stream fileStream)
	{
		if (_miniStream == null)
			_miniStream = new MemoryStream();

		if (_miniFat == null)
			_miniFat = new FatTable(_miniStream, _header.MiniSectorShift, 0);

		int sectorSize = _miniFat.SectorSize();

		// Get count for write.
		long entryLength = entry.StreamSize;
		long streamLength = fileStream.Length;

		int sizeOfWritedData = (int)Math.Ceiling((double)entryLength / (double)sectorSize);
		int count = (int)Math.Ceiling((double)streamLength / (double)sectorSize);

		// Write data.
		ResizeEntryChain(entry, sizeOfWritedData, count, _miniFat);
		WriteChain(_miniStream, entry.StartSector, fileStream, _miniFat);
	}

	/// <summary>
	/// Writes the whole source stream into the sector chain.
	/// </summary>
	/// <param name="destinationStream">Stream holding the sectors.</param>
	/// <param name="sector">First sector of the chain.</param>
	/// <param name="sourceStream">Data for write.</param>
	/// <param name="table">Sector table of the chain.</param>
	private void WriteChain(Stream destinationStream, int sector, Stream sourceStream, FatTable table)
	{
		if (sourceStream == null)
		{
			throw new ArgumentNullException("sourceStream");
		}

		long position = table.GetSectorOffset(sector);
		int size = table.SectorSize();
		byte[] buffer = new byte[size];
		long sourcePosition = sourceStream.Position;

		sourceStream.Position = 0;

		int readedByte;
		while ((readedByte = sourceStream.Read(buffer, 0, size)) > 0)
		{
			destinationStream.Position = position;
			destinationStream.Write(buffer, 0, readedByte);

			sector = table.GetFatEntry(sector);
			if (sector < 0)
			{
				break;
			}

			position = table.GetSectorOffset(sector);
		}

		sourceStream.Position = sourcePosition;
	}

	/// <summary>
	/// Changes length of the chain of the entry.
	/// </summary>
	/// <param name="entry">Entry.</param>
	/// <param name="sizeOfWritedData">Count of blocks in the chain now.</param>
	/// <param name="count">Count of blocks needed.</param>
	/// <param name="table">Sector table of the chain.</param>
	private void ResizeEntryChain(DirectoryEntry entry, int sizeOfWritedData, int count, FatTable table)
	{
		if (sizeOfWritedData == count)
		{
			return;
		}

		int first;
		if (entry.CachedSector >= 0)
		{
			first = entry.CachedSector;
		}
		else
		{
			first = entry.StartSector;
		}

		int result = ResizeChain(first, sizeOfWritedData, count, table);

		if (first < 0)
		{
			entry.StartSector = result;
		}
	}

	/// <summary>
	/// Expands or shrinks a chain.
	/// </summary>
	/// <param name="first">First block of chain.</param>
	/// <param name="sizeOfWritedData">Count of blocks in the chain now.</param>
	/// <param name="count">Count of blocks needed.</param>
	/// <param name="table">Sector table of the chain.</param>
	/// <returns>First block of a new chain, the unchanged first block, or -1.</returns>
	private int ResizeChain(int first, int sizeOfWritedData, int count, FatTable table)
	{
		int result = -1;

		if (sizeOfWritedData == count)
		{
			result = first;
		}
		else if (sizeOfWritedData < count)
		{
			int next = first >= 0 ? table.GetFatEntry(first) : first;

			while (next >= 0)
			{
				first = next;
				next = table.GetFatEntry(first);
			}

			int newSectors = table.TakeFreeSectors(first, count - sizeOfWritedData);

			if (first < 0)
			{
				result = newSectors;
			}
		}
		else
		{
			for (int i = 0; i < count - 1; i++)
			{
				first = table.GetFatEntry(first);
			}

			table.ReleaseSector(first);
		}

		return result;
	}

	/// <summary>
	/// Returns offset of sector.
	/// </summary>
	/// <param name="index">Index of sector.</param>
	/// <param name="sectorShift">Shift of sector.</param>
	/// <returns>Offset of sector.</returns>
	[CLSCompliant(false)]
	public static long SectorOffset(int index, ushort sectorShift)
	{
		return ((long)index << sectorShift) + 512;
	}

	/// <summary>
	/// Returns offset of sector.
	/// </summary>
	/// <param name="index">Index of sector.</param>
	/// <param name="sectorShift">Shift of sector.</param>
	/// <param name="headerLength">Length of the header.</param>
	/// <returns>Offset of sector.</returns>
	[CLSCompliant(false)]
	public static long SectorOffsetWithin(int index, ushort sectorShift, int headerLength)
	{
		return ((long)index << sectorShift) + headerLength;
	}

	/// <summary>
	/// Checks is file compound.
	/// </summary>
	/// <param name="stream">Stream of file.</param>
	/// <returns>True if stream holds a compound file.</returns>
	public static bool IsCompoundFile(Stream stream)
	{
		return CompoundFileHeader.IsCompoundFileStream(stream);
	}

	/// <summary>
	/// Creates new entry and adds it to the entry list.
	/// </summary>
	internal DirectoryEntry CreateEntry(string name, DirectoryEntry.EntryType entryType)
	{
		DirectoryEntry result = new DirectoryEntry(name, entryType, _directory.Entries.Count);

		_directory.SetEntry(result);
		result.ModificationTime = result.CreationTime = DateTime.Now;

		return result;
	}

	/// <summary>
	/// Marks entry as removed.
	/// </summary>
	/// <param name="entry">Entry for remove.</param>
	internal void RemoveEntry(DirectoryEntry entry)
	{
		if (entry == null)
		{
			throw new ArgumentNullException("entry");
		}

		entry.ObjectType = DirectoryEntry.EntryType.Invalid;

		if (entry.ObjectType == DirectoryEntry.EntryType.Stream)
		{
			_sectors.ReleaseSector(entry.StartSector);
			entry.StartSector = -1;
		}
	}

	/// <summary>
	/// Reads data from stream.
	/// </summary>
	/// <param name="entry">Entry of the stream.</param>
	/// <param name="position">Position for reading.</param>
	/// <param name="buffer">Buffer for place for reads data.</param>
	/// <param name="count">Byte count for reading.</param>
	internal int ReadStreamData(DirectoryEntry entry, long position, byte[] buffer, int count)
	{
		throw new Exception("Not Wrote.");
	}

	/// <summary>
	/// Writes data into stream of entry at specified position.
	/// </summary>
	/// <param name="entry">Entry of the stream.</param>
	/// <param name="position">Position in the stream.</param>
	/// <param name="buffer">Data for write.</param>
	/// <param name="offset">Offset in buffer.</param>
	/// <param name="count">Byte count for write.</param>
	internal void WriteStreamData(DirectoryEntry entry, long position, byte[] buffer, int offset, int count)
	{
		int sectorSize = _header.SectorSize;
		long entryLength = entry.StreamSize;
		long newLength = position + count;

		int sizeOfWritedData = (int)Math.Ceiling((double)entryLength / (double)sectorSize);
		int blockCount = (int)Math.Ceiling((double)newLength / (double)sectorSize);

		if (blockCount > sizeOfWritedData)
		{
			ResizeEntryChain(entry, sizeOfWritedData, blockCount, _sectors);
		}

		int sector = entry.StartSector;
		int chainSectorSize = _sectors.SectorSize();
		int chainOffset = chainSectorSize;

		SeekSector(entry, position, ref chainOffset, ref sector);
		entry.CachedSector = sector;
		entry.CachedOffset = chainOffset;

		int offsetInSector = (int)(position % chainSectorSize);

		while (count > 0)
		{
			int size = Math.Min(count, chainSectorSize - offsetInSector);

			_baseStream.Position = _sectors.GetSectorOffset(sector) + offsetInSector;
			_baseStream.Write(buffer, offset, size);

			offsetInSector = 0;
			offset += size;
			count -= size;

			sector = _sectors.GetFatEntry(sector);
		}

		entry.StreamSize = (uint)Math.Max(entry.StreamSize, newLength);
	}

	/// <summary>
	/// Finds the sector of the chain which holds the position.
	/// </summary>
	private void SeekSector(DirectoryEntry entry, long position, ref int chainOffset, ref int sector)
	{
		int sectorSize = _sectors.SectorSize();

		if (entry.CachedSector >= 0)
		{
			int rest = (int)position % sectorSize;
			long sectorEnd;

			if (rest > 0)
			{
				sectorEnd = position + sectorSize - rest;
			}
			else
			{
				sectorEnd = position;
			}

			if (entry.CachedOffset > sectorEnd)
			{
				System.Diagnostics.Debugger.Break();
			}
			else
			{
				chainOffset = entry.CachedOffset;
				sector = entry.CachedSector;
			}
		}

		while (chainOffset <= position)
		{
			sector = _sectors.GetFatEntry(sector);
			chainOffset = chainOffset + sectorSize;
		}
	}

	/// <summary>
	/// Write changes into document stream.
	/// </summary>
	public void Commit()
	{
		_rootStorage.Commit();
		CommitMiniStream();
		CommitDirectory();

		_sectors.WriteFat(_baseStream, _fat, _header);
		_fat.SaveChain(_baseStream, _header);
		_header.WriteHeader(_baseStream);

		_baseStream.Position = 0;
	}

	/// <summary>
	/// Saves changes of document.
	/// </summary>
	/// <param name="stream">Stream for saving.</param>
	public void Save(Stream stream)
	{
		Commit();
		WriteBaseStream(stream);
	}

	/// <summary>
	/// Copies document stream into the stream.
	/// </summary>
	/// <param name="stream">Stream for saving.</param>
	private void WriteBaseStream(Stream stream)
	{
		MemoryStream memoryStream = _baseStream as MemoryStream;
		if (memoryStream != null)
		{
			memoryStream.WriteTo(stream);
			return;
		}

		byte[] buffer = new byte[32768];

		while (true)
		{
			int readedByte = _baseStream.Read(buffer, 0, 32768);
			if (readedByte <= 0)
			{
				break;
			}

			stream.Write(buffer, 0, readedByte);
		}
	}

	/// <summary>
	/// Commits changes in small block stream and its table.
	/// </summary>
	private void CommitMiniStream()
	{
		if (_miniStream == null || _miniStream.Length == 0)
		{
			return;
		}

		// Count of blocks need for root data.
		int count = (int)Math.Ceiling((double)_miniStream.Length / (double)_header.SectorSize);

		DirectoryEntry rootEntry = _directory.Entries[0];
		int first = rootEntry.StartSector;
		int sizeOfWritedData = (int)Math.Ceiling((double)rootEntry.StreamSize / (double)_sectors.SectorSize());

		first = ResizeChain(first, sizeOfWritedData, count, _sectors);

		// Write data for ROOT entry.
		WriteChain(_baseStream, first, _miniStream, _sectors);

		rootEntry = _directory.Entries[0];
		rootEntry.StartSector = first;
		rootEntry.StreamSize = (uint)_miniStream.Length;

		// Write small block table.
		MemoryStream stream = new MemoryStream();
		_miniFat.WriteFatSectors(stream, _header.SectorSize);

		count = (int)Math.Ceiling((double)stream.Length / (double)_header.SectorSize);
		first = ResizeChain(_header.FirstMiniFatSectorId, _header.MiniFatSectorCount, count, _sectors);

		WriteChain(_baseStream, first, stream, _sectors);

		_header.FirstMiniFatSectorId = first;
		_header.MiniFatSectorCount = count;
	}

	/// <summary>
	/// Commits changes in entries.
	/// </summary>
	private void CommitDirectory()
	{
		// Create MemoryStream with entries data.
		MemoryStream stream = new MemoryStream();
		_directory.WriteEntries(stream);

		// Count blocks for this data.
		int count = (int)Math.Ceiling((double)stream.Length / (double)_header.SectorSize);
		int first = _header.TransactionSignature;

		int sizeOfWritedData;
		if (first >= 0)
		{
			sizeOfWritedData = _sectors.CountChain(first);
		}
		else
		{
			sizeOfWritedData = 0;
		}

		// Expand chain for entries.
		int result = ResizeChain(first, sizeOfWritedData, count, _sectors);
		_header.TransactionSignature = result;
		first = result;

		WriteChain(_baseStream, first, stream, _sectors);
	}

	/// <summary>
	/// Saves document into file.
	/// </summary>
	/// <param name="path">Path of file.</param>
	public void SaveToFile(string path)
	{
		using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
		{
			Save(stream);
		}
	}

	/// <summary>
	/// Releases resources of document.
	/// </summary>
	public void Dispose()
	{
		if (_rootStorage != null)
		{
			_rootStorage.Dispose();
			_rootStorage = null;

			_baseStream.Dispose();
			_baseStream = null;

			_header = null;
			_sectors = null;
			_directory = null;
		}
	}
}
