using System.Collections;
using System;
using System.IO;

partial class ItemRegistry
    : System.Collections.Generic.IEnumerable<IRegistrable>
{
	private ItemRegistry Flatten()
	{
		ItemRegistry 
                result = new ItemRegistry();

		foreach (IRegistrable info in this)
		{
			result.Add(info.zhx());
		}

		return result;
	}
    private System.Collections.Generic.Dictionary<string, IRegistrable> 
        items = new System.Collections.Generic.Dictionary<string, IRegistrable>();

	public ItemRegistry()
	{
	}
}

class CompoundFile
{
	private DirectoryTree directory;
	private SectorTable sectorTable;
	private System.IO.Stream stream;
	private FileHeader header;
	private MiniSectorTable miniSectorTable;
	private System.IO.MemoryStream miniStream;
	private Storage2 root;

	/// <summary>
	/// Initializes a new storage from existing storage.
	/// </summary>
	/// <param name="storage">The existing storage.</param>
	public CompoundFile(Storage2 storage)
	{
		root 
            = storage;
	}

	/// <summary>
	/// Initializes a new storage.
	/// </summary>
	/// <param name="clsid">The CLSID of the storage. If you don't care about
	/// the CLSID, use <see cref="F:System.Guid.Empty"/>.</param>
	public CompoundFile(System.Guid clsid)
		: this(new Storage2(clsid))
	{ }

	/// <summary>
	/// Initializes a new storage from existing disk file. Uses
	/// <see cref="T:System.IO.FileAccess.Read"/> and <see cref="T:System.IO.FileShare.Read"/>.
	/// </summary>
	/// <param name="fileName">The file name of the storage file.</param>
	public CompoundFile(string fileName)
	{
		using (System.IO.Stream stream = System.IO.File.OpenRead(fileName))
		{
			Open(stream);
			ReadStorages();
		}
	}

	/// <summary>
	/// Initializes a new storage from some stream
	/// </summary>
	/// <param name="stream"></param>
	public CompoundFile(System.IO.Stream stream)
	{
		this.Open(stream);
	}

	/// <summary>
	/// Gets the storage embedded in the file.
	/// </summary>
	public Storage2 Root
	{
		get
		{
			if (root == null)
			{
				this.ReadStorages();
			}

			return root;
		}
	}

	/// <summary>
	/// Gets the sector allocation table of the file.
	/// </summary>
	internal SectorTable SectorTable
	{
		get
		{
			return sectorTable;
		}
	}

	public static bool IsCompoundFile(Stream stream)
	{
		long position = stream.Position;
		byte[] bytes = new byte[4];
		int count = stream.Read(bytes, 0, 4);
		stream.Position = position;

		return HasCompoundSignature(bytes, count);
	}

	/// <summary>
	/// Checks whether <paramref name="data"/> is a valid CFB header.
	/// </summary>
	/// <param name="data">An array with at least 4 bytes.</param>
	/// <param name="count">The actual number of bytes available.</param>
	/// <returns><b>true</b> if the data is a valid CFB header, false otherwise.</returns>
	public static bool HasCompoundSignature(byte[] data, int count)
	{
		if (count < 4)
		{
			return false;
		}
		else
		{
			switch (data[0])
			{
				case 0xD0:

					switch (data[1])
					{
						case 0xCF:

							switch(data[2])
							{
								case 0x11:

									switch (data[3])
									{
										case 0xE0:

											return true;
									}

									break;
							}

							break;
					}

					break;
			}

			return false;
		}
	}

	/// <summary>
	/// Reads the header, the sector tables and the directory from the stream.
	/// </summary>
	private void Open(System.IO.Stream source)
	{
		stream = source;
		stream.Position = 0L;
		header = new FileHeader(new System.IO.BinaryReader(stream, System.Text.Encoding.Unicode));
		sectorTable = new SectorTable(stream, header);
		sectorTable.kel();
		ValidateSectorTable();
		miniSectorTable = new MiniSectorTable((System.IO.Stream)this.ReadStream(header.pns, header.pnu(), header.pnu(), true));
		this.ReadDirectory();
	}

	/// <summary>
	/// Throws when none of the first sectors has a successor.
	/// </summary>
	private void ValidateSectorTable()
	{
		int count = Math.Min(10, sectorTable.keh());

		for (uint i = 0u; i < count; i++)
		{
			if (sectorTable.kef(i) != 0u)
			{
				return;
			}
		}

		throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
	}

	/// <summary>
	/// Save the embedded storage to the file.
	/// </summary>
	public void SaveToFile(string fileName)
	{
		using (System.IO.Stream stream = System.IO.File.Create(fileName))
		{
			this.WriteToStream(stream);
		}
	}

	/// <summary>
	/// Save the storage to the stream.
	/// </summary>
	public void WriteToStream(System.IO.Stream output)
	{
		stream = output;
		stream.Position = 512L;
		header = new FileHeader();
		sectorTable = new SectorTable(stream, header);
		miniSectorTable = new MiniSectorTable();
		miniStream = new System.IO.MemoryStream();
		directory = new DirectoryTree();
		this.WriteStorage(root, null);

		//If there is a mini stream
		if (miniStream.Length > 0L)
		{
			int count;
			directory.kep(0u).tdx = this.WriteData(miniStream, true);
			directory.kep(0u).tdy = miniStream.Length;
			header.pns = this.WriteData((System.IO.Stream)miniSectorTable.kei(), true, out count);
			header.pnl = count;
		}
		else
		{
			header.pns = 0xFFFFFFFE;
		}

		header.pnr = this.WriteData((System.IO.Stream)directory.keq(), true);
		sectorTable.ken();
		stream.Position = 0L;
		header.pnu(new System.IO.BinaryWriter(stream, System.Text.Encoding.Unicode));
		stream.Position = stream.Length;
	}

	/// <summary>
	/// Recursive internal save method.
	/// </summary>
	private void WriteStorage(Storage2 st, DirectoryEntry si)
	{
		if (si == null)
		{
			si = new DirectoryEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), true, st.anno());
			directory.kep(si);
		}

		// If the storage is non-empty.
		if (st.Count > 0)
		{
			si.tdn = (uint)directory.kep();
		}

		for (int i = 0; i < st.Count; ++i)
		{
			//Name of the stream.
			string name = (string) st.GetKey(i);
			//value of the stream.
			object value = st.GetByIndex(i);
			DirectoryEntry d;

			//If it is a storage.
			if (value is Storage2)
			{
				Storage2 storage = (Storage2)value;
				d = new DirectoryEntry(name, false, storage.anno());
				directory.kep(d);
				this.WriteStorage(storage, d);
			}
			//If is a stream
			else if (value is System.IO.Stream)
			{
				var myStream = (System.IO.Stream)value;
				d = new DirectoryEntry(name, LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Stream, myStream.Length);
				directory.kep(d);
				d.tdx = this.WriteData(myStream, false);
			}
			//It is neither an storage, nor a stream.
			else
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
			}

			if (i < st.Count - 1)
			{
				d.tdw = (uint)directory.kep();
			}
		}
	}

	/// <summary>
	/// Write content into stream.
	/// </summary>
	private uint WriteData(System.IO.Stream data, bool regular, out int sectorCount)
	{
		sectorCount = 0;

		// If the data size is 0.
		if (data.Length == 0L)
		{
			return 0xFFFFFFFE;
		}

		bool useRegular = header.pnu(data.Length) || regular;
		MiniSectorTable table = useRegular ? sectorTable : miniSectorTable;
		System.IO.Stream target = useRegular ? stream : miniStream;
		int sectorSize = useRegular ? 512 : 64;

		// Begin write.
		uint first = SectorMath.ahyd(target.Position, useRegular);
		data.Position = 0L;
		FontNameHelper.abqi(data, target);
		FontNameHelper.abqj(target, sectorSize);
		sectorCount = FontNameHelper.abqj(data.Length, sectorSize);

		for (uint i = 1u; i < sectorCount; i++)
		{
			table.keg(first + i);
		}

		table.keg(0xFFFFFFFE);
		return first;
	}

	/// <summary>
	/// Write content into stream.
	/// </summary>
	private uint WriteData(System.IO.Stream data, bool regular)
	{
		int length;
		uint result = this.WriteData(data, regular, out length);

		return result;
	}

	/// <summary>
	/// Read the directory sectors.
	/// </summary>
	private void ReadDirectory()
	{
		directory = new DirectoryTree();
		System.IO.BinaryReader reader = new System.IO.BinaryReader(stream, System.Text.Encoding.Unicode);
		uint second = header.pnr;
		SectorList recordEntrance = new SectorList();

		while (second != 0xFFFFFFFE)
		{
			stream.Position = SectorMath.ahyd(second, true);

			for (int i = 0; i < 4; ++i)
			{
				directory.kep(new DirectoryEntry(reader));
			}

			recordEntrance.Add(second);
			second = sectorTable.kef(second);

			//Throws an exception on a sector chain loop.
			if (recordEntrance.Contains(second))
			{
				throw new System.InvalidOperationException(
                    LanvoDex.Actions.PdfNamedAction.b("", 1));
			}
		}
	}

	/// <summary>
	/// Read the specified sector chain.
	/// </summary>
	/// <param name="ke">The first sector index.</param>
	/// <param name="sz">The size of the data.</param>
	/// <param name="bf">The maximum number of bytes to read.</param>
	/// <param name="aph">Whether the chain is forced to use regular sectors.</param>
	/// <returns>The stream contains the read bytes.</returns>
	private System.IO.MemoryStream ReadStream(uint ke, int sz, int bf, bool aph)
	{
		bool regular = aph || header.pnu((long)sz);

		if (!regular)
		{
			// Read Mini Stream
			DirectoryEntry rootEntry = directory.kep(0u);

			if (rootEntry.tdx != uint.MaxValue && miniStream == null)
			{
				miniStream = this.ReadStream(rootEntry.tdx, (int)rootEntry.tdy, (int)
                    rootEntry.tdy, true);
			}

			if (header.pnu() == 0 || miniStream == null)
			{
				return new System.IO.MemoryStream();
			}
		}

		MiniSectorTable sector = regular ? sectorTable : miniSectorTable;
		System.IO.Stream read = regular ? stream : miniStream;
		int sectorSize = regular ? 512 : 64;

		// The content can never be larger than the stream it is read from.
		bf = (int)Math.Max(0L, Math.Min(Math.Min((long)sz, (long)bf), read.Length));
		System.IO.MemoryStream result = new System.IO.MemoryStream(bf);
		result.SetLength(bf);
		int offset = 0;
		long r = read.Position;
		uint sct = ke;

		while (sct != 0xFFFFFFFE && sct != uint.MaxValue)
		{
			// Where to skip.
			long sectorPosition = SectorMath.ahyd(sct, regular);

			if (r != sectorPosition)
			{
				read.Position = r = sectorPosition;
			}

			int size = bf - offset;

			if (size == 0)
			{
				break;
			}

			// Copy.
			int min = Math.Min(sectorSize, size);
			read.Read(result.GetBuffer(), offset, min);
			offset += min;
			r += min;

			//Reads the next sector.
			sct = sector.kef(sct);
		}

		return result;
	}

	/// <summary>
	/// Gets the embedded stream by its name.
	/// </summary>
	public System.IO.MemoryStream GetStream(string name)
	{
		DirectoryEntry item;
		item = directory.kep(name);

		if (item == null)
		{
			throw new System.InvalidOperationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 0), name));
		}

		// Prepare return value.
		return this.ReadStream(item.tdx, (int)item.tdy, 512, false);
	}

	/// <summary>
	/// Read all the items in the dir.
	/// </summary>
	private void ReadStorages()
	{
		this.ReadEntry(directory.kep(0u), null);
	}

	/// <summary>
	/// Read the directory entry and its siblings into the storage.
	/// </summary>
	private void ReadEntry(DirectoryEntry A_0, Storage2 A_1)
	{
		Storage2 storage = null;

		if (A_0.tds)
		{
			return;
		}

		A_0.tds = true;
		LanvoDex.General.Paper.Base.FileSystem.DirEntryType type = A_0.tdr;

		//Know The Storage Type.
		switch(type)
		{
			//If it's not assign them.
			case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Invalid:
				return;

			//If there is storage, create.
			case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Storage:
			case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Root:
				storage = new Storage2(A_0.tdo);

				if (A_0.tdr == LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Root && root == null)
				{
					root = storage;
				}
				else
				{
					A_1.anno(A_0.tdv, storage);
				}

				DirectoryEntry child = directory.kep(A_0, A_0.tdn);

				if (child != null)
				{
					this.ReadEntry(child, storage);
				}
				break;

			//Read the stream.
			case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Stream:
				A_1.anno(A_0.tdv,
					this.ReadStream (A_0.tdx, (int)
                        A_0.tdy, (int)A_0.tdy, false));
				break;

				//Not defined storages.
			case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.LockBytes:
			case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Property:
			default:
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}

		DirectoryEntry left = directory.kep(A_0, A_0.tdt);

		if (left != null)
		{
			this.ReadEntry(left, A_1);
		}

		DirectoryEntry right = directory.kep(A_0, A_0.tdw);

		if (right != null)
		{
			this.ReadEntry(right, A_1);
		}
	}

	/// <summary>
	/// Gets a value indicating whether the storage has the specified stream.
	/// </summary>
	/// <param name="name">The name of the stream.</param>
	/// <returns><b>true</b> if the stream is present, <b>false</b> otherwise.</returns>
	public bool ContainsEntry(string name)
	{
		//Checks whether the stream exist.
		return (directory.kep(name) != null);
	}
}
