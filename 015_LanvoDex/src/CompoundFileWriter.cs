/*
 * Loads and saves a compound file's table of 32-bit sector entries. ReadDirectory fills the
 * inherited buffer by following the master sector table to each table sector counted in the
 * header. WriteStream appends the buffer to the stream, adds marker entries for the sectors the
 * table itself uses, updates the header's count and then writes the master table.
 * DirectoryEntryCollection holds directory entries, searches their sibling tree by name and
 * serializes them in whole 512-byte blocks.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;

using LanvoDex.Actions;

internal class CompoundFileWriter : UInt32Buffer
{
	internal CompoundFileWriter(Stream stream, FileHeader2 header)
	{
		this.header = header;
		this.stream = stream;
	}
	internal void ReadDirectory()
	{
		byte[] array = new byte[512];
		BinaryReader binaryReader = new BinaryReader(new MemoryStream(array), Encoding.Unicode);
		UInt32Buffer sat = MasterSectorTable.Read(this.stream, this.header.FatSectorCount, this.header.MsatFirstSector, this.header.MsatSectorCount);
		for(uint sector = 0u; sector < this.header.FatSectorCount; sector += 1u)
		{
			// sat[sector] is the sector number that holds the sector-th block of the table, and
			// SectorMath.ToOffset turns it into the byte position to read from.
			this.stream.Position = SectorMath.ToOffset(sat[sector], true);
			this.stream.Read(array, 0, array.Length);
			binaryReader.BaseStream.Position = 0L;
			int entry = 0;
			// 512 bytes divided by 4 bytes per UInt32 gives 128 entries per sector.
			while(entry < 128)
			{
				this.Add(binaryReader.ReadUInt32());
				entry++;
			}
		}
	}
	[Conditional("DEBUG")]
	internal void DumpEntries()
	{
		using(StreamWriter streamWriter = new StreamWriter(PdfNamedAction.DecryptString("", 1)))
		{
			for(uint index = 0u; index < this.Count(); index += 1u)
			{
				streamWriter.WriteLine(string.Format(PdfNamedAction.DecryptString("", 1), index, this[index], this[index]));
			}
		}
	}
	internal void WriteStream()
	{
		MemoryStream memoryStream = this.ToStream();
		BinaryWriter binaryWriter = new BinaryWriter(this.stream, Encoding.Unicode);
		uint firstSector = SectorMath.ToSector(this.stream.Position, true);
		int entryCount = this.Count();
		// The table must also describe its own sectors, so the count is taken twice. For example,
		// 300 entries need ceil(300/128)=3 sectors, and 300+3 entries still fit in 3.
		int fatSectorCount = CommonHelpers.DivideRoundingUp((long)entryCount, 128);
		fatSectorCount = CommonHelpers.DivideRoundingUp((long)(entryCount + fatSectorCount), 128);
		// GetBuffer exposes the whole backing array, which can be longer than the data, so only
		// Length bytes are written.
		this.stream.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
		for(int index = 0; index < fatSectorCount; index++)
		{
			binaryWriter.Write(4294967293u);
		}
		int totalFatSectors = CommonHelpers.DivideRoundingUp((long)(entryCount + fatSectorCount), 128);
		// Past 109 table sectors, extra master sectors are needed, each covering up to 127 more.
		// For example, 14000 entries give 111 table sectors, so ceil((111-109)/127)=1 master
		// sector.
		if(totalFatSectors > 109)
		{
			int masterSectorCount = CommonHelpers.DivideRoundingUp((long)(totalFatSectors - 109), 127);
			for(int index = 0; index < masterSectorCount; index++)
			{
				binaryWriter.Write(4294967293u);
			}
			for(int index = 0; index < masterSectorCount; index++)
			{
				// Master sectors get their own marker. Their entries lengthen the table, so the
				// total is taken again: ceil((14000+111+1)/128)=111.
				binaryWriter.Write(4294967292u);
			}
			totalFatSectors = CommonHelpers.DivideRoundingUp((long)(entryCount + fatSectorCount + masterSectorCount), 128);
		}
		this.header.FatSectorCount = totalFatSectors;
		SectorMath.PadSector(binaryWriter);
		MasterSectorTable.Write(this.stream, firstSector, totalFatSectors, this.header);
	}
	private readonly FileHeader2 header;
	private readonly Stream stream;
}

internal class DirectoryEntryCollection
{
	internal DirectoryEntry this[uint index]
	{
		get
		{
			return (DirectoryEntry)this.entries[(int)index];
		}
		set
		{
			this.entries[(int)index] = value;
		}
	}

	internal int Count()
	{
		return this.entries.Count;
	}
	internal void Add(DirectoryEntry entry)
	{
		this.entries.Add(entry);
	}
	internal DirectoryEntry FindByName(string name)
	{
		DirectoryEntry starter = this.GetEntryAt(this[0U], this[0U].ChildId);
		if(starter == null)
		{
			return null;
		}
		return this.FindInTree(starter, name);
	}
	private DirectoryEntry FindInTree(DirectoryEntry entry, string name)
	{
		if(entry.Name == name)
		{
			return entry;
		}
		DirectoryEntry left = this.GetEntryAt(entry, entry.LeftSiblingId);
		if(left != null)
		{
			DirectoryEntry foundLeft = this.FindInTree(left, name);
			if(foundLeft != null)
			{
				return foundLeft;
			}
		}
		DirectoryEntry right = this.GetEntryAt(entry, entry.RightSiblingId);
		if(right != null)
		{
			DirectoryEntry foundRight = this.FindInTree(right, name);
			if(foundRight != null)
			{
				return foundRight;
			}
		}
		return null;
	}
	/// <summary>
	/// Returns null for uint.MaxValue, for an index past the end, or for an index that points back
	/// at current. That last check keeps FindInTree from recursing forever on an entry that names
	/// itself as its own sibling.
	/// </summary>
	internal DirectoryEntry GetEntryAt(DirectoryEntry current, uint index)
	{
		if(index != uint.MaxValue && index >= 0U && (long)(ulong)index < (long)this.entries.Count)
		{
			if(!object.ReferenceEquals(current, this[index]))
			{
				return this[index];
			}
		}
		return null;
	}
	/// <summary>
	/// Blank filler entries are written until the length is a multiple of 512. If each entry writes
	/// 128 bytes, for example, five entries (640 bytes) get three fillers and end at 1024.
	/// </summary>
	internal MemoryStream ToStream()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream, Encoding.Unicode);
		for(uint index = 0u; index < (uint)this.entries.Count; index += 1u)
		{
			((DirectoryEntry)this.entries[(int)index]).Write(binaryWriter);
		}
		DirectoryEntry filler = new DirectoryEntry();
		while(binaryWriter.BaseStream.Length % 512L != 0L)
		{
			filler.Write(binaryWriter);
		}
		return memoryStream;
	}
	private readonly ArrayList entries = new ArrayList();
}
