/*
 * Builds and updates the tables in node 97 that turn a property set GUID plus a numeric id or a
 * name into a short index. Three in-memory tables (GUIDs, 8-byte index entries, length-prefixed
 * names) and bucket streams keyed by a hash of each entry are gathered in one property dictionary
 * and written back through the executor. EnsureLoaded reads the existing tables the first time
 * they are needed, while BuildPropertyMap replaces them with a fixed starting set.
 * ExportProperties reuses matching entries or appends new ones, then re-keys a message's
 * properties with tags whose high word is 32768 plus the entry index. Each AddPropertyMapping call
 * adds to the GUID table, then the names, then the index, then a bucket, and each step feeds the
 * next.
 */
using System;

class PropertyWriter
{//start of class PropertyWriter
	/// <summary>
	/// Target of every read and write; the constructor refuses null, so OpenMappingTable never
	/// takes its null branch when built through it.
	/// </summary>
	private readonly PstWriter executor;

	/// <summary>
	/// The index, GUID and name tables are filled by EnsureLoaded, or replaced by BuildPropertyMap.
	/// </summary>
	private PropertyIndex index;

	private GuidTable guidTable;

	private NameTable nameTable;

	/// <summary>
	/// Property dictionary written to node 97: kept properties plus the four table streams and any
	/// bucket streams built up by AppendData.
	/// </summary>
	private LongKeyDictionary properties;

	/// <summary>
	/// Holds the 32-bit value of the id-1 property when EnsureLoaded reaches it; both writers store
	/// 251 there, the same divisor AppendEntry uses.
	/// </summary>
	private int bucketCount;

	/// <summary>
	/// Same node number that OpenMappingTable, ExportProperties and BuildPropertyMap pass as the
	/// literal 97.
	/// </summary>
	private const int MappingNodeId = 97;
	/// <summary>
	/// Index of 8-byte records: bytes 0-3 hold a numeric id or a name-table offset, bytes 4-5 hold
	/// (stored GUID index &lt;&lt; 1) | named flag, bytes 6-7 hold the entry's position.
	/// </summary>
	private class PropertyIndex
	{//start of class PropertyIndex
		
		private byte[] data;

		public PropertyIndex(TableWriter table)
		{
			foreach (PropertyValue stream in table.Entries())
			{
				if (stream.GetPropertyId() == 3)
				{
					this.data = stream.Data();
					break;
				}
			}
		}

		public PropertyIndex(byte[] bytes)
		{
			this.data = bytes;
		}

		public PropertyIndex()
		{
			this.data = new byte[0];
		}

		[System.Runtime.CompilerServices.SpecialName]
		public byte[] Data()
		{
			return data;
		}

		public System.Collections.Generic.List<NamedPropertyEntry> GetEntries()
		{
			System.Collections.Generic.List<NamedPropertyEntry> list = new System.Collections.Generic.List<NamedPropertyEntry>();
			if (data.Length == 0)
			{
				return list;
			}
			// Whole records only; any trailing bytes short of 8 are ignored.
			int entryCount = Data().Length / 8;
			for (int i = 0; i < entryCount; i++)
			{
				list.Add(GetEntryAt(i));
			}
			return list;
		}

		/// <summary>
		/// Takes a byte offset, not a record number; an empty table gives null rather than an
		/// exception.
		/// </summary>
		public NamedPropertyEntry GetEntry(int offset)
		{
			if (data.Length == 0)
			{
				return null;
			}
			if (offset < 0)
			{
				throw new System.ArgumentException("Incorrect offset value.");
			}
			if (offset > Data().Length)
			{
				throw new System.ArgumentException("Incorrect offset value.");
			}
			NamedPropertyEntry entry = new NamedPropertyEntry();
			byte[] array = new byte[8];
			// The entry parses its fields from this 8-byte copy.
			System.Buffer.BlockCopy(Data(), offset, array, 0, array.Length);
			entry.ReadHeader(array);
			return entry;
		}

		/// <summary>
		/// Converts a record number to a byte offset, for example 3 becomes 24, and returns null
		/// past the end.
		/// </summary>
		public NamedPropertyEntry GetEntryAt(int position)
		{
			int offset = position * 8;
			if (offset >= Data().Length)
			{
				return null;
			}
			return GetEntry(offset);
		}

		/// <summary>
		/// Appends a record whose position is the current entry count, so the new entry's index
		/// equals the count before the call. The returned bucket tag uses 4096 + ((id ^ low 16 bits
		/// of bytes 4-7) % 251), giving a high word from 4096 to 4346, paired with 258. Example: id
		/// 33285, stored GUID index 4 and numeric flag give 33285 ^ 8 = 33293, 33293 % 251 = 161,
		/// bucket 4257.
		/// </summary>
		public long AppendEntry(uint id, int isNamed, int guidIndex)
		{
			int entryCount = Data().Length / 8;
			byte[] record = BuildEntryRecord(id, isNamed, guidIndex, entryCount);
			uint firstDword = System.BitConverter.ToUInt32(record, 0);
			uint secondDword = System.BitConverter.ToUInt32(record, 4);
			data = ByteUtil.Concat(data, record);
			// In C# & binds tighter than ^, so only the GUID/flag word of the second dword is
			// mixed with the id, and the position in bytes 6-7 is masked out.
			return ByteUtil.Combine((ushort)(4096 + (firstDword ^ secondDword & 0xFFFF) % 251), (ushort)258);
		}

		/// <summary>
		/// Position is written before the GUID/flag word but lands at bytes 6-7, after it; the
		/// order of the copies does not matter because the ranges do not overlap.
		/// </summary>
		public byte[] BuildEntryRecord(uint id, int isNamed, int guidIndex, int position)
		{
			byte[] array = new byte[8];
			System.Buffer.BlockCopy(System.BitConverter.GetBytes(id), 0, array, 0, 4);
			System.Buffer.BlockCopy(System.BitConverter.GetBytes(position), 0, array, 6, 2);
			// Example: stored GUID index 5 on a named entry gives (5 << 1) | 1 = 11.
			System.Buffer.BlockCopy(System.BitConverter.GetBytes((ushort)((guidIndex << 1) | isNamed)), 0, array, 4, 2);
			return array;
		}

		/// <summary>
		/// Calls AppendEntry, so besides returning the bucket tag it also appends a copy of the
		/// entry to the index; the entry's TypeCode is used as the stored GUID index.
		/// </summary>
		public long ComputeEntryKey(NamedPropertyEntry entry)
		{
			return AppendEntry(entry.Id2, entry.GetIsNamed(), entry.TypeCode);
		}
	}//end of class PropertyIndex

	/// <summary>
	/// List of 16-byte GUIDs. Stored indexes are offset by 3, so values 0, 1 and 2 stand for the
	/// three GUIDs that are never kept in the table, and value 3 is table slot 0.
	/// </summary>
	private class GuidTable
	{//start of class GuidTable
		
		private byte[] data;

		public GuidTable(TableWriter table)
		{
			foreach (PropertyValue stream in table.Entries())
			{
				if (stream.GetPropertyId() == 2)
				{
					this.data = stream.Data();
					break;
				}
			}
		}

		public GuidTable(byte[] bytes)
		{
			this.data = bytes;
		}

		public GuidTable()
		{
			this.data = new byte[0];
		}

		[System.Runtime.CompilerServices.SpecialName]
		public byte[] Data()
		{
			return data;
		}

		public System.Collections.Generic.List<System.Guid> GetGuids()
		{
			System.Collections.Generic.List<System.Guid> list = new System.Collections.Generic.List<System.Guid>();
			if (data.Length == 0)
			{
				return list;
			}
			int guidCount = data.Length / 16;
			for (int i = 0; i < guidCount; i++)
			{
				list.Add(ResolveGuid(i));
			}
			return list;
		}

		/// <summary>
		/// Takes a byte offset and gives Guid.Empty when the table is empty or the offset is past
		/// its end.
		/// </summary>
		public System.Guid GetGuidAt(int offset)
		{
			if (data.Length == 0)
			{
				return System.Guid.Empty;
			}
			byte[] array = new byte[16];
			if (offset >= data.Length)
			{
				return System.Guid.Empty;
			}
			System.Buffer.BlockCopy(data, offset, array, 0, array.Length);
			return new System.Guid(array);
		}

		/// <summary>
		/// Maps a position to a GUID, where -3, -2 and -1 are the GUIDs that are not stored in the
		/// table. Callers pass a stored index minus 3, so stored 2 resolves to the -1 GUID and
		/// stored 3 resolves to slot 0.
		/// </summary>
		public System.Guid ResolveGuid(int position)
		{
			switch (position)
			{
			case -3:
				return System.Guid.Empty;
			case -2:
				return new System.Guid("00020328-0000-0000-c000-000000000046");
			case -1:
				return new System.Guid("00020329-0000-0000-c000-000000000046");
			default:
			{
				int offset = position * 16;
				if (offset >= data.Length)
				{
					return System.Guid.Empty;
				}
				return GetGuidAt(offset);
			}
			}
		}

		/// <summary>
		/// Returns a table slot, or -2, -1 or -3 for the unstored GUIDs, or -4 when nothing
		/// matches.
		/// </summary>
		public int FindGuidIndex(System.Guid guid)
		{
			// An empty table returns -4 even for the unstored GUIDs, so the first GUID ever added
			// is always appended.
			if (data.Length == 0)
			{
				return -4;
			}
			int guidCount = data.Length / 16;
			for (int i = 0; i < guidCount; i++)
			{
				if (guid == ResolveGuid(i))
				{
					return i;
				}
			}
			// Table slots are searched first, so a fixed GUID that was stored in a slot returns
			// that slot. Guid.ToString gives lowercase hex, so it is uppercased before comparison
			// with these literals.
			switch (guid.ToString().ToUpperInvariant())
			{
			case "00020328-0000-0000-C000-000000000046":
				return -2;
			case "00020329-0000-0000-C000-000000000046":
				return -1;
			case "00000000-0000-0000-0000-000000000000":
				return -3;
			default:
				return -4;
			}
		}

		/// <summary>
		/// Returns the stored form (slot + 3). A GUID not yet present is appended to the end.
		/// </summary>
		public int AddGuid(System.Guid guid)
		{
			int index = FindGuidIndex(guid);
			if (index != -4)
			{
				// Found indexes are shifted by 3, so the empty GUID (-3) and the two fixed set GUIDs
				// (-2, -1) map to stored values 0, 1 and 2, while table slot 0 becomes 3. Readers
				// subtract 3 again, as WriteMappingFile does.
				return index + 3;
			}
			byte[] b = guid.ToByteArray();
			int oldLength;
			if (data != null)
			{
				oldLength = data.Length;
			}
			else
			{
				oldLength = 0;
			}
			int insertAt = oldLength;
			byte[] grown = new byte[insertAt + b.Length];
			if (data != null)
			{
				System.Array.Copy(data, grown, data.Length);
			}
			System.Array.Copy(b, 0, grown, insertAt, b.Length);
			data = grown;
			// Byte offset divided by 16 is the new slot; for example, with two GUIDs already
			// present (32 bytes), a new GUID goes to slot 2 and returns 5.
			return (insertAt >> 4) + 3;
		}
	}//end of class GuidTable

	/// <summary>
	/// Name strings, each stored as a 4-byte byte count, UTF-16LE text and zero padding. Index
	/// entries for named properties keep the byte offset of their record here.
	/// </summary>
	private class NameTable
	{//start of class NameTable
		
		private byte[] data;

		public NameTable(TableWriter table)
		{
			foreach (PropertyValue stream in table.Entries())
			{
				if (stream.GetPropertyId() == 4)
				{
					this.data = stream.Data();
					break;
				}
			}
		}

		public NameTable(byte[] bytes)
		{
			this.data = bytes;
		}

		public NameTable()
		{
			this.data = new byte[0];
		}

		[System.Runtime.CompilerServices.SpecialName]
		public byte[] GetNameData()
		{ return this.data; }

		/// <summary>
		/// Returns null when the table is empty or when the length at that offset is missing or
		/// runs past the data.
		/// </summary>
		public string ReadNameAt(int offset)
		{
			if (data.Length == 0)
			{
				return null;
			}
			int num;
			if (!TryGetNameLength(offset, out num))
			{
				return null;
			}
			byte[] array = new byte[num];
			System.Buffer.BlockCopy(data, offset + 4, array, 0, array.Length);
			return System.Text.Encoding.Unicode.GetString(array);
		}

		/// <summary>
		/// Checks that a 4-byte length fits at the offset and that that many bytes follow it; any
		/// failure leaves length at 0.
		/// </summary>
		private bool TryGetNameLength(long offset, out int length)
		{
			length = 0;
			if (data == null || offset < 0 || offset > data.Length - 4L)
			{
				return false;
			}
			uint num = System.BitConverter.ToUInt32(data, (int)offset);
			// Compared as long so that a large stored length or offset cannot overflow the
			// comparison.
			if (num > data.Length - offset - 4L)
			{
				return false;
			}
			length = (int)num;
			return true;
		}

		/// <summary>
		/// CRC32 of the UTF-16LE bytes. AddPropertyMapping uses it as the id when choosing a bucket
		/// for a named property.
		/// </summary>
		public uint ComputeNameHash(string name)
		{
			return ByteUtil.ComputeCrc32(System.Text.Encoding.Unicode.GetBytes(name));
		}

		public uint GetNameHashAt(int offset)
		{
			return ComputeNameHash(ReadNameAt(offset));
		}

		/// <summary>
		/// Appends one name record and returns its start offset, which becomes the id of the named
		/// index entry.
		/// </summary>
		public long AddName(string name)
		{
			int num;
			if (data != null)
			{
				num = data.Length;
			}
			else
			{
				num = 0;
			}
			int num2 = num;
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes(name);
			// Because UTF-16 lengths are even, the padding is 2 or 4 bytes and never 0. For
			// example, "content-class" has 26 bytes and 2 pad bytes, giving a 32-byte record,
			// while "STS_Id" has 12 bytes and 4 pad bytes.
			int num3 = 4 - (bytes.Length % 4);
			byte[] array2 = new byte[num3];
			int num4 = 4 + bytes.Length + num3;
			byte[] array3 = new byte[num2 + num4];
			if (data != null)
			{
				System.Array.Copy(data, array3, data.Length);
			}
			System.Array.Copy(System.BitConverter.GetBytes(bytes.Length), 0, array3, num2, 4);
			System.Array.Copy(bytes, 0, array3, num2 + 4, bytes.Length);
			System.Array.Copy(array2, 0, array3, num2 + 4 + bytes.Length, array2.Length);
			data = array3;
			return num2;
		}

		/// <summary>
		/// Copies each named entry's text from the table onto the entry so that ExportProperties
		/// can compare by name.
		/// </summary>
		public void ApplyNames(System.Collections.Generic.List<NamedPropertyEntry> entries)
		{
			foreach (NamedPropertyEntry entry in entries)
			{
				if (entry.GetIsNamed() != 1)
				{
					continue;
				}
				int num;
				// Named entries keep the name's byte offset in Id2. Offsets that do not hold a
				// valid record are skipped, and so are empty names.
				if (!TryGetNameLength(entry.Id2, out num))
				{
					continue;
				}
				byte[] array = new byte[num];
				System.Array.Copy(data, (long)entry.Id2 + 4L, array, 0L, num);
				string name = System.Text.Encoding.Unicode.GetString(array);
				if (!string.IsNullOrEmpty(name))
				{
					entry.SetIdText(name);
				}
			}
		}
	}//end of class NameTable

	/// <summary>
	/// The table data is not read here; EnsureLoaded or BuildPropertyMap fills it before use.
	/// </summary>
	public PropertyWriter(PstWriter writer)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("_executor");
		}
		executor = writer;
	}

	/// <summary>
	/// Merges a message's property set into the stored mapping and re-keys the message's entries.
	/// Matches reuse their index; other properties get new index entries numbered from the current
	/// count. The updated tables are then written to node 97.
	/// </summary>
	public void ExportProperties(OutlookMessage2 message)
	{
		EnsureLoaded();
		// Reads every node-97 property except ids 1 to 4, so existing bucket streams are kept and
		// grow through AppendData. The four tables are added back at the end.
		properties = CollectExistingProperties();
		// Next free index; new mappings take this value, matching the position AppendEntry
		// assigns.
		int num = index.Data().Length / 8;
		System.Collections.Generic.List<NamedPropertyEntry> list = index.GetEntries();
		nameTable.ApplyNames(list);
		// The items are copied into a list first, so the message's entries can be removed and
		// re-added while the set is walked.
		System.Collections.Generic.List<NamedPropertyEntry> list2 = new System.Collections.Generic.List<NamedPropertyEntry>();
		foreach (NamedPropertyEntry msgProp in message.BuildPropertySet().GetItems())
		{
			list2.Add(msgProp);
		}
		// Each property is removed under its old tag and added back under the mapped tag below.
		foreach (NamedPropertyEntry msgProp3 in list2)
		{
			message.GetEntries().Remove(msgProp3.Tag());
		}
		foreach (NamedPropertyEntry msgProp2 in list2)
		{
			bool found = false;
			foreach (NamedPropertyEntry entry in list)
			{
				// Numeric match: same id, both numeric, and the same property set after the stored
				// GUID index is shifted back by 3.
				if (entry.Id2 == msgProp2.Id2 && entry.GetIsNamed() == 0 && msgProp2.GetIsNamed() == 0 && guidTable.ResolveGuid(entry.TypeCode - 3) == msgProp2.GetPropertySetId())
				{
					// High word is 32768 plus the entry index, low word is the property's own
					// value; for example, index 5 gives 32773.
					long num2 = ByteUtil.Combine((ushort)(32768 + entry.Index), (ushort)msgProp2.Id());
					msgProp2.SetTag(num2);
					message.GetEntries().Add(num2, msgProp2);
					found = true;
					break;
				}
				// Named match compares the text set by ApplyNames. A stored GUID index of 0 (the
				// empty-GUID value) never matches here.
				if (entry.GetIsNamed() == 1 && entry.GetIdText() == msgProp2.GetIdText() && entry.TypeCode != 0 && guidTable.ResolveGuid(entry.TypeCode - 3) == msgProp2.GetPropertySetId())
				{
					long num2 = ByteUtil.Combine((ushort)(32768 + entry.Index), (ushort)msgProp2.Id());
					msgProp2.SetTag(num2);
					message.GetEntries().Add(num2, msgProp2);
					found = true;
					break;
				}
			}
			if (found)
			{
				continue;
			}
			// A new mapping goes through the name overload or the id overload according to the
			// property's own flag. Its GUID makes a round trip through string form.
			if (msgProp2.GetIsNamed() != 0)
			{
				string namedPropName = msgProp2.GetIdText();
				System.Guid namedPropId = msgProp2.GetPropertySetId();
				AddPropertyMapping(namedPropName, namedPropId.ToString(), num);
			}
			else
			{
				uint propId = msgProp2.Id2;
				System.Guid namedPropId2 = msgProp2.GetPropertySetId();
				AddPropertyMapping(propId, namedPropId2.ToString(), num);
			}
			// Same tag form as a reused entry, using the index just appended.
			long num3 = ByteUtil.Combine((ushort)(32768 + num), (ushort)msgProp2.Id());
			msgProp2.SetTag(num3);
			message.GetEntries().Add(num3, msgProp2);
			num++;
		}
		// Tag 196866 is 0x00030102 and 131330 is 0x00020102, the headings WriteMappingFile prints
		// for the index and the GUID list. 65539 stores the bucket count 251 under id 1.
		properties.Add(65539L, PropertyValue.CreateWithTag(65539L, 251L));
		properties.Add(196866L, new PropertyValue(196866L, index.Data()));
		properties.Add(131330L, new PropertyValue(131330L, guidTable.Data()));
		properties.Add(262402L, new PropertyValue(262402L, nameTable.GetNameData()));
		executor.UpdateProperties(properties, new NodeId(97u));
	}

	/// <summary>
	/// Discards any loaded tables and writes a fresh mapping made from a fixed list. Positions
	/// count from 0 on an empty index, so each position equals the index slot AppendEntry assigns.
	/// </summary>
	public void BuildPropertyMap()
	{
		index = new PropertyIndex();
		guidTable = new GuidTable();
		nameTable = new NameTable();
		properties = new LongKeyDictionary();
		int num = 0;
		// The first GUID goes into slot 0 (stored 3) because FindGuidIndex does not check the
		// fixed GUIDs on an empty table. Later uses of the -1 GUID resolve to stored value 2 and
		// are not appended.
		AddPropertyMapping("content-class", "00020386-0000-0000-C000-000000000046", num++);
		AddPropertyMapping("DRMLicense", "00020329-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33285u, "00062002-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33315u, "00062002-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33329u, "00062002-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33302u, "00062002-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33293u, "00062002-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33294u, "00062002-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33333u, "00062002-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33334u, "00062002-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33331u, "00062002-0000-0000-C000-000000000046", num++);
		AddPropertyMapping("x-cr-hashedpuzzle", "00020386-0000-0000-C000-000000000046", num++);
		AddPropertyMapping("x-cr-puzzleid", "00020386-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34176u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34177u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping("urn:schemas-microsoft-com:office:outlook#storetypeprivate", "00020329-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34064u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34168u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping("Keywords", "00020329-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(36613u, "00062014-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34068u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(36615u, "00062014-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34051u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34216u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34050u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33028u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33029u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33052u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping("x-ms-exchange-organization-authdomain", "00020386-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34160u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33025u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34130u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33079u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33043u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33032u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33059u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34049u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34054u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34072u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34062u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33026u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33040u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33041u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33060u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33068u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33065u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33066u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33063u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33081u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33042u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33057u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33055u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33027u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33062u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34132u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34144u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34070u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34071u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34208u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34209u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34239u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33039u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33031u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33056u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33051u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33049u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33033u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33050u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33045u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33058u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33061u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33067u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33071u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33080u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33074u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33076u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33047u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33046u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33053u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(33054u, "00062003-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34128u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34129u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34076u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34077u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34078u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34079u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34065u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34069u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34073u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34114u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34063u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34075u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34067u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34080u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34112u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34113u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34084u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34100u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34101u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34105u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34106u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34096u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34074u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34102u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34103u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34104u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34115u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34116u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34117u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34121u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34178u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34179u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34182u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34181u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34180u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34188u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34190u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34195u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34192u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34197u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34199u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34193u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34198u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping("content-type", "00020386-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34203u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34204u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping("http://schemas.microsoft.com/exchange/junkemailmovestamp", "00020329-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34212u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34207u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34225u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping("http://schemas.microsoft.com/outlook/phishingstamp", "00020329-0000-0000-C000-000000000046", num++);
		AddPropertyMapping("STS_Id", "00020329-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34226u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34227u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34229u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34230u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34231u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34232u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34233u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34234u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34236u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping("http://schemas.microsoft.com/outlook/spoofingstamp", "00020329-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34237u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34238u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34240u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34241u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34242u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34243u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping("x-ms-exchange-organization-authas", "00020386-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(1u, "11000E07-B51B-40D6-AF21-CAA85EDAB1D0", num++);
		AddPropertyMapping(3u, "11000E07-B51B-40D6-AF21-CAA85EDAB1D0", num++);
		AddPropertyMapping(21u, "11000E07-B51B-40D6-AF21-CAA85EDAB1D0", num++);
		AddPropertyMapping(34246u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34247u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34248u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34249u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34250u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34251u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34254u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping(34264u, "00062008-0000-0000-C000-000000000046", num++);
		AddPropertyMapping("ApprovalDecision", "41F28F13-83F4-4114-A584-EEDB5A6B0BFF", num++);
		AddPropertyMapping("ApprovalDecisionMaker", "41F28F13-83F4-4114-A584-EEDB5A6B0BFF", num++);
		AddPropertyMapping("ApprovalDecisionTime", "41F28F13-83F4-4114-A584-EEDB5A6B0BFF", num++);
		// The last mapping passes num without incrementing it, since no further position is
		// needed.
		AddPropertyMapping(35356u, "00062040-0000-0000-C000-000000000046", num);
		properties.Add(65539L, PropertyValue.CreateWithTag(65539L, 251L));
		properties.Add(196866L, new PropertyValue(196866L, index.Data()));
		properties.Add(131330L, new PropertyValue(131330L, guidTable.Data()));
		properties.Add(262402L, new PropertyValue(262402L, nameTable.GetNameData()));
		// Uses WriteFolderRecord rather than UpdateProperties, which ExportProperties uses; the
		// property set written is the same shape.
		executor.WriteFolderRecord(properties, 97u);
	}

	/// <summary>
	/// Writes the GUID list and then each index entry as text in the form of an AddPropertyMapping
	/// call, with the literal i as the position. The file is created or overwritten.
	/// </summary>
	internal void WriteMappingFile(string path)
	{
		EnsureLoaded();
		System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Create);
		try
		{
			System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream);
			streamWriter.WriteLine("0x00020102:");
			// Only stored slots are listed; the three unstored GUIDs do not appear.
			System.Collections.Generic.List<System.Guid> list = guidTable.GetGuids();
			foreach (System.Guid item in list)
			{
				streamWriter.WriteLine(item.ToString());
			}
			streamWriter.WriteLine();
			streamWriter.WriteLine("0x00030102:");
			System.Collections.Generic.List<NamedPropertyEntry> list2 = index.GetEntries();
			foreach (NamedPropertyEntry entry in list2)
			{
				if (entry.GetIsNamed() == 1)
				{
					// Named entries print the text at their name offset; string formatting prints
					// nothing where ReadNameAt returns null.
					streamWriter.WriteLine("AddPropertyMapping(\"{0}\", \"{1}\", i);", nameTable.ReadNameAt((int)entry.Id2), guidTable.ResolveGuid(entry.TypeCode - 3));
				}
				else
				{
					// Numeric ids are printed as at least four hex digits.
					streamWriter.WriteLine("AddPropertyMapping(0x{0}, \"{1}\", i);", entry.Id2.ToString("X4"), guidTable.ResolveGuid(entry.TypeCode - 3));
				}
				streamWriter.WriteLine();
			}
			// The writer is flushed by hand so its buffer reaches the file before the stream is
			// disposed.
			streamWriter.Flush();
		}
		finally
		{
			if (fileStream != null)
			{
				fileStream.Dispose();
			}
		}
	}

	/// <summary>
	/// Opens the folder tree at node 97 through the executor.
	/// </summary>
	private TableWriter OpenMappingTable()
	{
		if (executor == null)
		{
			return null;
		}
		return executor.OpenFolderTree(97u);
	}

	/// <summary>
	/// Loads the tables from node 97 once. The early return tests only the index and name table,
	/// and a missing GUID table is created empty below.
	/// </summary>
	private void EnsureLoaded()
	{
		// After BuildPropertyMap all three tables are set, so this returns without reading the
		// store.
		if (index != null && nameTable != null)
		{
			return;
		}
		TableWriter table = OpenMappingTable();
		System.Collections.Generic.IEnumerator<PropertyValue> enumerator = table.Entries().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				PropertyValue value = enumerator.Current;
				long id = value.GetPropertyId();
				switch (id)
				{
				case 1L:
					// The first four bytes are read as the count; the property must hold at least
					// four bytes.
					bucketCount = System.BitConverter.ToInt32(value.Data(), 0);
					break;
				case 2L:
					guidTable = new GuidTable(value.Data());
					break;
				case 3L:
					index = new PropertyIndex(value.Data());
					break;
				case 4L:
					nameTable = new NameTable(value.Data());
					break;
				}
				// Enumeration stops as soon as the index, GUID and name data are found. A count that
				// comes after all three is not read.
				if (nameTable != null && index != null && guidTable != null)
				{
					break;
				}
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
		// A fresh empty table is made for each of the index, GUID and name data that was not found.
		if (index == null)
		{
			index = new PropertyIndex();
		}
		if (guidTable == null)
		{
			guidTable = new GuidTable();
		}
		if (nameTable == null)
		{
			nameTable = new NameTable();
		}
	}

	/// <summary>
	/// Returns node 97's properties keyed by full tag, leaving out ids 1 to 4, which are the count
	/// and the three tables.
	/// </summary>
	private LongKeyDictionary CollectExistingProperties()
	{
		LongKeyDictionary result = new LongKeyDictionary();
		TableWriter table = OpenMappingTable();
		System.Collections.Generic.IEnumerator<PropertyValue> enumerator = table.Entries().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				PropertyValue value = enumerator.Current;
				long id = value.GetPropertyId();
				// These four are rebuilt from the in-memory tables by the writer methods.
				if (id >= 1 && id <= 4)
				{
					continue;
				}
				result.Add(value.Tag(), value);
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Bucket streams collect 8-byte records. A second mapping that hashes to an existing bucket is
	/// appended to that stream instead of replacing it.
	/// </summary>
	private void AppendData(long tag, byte[] data)
	{
		if (properties.ContainsKey(tag))
		{
			byte[] combined = ByteUtil.Concat(properties.GetEntry(tag).Data(), data);
			properties.GetEntry(tag).CopyDataFrom(combined);
		}
		else
		{
			properties.Add(tag, new PropertyValue(tag, data));
		}
	}

	/// <summary>
	/// Adds a numeric mapping. The GUID index must exist before the index record, and the index
	/// record produces the bucket tag.
	/// </summary>
	private void AddPropertyMapping(uint id, string guid, int position)
	{
		int guidIndex = guidTable.AddGuid(new System.Guid(guid));
		// Appends the index entry at slot entryCount and returns its bucket tag.
		long tag = index.AppendEntry(id, 0, guidIndex);
		// The bucket record uses the caller's position, which callers keep equal to the slot just
		// appended.
		byte[] record = index.BuildEntryRecord(id, 0, guidIndex, position);
		AppendData(tag, record);
	}

	/// <summary>
	/// Adds a named mapping: GUID first, then the name text, then an index entry that keeps the
	/// name's offset.
	/// </summary>
	private void AddPropertyMapping(string name, string guid, int position)
	{
		int guidIndex = guidTable.AddGuid(new System.Guid(guid));
		long offset = nameTable.AddName(name);
		// The bucket tag returned here is not used; it is recomputed below from the name hash.
		long tag = index.AppendEntry((uint)offset, 1, guidIndex);
		// In the bucket copy the id field holds the name's CRC32 instead of its offset, while the
		// GUID/flag word and position are the same as in the index entry.
		byte[] record = index.BuildEntryRecord(nameTable.ComputeNameHash(name), 1, guidIndex, position);
		// The bucket is chosen from the name hash, not from the offset kept in the index entry.
		tag = ByteUtil.Combine((ushort)(4096 + (nameTable.ComputeNameHash(name) ^ (uint)((guidIndex << 1) | 1) & 0xFFFF) % 251), (ushort)258);
		AppendData(tag, record);
	}
}//end of class PropertyWriter
