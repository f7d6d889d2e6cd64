/// <summary>
/// Reads and writes a compound file: a header, a sector allocation table (`fat`) linking 512-byte
/// sectors into chains, a mini table (`miniFat`) for 64-byte sectors held inside one mini stream,
/// and a directory of storage and stream entries. Loading reads the header, table, mini table and
/// directory, in that order. The `ClassIdentifier` tree is then built from the directory either at
/// once or on first access to `Root`. Saving rebuilds every one of these structures from that tree
/// and writes the header last. The header goes at offset zero, once all sector positions are known.
/// </summary>
internal class OleStorage
{
	private DirectoryTable directory;
	private TableReader2 fat;
	private System.IO.Stream stream;
	private CompoundFileHeader header;
	private MiniSectorChain miniFat;
	private System.IO.MemoryStream miniStream;
	private ClassIdentifier root;
	
	/// <summary>
	/// Initialize from a directory
	/// </summary>
	public OleStorage(ClassIdentifier root)
	{
		this.root = root;
	}
	
	/// <summary>
	/// Initialize from a class id
	/// </summary>
	public OleStorage(System.Guid classId)
		: this(new ClassIdentifier(classId))
	{
	}
	
	/// <summary>
	/// Load from a file
	/// </summary>
	public OleStorage(string path)
	{
		// The tree is built inside the using block because building it reads stream contents from
		// this file, which is closed when the block ends.
		using (System.IO.Stream input = System.IO.File.OpenRead(path))
		{
			this.Load(input);
			
			this.BuildTree();
		}
	}
	
	/// <summary>
	/// Load from a stream
	/// </summary>
	public OleStorage(System.IO.Stream input)
	{
		// The tree is not built here, so the caller's stream must stay open until `Root` is first
		// read.
		this.Load(input);
	}
	
	public ClassIdentifier Root
	{
		get
		{
			// The tree is built lazily, which needs the directory and the stream that `Load` left
			// in place.
			if (this.root == null)
			{
				this.BuildTree();
			}
			
			return this.root;
		}
	}
	
	internal TableReader2 Fat
	{
		get
		{
			return this.fat;
		}
	}
	
	/// <summary>
	/// Returns true if the supplied input stream has the OLE 2 signature
	/// </summary>
	public static bool IsCompoundStream(System.IO.Stream input)
	{
		// The stream position is restored afterwards, so probing does not disturb a later reader;
		// fewer than four bytes read makes the check false.
		long position = input.Position;
		byte[] signature = new byte[4];
		int count = input.Read(signature, 0, 4);
		
		input.Position = position;
		return HasCompoundSignature(signature, count);
	}
	
	/// <summary>
	/// Returns true if the supplied input array has the OLE 2 signature
	/// </summary>
	public static bool HasCompoundSignature(byte[] data, int length)
	{
		if (length >= 4)
		{
			if (data[0] == 0xd0)
			{
				if (data[1] == 0xcf)
				{
					if (data[2] == 0x11)
					{
						return data[3] == 0xe0;
					}
				}
			}
		}
		
		return false;
	}
	
	private void Load(System.IO.Stream input)
	{
		this.stream = input;
		
		this.stream.Position = 0L;
		
		// The header is read from offset zero and fixes the sector positions used by every later
		// step.
		this.header = new CompoundFileHeader(new System.IO.BinaryReader(this.stream, System.Text.Encoding.Unicode));
		
		this.fat = new TableReader2(this.stream, this.header);
		this.fat.ReadBlocks();
		
		// Checking the allocation table must come before any chain is followed, since the mini
		// table and directory are both read through it.
		this.ValidateFat();
		
		// The mini table is read as a big-sector chain, with its length and cap both set to the
		// size the header reports.
		this.miniFat = new MiniSectorChain(this.ReadStream(this.header.FirstMiniFatSector, this.header.MiniFatByteSize(), this.header.MiniFatByteSize(), true));
		
		this.ReadDirectory();
	}
	
	private void ValidateFat()
	{
		// At most the first ten table entries are inspected; if all are zero, or the table has no
		// blocks, loading fails.
		int limit = System.Math.Min(10, this.fat.GetBlockCount());
		
		for (uint index = 0u; index < limit; index++)
		{
			if (this.fat.GetNext(index) != 0u)
			{
				return;
			}
		}
		
		throw new System.InvalidOperationException("dal4b2e9f71c08a3d6");
	}
	
	public void Save(string path)
	{
		System.IO.Stream output = System.IO.File.Create(path);
		try
		{
			this.Save(output);
		}
		finally
		{
			if (output != null)
			{
				((System.IDisposable) output).Dispose();
			}
		}
	}
	
	public void Save(System.IO.Stream output)
	{
		if (output == null)
		{
			throw new System.ArgumentNullException();
		}
		
		System.IO.Stream original = null;
		
		// For a non-seekable target, everything is built in memory and copied across at the end,
		// because the header is written last at offset zero.
		if (!output.CanSeek)
		{
			original = output;
			output = new System.IO.MemoryStream();
		}
		
		this.stream = output;
		
		// Leave room for the header
		this.stream.Position = 512L;
		
		this.header = new CompoundFileHeader();
		this.fat = new TableReader2(this.stream, this.header);
		this.miniFat = new MiniSectorChain();
		this.miniStream = new System.IO.MemoryStream();
		this.directory = new DirectoryTable();
		
		// Entries are added in pre-order, which starts big-sector streams in the file and small
		// ones in `miniStream`.
		this.WriteDirectory(this.root, null);
		
		if (this.miniStream.Length > 0L)
		{
			// The mini stream itself is stored as a big-sector chain, and the root entry records
			// where it starts and how long it is.
			this.directory.Get(0u).StartSector = this.WriteStream(this.miniStream, true);
			this.directory.Get(0u).Size = this.miniStream.Length;
			
			int sectorCount;
			this.header.FirstMiniFatSector = this.WriteStream(this.miniFat.ToStream(), true, out sectorCount);
			this.header.MiniFatSectorCount = sectorCount;
		}
		else
		{
			this.header.FirstMiniFatSector = 0xfffffffeu;
		}
		
		// The directory's start sector is kept in `TransactionSignature`, and `ReadDirectory`
		// starts its chain walk from that same field.
		this.header.TransactionSignature = this.WriteStream(this.directory.ToStream(), true);
		
		// The table is written after every chain has been added, since each `WriteStream` call
		// appends entries to it.
		this.fat.WriteTable();
		
		this.stream.Position = 0L;
		this.header.Write(new System.IO.BinaryWriter(this.stream, System.Text.Encoding.Unicode));
		
		this.stream.Position = this.stream.Length;
		
		if (original != null)
		{
			output.Position = 0L;
			((System.IO.MemoryStream) output).WriteTo(original);
			output.Close();
		}
	}
	
	private void WriteDirectory(ClassIdentifier storage, DirectoryEntry parent)
	{
		if (parent == null)
		{
			// The root entry
			parent = new DirectoryEntry("dal0c4e7a19b3f62d5", true, storage.GetClassId());
			
			this.directory.Add(parent);
		}
		
		if (storage.Count > 0)
		{
			// The first child goes right after us
			parent.Child = (uint) this.directory.GetCount();
		}
		
		for (int i = 0; i < storage.Count; i++)
		{
			string name = (string) storage.GetKey(i);
			object value = storage.GetByIndex(i);
			DirectoryEntry entry;
			
			if (value is ClassIdentifier)
			{
				ClassIdentifier childStorage = (ClassIdentifier) value;
				
				entry = new DirectoryEntry(name, false, childStorage.GetClassId());
				
				this.directory.Add(entry);
				
				// Process its children
				this.WriteDirectory(childStorage, entry);
			}
			else if (value is System.IO.Stream)
			{
				System.IO.Stream data = (System.IO.Stream) value;
				
				entry = new DirectoryEntry(name, TableKind.Stream, data.Length);
				
				this.directory.Add(entry);
				
				entry.StartSector = this.WriteStream(data, false);
			}
			else
			{
				throw new System.InvalidOperationException("dal8e4a450356595f");
			}
			
			if (i < storage.Count - 1)
			{
				// The next sibling follows this entry and its children
				entry.RightSibling = (uint) this.directory.GetCount();
			}
		}
	}
	
	private uint WriteStream(System.IO.Stream data, bool big, out int sectorCount)
	{
		sectorCount = 0;
		
		if (data.Length == 0L)
		{
			return 0xfffffffeu;
		}
		
		// Sizes the header counts as large always use big sectors; smaller data uses them only
		// when `big` is requested.
		bool useBig = this.header.IsLargeStreamSize(data.Length) ? true : big;
		
		MiniSectorChain chain;
		System.IO.Stream target;
		int sectorSize;
		
		if (useBig)
		{
			chain = this.fat;
			target = this.stream;
			sectorSize = 512;
		}
		else
		{
			chain = this.miniFat;
			target = this.miniStream;
			sectorSize = 64;
		}
		
		// The start sector comes from the target's current position, because the data is appended
		// there in contiguous sectors.
		uint start = PositionHelper.MapPosition(target.Position, useBig);
		data.Position = 0L;
		SupportUtils.CopyStream(data, target);
		SupportUtils.SeekOrExtend(target, sectorSize);
		sectorCount = SupportUtils.DivideExact(data.Length, sectorSize);
		
		// Each sector links to the next consecutive one. Example: three sectors starting at 5 add
		// the entries 6 and 7, then the end value.
		for (uint i = 1u; i < sectorCount; i++)
		{
			chain.AddEntry(start + i);
		}
		
		// Set it to end
		chain.AddEntry(0xfffffffeu);
		
		return start;
	}
	
	private uint WriteStream(System.IO.Stream data, bool big)
	{
		int sectorCount;
		
		uint start = this.WriteStream(data, big, out sectorCount);
		
		return start;
	}
	
	private void ReadDirectory()
	{
		this.directory = new DirectoryTable();
		
		System.IO.BinaryReader reader = new System.IO.BinaryReader(this.stream, System.Text.Encoding.Unicode);
		uint sector = this.header.TransactionSignature;
		NameSet visited = new NameSet();
		
		// The directory chain is followed until the end value, taking four entries from each
		// sector.
		while (sector != 0xfffffffeu)
		{
			this.stream.Position = PositionHelper.MapPosition(sector, true);
			
			// Loop over the entries of this sector
			for (int i = 0; i < 4; i++)
			{
				this.directory.Add(new DirectoryEntry(reader));
			}
			
			visited.Add(sector);
			sector = this.fat.GetNext(sector);
			
			// Avoid an endless chain
			if (visited.Contains(sector))
			{
				throw new System.InvalidOperationException("dal7e6f9f2c6a5b98b");
			}
		}
	}
	
	public System.IO.MemoryStream GetStream(string name)
	{
		DirectoryEntry entry = this.directory.Find(name);
		
		if (entry == null)
		{
			throw new System.InvalidOperationException(string.Format("dal512cf1c3a7ae2d9", name));
		}
		
		// The result is capped at 512 bytes. Example: a Size of 1000 yields only the first 512
		// bytes.
		return this.ReadStream(entry.StartSector, (int) entry.Size, 512, false);
	}
	
	private void BuildTree()
	{
		// Read in all the properties
		DirectoryEntry rootEntry = this.directory.Get(0u);
		this.LoadEntry(rootEntry, null);
	}
	
	private void LoadEntry(DirectoryEntry entry, ClassIdentifier parent)
	{
		// The flag stops an entry reached twice through child or sibling links from being added
		// again.
		if (entry.Visited)
		{
			return;
		}
		
		entry.Visited = true;
		
		switch (entry.Kind)
		{
			case TableKind.Empty:
				return;
			case TableKind.UserStorage:
			case TableKind.RootStorage:
			{
				ClassIdentifier storage = new ClassIdentifier(entry.ClassId);
				
				// Only the first root-kind entry becomes `root`; any later one is added under its
				// parent like an ordinary storage.
				if (entry.Kind != TableKind.RootStorage || this.root != null)
				{
					// Add to the directory above us
					parent.Add(entry.Name, storage);
				}
				else
				{
					this.root = storage;
				}
				
				// Recurse
				DirectoryEntry child = this.directory.Get(entry, entry.Child);
				if (child != null)
				{
					this.LoadEntry(child, storage);
				}
				break;
			}
			case TableKind.Stream:
				parent.Add(entry.Name, this.ReadStream(entry.StartSector, (int) entry.Size, (int) entry.Size, false));
				break;
			default:
				throw new System.InvalidOperationException("dal9a5d3e08b6c17f2");
		}
		
		// An empty entry returns above, so its siblings are not visited through it.
		DirectoryEntry left = this.directory.Get(entry, entry.LeftSibling);
		if (left != null)
		{
			this.LoadEntry(left, parent);
		}
		
		DirectoryEntry right = this.directory.Get(entry, entry.RightSibling);
		if (right != null)
		{
			this.LoadEntry(right, parent);
		}
	}

	private System.IO.MemoryStream ReadStream(uint startSector, int length, int maxLength, bool big)
	{
		// A negative size or one larger than the whole file is rejected before any buffer is
		// allocated.
		if (length < 0 || maxLength < 0 || (long) length > this.stream.Length)
		{
			throw new System.InvalidOperationException();
		}
		
		maxLength = System.Math.Min(length, maxLength);
		System.IO.MemoryStream result = new System.IO.MemoryStream(maxLength);
		// The length is set up front so that reads can go directly into the buffer returned by
		// `GetBuffer`.
		result.SetLength((long) maxLength);
		
		bool useBig = big ? true : this.header.IsLargeStreamSize((long) length);
		
		if (!useBig)
		{
			DirectoryEntry rootEntry = this.directory.Get(0u);
			
			// The mini stream is loaded once, from the root entry's big-sector chain, and reused
			// for all later small reads.
			if (rootEntry.StartSector != uint.MaxValue && this.miniStream == null)
			{
				this.miniStream = this.ReadStream(rootEntry.StartSector, (int) rootEntry.Size, (int) rootEntry.Size, true);
			}
			
			// With no mini table or no mini stream, small data reads as an empty stream.
			if (this.header.MiniFatByteSize() == 0 || this.miniStream == null)
			{
				result.SetLength(0L);
				return result;
			}
		}
		
		MiniSectorChain chain;
		System.IO.Stream source;
		int sectorSize;
		
		if (useBig)
		{
			chain = this.fat;
			source = this.stream;
			sectorSize = 512;
		}
		else
		{
			chain = this.miniFat;
			source = this.miniStream;
			sectorSize = 64;
		}
		
		int read = 0;
		
		long position = source.Position;
		
		uint sector = startSector;
		
		while (sector != 0xfffffffeu && sector != uint.MaxValue)
		{
			long offset = PositionHelper.MapPosition(sector, useBig);
			
			// A seek happens only when the next sector is not directly after the previous one.
			if (position != offset)
			{
				source.Position = position = offset;
			}
			
			int remaining = maxLength - read;
			if (remaining == 0)
			{
				break;
			}
			
			// The last sector is read partially. Example: with a length of 1300 in big sectors,
			// the reads are 512, 512, then 276 bytes.
			int count = System.Math.Min(sectorSize, remaining);
			source.Read(result.GetBuffer(), read, count);
			
			read += count;
			position += count;
			
			sector = chain.GetNext(sector);
		}
		
		return result;
	}
	
	public bool ContainsStream(string name)
	{
		// The lookup is made in the directory read from the input; on an instance built from a
		// `ClassIdentifier`, that directory exists only after a save.
		return this.directory.Find(name) != null;
	}
}
