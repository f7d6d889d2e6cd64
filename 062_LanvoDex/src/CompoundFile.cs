/*
 * Reads and writes a sector-based container whose directory entries form a tree of named storages
 * and streams. Opening parses the header, loads the large-sector table, then the small-sector
 * table, then the directory chain. The catalog tree is built from the directory either in the path
 * constructor or lazily by Root. Saving rebuilds the header, tables, mini stream and directory
 * from the root catalog: data is written from offset 512, and the header is written at offset 0
 * last. Reading and saving share and overwrite the same stream, header and table fields.
 */
using System.IO;

internal class CompoundFile
{
	private DirectoryEntryCollection entries;

	private CrossRefStreamCodec fat;

	private Stream stream;

	private CompoundFileHeader header;

	private UIntTable miniFat;

	private MemoryStream miniStream;

	private StreamCatalog root;

	/// <summary>
	/// Only sets the catalog for saving; entries stays null until Open or Save runs, so Exists and
	/// OpenStream need one of those first.
	/// </summary>
	public CompoundFile(StreamCatalog catalog)
	{
		root = catalog;
	}

	public CompoundFile(System.Guid id)
		: this(new StreamCatalog(id))
	{
	}

	/// <summary>
	/// The input is disposed when the constructor ends, so the catalog is built here while the
	/// stream is still readable.
	/// </summary>
	public CompoundFile(string path)
	{
		using (Stream input = File.OpenRead(path))
		{
			this.Open(input);
			this.BuildCatalog();
		}
	}

	/// <summary>
	/// The catalog is not built here; Root builds it on first call, so the input must stay open
	/// until then.
	/// </summary>
	public CompoundFile(Stream input)
	{
		this.Open(input);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public StreamCatalog Root()
	{
		if (root == null)
		{
			this.BuildCatalog();
		}
		return root;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CrossRefStreamCodec Fat()
	{
		return fat;
	}

	/// <summary>
	/// Position is restored after peeking four bytes, so the stream must be seekable, and the
	/// caller's position is kept.
	/// </summary>
	public static bool IsCompoundFile(Stream input)
	{
		long position = input.Position;
		byte[] array = new byte[4];
		int count = input.Read(array, 0, 4);
		input.Position = position;
		return HasSignature(array, count);
	}

	public static bool HasSignature(byte[] buffer, int count)
	{
		// A read shorter than four bytes always yields false.
		if (count >= 4 && buffer[0] == 208 && buffer[1] == 207 && buffer[2] == 17 && buffer[3] == 224)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The large-sector table must be loaded before any chain walk, and the directory must follow
	/// the small table because small-stream reads look up root entry 0.
	/// </summary>
	private void Open(Stream input)
	{
		stream = input;
		stream.Position = 0L;
		header = new CompoundFileHeader(new BinaryReader(stream, System.Text.Encoding.Unicode));
		fat = new CrossRefStreamCodec(stream, header);
		fat.LoadIndex();
		ValidateFat();
		miniFat = new UIntTable(this.ReadStream(header.MiniFatStart, header.ByteLength, header.ByteLength, true));
		this.ReadDirectory();
	}

	/// <summary>
	/// Throws when the first up to ten table values are all zero; an empty table gives a limit of 0
	/// and so also throws.
	/// </summary>
	private void ValidateFat()
	{
		int limit = System.Math.Min(10, fat.Count());
		uint index = 0u;
		while (index < limit)
		{
			if (fat.GetValue(index) != 0)
			{
				return;
			}
			index++;
		}
		throw new System.InvalidOperationException("Selinan: 中国邮政");
	}

	public void Save(string path)
	{
		using (Stream output = File.Create(path))
		{
			this.Save(output);
		}
	}

	public void Save(Stream output)
	{
		stream = output;
		// The first 512 bytes are skipped so the header can be written there once every start
		// sector is known.
		stream.Position = 512L;
		header = new CompoundFileHeader();
		fat = new CrossRefStreamCodec(stream, header);
		miniFat = new UIntTable();
		miniStream = new MemoryStream();
		entries = new DirectoryEntryCollection();
		this.WriteCatalog(root, null);
		// Small streams were collected in miniStream, which is now stored in large sectors with
		// its start and length on root entry 0, followed by the small table.
		if (miniStream.Length > 0)
		{
			entries.GetEntry(0u).StartSector = this.AllocateSectors(miniStream, true);
			entries.GetEntry(0u).StreamSize = miniStream.Length;
			int sectorCount;
			header.MiniFatStart = this.AllocateSectors(miniFat.ToStream(), true, out sectorCount);
			header.SectorCount = sectorCount;
		}
		else
		{
			header.MiniFatStart = 4294967294u;
		}
		// The directory is serialized last so every entry already carries its start sector.
		header.FatStart = this.AllocateSectors(entries.SerializeToStream(), true);
		fat.SaveIndex();
		stream.Position = 0L;
		header.Write(new BinaryWriter(stream, System.Text.Encoding.Unicode));
		stream.Position = stream.Length;
	}

	/// <summary>
	/// Entries are added depth-first in catalog order. A parent's ChildId is the index of its first
	/// child, and each child except the last sets RightSiblingId to the next index after its
	/// subtree. For example, root holding storage A (holding x) and then stream B gives root=0,
	/// A=1, x=2, B=3; root.ChildId=1, A.ChildId=2, A.RightSiblingId=3. Left siblings are never set.
	/// </summary>
	private void WriteCatalog(StreamCatalog catalog, DirectoryEntry parent)
	{
		if (parent == null)
		{
			parent = new DirectoryEntry("Selinan: 中国邮政", true, catalog.Id);
			entries.Add(parent);
		}
		if (catalog.Count > 0)
		{
			parent.ChildId = (uint)entries.Count;
		}
		for (int i = 0; i < catalog.Count; i++)
		{
			string text = (string)catalog.GetKey(i);
			object byIndex = catalog.GetByIndex(i);
			DirectoryEntry entry;
			if (byIndex is StreamCatalog)
			{
				StreamCatalog subCatalog = (StreamCatalog)byIndex;
				entry = new DirectoryEntry(text, false, subCatalog.Id);
				entries.Add(entry);
				this.WriteCatalog(subCatalog, entry);
			}
			else
			{
				if (!(byIndex is Stream))
				{
					throw new System.InvalidOperationException("Selinan: 中国邮政");
				}
				Stream data = (Stream)byIndex;
				entry = new DirectoryEntry(text, LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Stream, data.Length);
				entries.Add(entry);
				// Data is allocated as each entry is added, so small streams are laid out in
				// miniStream in directory order.
				entry.StartSector = this.AllocateSectors(data, false);
			}
			if (i < catalog.Count - 1)
			{
				entry.RightSiblingId = (uint)entries.Count;
			}
		}
	}

	/// <summary>
	/// Appends data at the target's current position and pads it to the sector size. It then chains
	/// consecutive sectors by appending to the table, which relies on the table's length matching
	/// the target's sector count. For example, 1300 large bytes from sector s take 3 sectors: s+1,
	/// s+2, then the end marker. Empty data writes nothing, adds no table entry, and returns the
	/// end marker.
	/// </summary>
	private uint AllocateSectors(Stream data, bool useLargeSectors, out int sectorCount)
	{
		sectorCount = 0;
		if (data.Length == 0L)
		{
			return 4294967294u;
		}
		bool large = header.IsAboveCutoff(data.Length) || useLargeSectors;
		UIntTable table = large ? fat : miniFat;
		Stream target = large ? stream : miniStream;
		int sectorSize = large ? 512 : 64;
		uint firstSector = SectorMath.GetSectorIndex(target.Position, large);
		data.Position = 0L;
		Utils.CopyStream(data, target);
		Utils.PadStreamToAlignment(target, sectorSize);
		sectorCount = Utils.CeilingDivide(data.Length, sectorSize);
		for (uint i = 1u; i < sectorCount; i++)
		{
			table.Add(firstSector + i);
		}
		table.Add(4294967294u);
		return firstSector;
	}

	private uint AllocateSectors(Stream data, bool useLargeSectors)
	{
		int sectorCount;
		return this.AllocateSectors(data, useLargeSectors, out sectorCount);
	}

	/// <summary>
	/// Each directory sector holds four entries. Revisiting a sector already in the chain throws
	/// instead of looping.
	/// </summary>
	private void ReadDirectory()
	{
		entries = new DirectoryEntryCollection();
		BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.Unicode);
		uint sector = header.FatStart;
		ObjectSet visited = new ObjectSet();
		while (sector != 4294967294u)
		{
			stream.Position = SectorMath.GetSectorOffset(sector, true);
			for (int i = 0; i < 4; i++)
			{
				entries.Add(new DirectoryEntry(reader));
			}
			visited.Add(sector);
			sector = fat.GetValue(sector);
			if (visited.Contains(sector))
			{
				throw new System.InvalidOperationException("Selinan: 中国邮政");
			}
		}
	}

	/// <summary>
	/// Follows a chain until an end marker, an out-of-range sector or a full buffer. Capacity is
	/// clamped to length and to the source length, and the result always has that length,
	/// zero-filled if the chain ends early. Example: length 100 from 64-byte sectors reads 64 then
	/// 36 bytes.
	/// </summary>
	private MemoryStream ReadStream(uint startSector, int length, int capacity, bool useLargeSectors)
	{
		capacity = System.Math.Min(length, capacity);
		bool large = useLargeSectors || header.IsAboveCutoff(length);
		if (!large)
		{
			DirectoryEntry rootEntry = entries.GetEntry(0u);
			if (rootEntry.StartSector != uint.MaxValue && miniStream == null)
			{
				// The mini stream is read once from root entry 0 and then cached.
				miniStream = this.ReadStream(rootEntry.StartSector, (int)rootEntry.StreamSize, (int)rootEntry.StreamSize, true);
			}
			if (header.ByteLength == 0 || miniStream == null)
			{
				return new MemoryStream(0);
			}
		}
		UIntTable table = large ? fat : miniFat;
		Stream source = large ? stream : miniStream;
		int sectorSize = large ? 512 : 64;
		capacity = (int)System.Math.Max(0L, System.Math.Min((long)capacity, source.Length));
		MemoryStream result = new MemoryStream(capacity);
		result.SetLength(capacity);
		int offset = 0;
		// Tracking the source position avoids a seek when sectors are contiguous.
		long position = source.Position;
		uint sector = startSector;
		while (sector != 4294967294u && sector != uint.MaxValue)
		{
			long sectorOffset = SectorMath.GetSectorOffset(sector, large);
			if (sectorOffset < 0L || sectorOffset >= source.Length)
			{
				break;
			}
			if (position != sectorOffset)
			{
				source.Position = position = sectorOffset;
			}
			int remaining = capacity - offset;
			if (remaining == 0)
			{
				break;
			}
			int count = System.Math.Min(sectorSize, remaining);
			// The buffer is already sized by SetLength, so the bytes are written into it in place.
			source.Read(result.GetBuffer(), offset, count);
			offset += count;
			position += count;
			sector = table.GetValue(sector);
		}
		return result;
	}

	public MemoryStream OpenStream(string name)
	{
		DirectoryEntry entry = entries.FindByName(name);
		if (entry == null)
		{
			throw new System.InvalidOperationException(string.Format("Selinan: 中国邮政", name));
		}
		// Capacity 512 caps the returned data at 512 bytes.
		return this.ReadStream(entry.StartSector, (int)entry.StreamSize, 512, false);
	}

	private void BuildCatalog()
	{
		this.LoadEntry(entries.GetEntry(0u), null);
	}

	/// <summary>
	/// IsDirty marks an entry as visited, so each entry loads once even if references loop. The
	/// child is visited with the new catalog, and the left and right siblings are visited with the
	/// same parent.
	/// </summary>
	private void LoadEntry(DirectoryEntry entry, StreamCatalog parent)
	{
		if (entry.IsDirty)
		{
			return;
		}
		entry.IsDirty = true;
		switch (entry.EntryType)
		{
		case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Invalid:
			// Invalid entries return before their siblings are followed.
			return;
		case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Storage:
		case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Root:
		{
			StreamCatalog catalog = new StreamCatalog(entry.ClassId);
			// Only the first root entry becomes the root; any other storage is added under its
			// parent.
			if (entry.EntryType == LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Root && root == null)
			{
				root = catalog;
			}
			else
			{
				parent.Add(entry.Name, catalog);
			}
			DirectoryEntry child = entries.ResolveReference(entry, entry.ChildId);
			if (child != null)
			{
				this.LoadEntry(child, catalog);
			}
			break;
		}
		case LanvoDex.General.Paper.Base.FileSystem.DirEntryType.Stream:
			parent.Add(entry.Name, this.ReadStream(entry.StartSector, (int)entry.StreamSize, (int)entry.StreamSize, false));
			break;
		default:
			throw new System.InvalidOperationException("Selinan: 中国邮政");
		}
		DirectoryEntry left = entries.ResolveReference(entry, entry.LeftSiblingId);
		if (left != null)
		{
			this.LoadEntry(left, parent);
		}
		DirectoryEntry right = entries.ResolveReference(entry, entry.RightSiblingId);
		if (right != null)
		{
			this.LoadEntry(right, parent);
		}
	}

	/// <summary>
	/// Looks up the directory entries, not the catalog, so it works without Root having been
	/// called.
	/// </summary>
	public bool Exists(string name)
	{
		DirectoryEntry entry = entries.FindByName(name);
		if (entry == null)
		{
			return false;
		}
		return true;
	}
}
