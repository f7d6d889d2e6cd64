/*
 * Keeps a font's cmap subtables in a Hashtable keyed by platform and encoding id, where each key
 * maps to an ArrayList of CMapEntry wrappers. When not SourceOnly, ReadContent parses the encoding
 * records and builds one subtable object for each supported format. The other constructor seeds
 * three fixed entries instead. GetEntries and FindFirstEntry query the stored subtables,
 * ApplyToEntries initializes each one, and in SourceOnly mode ReadRawTable rebuilds the binary
 * table from the entries.
 */
using System;
using Spire.License;
using System.IO;
using System.Collections;

internal class CMapSerializer : FontTable
{
	public const string CMapName = "cmap";

	public const string CMapRegistryName = "cmap";

	private string keyFormat;

	/// <summary>
	/// Maps a MakeKey string to an ArrayList of CMapEntry; if the same pair is added twice, both
	/// entries go into one list.
	/// </summary>
	private Hashtable entryLists;

	public CMapSerializer(ActionCollection2 actions)
		: base(actions)
	{
		keyFormat = LanvoDex.Actions.PdfNamedAction.b("", 12);
		entryLists = new Hashtable();
		// Seeds the pairs (0,3), (1,0) and (3,1), each with kind 4 and a new CmapTable mapping; no
		// font data is read here.
		AddEntry(0, 3, 4);
		AddEntry(1, 0, 4);
		AddEntry(3, 1, 4);
	}

	private void AddEntry(int platformId, int encodingId, int kind)
	{
		CMapEntry entry = new CMapEntry((ushort)platformId, (ushort)encodingId, kind);
		string key = MakeKey((ushort)platformId, (ushort)encodingId);
		if (!entryLists.ContainsKey(key))
		{
			entryLists[key] = new ArrayList();
		}
		((ArrayList)entryLists[key]).Add(entry);
	}

	public CMapSerializer(LinkedNode node, uint offset, uint length, uint checksum)
		: base(node, offset, length, checksum)
	{
		keyFormat = LanvoDex.Actions.PdfNamedAction.b("", 8);
		entryLists = new Hashtable();
	}

	public CmapSubtable[] GetEntries(ushort platformId, ushort encodingId)
	{
		EnsureLoaded();
		string key = MakeKey(platformId, encodingId);
		if (!entryLists.ContainsKey(key))
		{
			// An unknown pair returns an empty array, not null.
			return new CmapSubtable[0];
		}
		CMapEntry[] array = (CMapEntry[])((ArrayList)entryLists[key]).ToArray(typeof(CMapEntry));
		ArrayList arrayList = new ArrayList();
		CMapEntry[] entries = array;
		foreach (CMapEntry entry in entries)
		{
			arrayList.Add(entry.Mapping);
		}
		return (CmapSubtable[])arrayList.ToArray(typeof(CmapSubtable));
	}

	/// <summary>
	/// Ranks the candidates: (0,4), (3,0) and (3,10) go to the front; other platform-0 encodings,
	/// any platform 2 and (3,1) go to the back; platform 1 and other platform-3 encodings are
	/// dropped. Returns the head of the list, or null if it is empty.
	/// </summary>
	public CmapSubtable FindFirstEntry()
	{
		EnsureLoaded();
		ArrayList arrayList = new ArrayList();
		bool found = false;
		IEnumerator enumerator = entryLists.Keys.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				string text = (string)enumerator.Current;
				IEnumerator enumerator2 = ((ArrayList)entryLists[text]).GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						CMapEntry entry = (CMapEntry)enumerator2.Current;
						CmapSubtable subtable = entry.Mapping;
						ushort platformId = subtable.PlatformId;
						switch (platformId)
						{
						case 0:
						{
							ushort encodingId = subtable.EncodingId;
							if (encodingId == 4)
							{
								arrayList.Insert(0, subtable);
							}
							else
							{
								arrayList.Add(subtable);
							}
							break;
						}
						case 2:
							arrayList.Add(subtable);
							break;
						case 3:
							if (subtable.EncodingId == 0)
							{
								arrayList.Insert(0, subtable);
								// Reaching (3,0) or (3,10) ends both loops, so that subtable is
								// returned. Otherwise Hashtable key order decides: if (3,1) is
								// seen before (0,4), the list becomes [(0,4),(3,1)] and (0,4)
								// wins.
								found = true;
							}
							else if (subtable.EncodingId == 1)
							{
								arrayList.Add(subtable);
							}
							else if (subtable.EncodingId == 10)
							{
								arrayList.Insert(0, subtable);
								found = true;
							}
							break;
						}
						if (found)
						{
							break;
						}
					}
				}
				finally
				{
					IDisposable disposable2;
					if ((disposable2 = enumerator2 as IDisposable) != null)
					{
						disposable2.Dispose();
					}
				}
				if (found)
				{
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
		if (arrayList.Count > 0)
		{
			return (CmapSubtable)arrayList[0];
		}
		return null;
	}

	internal override void ReadTable(BigEndianReader reader)
	{
		base.ReadTable(reader);
	}

	protected override void ReadContent(BigEndianReader reader)
	{
		base.ReadContent(reader);
		if (SourceOnly)
		{
			return;
		}
		// Skips the version field and reads the record count; each 8-byte record holds a platform
		// id, an encoding id and a 32-bit offset from the table start.
		reader.Seek(Offset);
		reader.ReadUInt16();
		ushort tableCount = reader.ReadUInt16();
		int index = 0;
		while (index < tableCount)
		{
			ushort platformId = reader.ReadUInt16();
			ushort encodingId = reader.ReadUInt16();
			uint subtableOffset = reader.ReadUInt32();
			// Saving the position lets the final seek return to the next record; without it, the
			// next record would be read from inside subtable data.
			long position = reader.Position;
			reader.Seek(Offset + subtableOffset);
			ushort format = reader.ReadUInt16();
			// Formats above 6 carry an extra 16-bit field after the format, which is read and
			// discarded.
			if (format > 6)
			{
				reader.ReadUInt16();
			}
			CmapSubtable subtable = null;
			switch (format)
			{
			case 0:
				subtable = new SingleByteCharMap(platformId, encodingId);
				break;
			case 2:
				subtable = new CmapFormat4(platformId, encodingId);
				break;
			case 4:
				subtable = new CmapTable(platformId, encodingId);
				break;
			case 6:
				subtable = new GlyphIndexMap(platformId, encodingId);
				break;
			case 8:
				subtable = new CharacterMapTable(platformId, encodingId);
				break;
			case 10:
				subtable = new TrimmedCMapTable(platformId, encodingId);
				break;
			case 12:
				subtable = new RangeCharMap(platformId, encodingId);
				break;
			}
			// Any format other than 0, 2, 4, 6, 8, 10 or 12 leaves the subtable null, so no entry
			// is stored for it.
			if (subtable != null)
			{
				subtable.Read(reader);
				CMapEntry entry = new CMapEntry(platformId, encodingId, format);
				entry.Mapping = subtable;
				string key = MakeKey(platformId, encodingId);
				if (!entryLists.ContainsKey(key))
				{
					entryLists[key] = new ArrayList();
				}
				((ArrayList)entryLists[key]).Add(entry);
			}
			reader.Seek(position);
			index++;
		}
	}

	/// <summary>
	/// Unlike GetEntries, this does not call EnsureLoaded, so it only touches entries already in
	/// entryLists.
	/// </summary>
	internal void ApplyToEntries(ushort platformId, ushort encodingId)
	{
		IEnumerator enumerator = entryLists.Keys.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				string key = (string)enumerator.Current;
				IEnumerator enumerator2 = ((ArrayList)entryLists[key]).GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						CMapEntry entry = (CMapEntry)enumerator2.Current;
						entry.Mapping.Initialize(platformId, encodingId);
					}
				}
				finally
				{
					IDisposable disposable2;
					if ((disposable2 = enumerator2 as IDisposable) != null)
					{
						disposable2.Dispose();
					}
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}

	internal override void ReadRawTable(out byte[] data, out uint length, out uint checksum)
	{
		// Outside SourceOnly mode the base class supplies the bytes.
		if (!SourceOnly)
		{
			base.ReadRawTable(out data, out length, out checksum);
			return;
		}
		using (MemoryStream memoryStream = new MemoryStream())
		{
			BigEndianWriter3 writer = new BigEndianWriter3(memoryStream, true);
			ArrayList arrayList = new ArrayList();
			IEnumerator enumerator = entryLists.Keys.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					string key = (string)enumerator.Current;
					IEnumerator enumerator2 = ((ArrayList)entryLists[key]).GetEnumerator();
					try
					{
						while (enumerator2.MoveNext())
						{
							CMapEntry value = (CMapEntry)enumerator2.Current;
							arrayList.Add(value);
						}
					}
					finally
					{
						IDisposable disposable2;
						if ((disposable2 = enumerator2 as IDisposable) != null)
						{
							disposable2.Dispose();
						}
					}
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = enumerator as IDisposable) != null)
				{
					disposable.Dispose();
				}
			}
			// Records follow Hashtable enumeration order, not id order.
			CMapEntry[] array = (CMapEntry[])arrayList.ToArray(typeof(CMapEntry));
			writer.WriteUInt16(0);
			writer.WriteUInt16((ushort)array.Length);
			int dataSize = 0;
			int index = 0;
			while (index < array.Length)
			{
				array[index].Encode();
				writer.WriteUInt16(array[index].StartCode);
				writer.WriteUInt16(array[index].EndCode);
				// Each offset is 4 header bytes, plus 8 per record, plus the sizes of earlier
				// subtables; Encode runs first so EncodedSize is set. With 3 entries, the first
				// subtable starts at 28 and the second at 28 plus the first one's size.
				uint offset = (uint)(4 + array.Length * 8 + dataSize);
				writer.WriteUInt32(offset);
				dataSize += (int)array[index].EncodedSize;
				index++;
			}
			for (int i = 0; i < array.Length; i++)
			{
				writer.WriteBytes(array[i].Data);
			}
			WriteTable(writer, memoryStream, out data, out length, out checksum);
		}
	}

	private string MakeKey(ushort platformId, ushort encodingId)
	{
		return string.Format(keyFormat, platformId, encodingId);
	}

	private class CMapEntry
	{
		public ushort StartCode;
		public ushort EndCode;
		public int Kind;
		public byte[] Data;
		public uint EncodedSize;
		public CmapSubtable Mapping;

		/// <summary>
		/// StartCode and EndCode receive the platform and encoding ids, and ReadRawTable writes
		/// them as each record's ids; ReadContent replaces the default CmapTable Mapping.
		/// </summary>
		public CMapEntry(ushort startCode, ushort endCode, int kind)
		{
			this.StartCode = startCode;
			this.EndCode = endCode;
			this.Kind = kind;
			this.Mapping = new CmapTable(startCode, endCode);
		}

		public void Encode()
		{
			this.Mapping.GetRaw(out this.Data, out this.EncodedSize);
		}
	}
}
