/*
 * Holds a font's cmap table as lists of entries, keyed by a string built from the platform and
 * encoding IDs, and each entry carries one subtable. Reading walks the encoding records, builds a
 * subtable for each format it knows and parses it. Writing encodes every subtable and lays out a
 * header, the records and then the data blocks. FindEntries returns the subtables for one key,
 * FirstEntry picks one subtable by preference, and ApplyToEntries forwards two values to every
 * subtable. The directory constructor seeds three format-4 entries, while the reader constructor
 * starts empty and relies on ReadEntries.
 */
using System;
using System.Collections;
using System.IO;

internal class CmapTable:TableBase
{
	//Fields
	public const string TableTag = "cmap";
	public const string TableTagName = "cmap";
	string keyFormat;

	Hashtable entries;
	//Constructor
	public CmapTable(TableDirectory2 directory):base(directory)
	{
		this.keyFormat = LanvoDex.Actions.PdfNamedAction.b("",14);
		this.entries = new Hashtable();
		// Seeds entries for (0,3), (1,0) and (3,1). Each one gets a DefaultCmapSubtable from the
		// CmapEntry constructor, and the format 4 is only stored.
		this.AddEntry(0,3,4);
		this.AddEntry(1,0,4);
		this.AddEntry(3,1,4);
	}
	//Methods
	private void AddEntry(int platformId,int encodingId,int format)
	{
		CmapTable.CmapEntry entry = new CmapTable.CmapEntry((ushort) platformId,(ushort) encodingId,format);
		string key = this.MakeKey((ushort) platformId,(ushort) encodingId);
		// Several entries can share one key, so each key maps to a list that is created on first
		// use.
		if(!this.entries.ContainsKey(key))
		{
			this.entries[key] = new ArrayList();
		}
		((ArrayList) this.entries[key]).Add(entry);
	}

	//Constructor
	public CmapTable(ContentWriter2 writer,uint checksum,uint offset,uint length):base(writer,checksum,offset,length)
	{
		this.keyFormat = LanvoDex.Actions.PdfNamedAction.b("",10);
		this.entries = new Hashtable();
	}
	//Methods
	public CmapSubtable3[] FindEntries(ushort platformId,ushort encodingId)
	{
		this.iwp();
		string key = this.MakeKey(platformId,encodingId);
		// An unknown platform and encoding pair gives an empty array, not null.
		if(!(this.entries.ContainsKey(key)))
		{
			return new CmapSubtable3[0];
		}
		CmapTable.CmapEntry[] entryArray = (CmapTable.CmapEntry[]) ((ArrayList) this.entries[key]).ToArray(typeof(CmapTable.CmapEntry));
		ArrayList list = new ArrayList();
		CmapTable.CmapEntry[] entryArray2 = entryArray;
		for(int i = 0; i < entryArray2.Length; i++)
		{
			CmapTable.CmapEntry entry = entryArray2[i];
			list.Add(entry.Subtable);
		}
		return (CmapSubtable3[]) list.ToArray(typeof(CmapSubtable3));
	}
	
	public  CmapSubtable3 FirstEntry()
	{
		this.iwp();
		ArrayList list = new ArrayList();
		bool found = false;
		// Ranks candidates in one list. Platform 0 with encoding 4, and platform 3 with encoding 0
		// or 10, go to the front; other platform 0 entries, platform 2 entries and platform 3 with
		// encoding 1 go to the back; the rest are dropped. Hashtable order is unspecified, so ties
		// fall to enumeration order: for example, (3,1) enumerated before (0,3) makes (3,1) the
		// result.
		foreach(string key in this.entries.Keys)
		{
			foreach(CmapTable.CmapEntry entry in ((ArrayList) this.entries[key]))
			{
				CmapSubtable3 subtable = entry.Subtable;
				int platform = subtable.ixp();
				if(platform == 0)
				{
					if(subtable.ixq() == 4)
					{
						list.Insert(0,subtable);
					}
					else
					{
						list.Add(subtable);
					}
				}
				else if(platform == 2)
				{
					list.Add(subtable);
				}
				else if(platform == 3)
				{
					int encoding = subtable.ixq();
					if(encoding == 0 || encoding == 10)
					{
						list.Insert(0,subtable);
						// A platform 3 subtable with encoding 0 or 10 ends both loops, so it wins
						// over anything already listed.
						found = true;
					}
					else if(encoding == 1)
					{
						list.Add(subtable);
					}
				}
				if(found)
				{
					break;
				}
			}
			if(found)
			{
				break;
			}
		}
		if(list.Count > 0)
		{
			return (CmapSubtable3)list[0];
		}
		return null;
	}

	internal override void ParseTable(ContentReader2 reader)
	{
		base.iwm(reader);
	}
	protected override void ReadEntries(ContentReader2 reader)
	{
		base.ReadEntries(reader);
		// When iwl() is true the entries are not parsed here, and WriteTable uses the same flag to
		// rebuild the table from the entries instead of taking the base path.
		if(this.iwl())
		{
			return;
		}
		reader.iwz((long) this.iwn());
		// Skips the table's leading ushort before reading the record count.
		reader.ixl();
		ushort count = reader.ixl();
		for(int index = 0; index < count; index++)
		{
			ushort platformId = reader.ixl();
			ushort encodingId = reader.ixl();
			uint offset = reader.ixm();
			// Each subtable offset is relative to the table start. The record position is saved so
			// the loop can return to the next record.
			long position = reader.iww();
			reader.iwz((long) (this.iwn() + offset));
			ushort format = reader.ixl();
			// Formats above 6 carry an extra ushort after the format, which is read and skipped.
			if(format > 6)
			{
				reader.ixl();
			}
			CmapSubtable3 subtable = null;
			switch(format)
			{
				case 0:
					subtable = new ReadOnlySubtable(platformId,encodingId);
					break;

				case 2:
					subtable = new HighByteSubtable(platformId,encodingId);
					break;

				case 4:
					subtable = new DefaultCmapSubtable(platformId,encodingId);
					break;

				case 6:
					subtable = new CodeTableBase(platformId,encodingId);
					break;

				case 8:
					subtable = new SegmentedCmapSubtable(platformId,encodingId);
					break;

				case 10:
					subtable = new MixedCoverageSubtable(platformId,encodingId);
					break;

				case 12:
					subtable = new ByteEncodingSubtable(platformId,encodingId);
					break;
			}
			// A format without a case, such as 1 or 14, is passed over without adding an entry.
			if(subtable != null)
			{
				subtable.ixp(reader);
				CmapTable.CmapEntry entry = new CmapTable.CmapEntry(platformId,encodingId,format);
				entry.Subtable = subtable;
				string key = this.MakeKey(platformId,encodingId);
				if(!this.entries.ContainsKey(key))
				{
					this.entries[key] = new ArrayList();
				}
				((ArrayList) this.entries[key]).Add(entry);
			}
			reader.iwz(position);
		}
	}
	

	internal void ApplyToEntries(ushort firstValue,ushort secondValue)
	{
		foreach(string key in this.entries.Keys)
		{
			foreach(CmapTable.CmapEntry entry in ((ArrayList) this.entries[key]))
			{
				entry.Subtable.ixp(firstValue,secondValue);
			}
		}
	}
	
	internal override void WriteTable(out byte[] data,out uint length,out uint checksum)
	{
		if(!this.iwl())
		{
			base.iwm(out data,out length,out checksum);
			return;
		}
		MemoryStream stream = new MemoryStream();
		try
		{
			BinaryTableWriter writer = new BinaryTableWriter(stream,true);

            ArrayList lists = new ArrayList();
			foreach(string key in this.entries.Keys)
			{
				foreach(CmapEntry entry in (ArrayList) this.entries[key])
				{
					lists.Add(entry);
				}
			}
			CmapEntry[] entryArray = (CmapEntry[]) lists.ToArray(typeof(CmapEntry));
			writer.lqr((ushort) 0);
			writer.lqr((ushort) entryArray.Length);
			int i;
			int dataOffset = 0;
			for(i = 0; i < entryArray.Length; ++i)
			{
				// Encode must run before the next offset is built, because it fills the Length
				// that advances dataOffset.
				entryArray[i].Encode();
				writer.lqr(entryArray[i].PlatformId);
				writer.lqr(entryArray[i].EncodingId);
				// The header is 4 bytes and each record 8. With two entries and a 20-byte first
				// subtable, the offsets come out as 20 and 40.
				uint recordOffset = (uint) (4 + (entryArray.Length*8) + dataOffset);
				writer.lqp(recordOffset);
				dataOffset += (int) entryArray[i].Length;
			}
			for(i = 0; i < entryArray.Length; ++i)
			{
				// Data blocks are written in the same order as the records, so they match the
				// offsets.
				writer.lqp(entryArray[i].Data);
			}
			this.iwm(writer,stream,out data,out length,out checksum);
		}
		finally
		{
			((IDisposable) stream).Dispose();
		}
	}
	

	private string MakeKey(ushort platformId,ushort encodingId)
	{
		return string.Format(this.keyFormat,platformId,encodingId);
	}
	//
	// Nested Types
	//
	private class CmapEntry
	{
		// Fields
		public ushort PlatformId;
		public ushort EncodingId;
		public int Format;
		public byte[] Data;
		public uint Length;
		public CmapSubtable3 Subtable;

		// Constructor
		public CmapEntry(ushort platformId, ushort encodingId, int format)
		{
			this.PlatformId = platformId;
			this.EncodingId = encodingId;
			this.Format = format;
			// Subtable defaults to a DefaultCmapSubtable, and ReadEntries replaces it with the
			// parsed one.
			this.Subtable = new DefaultCmapSubtable(platformId, encodingId);
		}

		// Methods
		public void Encode()
		{
			this.Subtable.ixp(out this.Data, out this.Length);
		}
	}
}
