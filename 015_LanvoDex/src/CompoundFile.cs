/*
 * Reads a compound file by loading its header, sector allocation table, mini table and directory
 * from a stream, then rebuilds the storage tree by walking directory entries and reading each
 * stream's bytes through its sector chain. Saving goes the other way: it flattens a storage tree
 * into directory entries and sector chains. Small streams go into a mini stream of 64-byte
 * sectors, and that mini stream is itself stored in 512-byte sectors. The header, tables,
 * directory and mini stream are shared fields. Loading must read the tables before the directory
 * and the directory before any small stream, and saving writes the header last.
 */
using System;
using System.IO;
using System.Text;

using LanvoDex.General.Paper.Base.FileSystem;

// Summary:
//    Reads and writes a compound file made of storages and streams.
internal class CompoundFile
{
	// Summary:
	//     Marks the end of a sector chain
	private const uint EndOfChain = 0xFFFFFFFE;

	/// <summary>
	/// Keeps the given tree for saving, and no stream or directory is read.
	/// </summary>
	public CompoundFile(Storage2 rootStorage)
	{
		this.root_storage = rootStorage;
	}
	//
	// Parameters:
	//   savedClsid:
	public CompoundFile(Guid savedClsid) : this(new Storage2(savedClsid))
	{
	}
	//
	// Parameters:
	//   fileName:
	public CompoundFile(string fileName)
	{
		// The file is closed when this block ends, so the root storage is loaded here rather than
		// left to the Root getter.
		using (Stream stmFile = System.IO.File.OpenRead(fileName))
		{
			this.IsLoadReader(stmFile);
			LoadRootStorage();
		}
	}

	// Parameters:
	//   streamFile:
	public CompoundFile(Stream streamFile)
	{
		// The root storage is not loaded here, and Root reads it later from this stream, so the
		// caller must keep the stream open and seekable until then.
		this.IsLoadReader(streamFile);
	}
	// Summary:
	//     Root storage, loaded on first access.
	public Storage2 Root
	{
		get
		{
			if (root_storage == null)
			{
				LoadRootStorage();
			}
			return root_storage;
		}
	}

	// Summary:
	//     Sector allocation table
	internal PageStreamWriter Fat
	{
		get
		{
			return fat;
		}
	}

	// Summary:
	//     Root storage for this CompoundFile
	private Storage2 root_storage;

	// Summary:
	//     Header in the compound file
	private StorageHeader header;

	// Summary:
	//     Fat in the compound file
	private PageStreamWriter fat;

	//
	private Stream baseStream;

	// Summary:
	//     Directory in the file
	private ObjectTable2 directory;

	// Summary:
	//     Mini fat in the compound file
	private UIntList miniFat;

	// Summary:
	//     Temporary mini stream in memory
	private MemoryStream ministream;

	//
	// Parameters:
	//   stm:
	public static bool IsCompoundFile(Stream stm)
	{
		// Saves and restores the position so the check leaves the stream where it was, which needs
		// a seekable stream.
		long i = stm.Position;
		byte[] data = new byte[4];
		int iCount = stm.Read(data, 0, 4);
		stm.Position = i;
		return HasCompoundSignature(data, iCount);
	}

	//
	// Parameters:
	//   data:
	//
	//   iCount:
	public static bool HasCompoundSignature(byte[] data, int iCount)
	{
		// A short read of fewer than four bytes counts as not a compound file.
		if (iCount < 4)
		{
			return false;
		}
		// The first four bytes must each match a fixed signature value.
		if (data[0] != 208)
		{
			return false;
		}
		if (data[1] != 207)
		{
			return false;
		}
		if (data[2] != 17)
		{
			return false;
		}
		return data[3] == 224;
	}

	//
	// Parameters:
	//   baseStream:
	private void IsLoadReader(Stream baseStream)
	{
		this.baseStream = baseStream;
		// Reading starts at offset 0 wherever the caller left the stream.
		this.baseStream.Position = 0;
		header = new StorageHeader(new BinaryReader(this.baseStream, Encoding.Unicode));
		fat = new PageStreamWriter(this.baseStream, header);
		fat.ReadEntries();
		// CheckFat runs before any chain is followed, so a table of zeros fails early.
		CheckFat();
		// The mini table is read through the main table (useFat true), which keeps ReadStreamByID
		// out of its small-stream branch, since that branch needs the directory and the directory
		// is not loaded yet.
		miniFat = new UIntList(ReadStreamByID(header.MiniFatSectorCount, header.FatSize, header.FatSize, true));
		// The directory is loaded last because small-stream reads use its entry 0 to find the mini
		// stream.
		LoadDirectory();
	}

	// Summary:
	//     Checks that one of the first entries of the allocation table is in use.
	private void CheckFat()
	{
		// Looks at no more than ten entries, and an empty table skips the loop and throws.
		int min = Math.Min(10, fat.Count);
		for (uint currentSID = 0; currentSID < min; currentSID++)
		{
			if (fat.GetNext(currentSID) != 0)
			{
				return;
			}
		}
		throw new InvalidOperationException(SR.BadCFStruct);
	}

	// Summary:
	//     Saves the compound file to a file.
	//
	// Parameters:
	//   fileName:
	public void Save(string fileName)
	{
		using (Stream stmFile = System.IO.File.Create(fileName))
		{
			SaveTo(stmFile);
		}
	}

	// Summary:
	//     Writes the root storage as a compound file into the stream.
	//
	// Parameters:
	//   stream:
	public void SaveTo(Stream stream)
	{
		baseStream = stream;
		// Leaves the first 512 bytes free for the header, which is written at the end once all
		// counts and start sectors are known.
		baseStream.Position = 512;
		header = new StorageHeader();
		fat = new PageStreamWriter(baseStream, header);
		miniFat = new UIntList();
		ministream = new MemoryStream();
		directory = new ObjectTable2();
		// Stream data is written while entries are built, so each entry's start sector is set
		// before the directory is serialized.
		AddDirEntries(root_storage, null);
		if (ministream.Length > 0)
		{
			// The mini stream is stored through the main table, and its start and length go into
			// entry 0, the root.
			directory.GetEntry(0).StartSector = WriteStream(ministream, true);
			directory.GetEntry(0).StreamSize = ministream.Length;
			int sectorCount;
			header.MiniFatSectorCount = WriteStream(miniFat.ToStream(), true, out sectorCount);
			header.FatSectorCount = sectorCount;
		}
		else
		{
			// With no small streams, the mini table field gets EndOfChain instead of a start
			// sector.
			header.MiniFatSectorCount = EndOfChain;
		}
		// The directory is serialized only after every start sector is set, and the allocation
		// table is written after it.
		header.MiniFatStartSector = WriteStream(directory.Serialize(), true);
		fat.WriteObjects();
		baseStream.Position = 0;
		header.Write(new BinaryWriter(baseStream, Encoding.Unicode));
		baseStream.Position = baseStream.Length;
	}

	// Summary:
	//     Adds directory entries for a storage and everything it holds.
	//
	// Parameters:
	//   storage:
	//
	//   parentEntry:
	private void AddDirEntries(Storage2 storage, DirectoryEntry parentEntry)
	{
		// Only the top-level call passes null, which creates the root entry at index 0.
		if (parentEntry == null)
		{
			parentEntry = new DirectoryEntry(SR.RootEntryName, true, storage.ClassId);
			directory.Add(parentEntry);
		}
		if (storage.Count > 0)
		{
			// The first child is the next entry added, so its index is the current count.
			parentEntry.ChildId = (uint)directory.Count;
		}
		for (int i = 0; i < storage.Count; i++)
		{
			string name = (string)storage.GetKey(i);
			object value = storage.GetByIndex(i);
			DirectoryEntry entry;
			if (value is Storage2)
			{
				Storage2 childStorage = (Storage2)value;
				entry = new DirectoryEntry(name, false, childStorage.ClassId);
				directory.Add(entry);
				// Recursion adds all descendants before the sibling link below is set.
				AddDirEntries(childStorage, entry);
			}
			else if (value is Stream)
			{
				Stream childStream = (Stream)value;
				entry = new DirectoryEntry(name, DirEntryType.Stream, childStream.Length);
				directory.Add(entry);
				// Passing useFat false lets small streams go into the mini stream.
				entry.StartSector = WriteStream(childStream, false);
			}
			else
			{
				// Any value other than a storage or a stream stops the save.
				throw new InvalidOperationException(SR.UnsupportedStgItem);
			}
			if (i < storage.Count - 1)
			{
				// Count now points past this entry's descendants to the next sibling. For example,
				// root 0 holding storage A with stream x, then stream B, gives A=1, A.ChildId=2,
				// x=2, A.RightSiblingId=3 and B=3.
				entry.RightSiblingId = (uint)directory.Count;
			}
		}
	}

	// Summary:
	//     Writes a stream into sectors and records its sector chain.
	//
	// Returns:
	//     The first sector of the chain
	private uint WriteStream(Stream stream, bool useFat, out int sectorCount)
	{
		sectorCount = 0;
		// An empty stream takes no sectors, and its chain is just EndOfChain.
		if (stream.Length == 0)
		{
			return EndOfChain;
		}
		// useFat forces the main table and 512-byte sectors even for small data.
		bool isLarge = header.IsLargeStream(stream.Length) || useFat;
		UIntList table = isLarge ? (UIntList)fat : miniFat;
		Stream target = isLarge ? baseStream : ministream;
		int sectorSize = isLarge ? 512 : 64;
		// The start sector comes from the target's current position, so the chain relies on each
		// write appending at the end.
		uint firstSector = SectorLayout.ToSectorIndex(target.Position, isLarge);
		stream.Position = 0;
		DataUtilities.CopyStream(stream, target);
		DataUtilities.ExtendStreamTo(target, sectorSize);
		sectorCount = DataUtilities.CountExactDivisions(stream.Length, sectorSize);
		// The chain assumes contiguous sectors: with sectorCount 3, the table gets firstSector+1,
		// firstSector+2, then EndOfChain.
		for (uint i = 1; i < sectorCount; i++)
		{
			table.Add(firstSector + i);
		}
		table.Add(EndOfChain);
		return firstSector;
	}

	private uint WriteStream(Stream stream, bool useFat)
	{
		int sectorCount;
		uint firstSector = WriteStream(stream, useFat, out sectorCount);
		return firstSector;
	}

	// Summary:
	//     Load Directory entries by following the directory sector chain.
	private void LoadDirectory()
	{
		directory = new ObjectTable2();
		BinaryReader reader = new BinaryReader(baseStream, Encoding.Unicode);
		uint sector = header.MiniFatStartSector;
		// The visited set stops a chain that loops back on itself.
		ObjectSet visited = new ObjectSet();
		while (sector != EndOfChain)
		{
			baseStream.Position = SectorLayout.ToByteOffset(sector, true);
			// Each directory sector holds four entries, read back to back.
			for (int i = 0; i < 4; i++)
			{
				directory.Add(new DirectoryEntry(reader));
			}
			visited.Add(sector);
			sector = fat.GetNext(sector);
			if (visited.Contains(sector))
			{
				throw new InvalidOperationException(SR.BadCFStruct);
			}
		}
	}

	// Summary:
	//     Read stream bytes
	//
	// Parameters:
	//   uintSid:
	//
	//   streamSize:
	//
	//   bufferSize:
	//
	//   useFat:
	//
	// Returns:
	//     memory stream
	private MemoryStream ReadStreamByID(uint uintSid, int streamSize, int bufferSize, bool useFat)
	{
		// Reads no more than bufferSize bytes even when the stream is longer, and a negative size
		// throws.
		bufferSize = Math.Min(streamSize, bufferSize);
		if (bufferSize < 0)
		{
			throw new InvalidOperationException(SR.BadCFStruct);
		}
		bool isLarge = useFat || header.IsLargeStream(streamSize);
		if (!isLarge)
		{
			DirectoryEntry rootEntry = directory.GetEntry(0);
			// The mini stream is loaded once, through the main table, from the chain of root entry
			// 0.
			if (rootEntry.StartSector != uint.MaxValue && ministream == null)
			{
				ministream = ReadStreamByID(rootEntry.StartSector, (int)rootEntry.StreamSize, (int)rootEntry.StreamSize, true);
			}
			if (header.FatSize == 0 || ministream == null)
			{
				return new MemoryStream();
			}
		}
		UIntList baseFat = isLarge ? (UIntList)fat : miniFat;
		Stream underline_stream = isLarge ? baseStream : ministream;
		// A request longer than the underlying stream is treated as a damaged file.
		if (bufferSize > underline_stream.Length)
		{
			throw new InvalidOperationException(SR.BadCFStruct);
		}
		MemoryStream sstm = new MemoryStream(bufferSize);
		sstm.SetLength(bufferSize);
		int bytesInASector = isLarge ? 512 : 64;
		int bytesRead = 0;
		long position = underline_stream.Position;
		uint sectorID = uintSid;
		// Stops at EndOfChain or uint.MaxValue, or once the buffer is full.
		while (sectorID != EndOfChain && sectorID != uint.MaxValue)
		{
			long sectorPosition = SectorLayout.ToByteOffset(sectorID, isLarge);
			// Seeks only when the next sector does not follow straight on from the last read.
			if (position != sectorPosition)
			{
				underline_stream.Position = position = sectorPosition;
			}
			int neededBytes = bufferSize - bytesRead;
			if (neededBytes == 0)
			{
				break;
			}
			// For example, 1100 bytes in 512-byte sectors are read as 512, 512 and 76.
			int count = Math.Min(bytesInASector, neededBytes);
			underline_stream.Read(sstm.GetBuffer(), bytesRead, count);
			bytesRead += count;
			position += count;
			sectorID = baseFat.GetNext(sectorID);
		}
		return sstm;
	}

	// Summary:
	//     Reads the beginning of a named stream.
	//
	// Parameters:
	//   name:
	public MemoryStream GetStream(string name)
	{
		DirectoryEntry stream = directory.FindByName(name);
		if (stream == null)
		{
			throw new InvalidOperationException(string.Format(SR.StmNotExist, name));
		}
		// Returns at most the first 512 bytes of the named stream.
		return ReadStreamByID(stream.StartSector, (int)stream.StreamSize, 512, false);
	}

	// Summary:
	//     Load the root storage from the root directory entry
	private void LoadRootStorage()
	{
		// Entry 0 is taken as the root entry.
		LoadDirEntry(directory.GetEntry(0), null);
	}

	//
	// Parameters:
	//   dirEntry:
	//
	//   parentStorage:
	private void LoadDirEntry(DirectoryEntry dirEntry, Storage2 parentStorage)
	{
		if (dirEntry.IsRoot)
		{
			return;
		}
		// IsRoot acts as a visited mark, so each entry is loaded once even if links repeat.
		dirEntry.IsRoot = true;
		DirEntryType type = dirEntry.EntryType;
		switch (type)
		{
			case DirEntryType.Invalid:
				// Siblings of an invalid entry are not followed.
				return;
			case DirEntryType.Storage:
			case DirEntryType.Root:
				Storage2 storage = new Storage2(dirEntry.ClassId);
				// Only the first Root entry becomes the root storage, and later ones are added to
				// the parent.
				if (type == DirEntryType.Root && root_storage == null)
				{
					root_storage = storage;
				}
				else
				{
					parentStorage.AddStorage(dirEntry.Name, storage);
				}
				// Children are loaded with the new storage as their parent, while the siblings
				// below keep the same parent.
				DirectoryEntry childDir = directory.ResolveNode(dirEntry, dirEntry.ChildId);
				if (childDir != null)
				{
					LoadDirEntry(childDir, storage);
				}
				break;
			case DirEntryType.Stream:
				// Each stream is read in full into memory.
				parentStorage.AddStream(dirEntry.Name, ReadStreamByID(dirEntry.StartSector, (int)dirEntry.StreamSize, (int)dirEntry.StreamSize, false));
				break;
			default:
				throw new InvalidOperationException(SR.BadCFStruct);
		}
		DirectoryEntry leftDir = directory.ResolveNode(dirEntry, dirEntry.LeftSiblingId);
		if (leftDir != null)
		{
			LoadDirEntry(leftDir, parentStorage);
		}
		DirectoryEntry rightDir = directory.ResolveNode(dirEntry, dirEntry.RightSiblingId);
		if (rightDir != null)
		{
			LoadDirEntry(rightDir, parentStorage);
		}
	}

	//
	// Parameters:
	//   name:
	public bool ContainsStream(string name)
	{
		// Checks only that a directory entry with the name exists, not its type.
		return directory.FindByName(name) != null;
	}
}
