/*
 * Holds a font's cmap subtables in a Hashtable keyed by a string built from platform and encoding
 * ids, each key mapping to an ArrayList of CMapEntry. The first constructor seeds three entries,
 * while the second starts empty and relies on ReadFrom to fill it from the subtable directory with
 * one parsed ICMapItem per recognised format. GetEntries and FirstEntry call idq() before they
 * look anything up. Serialize writes every entry back as a header, one directory record per entry
 * and the concatenated subtable bytes, or uses the base output when idm() is false.
 */
using System;
using System.Collections;
using System.IO;
/// <summary>
/// 建立cmap的二進制流。
/// </summary>
class CMapTable : FontTable
{
	#region Constants
	public const string TypeName = "cmap" ;
	public const string SubtypeName = "cmap" ;
	#endregion

	#region Fields
	private string keyFormat ;
	private Hashtable entries ;
	#endregion

	#region Constructor
	public CMapTable(PdfContext context ) : base(context) {
		// The two constructors build the key format from different arguments, so keys made by one
		// need not match keys made by the other.
		keyFormat = LanvoDex.Actions.PdfNamedAction.b("", 5) ;
		entries = new Hashtable() ;
		AddEntry(0, 3, 4);
		AddEntry(1, 0, 4);
		AddEntry(3, 1, 4);
	}

	public CMapTable(FontProgram font, uint checksum, uint offset, uint length) : base(font, checksum, offset, length) {
		keyFormat = LanvoDex.Actions.PdfNamedAction.b("", 8) ;
		entries = new Hashtable() ;
	}

	private void AddEntry(int platform, int encoding, int format)
	{
		// The CMapEntry constructor always gives the entry a StreamObjectEntry value, whatever the
		// format.
		CMapEntry entry = new CMapEntry((ushort) platform, (ushort)encoding, format);
		string key = MakeKey((ushort)platform, (ushort) encoding);
		// A repeated platform/encoding pair is appended to the existing list, not replaced.
		if (! this.entries.ContainsKey(key)) {
			this.entries[key] = new ArrayList() ;
		}
		((ArrayList) this.entries[key]).Add (entry);
	}
	#endregion

	#region Public Methods
	public ICMapItem[] GetEntries(ushort platform, ushort encoding) {
		idq() ;
		string key = MakeKey(platform, encoding);
		if (!  entries.ContainsKey(key) ) {
			// An unknown pair yields an empty array rather than null.
			return  new ICMapItem [0] ;
		}
		CMapEntry[] found = (CMapEntry[]) ((ArrayList)this.entries[key]).ToArray(typeof(CMapEntry));
		ArrayList items = new ArrayList() ;
		foreach (CMapEntry current in found) {
			items.Add (current.Value);
		}
		return  items.ToArray(typeof(ICMapItem)) as ICMapItem [];
	}

	public ICMapItem FirstEntry() {
		idq() ;
		ArrayList candidates = new ArrayList();
		bool found = false;
		foreach (string text in entries.Keys) {
			IEnumerator enumerator = ((ArrayList)this.entries[text]).GetEnumerator();
			try {
				while (enumerator.MoveNext()) {
					CMapEntry current = (CMapEntry)enumerator.Current;
					ICMapItem item = current.Value;
					ushort platform = item.ier();
					// Platform 0 with encoding 4 goes to the front, and other platform 0 items go
					// to the back. Platform 2 and platform 3/encoding 1 go to the back. Platform 3
					// with encoding 0 or 10 goes to the front and ends the search. Other items are
					// ignored. For example, with (3,1) and (0,4) the result is (0,4). Hashtable
					// order is unspecified, so ties depend on enumeration order.
					switch (platform) {
        case 0:
          if (item.ies() == 4) {
            candidates.Insert (0, (object)item);
          } else {
            candidates.Add ((object)item);
          }
          break;
        case 2:
          candidates.Add ((object)item);
          break;
        case 3:
          if (item.ies() == 0) {
            candidates.Insert (0, (object)item);
            found = true;
          } else if (item.ies() == 1) {
            candidates.Add ((object)item);
          } else if (item.ies() == 10) {
            candidates.Insert (0, (object)item);
            found = true;
          }
          break;
				  }
					if (found) {
						break;
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			if (found) {
				break;
			}
		}
		if (candidates.Count > 0) {
			return (ICMapItem)candidates[0];
		}
		// Null when no entry matches any rule above.
		return null;
	}

	internal override void WriteTo(DataReader reader) {
		idn(reader);
	}

	protected override void ReadFrom(DataReader reader) {
		base.__n8b940be7fb78aaa6b6567dd7(reader);
		if (!idm()) {
			reader.ieb((long)ido());
			// Drops the version field before reading the record count.
			reader.ien();
			ushort count = reader.ien();
			for (int i = 0; i < count; i++) {
				ushort platform = reader.ien();
				ushort encoding = reader.ien();
				uint offset = reader.ieo();
				// Saves the position of the next directory record so it can be restored after
				// jumping to the subtable.
				long position = reader.idy();
				reader.ieb((long) (ido() + offset));
				ushort format = reader.ien();
				// Format numbers above 6 have one more 16-bit value read and dropped before the
				// item reads its body.
				if (format > 6) {
					reader.ien();
				}
				ICMapItem item = null;
				switch (format) {
  case 0:
    item = new FreeObjectEntry(platform, encoding);
					break;
  case 2:
    item = new CompressedObjectEntry(platform, encoding);
					break;
  case 4:
    item = new StreamObjectEntry(platform, encoding);
					break;
  case 6:
    item = new OffsetEntry(platform, encoding);
					break;
  case 8:
    item = new PlainEntry(platform, encoding);
					break;
  case 10:
    item = new ReferenceEntry(platform, encoding);
					break;
  case 12:
    item = new ExtendedEntry(platform, encoding);
					break;
  }
				// Unknown formats produce no entry, but the reader is still returned to the
				// directory below.
				if (item != null) {
					item.ies(reader);
					CMapEntry entry = new CMapEntry(platform, encoding, format);
					// Replaces the StreamObjectEntry placeholder made by the CMapEntry constructor
					// with the parsed item.
					entry.Value = item;
					string key = MakeKey(platform, encoding);
					if (! this.entries.ContainsKey(key)) {
						this.entries[key] = new ArrayList() ;
					}
					((ArrayList) this.entries[key]).Add (entry);
				}
				reader.ieb(position);
			}
		}
	}

	internal void UpdateEntries(ushort first, ushort second) {
		foreach (string text in entries.Keys) {
			foreach (CMapEntry current in ((ArrayList)this.entries[text]))
			{
				// Passes both values to every item under every key.
				current.Value.ies(first, second);
			}
		}
	}

	internal override void Serialize(out byte[] data, out uint length, out uint checksum) {
		if (! idm()) {
			base.idn(out data, out length, out checksum);
			return;
		}
		using (MemoryStream memoryStream = new MemoryStream())
		{
			FontWriter writer = new FontWriter(memoryStream, true);
			ArrayList all = new ArrayList();
			foreach (string key in this.entries.Keys)
			{
				IEnumerator enumerator = ((ArrayList)this.entries[key]).GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						CMapEntry entry = (CMapEntry)enumerator.Current;
						all.Add(entry);
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			// Entries keep Hashtable enumeration order, and the data blocks below are written in
			// the same order so the offsets match.
			CMapEntry[] tables = (CMapEntry[])all.ToArray(typeof(CMapEntry));
			writer.kyc((ushort)0);
			writer.kyc((ushort)tables.Length);
			int dataOffset = 0;
			for (int i = 0; i < tables.Length; i++)
			{
				// LoadData must run before DataLength is read for this entry's offset.
				tables[i].LoadData();
				writer.kyc(tables[i].CodeFrom);
				writer.kyc(tables[i].CodeTo);
				// The header takes 4 bytes and each directory record 8 bytes (2+2+4). With three
				// entries of lengths 100 and 200 first, the offsets are 28, 128 and 328.
				uint offset = (uint)(4 + tables.Length * 8 + dataOffset);
				writer.kye(offset);
				dataOffset += (int)tables[i].DataLength;
			}
			for (int i = 0; i < tables.Length; i++)
			{
				writer.kye(tables[i].Data);
			}
			idn(writer, memoryStream, out data, out length, out checksum);
		}
	}
	#region Private Methods
	private string MakeKey(ushort platform, ushort encoding) {
		return string.Format(keyFormat, platform, encoding);
	}
	#endregion
	#endregion

	#region Nested Types


	private class CMapEntry {
		public ushort CodeFrom ;
        public ushort CodeTo;
		public int Index;
		public byte[] Data;
		public uint DataLength;
		public ICMapItem Value;
        public CMapEntry(ushort platform, ushort encoding, int format) {
			CodeFrom = platform;
			CodeTo = encoding;
			Index = format;
			Value = new StreamObjectEntry(platform, encoding);
		}

		public void LoadData() {
			Value.ies(out Data, out DataLength);
		}
	}
	#endregion
}
