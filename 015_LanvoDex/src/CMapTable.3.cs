/*
 * Holds a font's character-to-glyph mapping table as lists of subtable entries, grouped under
 * string keys built from platform and encoding IDs. A table built from a context starts with three
 * default entries. A table built from a reader fills its entries in ReadEntries by parsing the
 * encoding records and the subtables they point to. Lookups load the table first, ApplyMapping
 * passes a source/target pair to every subtable, and WriteData either returns the stored bytes or,
 * for a new table, writes the header, records and encoded subtables.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;

class CMapTable : FontTableBase
{
	public CMapTable(IMapContext context)
		: base(context)
	{
		this.keyFormat = "";
		this.entries = new Hashtable();
		// Each default entry carries an empty SegmentMapping payload created by the CodeEntry
		// constructor.
		this.AddEntry(0, 3, 4);
		this.AddEntry(1, 0, 4);
		this.AddEntry(3, 1, 4);
	}

	public CMapTable(FontReader reader, uint checksum, uint offset, uint length)
		: base(reader, checksum, offset, length)
	{
		this.keyFormat = "";
		this.entries = new Hashtable();
	}

	/// <summary>
	/// Creates the list for a key on first use and appends to it afterwards, so a repeated pair
	/// adds an entry rather than replacing one.
	/// </summary>
	private void AddEntry(int platformId, int encodingId, int tag)
	{
		CMapTable.CodeEntry entry = new CMapTable.CodeEntry((ushort)platformId, (ushort)encodingId, tag);
		string key = this.GetKey((ushort)platformId, (ushort)encodingId);
		if (!this.entries.ContainsKey(key))
		{
			this.entries[key] = new ArrayList();
		}
		((ArrayList)this.entries[key]).Add(entry);
	}

	public IMapEntry[] GetEntries(ushort platformId, ushort encodingId)
	{
		this.EnsureLoaded();
		string key = this.GetKey(platformId, encodingId);
		if (!this.entries.ContainsKey(key))
		{
			// A pair with no entries yields an empty array, never null.
			return new IMapEntry[0];
		}
		CMapTable.CodeEntry[] found = (CMapTable.CodeEntry[])((ArrayList)this.entries[key]).ToArray(typeof(CMapTable.CodeEntry));
		ArrayList result = new ArrayList();
		foreach (CMapTable.CodeEntry entry in found)
		{
			result.Add(entry.Payload);
		}
		return (IMapEntry[])result.ToArray(typeof(IMapEntry));
	}

	/// <summary>
	/// Puts preferred subtables at the front of the list and appends the rest, ignoring platforms
	/// other than 0, 2 and 3. Platform 3 with encoding 0 or 10 stops the search at once. For
	/// example, entries (3,1) then (0,4) give [(0,4),(3,1)], so (0,4) is returned; the result is
	/// null only when nothing qualified.
	/// </summary>
	public IMapEntry GetFirstEntry()
	{
		this.EnsureLoaded();
		ArrayList list = new ArrayList();
		bool found = false;
		foreach (string key in this.entries.Keys)
		{
			foreach (CMapTable.CodeEntry entry in (ArrayList)this.entries[key])
			{
				IMapEntry map = entry.Payload;
				switch (map.GetPlatformId())
				{
					case 0:
						if (map.GetEncodingId() != 4)
						{
							list.Add(map);
						}
						else
						{
							list.Insert(0, map);
						}
						break;
					case 2:
						list.Add(map);
						break;
					case 3:
						ushort encodingId = map.GetEncodingId();
						if (encodingId == 0)
						{
							list.Insert(0, map);
							found = true;
						}
						else if (encodingId == 1)
						{
							list.Add(map);
						}
						else if (encodingId == 10)
						{
							list.Insert(0, map);
							found = true;
						}
						break;
				}
				if (found)
				{
					break;
				}
			}
			if (found)
			{
				break;
			}
		}
		if (list.Count <= 0)
		{
			return null;
		}
		return (IMapEntry)list[0];
	}

	internal override void WriteContent(BigEndianReader reader)
	{
		base.CopyTable(reader);
	}

	protected override void ReadEntries(BigEndianReader reader)
	{
		base.ReadTable(reader);
		if (this.IsNew())
		{
			return;
		}
		// Subtable offsets count from the table start. The record position is saved before each
		// subtable is read and restored after it, so the record loop keeps its place.
		reader.Seek((long)this.GetOffset());
		reader.ReadUInt16();
		ushort count = reader.ReadUInt16();
		for (int i = 0; i < count; i++)
		{
			ushort platformId = reader.ReadUInt16();
			ushort encodingId = reader.ReadUInt16();
			uint offset = reader.ReadUInt32();
			long position = reader.GetPosition();
			reader.Seek((long)(this.GetOffset() + offset));
			ushort format = reader.ReadUInt16();
			// Formats 8, 10 and 12 put a reserved 16-bit field after the format, and it is skipped
			// before the subtable reader runs.
			if (format > 6)
			{
				reader.ReadUInt16();
			}
			IMapEntry map = null;
			switch (format)
			{
				case 0:
					map = new ByteDecoder(platformId, encodingId);
					break;
				case 2:
					map = new HighByteMapping(platformId, encodingId);
					break;
				case 4:
					map = new SegmentMapping(platformId, encodingId);
					break;
				case 6:
					map = new TrimmedTableMapping(platformId, encodingId);
					break;
				case 8:
					map = new MixedCoverageMapping(platformId, encodingId);
					break;
				case 10:
					map = new TrimmedArrayMapping(platformId, encodingId);
					break;
				case 12:
					map = new SegmentedCoverageMapping(platformId, encodingId);
					break;
			}
			// Records with an unrecognized format are skipped. A parsed map replaces the default
			// payload that the CodeEntry constructor set.
			if (map != null)
			{
				map.Read(reader);
				CMapTable.CodeEntry entry = new CMapTable.CodeEntry(platformId, encodingId, format);
				entry.Payload = map;
				string key = this.GetKey(platformId, encodingId);
				if (!this.entries.ContainsKey(key))
				{
					this.entries[key] = new ArrayList();
				}
				((ArrayList)this.entries[key]).Add(entry);
			}
			reader.Seek(position);
		}
	}

	internal void ApplyMapping(ushort source, ushort target)
	{
		foreach (string key in this.entries.Keys)
		{
			foreach (CMapTable.CodeEntry entry in (ArrayList)this.entries[key])
			{
				entry.Payload.Remap(source, target);
			}
		}
	}

	/// <summary>
	/// A table that was read from a font is returned unchanged; only a new table is rebuilt.
	/// </summary>
	internal override void WriteData(out byte[] data, out uint length, out uint checksum)
	{
		if (!this.IsNew())
		{
			base.GetTableData(out data, out length, out checksum);
			return;
		}
		using (MemoryStream stream = new MemoryStream())
		{
			using (BigEndianWriter writer = new BigEndianWriter(stream, true))
			{
				ArrayList list = new ArrayList();
				foreach (string key in this.entries.Keys)
				{
					foreach (CMapTable.CodeEntry entry in (ArrayList)this.entries[key])
					{
						list.Add(entry);
					}
				}
				CMapTable.CodeEntry[] all = (CMapTable.CodeEntry[])list.ToArray(typeof(CMapTable.CodeEntry));
				writer.WriteUInt16((ushort)0);
				writer.WriteUInt16((ushort)all.Length);
				int dataOffset = 0;
				for (int i = 0; i < all.Length; i++)
				{
					// Encode must run before EncodedLength is used for the next offset. Offsets
					// skip the 4-byte header and the 8-byte records: with three entries whose
					// first two encode to 100 and 200 bytes, the offsets are 28, 128 and 328.
					all[i].Encode();
					writer.WriteUInt16(all[i].FirstByte);
					writer.WriteUInt16(all[i].SecondByte);
					uint offset = (uint)(4 + all.Length * 8 + dataOffset);
					writer.WriteUInt32(offset);
					dataOffset += (int)all[i].EncodedLength;
				}
				// Subtables are written in record order so the computed offsets match.
				for (int i = 0; i < all.Length; i++)
				{
					writer.WriteBytes(all[i].EncodedData);
				}
				this.GetTableData(writer, stream, out data, out length, out checksum);
			}
		}
	}

	private string GetKey(ushort platformId, ushort encodingId)
	{
		return string.Format(this.keyFormat, platformId, encodingId);
	}

	/// <summary>
	/// Pairs the platform and encoding IDs written into a record with a subtable payload and its
	/// encoded bytes, which stay unset until Encode runs.
	/// </summary>
	private class CodeEntry
	{
		public CodeEntry(ushort firstByte, ushort secondByte, int tag)
		{
			this.FirstByte = firstByte;
			this.SecondByte = secondByte;
			this.Tag = tag;
			this.Payload = new SegmentMapping(firstByte, secondByte);
		}

		public void Encode()
		{
			this.Payload.Encode(out this.EncodedData, out this.EncodedLength);
		}

		public ushort FirstByte;

		public ushort SecondByte;

		public int Tag;

		public byte[] EncodedData;

		public uint EncodedLength;

		public IMapEntry Payload;
	}

	public const string CMapName = "cmap";

	public const string CMapType = "cmap";

	private string keyFormat;

	private Hashtable entries;
}
