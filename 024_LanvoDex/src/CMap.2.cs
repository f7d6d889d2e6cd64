/*
 * Holds a font's character-to-glyph mapping table as lists of encoding entries keyed by a platform
 * and encoding ID pair. One constructor seeds three default entries. The other leaves the map
 * empty so ReadEntries can fill it from the table's record list, building one decoder object for
 * each supported subtable format. FindTargets and LookupFirst query the map, and ApplyToEntries
 * passes a character/glyph pair to every entry. WriteContent either delegates to the base writer
 * or rebuilds the table from the entries' encoded bytes.
 */
using System;
using System.Collections;
using System.IO;

class CMap : FontTableBase {
	#region Public Const Variable

	public const string DefaultCMapName = "cmap";

	public const string AlternateCMapName = "cmap";

	#endregion

	#region Private Variable

	/// <summary>
	/// Used with String.Format, taking the platform ID as argument 0 and the encoding ID as
	/// argument 1; each constructor sets it.
	/// </summary>
	private string cidToGidMapKeyFormatter;
	/// <summary>
	/// Maps each getMapKey key to an ArrayList of CMapEntry, so several entries can share one ID
	/// pair.
	/// </summary>
	private Hashtable cidToGidMap;

	#endregion

	#region Constructor

	/// <summary>
	/// Seeds entries for the ID pairs (0,3), (1,0) and (3,1), each with Group 4 and the CharTarget
	/// that the CMapEntry constructor creates.
	/// </summary>
	public CMap(DocumentContext2 font) : base(font) {
		cidToGidMapKeyFormatter = LanvoDex.Actions.PdfNamedAction.b("", 15);
		cidToGidMap = new Hashtable();
		/**add to Map*/
		this.addCID2GIDMap(0, 3, 4);
		this.addCID2GIDMap(1, 0, 4);
		this.addCID2GIDMap(3, 1, 4);
	}

	#endregion

	#region Method

	/// <summary>
	/// Appends rather than replaces and creates the list on the first use of a key, so two calls
	/// with the same IDs leave two entries.
	/// </summary>
	private void addCID2GIDMap(int platformID, int encodingID, int type) {
		CMap.CMapEntry attribute = new CMap.CMapEntry((ushort)platformID, (ushort)encodingID, type);
		string key = this.getMapKey((ushort)platformID, (ushort)encodingID);

		if(!this.cidToGidMap.ContainsKey(key)) {
			this.cidToGidMap[key] = new ArrayList();
		}

		((ArrayList)this.cidToGidMap[key]).Add(attribute);
	}

	#endregion

	#region Constructor

	public CMap(FontTableSource stream, uint tableCode, uint offset, uint length) : base(stream, tableCode, offset, length) {
		this.cidToGidMapKeyFormatter = LanvoDex.Actions.PdfNamedAction.b("", 1);
		this.cidToGidMap = new Hashtable();
	}

	#endregion

	#region Property

	/// <summary>
	/// Returns an empty array, not null, when no entry has the pair; otherwise it returns the
	/// targets in insertion order.
	/// </summary>
	public CharEncodingBase[] FindTargets(ushort platformID, ushort encodingID) {
		ArrayList cMaps = null;
		isu();	
		string key = this.getMapKey(platformID, encodingID);
		if(!this.cidToGidMap.ContainsKey(key)) {
			return new CharEncodingBase[0];
		} else {
			CMap.CMapEntry[] cidToGIDs = (CMap.CMapEntry[])((ArrayList)this.cidToGidMap[key]).ToArray(typeof(CMap.CMapEntry));
			cMaps = new ArrayList();
			foreach(CMap.CMapEntry cidToGID in cidToGIDs) {
				cMaps.Add(cidToGID.Target);
			}
		}
		return (CharEncodingBase[])cMaps.ToArray(typeof(CharEncodingBase));
	}

	#endregion

	#region Private Method

	/// <summary>
	/// Entries with platform 0 and encoding 4, or platform 3 and encoding 0 or 10, go to the front
	/// of the list, while other platform 0, platform 2 and platform 3/encoding 1 entries go to the
	/// back. Any other pair, such as platform 1, is ignored, and null is returned if nothing
	/// qualifies. Hashtable key order is unspecified, so ties depend on enumeration order.
	/// </summary>
	public CharEncodingBase LookupFirst() {
		ArrayList satisfiableCmaps = new ArrayList();
		this.isu();
		bool containMS01 = false;
		foreach(String key in this.cidToGidMap.Keys) {
			foreach(CMap.CMapEntry cidToGID in ((ArrayList)this.cidToGidMap[key])) {
				CharEncodingBase cMap = cidToGID.Target;
				ushort platformID = cMap.itu();
				if(platformID == 0) {
					if(cMap.itv() == 4) {
						satisfiableCmaps.Insert(0, cMap);
					} else {
						satisfiableCmaps.Add(cMap);
					}
				} else if(platformID == 2) {
					satisfiableCmaps.Add(cMap);
				} else if((platformID == 3) && (cMap.itv() == 0)) {
					satisfiableCmaps.Insert(0, cMap);
					containMS01 = true;
				} else if((platformID == 3) && (cMap.itv() == 1)) {
					satisfiableCmaps.Add(cMap);
				} else if((platformID == 3) && (cMap.itv() == 10)) {
					satisfiableCmaps.Insert(0, cMap);
					containMS01 = true;
				}
				// Platform 3 with encoding 0 or 10 ends both loops at once, so that entry, now at
				// index 0, is the one returned.
				if(containMS01) {
					break;
				}
			}
			if(containMS01) {
				break;
			}
		}
		if(satisfiableCmaps.Count > 0) {
			 return (CharEncodingBase)satisfiableCmaps[0];
		} else {
			return null;
		}
	}

	internal override void ReadContent(BinaryStateReader stream) {
		base.isr(stream);
	}

	protected override void ReadEntries(BinaryStateReader stream) {
		base.ReadEntries(stream);
		if (this.isq()) {
			return;
		}
		// Seeks to the table start and skips its first ushort; the next ushort is the number of
		// 8-byte records.
		stream.ite((long)this.iss());
		stream.itq();
		ushort tablesCount = stream.itq();
		for(int i=0; i<(int)tablesCount; i++)
		{
			ushort platformID = stream.itq();
			ushort encodingID = stream.itq();
			uint offset = stream.itr();
			// The position after the record is saved so the loop can come back to the record list
			// after reading the subtable.
			long backupOffset = stream.itb();
			stream.ite((long)(this.iss()+offset));
			ushort format = stream.itq();
			// For formats above 6, one more ushort after the format is consumed before the
			// subtable reader gets the stream.
			if (format > 6) {
				stream.itq();
			}

			CharEncodingBase cMap = null;
			switch (format)
			{
				case 0:
					cMap = new CharMapEncoding(platformID, encodingID);
					break;
				case 2:
					cMap = new CidTarget(platformID, encodingID);
					break;
				case 4:
					cMap = new CharTarget(platformID, encodingID);
					break;
				case 6:
					cMap = new NotdefTarget(platformID,encodingID);
					break;
				case 8:
					cMap = new SingleTarget(platformID, encodingID);
					break;
				case 10:
					cMap = new ArrayTarget(platformID, encodingID);
					break;
				case 12:
					cMap = new RangeTarget(platformID, encodingID);
					break;
			}
			// Formats with no case, such as odd numbers or values above 12, add no entry, but the
			// position is still restored below.
			if (cMap != null) {
				cMap.itu(stream);
				CMapEntry cidToGIDs = new CMapEntry(platformID,encodingID,format);
				cidToGIDs.Target = cMap;

				string key = this.getMapKey(platformID, encodingID);
				if (!cidToGidMap.ContainsKey(key))
					cidToGidMap[key] = new ArrayList();
				((ArrayList)cidToGidMap[key]).Add(cidToGIDs);
			}
			stream.ite(backupOffset);
		}
	}

	/// <summary>
	/// Passes the same character and glyph pair to every entry's target, across all keys.
	/// </summary>
	internal void ApplyToEntries(ushort newChar, ushort newGlyph) {
		foreach (string key in this.cidToGidMap.Keys) {
			foreach(CMap.CMapEntry cidToGID in ((ArrayList)this.cidToGidMap[key])) {
				cidToGID.Target.itu(newChar,newGlyph);
			}
		}
	}

	internal override void WriteContent(out byte[] fontChunk, out uint tag, out uint length) {
		// The table is rebuilt only when isq() is true; otherwise the base class writes it.
		if (!this.isq()) {
			base.isr(out fontChunk, out tag, out length);
		} else {
			using (MemoryStream outs = new MemoryStream()) {
				BinaryStateWriter writer = new BinaryStateWriter(outs,true);
				ArrayList cidToGIDMaps = new ArrayList();
				foreach(string cidToGidMapsKey in this.cidToGidMap.Keys)
				{
					foreach(CMap.CMapEntry cidToGIDMap in (ArrayList)this.cidToGidMap[cidToGidMapsKey])
					{
						cidToGIDMaps.Add(cidToGIDMap);
					}
				}
				CMap.CMapEntry[] entries = (CMap.CMapEntry[])cidToGIDMaps.ToArray(typeof(CMap.CMapEntry));
				writer.ljr((ushort)0);
				writer.ljr((ushort)entries.Length);
				int dataOffset = 0;
				for (int i = 0; i < entries.Length; i++)
				{
					entries[i].EncodeTarget();
					writer.ljr(entries[i].LowCode);
					writer.ljr(entries[i].HighCode);
					// Offsets count from the table start: a 4-byte header plus 8 bytes for each
					// record, then the earlier bodies. For example, with 3 entries the first body
					// starts at 28, and if it is 262 bytes long the second starts at 290.
					writer.ljp((uint)(4 + entries.Length * 8 + dataOffset));
					dataOffset += (int)entries[i].ByteLength;
				}
				// Bodies follow all the records in the same order, which matches the offsets
				// computed above.
				for (int i = 0; i < entries.Length; i++)
				{
					writer.ljp(entries[i].EncodedBytes);
				}
				this.isr(writer, outs, out fontChunk, out tag, out length);
			}
		}
	}

	private String getMapKey(ushort platformID, ushort encodingID) {
		return String.Format(this.cidToGidMapKeyFormatter, platformID, encodingID);
	}

	/**
	 * Inner Class
	 */
	private class CMapEntry {
		/// <summary>
		/// LowCode holds the platform ID and HighCode the encoding ID; WriteContent writes them as
		/// the first two fields of each record.
		/// </summary>
		public ushort LowCode = 0;
		public ushort HighCode = 0;
		public int Group = 0;
		public byte[] EncodedBytes = null;
		public uint ByteLength = 0; 
		public CharEncodingBase Target = null;
		public CMapEntry(ushort platformID, ushort encodingID, int type) {
			this.LowCode = platformID;
			this.HighCode = encodingID;
			this.Group = type;
			// Every entry starts with a CharTarget, which ReadEntries replaces with the decoder
			// for the subtable's format.
			this.Target = new CharTarget(platformID,encodingID);
		}

		/// <summary>
		/// This must run before ByteLength is used, because WriteContent adds ByteLength to compute
		/// the next record's offset.
		/// </summary>
		public void EncodeTarget() {
			this.Target.itu(out this.EncodedBytes, out this.ByteLength);
		}
	}

	#endregion
}
