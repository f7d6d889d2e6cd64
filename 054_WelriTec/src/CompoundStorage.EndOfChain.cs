// Written from its callers (CompoundStorage's reading and writing of the compound file a .doc is stored in) and [MS-CFB]:
// the sector allocation tables (FAT, mini FAT), the directory entry table, the sector/offset arithmetic of version 3 files
// (512-byte sectors, 64-byte mini sectors), and the header and directory entry members under the names CompoundStorage calls.
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A sector allocation table: entry N is the sector that follows sector N in its chain (ENDOFCHAIN 0xFFFFFFFE ends a chain,
/// FREESECT 0xFFFFFFFF is unused). The mini FAT is read from its own chain of sectors; the FAT is the <see cref="Fat" />.
/// </summary>
internal class SectorStream
{
	internal const uint EndOfChain = 0xFFFFFFFE;

	internal const uint FreeSector = 0xFFFFFFFF;

	protected readonly List<uint> items = new List<uint>();

	internal SectorStream()
	{
	}

	// The table as read from its sectors: little-endian 32-bit entries.
	internal SectorStream(MemoryStream data)
	{
		data.Position = 0L;
		BinaryReader reader = new BinaryReader(data);
		long count = data.Length / 4;
		for (long i = 0; i < count; i++)
		{
			this.items.Add(reader.ReadUInt32());
		}
	}

	internal int GetCount()
	{
		return this.items.Count;
	}

	// The sector after the given one; a sector past the table ends its chain.
	internal uint GetNext(uint sector)
	{
		if (sector >= (uint)this.items.Count)
		{
			return EndOfChain;
		}
		return this.items[(int)sector];
	}

	internal void Add(uint next)
	{
		this.items.Add(next);
	}

	// The table as it is written: its entries, then free entries up to a whole sector.
	internal MemoryStream ToStream()
	{
		MemoryStream data = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(data);
		foreach (uint item in this.items)
		{
			writer.Write(item);
		}
		while (data.Length % 0x200 != 0)
		{
			writer.Write(FreeSector);
		}
		writer.Flush();
		data.Position = 0L;
		return data;
	}
}

/// <summary>
/// The FAT of the file: its sectors are listed by the DIFAT, whose first 109 entries follow the header (at 0x4C) and whose
/// further entries stand in DIFAT sectors (127 entries, then the next DIFAT sector).
/// </summary>
internal class Fat : SectorStream
{
	private const uint FatSectorMark = 0xFFFFFFFD;

	private const uint DifatSectorMark = 0xFFFFFFFC;

	private const int EntriesPerSector = 128;

	private readonly Stream stream;

	private readonly CompoundFileHeader header;

	internal Fat(Stream stream, CompoundFileHeader header)
	{
		this.stream = stream;
		this.header = header;
	}

	internal void Read()
	{
		BinaryReader reader = new BinaryReader(this.stream);
		List<uint> fatSectors = new List<uint>();
		this.stream.Position = CompoundFileHeader.HeaderSize;
		for (int i = 0; i < CompoundFileHeader.HeaderDifatEntries; i++)
		{
			AddFatSector(fatSectors, reader.ReadUInt32());
		}
		uint difatSector = this.header.DifatStart;
		for (int count = 0; count < this.header.LastSectorIndex && difatSector != EndOfChain && difatSector != FreeSector; count++)
		{
			this.stream.Position = SectorHelper.ToOffset(difatSector, true);
			for (int i = 0; i < EntriesPerSector - 1; i++)
			{
				AddFatSector(fatSectors, reader.ReadUInt32());
			}
			difatSector = reader.ReadUInt32();
		}
		foreach (uint sector in fatSectors)
		{
			this.stream.Position = SectorHelper.ToOffset(sector, true);
			for (int i = 0; i < EntriesPerSector; i++)
			{
				this.items.Add(reader.ReadUInt32());
			}
		}
	}

	private static void AddFatSector(List<uint> fatSectors, uint sector)
	{
		if (sector != FreeSector && sector != EndOfChain)
		{
			fatSectors.Add(sector);
		}
	}

	/// <summary>
	/// Writes the FAT sectors (and the DIFAT sectors more than 109 of them need) at the end of the stream, marks them in the
	/// table, puts the first 109 FAT sector numbers after the header and sets the header's FAT and DIFAT counts.
	/// </summary>
	internal void Write()
	{
		Utilities.AlignStreamLength(this.stream, 0x200);
		uint first = SectorHelper.ToSector(this.stream.Position, true);
		int fatCount = 0;
		int difatCount = 0;
		while (true)
		{
			int neededFat = Utilities.CeilingDivide(this.items.Count + fatCount + difatCount, EntriesPerSector);
			int neededDifat = neededFat > CompoundFileHeader.HeaderDifatEntries ? Utilities.CeilingDivide(neededFat - CompoundFileHeader.HeaderDifatEntries, EntriesPerSector - 1) : 0;
			if (neededFat == fatCount && neededDifat == difatCount)
			{
				break;
			}
			fatCount = neededFat;
			difatCount = neededDifat;
		}
		for (int i = 0; i < fatCount; i++)
		{
			this.items.Add(FatSectorMark);
		}
		for (int i = 0; i < difatCount; i++)
		{
			this.items.Add(DifatSectorMark);
		}
		BinaryWriter writer = new BinaryWriter(this.stream);
		MemoryStream table = this.ToStream();
		table.SetLength((long)fatCount * 0x200);
		table.WriteTo(this.stream);
		uint firstDifat = first + (uint)fatCount;
		int next = CompoundFileHeader.HeaderDifatEntries;
		for (int d = 0; d < difatCount; d++)
		{
			for (int i = 0; i < EntriesPerSector - 1; i++)
			{
				writer.Write(next < fatCount ? first + (uint)next : FreeSector);
				next++;
			}
			writer.Write(d + 1 < difatCount ? firstDifat + (uint)(d + 1) : EndOfChain);
		}
		this.stream.Position = CompoundFileHeader.HeaderSize;
		for (int i = 0; i < CompoundFileHeader.HeaderDifatEntries; i++)
		{
			writer.Write(i < fatCount ? first + (uint)i : FreeSector);
		}
		writer.Flush();
		this.stream.Position = this.stream.Length;
		// The header field at 0x2C (the number of FAT sectors) is FatStart, the one at 0x48 (the number of DIFAT sectors) LastSectorIndex.
		this.header.FatStart = fatCount;
		this.header.DifatStart = difatCount > 0 ? firstDifat : EndOfChain;
		this.header.LastSectorIndex = difatCount;
	}
}

/// <summary>
/// The directory: 128-byte entries, entry 0 the root storage; storages hold their children as a tree over the left and
/// right sibling ids under their child id.
/// </summary>
internal class EntryTable2
{
	private readonly List<DirectoryEntry2> entries = new List<DirectoryEntry2>();

	internal void Add(DirectoryEntry2 entry)
	{
		this.entries.Add(entry);
	}

	internal int GetCount()
	{
		return this.entries.Count;
	}

	internal DirectoryEntry2 GetEntry(int index)
	{
		if (index < 0 || index >= this.entries.Count)
		{
			return null;
		}
		return this.entries[index];
	}

	// The entry a sibling or child id of the given entry names; none for NOSTREAM or an id naming the entry itself.
	internal DirectoryEntry2 GetEntry(DirectoryEntry2 from, uint id)
	{
		if (id == DirectoryEntry2.NoStreamId || id >= (uint)this.entries.Count)
		{
			return null;
		}
		DirectoryEntry2 entry = this.entries[(int)id];
		return entry == from ? null : entry;
	}

	// A stream or storage of the root storage by name (names compare without case, as in [MS-CFB]).
	internal DirectoryEntry2 Find(string name)
	{
		DirectoryEntry2 root = this.GetEntry(0);
		if (root == null)
		{
			return null;
		}
		Stack<DirectoryEntry2> pending = new Stack<DirectoryEntry2>();
		HashSet<DirectoryEntry2> seen = new HashSet<DirectoryEntry2>();
		DirectoryEntry2 child = this.GetEntry(root, root.ChildId);
		if (child != null)
		{
			pending.Push(child);
		}
		while (pending.Count > 0)
		{
			DirectoryEntry2 entry = pending.Pop();
			if (!seen.Add(entry))
			{
				continue;
			}
			if (string.Compare(entry.Name, name, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				return entry;
			}
			DirectoryEntry2 left = this.GetEntry(entry, entry.LeftSiblingId);
			if (left != null)
			{
				pending.Push(left);
			}
			DirectoryEntry2 right = this.GetEntry(entry, entry.RightSiblingId);
			if (right != null)
			{
				pending.Push(right);
			}
		}
		return null;
	}

	// The entries as written: four to a sector, the last sector filled with empty entries.
	internal MemoryStream ToStream()
	{
		MemoryStream data = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(data);
		foreach (DirectoryEntry2 entry in this.entries)
		{
			entry.Write(writer);
		}
		for (int i = this.entries.Count; i % 4 != 0; i++)
		{
			new DirectoryEntry2().Write(writer);
		}
		writer.Flush();
		data.Position = 0L;
		return data;
	}
}

/// <summary>
/// Sector numbers and stream offsets: sector N of the file starts at (N + 1) * 512 (the header takes the first 512 bytes),
/// mini sector N of the mini stream at N * 64.
/// </summary>
internal static class SectorHelper
{
	internal static long ToOffset(uint sector, bool bigSectors)
	{
		return bigSectors ? ((long)sector + 1L) * 0x200L : (long)sector * 0x40L;
	}

	internal static uint ToSector(long position, bool bigSectors)
	{
		return bigSectors ? (uint)(position / 0x200L - 1L) : (uint)(position / 0x40L);
	}
}

// The header fields under CompoundStorage's names. The fields of CompoundFileHeader (CompoundFileHeader.HeaderFields.cs) are read and written at
// the [MS-CFB] positions, but several are named after their neighbours: SectorCount holds the number of mini FAT sectors
// (0x40), FatSectorCount the first directory sector (0x30), FatStart the number of FAT sectors (0x2C).
internal partial class CompoundFileHeader
{
	// First mini FAT sector (0x3C).
	internal uint FirstMiniFatSector
	{
		get { return MiniFatStart; }
		set { MiniFatStart = value; }
	}

	// Number of mini FAT sectors (0x40).
	internal int MiniFatSectorCount
	{
		get { return SectorCount; }
		set { SectorCount = value; }
	}

	// CompoundStorage's name for the first directory sector (0x30), the field before the transaction signature.
	internal uint TransactionSignature
	{
		get { return FatSectorCount; }
		set { FatSectorCount = value; }
	}

	// The size of the mini FAT in bytes.
	internal int MiniFatByteSize()
	{
		return SectorSize;
	}

	internal void WriteTo(BinaryWriter writer)
	{
		Save(writer);
	}
}

internal partial class DirectoryEntry2
{
	// Set once CompoundStorage's tree walk has taken the entry (a damaged file may name an entry twice).
	internal bool Visited;
}
