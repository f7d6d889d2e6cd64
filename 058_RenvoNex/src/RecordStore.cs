/*
 * Stores fixed-size records in a paged tree read through a NodeRecord. A ChunkHeader read at
 * construction gives the key size (TypeCode: 2, 4, 8 or 16 bytes), the record size (SubType), the
 * number of levels above the leaves (Counter), and the offset where page walks start (Sequence).
 * Interior pages hold pairs of a key and a 4-byte child offset, and leaf pages hold pairs of a key
 * and record bytes. BuildPageMap walks only the highest-key path, one page per level, and
 * UpsertRecord edits that path; ReadPages and RemoveKey load every leaf, and ReadRecords streams
 * leaf entries lazily. Edits change only in-memory PageEntry objects, which Serialize turns back
 * into page bytes; the shown code only reads from the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

internal class RecordStore {
  /// <summary>
  /// Upper bound, in bytes, on a page's size when UpsertRecord decides whether a page has room for
  /// one more entry.
  /// </summary>
  private const int MaxPageSize = 3580;
  private readonly NodeRecord dataFile;
  private readonly ChunkHeader header;
  /// <summary>
  /// The header is read once, here, from beginOffset; later changes such as IncrementCounter stay
  /// in this in-memory object.
  /// </summary>
  public RecordStore(NodeRecord fils, PropertyTag beginOffset) {
    dataFile = fils;
    header = ReadHeader(beginOffset);
  }
  internal ChunkHeader GetHeader() {
    return header;
  }
  internal NodeRecord GetDataFile() {
    return dataFile;
  }
  /// <summary>
  /// Enumeration is lazy: leaf offsets are gathered from rootBucketOffset, descending Counter
  /// levels, only when an enumerator is created, and each leaf is read only when the enumeration
  /// reaches it.
  /// </summary>
  public IEnumerable<AmountValue> ReadRecords(PropertyTag rootBucketOffset) {
    return EnumerateRecords(GetHeader().Counter(), rootBucketOffset);
  }
  /// <summary>
  /// The result is keyed by level, from Counter for the root down to 0 for the leaf, and holds only
  /// the pages on the path through each level's highest key. An empty map means Sequence is zero.
  /// </summary>
  public Dictionary<byte, PageEntry> BuildPageMap() {
    Dictionary<byte, PageEntry> dictionary = new Dictionary<byte, PageEntry>();
    CollectPages(GetHeader().Sequence(), GetHeader().Counter(), dictionary);
    return dictionary;
  }
  /// <summary>
  /// Returns every leaf page depth-first, each with its size, offset and parsed entries; interior
  /// pages are not included.
  /// </summary>
  public IList<PageEntry> ReadPages() {
    IList<PageEntry> list = new List<PageEntry>();
    CollectPages(GetHeader().Sequence(), GetHeader().Counter(), list);
    return list;
  }
  /// <summary>
  /// Treats the first four bytes of each leaf value as a number. The removed entry's number is
  /// read, the entry is dropped, and higher numbers are lowered by one. Example: with values 0, 1,
  /// 2 and 3, removing the key whose value is 1 leaves 0, 1 and 2. The changed pages are returned,
  /// not written.
  /// </summary>
  public IList<PageEntry> RemoveKey(decimal a) {
    IList<PageEntry> list = this.ReadPages();
    int num2 = -1;
    for (int offset = 0; offset < list.Count; ++offset) {
      if (list[offset].GetEntries().ContainsKey(a) == true) {
        num2 = System.BitConverter.ToInt32((byte[])list[offset].GetEntries()[a], 0);
        list[offset].GetEntries().Remove(a);
      }
    }
    for (int offset = 0; offset < list.Count; ++offset) {
      decimal[] array = new decimal[list[offset].GetEntries().Count];
      list[offset].GetEntries().Keys.CopyTo(array, 0);
      for (int i = 0; i < array.Length; ++i) {
        decimal b = array[i];
        uint num = System.BitConverter.ToUInt32((byte[])list[offset].GetEntries()[b], 0);
        // Values greater than the removed value are moved down by one so the numbering stays
        // without gaps. If the key was not found, num2 stays -1 and no value is lowered. If the
        // key sits in more than one page, only the last value found is used.
        if (num2 != -1 && num2 < num) {
          list[offset].GetEntries()[b] = System.BitConverter.GetBytes(num - 1u);
        }
      }
    }
    return list;
  }
  /// <summary>
  /// Adds key a with its record along the highest-key path, and data must be exactly SubType bytes
  /// long. The returned map holds the edited pages. Address 0 marks a new page that has no location
  /// yet, and PropertyTag(0) is used as the child offset that points at such a page.
  /// </summary>
  public Dictionary<byte, PageEntry> UpsertRecord(decimal a, byte[] data) {
    Dictionary<byte, PageEntry> dictionary;
    if (data.Length != header.SubType()) throw new System.InvalidOperationException("The size of new data is incorrect.");
    dictionary = BuildPageMap();
    // There is no root yet, so a single leaf holding just this entry is created, sized as one key
    // plus one record.
    if (dictionary.Count == 0) {
      Dictionary<decimal, object> fields = new Dictionary<decimal, object>();
      fields.Add(a, data);
      dictionary.Add(0, new PageEntry(header.TypeCode() + header.SubType(), fields));
      return dictionary;
    }
    for (byte level = 0; level <= header.Counter(); level++) {
      PageEntry page = dictionary[level];
      // A leaf entry carries the record, while an interior entry carries a 4-byte child offset,
      // which is zero for the new child page.
      int entrySize = level == 0 ? header.SubType() : 4;
      object entryValue = level == 0 ? data : new PropertyTag(0u);
      // Example: with 4-byte keys and 8-byte records, a leaf of size 3568 accepts the entry
      // (3568+4+8=3580), but a leaf of size 3576 does not. The page's stored size is not updated
      // here.
      if (page.GetSize() + header.TypeCode() + entrySize <= MaxPageSize) {
        page.GetEntries().Add(a, entryValue);
        return dictionary;
      }
      // The root itself is full, so the tree grows by one level. The new root gets two entries:
      // the old root's smallest key pointing at the old root's offset, and key a pointing at a new
      // page. Its size is set to two interior entries.
      if (level == header.Counter()) {
        header.IncrementCounter();
        Dictionary<decimal, object> fields = new Dictionary<decimal, object>();
        fields.Add(this.FindMinKey(page.GetEntries().Keys), page.GetAddress());
        fields.Add(a, new PropertyTag(0u));
        dictionary.Add(header.Counter(), new PageEntry(2 * (header.TypeCode() + 4), new PropertyTag(0u), fields));
        // The full page object is reused as the new page that holds only a. Address 0 sets it
        // apart from the stored full page, which stays where it is.
        page.GetEntries().Clear();
        page.GetEntries().Add(a, entryValue);
        page.SetAddress(new PropertyTag(0u));
        page.SetSize(data.Length + GetHeader().TypeCode());
        return dictionary;
      }
      // A full page below the root is replaced the same way, by a new page holding only a. The
      // loop then moves up a level to add a's entry to the parent.
      page.GetEntries().Clear();
      page.GetEntries().Add(a, entryValue);
      page.SetAddress(new PropertyTag(0u));
    }
    return dictionary;
  }
  /// <summary>
  /// Returns the smallest key. The search starts from decimal.MaxValue, which is also the result
  /// for an empty sequence.
  /// </summary>
  private decimal FindMinKey(IEnumerable<decimal> dicIds) {
    decimal a;
    // Setting all 96 mantissa bits with scale 0 gives decimal.MaxValue.
    decimal b = new decimal(-1, -1, -1, false, 0);
    using (IEnumerator<decimal> dicEnumerator = dicIds.GetEnumerator()) {
      while (dicEnumerator.MoveNext()) {
        a = dicEnumerator.Current;
        if (a < b) {
          b = a;
        }
      }
    }
    return b;
  }
  /// <summary>
  /// Follows one path from offset down to the leaf, storing each page under its level and choosing,
  /// at every interior page, the child with the highest key. The entry is read before the
  /// zero-offset test, and a zero offset ends the walk without adding a page.
  /// </summary>
  private void CollectPages(PropertyTag offset, byte bktNumber, Dictionary<byte, PageEntry> dics) {
    byte[] data = dataFile.ReadEntry(offset);
    if (offset.RawValue() == 0u) return;
    if (bktNumber > 0) {
      IDictionary<decimal, object> childDictionary = this.ReadChildMap(data, header.TypeCode());
      dics.Add(bktNumber, new PageEntry(data.Length, offset, childDictionary));
      bktNumber--;
      decimal key = new decimal(0);
      using (IEnumerator<KeyValuePair<decimal, object>> cie = childDictionary.GetEnumerator()) {
        while (cie.MoveNext()) {
          KeyValuePair<decimal, object> kv = cie.Current;
          if (kv.Key > key) {
            key = kv.Key;
          }
        }
      }
      // If the page had no entries, looking up key 0 throws KeyNotFoundException.
      this.CollectPages((PropertyTag)childDictionary[key], bktNumber, dics);
    } else {
      IDictionary<decimal, object> dictionary = this.ReadLeafMap(data, header.TypeCode(), header.SubType());
      dics.Add(bktNumber, new PageEntry(data.Length, offset, dictionary));
    }
  }
  /// <summary>
  /// Visits every child of each interior page in the child map's enumeration order, so leaves are
  /// appended depth-first and interior pages are not added.
  /// </summary>
  private void CollectPages(PropertyTag offset, byte bktNumber, IList<PageEntry> dics) {
    byte[] data = dataFile.ReadEntry(offset);
    if (offset.RawValue() == 0u) return;
    if (bktNumber > 0) {
      IDictionary<decimal, object> childDictionary = this.ReadChildMap(data, header.TypeCode());
      bktNumber--;
      using (var intEnumerator = childDictionary.GetEnumerator()) {
        while (intEnumerator.MoveNext() == true) {
          KeyValuePair<decimal, object> kv = intEnumerator.Current;
          this.CollectPages((PropertyTag)childDictionary[kv.Key], bktNumber, dics);
        }
      }
    } else {
      IDictionary<decimal, object> dictionary = this.ReadLeafMap(data, header.TypeCode(), header.SubType());
      dics.Add(new PageEntry(data.Length, offset, dictionary));
    }
  }
  /// <summary>
  /// Lays out eight bytes: version, main version, sub version and option, then the root offset as a
  /// 32-bit value in the platform's byte order.
  /// </summary>
  private static byte[] BuildHeader(ResponseCode version, byte mainVersion, byte subVersion, byte option, PropertyTag rootBucketOffset) {
    byte[] offset = new byte[8];
    offset[0] = (byte)version;
    offset[1] = mainVersion;
    offset[2] = subVersion;
    offset[3] = option;
    System.Buffer.BlockCopy(System.BitConverter.GetBytes(rootBucketOffset.RawValue()), 0, offset, 4, 4);
    return offset;
  }
  private IEnumerable<AmountValue> EnumerateRecords(byte bktNumber, PropertyTag offset) {
    return new RecordEnumerable(this, bktNumber, offset);
  }
  private ChunkHeader ReadHeader(PropertyTag offset) {
    byte[] data = dataFile.ReadEntry(offset);
    return new ChunkHeader(data);
  }
  /// <summary>
  /// Parses an interior page as repeated pairs of a keySize-byte unsigned key (a decimal for size
  /// 16) and a 4-byte child offset, until the buffer ends. A duplicate key makes Dictionary.Add
  /// throw, and a truncated pair makes the reader throw EndOfStreamException.
  /// </summary>
  private IDictionary<decimal, object> ReadChildMap(byte[] data, byte keySize) {
    IDictionary<decimal, object> dictionary = new Dictionary<decimal, object>();
    MemoryStream memoryStream = new MemoryStream(data);
    try {
      BinaryReader binaryReader = new BinaryReader(memoryStream);
      decimal decKey = 0;
      while (memoryStream.Position != memoryStream.Length) {
        switch (keySize) {
          case 2:
            decKey = binaryReader.ReadUInt16();
            break;
          case 4:
            decKey = binaryReader.ReadUInt32();
            break;
          case 8:
            decKey = binaryReader.ReadUInt64();
            break;
          case 16:
            decKey = binaryReader.ReadDecimal();
            break;
        }
        var value = new PropertyTag(binaryReader.ReadUInt32());
        dictionary.Add(decKey, value);
      }
      binaryReader.Close();
    }
    finally {
      if (memoryStream != null) {
        memoryStream.Dispose();
      }
    }
    return dictionary;
  }
  /// <summary>
  /// Uses the same layout as ReadChildMap, except that each key is followed by dataSize record
  /// bytes. If the page ends early, ReadBytes returns a shorter array instead of throwing.
  /// </summary>
  private IDictionary<decimal, object> ReadLeafMap(byte[] data, byte keySize, byte dataSize) {
    IDictionary<decimal, object> dictionary = new Dictionary<decimal, object>();
    MemoryStream memoryStream = new MemoryStream(data);
    try {
      BinaryReader binaryReader = new BinaryReader(memoryStream);
      decimal decKey = 0;
      while (memoryStream.Position != memoryStream.Length) {
        switch (keySize) {
          case 2:
            decKey = binaryReader.ReadUInt16();
            break;
          case 4:
            decKey = binaryReader.ReadUInt32();
            break;
          case 8:
            decKey = binaryReader.ReadUInt64();
            break;
          case 16:
            decKey = binaryReader.ReadDecimal();
            break;
        }
        byte[] value = binaryReader.ReadBytes(dataSize);
        dictionary.Add(decKey, value);
      }
      binaryReader.Close();
    }
    finally {
      if (memoryStream != null) {
        memoryStream.Dispose();
      }
    }
    return dictionary;
  }

  /// <summary>
  /// In-memory form of one page: its size in bytes, its file offset (zero for pages that have no
  /// location yet), and its key-to-value map. Values are byte arrays on leaves and PropertyTag
  /// offsets on interior pages.
  /// </summary>
  internal class PageEntry {
    private int size;
    private PropertyTag address;
    private IDictionary<decimal, object> entries = new Dictionary<decimal, object>();
    public PageEntry(int a, PropertyTag b, IDictionary<decimal, object> fields) {
      size = a;
      address = b;
      entries = fields;
    }
    public PageEntry(int a, IDictionary<decimal, object> fields) {
      size = a;
      address = new PropertyTag(0u);
      entries = fields;
    }
    public int GetSize() {
      return size;
    }
    public void SetSize(int a) {
      size = a;
    }
    public PropertyTag GetAddress() {
      return address;
    }
    public void SetAddress(PropertyTag a) {
      address = a;
    }
    public IDictionary<decimal, object> GetEntries() {
      return entries;
    }
    /// <summary>
    /// Writes the entries back in the layout that ReadChildMap and ReadLeafMap parse: level 0
    /// writes each record's bytes, and any other level writes a 4-byte offset. The Convert calls
    /// throw OverflowException for a key that does not fit the chosen size.
    /// </summary>
    public byte[] Serialize(byte keySize, byte level) {
      MemoryStream memoryStream = new MemoryStream();
      byte[] result;
      try {
        var binaryWriter = new BinaryWriter(memoryStream);
        foreach (KeyValuePair<decimal, object> kv in this.GetEntries()) {
          switch (keySize) {
            case 2: {
              binaryWriter.Write(System.Convert.ToUInt16(kv.Key));
              break;
            }
            case 4: {
              binaryWriter.Write(System.Convert.ToUInt32(kv.Key));
              break;
            }
            case 8: {
              binaryWriter.Write(System.Convert.ToUInt64(kv.Key));
              break;
            }
            case 16: {
              binaryWriter.Write(kv.Key);
              break;
            }
          }
          if (level != 0) {
            binaryWriter.Write(((PropertyTag)kv.Value).RawValue());
            continue;
          }
          binaryWriter.Write((byte[])kv.Value);
        }
        binaryWriter.Flush();
        result = memoryStream.ToArray();
      }
      finally {
        if (memoryStream != null) {
          memoryStream.Dispose();
        }
      }
      return result;
    }
  }

  /// <summary>
  /// Each GetEnumerator call makes a fresh enumerator, which redoes the walk that collects leaf
  /// offsets.
  /// </summary>
  private sealed class RecordEnumerable : IEnumerable<AmountValue> {
    private readonly RecordStore owner;
    private readonly byte level;
    private readonly PropertyTag rootOffset;
    public RecordEnumerable(RecordStore fl, byte dt, PropertyTag pa) {
      owner = fl;
      level = dt;
      rootOffset = pa;
    }
    System.Collections.Generic.IEnumerator<AmountValue> System.Collections.Generic.IEnumerable<AmountValue>.GetEnumerator() {
      return new RecordEnumerator(this);
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return new RecordEnumerator(this);
    }
    internal sealed class RecordEnumerator : IEnumerator<AmountValue> {
      private readonly RecordEnumerable parent;
      private readonly System.Collections.Generic.IEnumerator<uint> pageIds;
      private AmountValue current;
      private System.IO.BinaryReader reader;
      /// <summary>
      /// All leaf offsets are collected here, up front. When the header's Sequence is zero, none
      /// are collected and MoveNext returns false at once.
      /// </summary>
      public RecordEnumerator(RecordEnumerable outter) {
        parent = outter;
        if (parent.owner.GetHeader().Sequence().RawValue() != 0u) {
          byte level = parent.level;
          IList<uint> pairs = new List<uint>();
          this.CollectLeafIds(level, parent.rootOffset, pairs);
          pageIds = pairs.GetEnumerator();
        }
      }
      /// <summary>
      /// Reads one entry at a time from the open leaf. At the end of a leaf it closes the reader
      /// and recurses to open the next one, so empty leaves are skipped.
      /// </summary>
      public bool MoveNext() {
        if (reader == null) {
          if (pageIds != null && pageIds.MoveNext()) {
            var buffer = parent.owner.dataFile.ReadEntry(new PropertyTag(pageIds.Current));
            var readStream = new MemoryStream(buffer);
            reader = new BinaryReader(readStream);
          }
        }
        if (reader == null) {
          return false;
        }
        decimal key = new decimal(0);
        if (reader.BaseStream.Position == reader.BaseStream.Length) {
          reader.Close();
          reader = null;
          return MoveNext();
        }
        byte size = parent.owner.header.TypeCode();
        switch (size) {
          case 2:
            key = reader.ReadUInt16();
            break;
          case 4:
            key = reader.ReadUInt32();
            break;
          case 8:
            key = reader.ReadUInt64();
            break;
          case 16:
            key = reader.ReadDecimal();
            break;
        }
        // Each call builds a new AmountValue from the key and SubType record bytes.
        byte[] value = reader.ReadBytes(parent.owner.header.SubType());
        current = new AmountValue(key, value);
        return true;
      }
      /// <summary>
      /// mainVersion counts the levels left above the leaves. At 0 the offset is itself a leaf, at
      /// 1 the page's offsets are leaf offsets, and higher values recurse. Example: with 2, each
      /// root entry leads to a level-1 page whose offsets are added in order. Keys are read only to
      /// skip over them.
      /// </summary>
      private void CollectLeafIds(byte mainVersion, PropertyTag rootBucket, IList<uint> ptbIdList) {
        if (mainVersion == 0) {
          ptbIdList.Add(rootBucket.RawValue());
          return;
        }
        var buffer = parent.owner.dataFile.ReadEntry(rootBucket);
        var readStream = new MemoryStream(buffer);
        try {
          var binaryReader = new BinaryReader(readStream);
          while (readStream.Position != readStream.Length) {
            switch (parent.owner.header.TypeCode()) {
              case 2:
                binaryReader.ReadUInt16();
                break;
              case 4:
                binaryReader.ReadUInt32();
                break;
              case 8:
                binaryReader.ReadUInt64();
                break;
              case 16:
                binaryReader.ReadDecimal();
                break;
            }
            if (mainVersion != 1) {
              var bucketOffset = new PropertyTag(binaryReader.ReadUInt32());
              CollectLeafIds((byte)(mainVersion - 1), bucketOffset, ptbIdList);
            } else {
              ptbIdList.Add(binaryReader.ReadUInt32());
            }
          }
          binaryReader.Close();
        }
        finally {
          if (readStream != null) {
            readStream.Dispose();
          }
        }
      }
      /// <summary>
      /// Returns the default value before the first MoveNext, and keeps the last entry after
      /// MoveNext returns false.
      /// </summary>
      AmountValue System.Collections.Generic.IEnumerator<AmountValue>.Current {
        get {
          return current;
        }
      }
      object System.Collections.IEnumerator.Current {
        get {
          return current;
        }
      }
      /// <summary>
      /// A new pass needs a new enumerator from the enumerable.
      /// </summary>
      void System.Collections.IEnumerator.Reset() {
        throw new System.NotSupportedException();
      }
      /// <summary>
      /// An open leaf reader is closed only when MoveNext reaches the end of that leaf.
      /// </summary>
      void System.IDisposable.Dispose() {
        return;
      }
    }
  }
}
