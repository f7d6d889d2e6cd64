/*
 * Keeps runs of formatting records keyed by ascending text positions: Keys holds sorted boxed
 * longs, Indexes holds an int for each run that points into Items, and Items holds each distinct
 * ContainerRecord6 once, matched by Equals. Lookups binary-search Keys and follow Indexes to
 * Items. Write splits the runs into 512-byte pages, storing each distinct record once per page,
 * and records page numbers and boundary positions. Read rebuilds the three lists from such pages,
 * converting stream positions back to text offsets through the shared TextRunBuffer.
 */
#define TRACE
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class KeyedRecordList : FormatBase
{
  /// <summary>
  /// Sorted ascending boxed longs; every BinarySearch here depends on that order and on the boxed
  /// type being long. After Read it holds one more entry than Indexes, the last being the closing
  /// boundary.
  /// </summary>
  private readonly ArrayList keys;
  /// <summary>
  /// Boxed ints, one per run, parallel to Keys: Indexes[i] is the position in Items of the record
  /// for the run starting at Keys[i].
  /// </summary>
  private readonly ArrayList indexes;
  /// <summary>
  /// Distinct records; apart from ClearAll, entries are only appended, so item indexes stored
  /// earlier stay valid.
  /// </summary>
  private readonly ArrayList items;
  /// <summary>
  /// Converts between the text offsets used as keys and the stream positions written to pages.
  /// </summary>
  private readonly TextRunBuffer textBuffer;
  internal ResourceWriter2 resourceWriter;
  /// <summary>
  /// True until the first Add4 call, which overwrites existing slots instead of appending.
  /// </summary>
  internal bool isFirstEntry;

  public KeyedRecordList(TextRunBuffer buffer)
  {
    this.resourceWriter = new ResourceWriter2();
    this.aieg = new NameTableRecord();
    this.isFirstEntry = true;
    this.keys = new ArrayList();
    this.indexes = new ArrayList();
    this.items = new ArrayList();
    this.textBuffer = buffer;
    // Registers this list in the buffer's FragmentList as soon as it is built.
    buffer.FragmentList.Add((object) this);
  }

  internal ArrayList Keys
  {
    get
    {
      return this.keys;
    }
  }

  internal ArrayList Indexes
  {
    get
    {
      return this.indexes;
    }
  }

  internal ArrayList Items
  {
    get
    {
      return this.items;
    }
  }

  /// <summary>
  /// On a miss, ~index is the first larger key, so one less is the last key not above position.
  /// With keys 0, 10, 20, position 15 gives ~2 - 1 = 1, the run starting at 10. The key is boxed as
  /// long because Comparer.Default cannot compare a boxed int with the stored longs. A position
  /// below the first key gives index -1.
  /// </summary>
  internal ContainerRecord6 FindRecord(int position)
  {
    int index = this.Keys.BinarySearch((object) (long) position);
    if (index < 0)
      index = ~index - 1;
    return (ContainerRecord6) this.items[(int) this.indexes[index]];
  }

  /// <summary>
  /// Collects records from the run containing start up to, but not including, the run at the first
  /// key at or above end. With keys 0, 10, 20, 30, start 15 and end 25 give indexes 1 and 3, so the
  /// runs at 10 and 20 are returned.
  /// </summary>
  internal ContainerRecord6[] GetRecordsInRange(long start, long end)
  {
    int index1 = this.Keys.BinarySearch((object) start);
    if (index1 < 0)
      index1 = ~index1 - 1;
    int index2 = this.Keys.BinarySearch((object) end);
    if (index2 < 0)
      index2 = ~index2;
    ArrayList arrayList = new ArrayList();
    long index3 = (long) index1;
    long last = (long) index2;
    while (index3 < last)
    {
      arrayList.Add(this.items[(int) this.indexes[(int) index3]]);
      ++index3;
    }
    return (ContainerRecord6[]) arrayList.ToArray(typeof (ContainerRecord6));
  }

  /// <summary>
  /// Uses the same bounds as GetRecordsInRange but includes the key at the upper index, so keys 0,
  /// 10, 20, 30 with start 15 and end 25 give 10, 20 and 30.
  /// </summary>
  internal long[] GetKeysInRange(long start, long end)
  {
    int index1 = this.Keys.BinarySearch((object) start);
    if (index1 < 0)
      index1 = ~index1 - 1;
    int index2 = this.Keys.BinarySearch((object) end);
    if (index2 < 0)
      index2 = ~index2;
    ArrayList arrayList = new ArrayList();
    long index3 = (long) index1;
    long last = (long) index2;
    while (index3 <= last)
    {
      arrayList.Add(this.Keys[(int) index3]);
      ++index3;
    }
    return (long[]) arrayList.ToArray(typeof (long));
  }

  private void ClearAll()
  {
    this.Keys.Clear();
    this.Indexes.Clear();
    this.Items.Clear();
  }

  public ArrayList GetKeyList()
  {
    return this.Keys;
  }

  /// <summary>
  /// Equal only when all three lists match element by element in order: keys and indexes by value,
  /// and items by their own Equals.
  /// </summary>
  public override bool Equals9(object obj)
  {
    KeyedRecordList other = obj as KeyedRecordList;
    if (other == null)
      return false;
    if (this.Keys.Count != other.Keys.Count || this.Items.Count != other.Items.Count || this.Indexes.Count != other.Indexes.Count)
      return false;
    for (int index = 0; index < this.Keys.Count; ++index)
    {
      long key = (long) this.Keys[index];
      if (!key.Equals(other.Keys[index]))
        return false;
    }
    for (int index = 0; index < this.Items.Count; ++index)
    {
      if (!this.Items[index].Equals(other.Items[index]))
        return false;
    }
    for (int index = 0; index < this.Indexes.Count; ++index)
    {
      int itemIndex = (int) this.Indexes[index];
      if (!itemIndex.Equals(other.Indexes[index]))
        return false;
    }
    return true;
  }

  /// <summary>
  /// Size of one sprm: its operand bytes plus two.
  /// </summary>
  public static short GetSprmSize(Sprm2 sprm)
  {
    return (short) (sprm.GetOperandBytes().Length + 2);
  }

  /// <summary>
  /// Starts at one and adds each child sprm's size; two sprms with 1- and 2-byte operands give 1 +
  /// 3 + 4 = 8. Write uses this as the byte cost of storing the record on a page.
  /// </summary>
  public static short GetTotalSize(ContainerRecord6 record)
  {
    short num = 1;
    foreach (Sprm2 sprm in record.Children)
      num += KeyedRecordList.GetSprmSize(sprm);
    return num;
  }

  internal ContainerRecord6 GetLast()
  {
    return (ContainerRecord6) this.Items[this.Items.Count - 1];
  }

  /// <summary>
  /// Returns the index of an equal record already in Items, or appends the record and returns the
  /// index ArrayList.Add gives it, so runs with equal records share one item.
  /// </summary>
  private int GetOrAddItem(ContainerRecord6 record)
  {
    int num = -1;
    for (int index = 0; index < this.Items.Count; ++index)
    {
      if (record.Equals(this.Items[index]))
      {
        num = index;
        break;
      }
    }
    if (num == -1)
      num = this.Items.Add((object) record);
    return num;
  }

  /// <summary>
  /// A new key is inserted at its sorted place with its item index at the same position, keeping
  /// Keys and Indexes parallel. An existing key only has its item index replaced, and the record it
  /// pointed to stays in Items.
  /// </summary>
  public void SetRecord(long key, ContainerRecord6 record)
  {
    int num1 = this.Keys.BinarySearch((object) key);
    if (num1 < 0)
    {
      int index = ~num1;
      this.Keys.Insert(index, (object) key);
      this.Indexes.Insert(index, (object) this.GetOrAddItem(record));
    }
    else
    {
      int num2 = this.GetOrAddItem(record);
      this.Indexes[num1] = (object) num2;
    }
  }

  /// <summary>
  /// Moves the last key, which closes the final run, without touching Indexes.
  /// </summary>
  internal void SetLastKey(long key)
  {
    this.Keys[this.Keys.Count - 1] = (object) key;
  }

  /// <summary>
  /// Both overloads narrow the resourceWriter result to short.
  /// </summary>
  public short GetStringIndex(string name, string value)
  {
    return (short) this.resourceWriter.RegisterName(name, value);
  }

  public short GetStringIndex(FontMetrics font)
  {
    return (short) this.resourceWriter.WriteEntry(font);
  }

  /// <summary>
  /// The first call fills slots that must already exist, Items[0] and Keys[1], and appends no
  /// index. Later calls append an item index and a key, reusing an equal record. Keys are appended
  /// unsorted, so callers must pass them in ascending order for the binary searches to hold.
  /// </summary>
  public void Add4(ContainerRecord6 record, long key)
  {
    int index;
    if (this.isFirstEntry)
    {
      this.Items[0] = (object) record;
      this.Keys[1] = (object) key;
      this.isFirstEntry = false;
    }
    else
    {
      index = this.IndexOfItem(record);
      if (index == -1)
        index = this.Items.Add((object) record);
      this.Indexes.Add((object) index);
      this.Keys.Add((object) key);
    }
  }

  /// <summary>
  /// Each run costs 17 bytes plus the record's total size the first time that record appears on the
  /// current page. The hashtable maps item index to the record's offset in the page's data stream,
  /// so a repeated record is written once per page.
  /// </summary>
  public void Write(DocumentArchive archive)
  {
    archive.RecordEntry((SerializableBase) this.aieg);
    ListRecord3 pages = new ListRecord3(0L);
    Hashtable hashtable = new Hashtable();
    ArrayList arrayList = new ArrayList();
    short num1 = 0;
    MemoryStream memoryStream = new MemoryStream();
    OffsetTableRecord offsetTable = new OffsetTableRecord();
    for (int index = 0; index < this.Indexes.Count; ++index)
    {
      short recordSize = 0;
      if (!hashtable.Contains(this.Indexes[index]))
        recordSize = KeyedRecordList.GetTotalSize((ContainerRecord6) this.Items[(int) this.Indexes[index]]);
      short entrySize = (short) (17 + recordSize);
      // When the run would push the page past 511 bytes with five to spare, the page is closed
      // with this run's key as its end boundary and all per-page state is reset. The --index then
      // retries the same run on the new page.
      if ((int) num1 + (int) entrySize + 5 > 511)
      {
        offsetTable.LongOffsets.Add((object) this.textBuffer.ToStreamPosition((long) this.Keys[index]));
        KeyedRecordList.WritePage(archive.TempWriter(), pages, hashtable, arrayList, memoryStream, offsetTable);
        arrayList.Clear();
        hashtable.Clear();
        num1 = (short) 0;
        memoryStream = new MemoryStream();
        offsetTable = new OffsetTableRecord();
        --index;
        continue;
      }
      if (recordSize != 0)
      {
        BinaryWriter bw = new BinaryWriter((Stream) memoryStream);
        // Records start at even offsets because WritePage stores their offsets halved.
        if (memoryStream.Position % 2L != 0L)
          BinaryHelper.WriteByteFromShort(bw, (short) 0);
        long position = memoryStream.Position;
        ((ContainerRecord6) this.Items[(int) this.Indexes[index]]).Write(bw);
        hashtable[this.Indexes[index]] = (object) position;
      }
      offsetTable.LongOffsets.Add((object) this.textBuffer.ToStreamPosition((long) this.Keys[index]));
      arrayList.Add(this.Indexes[index]);
      // Used size is recomputed from scratch as 17 per run, plus the data written so far, plus
      // one; a first run whose record totals 8 bytes gives 17 + 8 + 1 = 26.
      num1 = (short) ((long) (arrayList.Count * 17) + memoryStream.Length + 1L);
    }
    // Flushes the last open page with the final key as its end boundary; with no runs this still
    // writes a page holding only that boundary.
    if ((int) num1 < 511)
    {
      offsetTable.LongOffsets.Add((object) this.textBuffer.ToStreamPosition((long) this.Keys[this.Keys.Count - 1]));
      KeyedRecordList.WritePage(archive.TempWriter(), pages, hashtable, arrayList, memoryStream, offsetTable);
    }
    archive.RecordEntry((SerializableBase) pages);
  }

  /// <summary>
  /// Record data starts after 17 bytes per run plus four, rounded up to even. Three runs give 55,
  /// rounded to 56, so a record at data offset 0 gets the short offset (0 + 56) / 2 = 28, in
  /// two-byte units from the page start.
  /// </summary>
  private static void WritePage(BinaryWriter writer, ListRecord3 pages, Hashtable offsets, ArrayList pageIndexes, MemoryStream data, OffsetTableRecord offsetTable)
  {
    long writerpos = writer.BaseStream.Position;
    offsetTable.EntryCount((short) pageIndexes.Count);
    int offset = pageIndexes.Count * 17 + 4;
    if (offset % 2 != 0)
      ++offset;
    for (int index = 0; index < pageIndexes.Count; ++index)
    {
      offsetTable.ShortOffsets.Add((object) (short) (((long) offsets[pageIndexes[index]] + (long) offset) / 2L));
    }
    offsetTable.Write(writer);
    writer.BaseStream.Position = writerpos + (long) offset;
    writer.Write(data.ToArray());
    // Advances to the next 512-byte boundary, so the page number is the start position shifted
    // right by 9; a page at byte 1024 is page 2.
    writer.BaseStream.Position = writerpos + 512L;
    CountedValueRecord pageRecord = new CountedValueRecord();
    pageRecord.Amount((int) (writerpos >> 9));
    pages.GetItems().Add((object) pageRecord);
    // The first page adds its starting boundary and every page adds its ending one, so n pages
    // leave n + 1 boundaries in the children.
    if (pages.GetChildren().Count == 0)
      pages.GetChildren().Add(offsetTable.LongOffsets[0]);
    pages.GetChildren().Add(offsetTable.LongOffsets[offsetTable.LongOffsets.Count - 1]);
  }

  /// <summary>
  /// Writes the descriptor as a SprmEnum name and the operand bytes as dash-separated hex, each
  /// after PdfNamedAction.b's result for an indent of 19. The #define TRACE at the top keeps these
  /// Trace calls compiled in.
  /// </summary>
  internal static void TraceSprm(Sprm2 sprm)
  {
    int indent = 19;
    Trace.WriteLine(PdfNamedAction.b(string.Empty, indent) + (SprmEnum) sprm.GetDescriptor().xem());
    Trace.WriteLine(PdfNamedAction.b(string.Empty, indent) + BitConverter.ToString(sprm.GetOperandBytes()));
  }

  /// <summary>
  /// Linear search that calls Equals on the stored item, unlike GetOrAddItem, which calls it on the
  /// argument; returns -1 when no item matches.
  /// </summary>
  private int IndexOfItem(ContainerRecord6 record)
  {
    for (int index = 0; index < this.Items.Count; ++index)
    {
      if (this.Items[index].Equals((object) record))
        return index;
    }
    return -1;
  }

  /// <summary>
  /// Moves the base reader to the model's zkg position and parses an ItemCollection2 there.
  /// </summary>
  internal void ReadSection(DocumentArchive archive)
  {
    archive.BaseReader().BaseStream.Seek(archive.Model().zkg, SeekOrigin.Begin);
    new ItemCollection2().__n5feceb66ffc86f38d952786c(archive.BaseReader());
  }

  /// <summary>
  /// Loads the name table from the model's zlo position and calls resourceWriter.WriteOffsets. It
  /// then empties all three lists, reads the page list at zka and walks each page's offset table.
  /// </summary>
  public void Read(DocumentArchive archive)
  {
    archive.BaseReader().BaseStream.Position = archive.Model().zlo;
    this.aieg.__n5feceb66ffc86f38d952786c(archive.BaseReader());
    this.resourceWriter.WriteOffsets(archive);
    this.ClearAll();
    archive.BaseReader().BaseStream.Seek(archive.Model().zka, SeekOrigin.Begin);
    ListRecord3 pages = new ListRecord3(archive.Model().zkb);
    pages.__n5feceb66ffc86f38d952786c(archive.BaseReader());
    long num1 = 0;
    foreach (CountedValueRecord pageRecord in pages.GetItems())
    {
      long num2;
      // Page numbers count 512-byte blocks, so page 3 starts at byte 1536.
      archive.MainReader().BaseStream.Position = num2 = pageRecord.Amount() * 512;
      long num3 = num2;
      OffsetTableRecord offsetTable = new OffsetTableRecord();
      offsetTable.__n5feceb66ffc86f38d952786c(archive.MainReader());
      Hashtable hashtable = new Hashtable();
      // The last long offset is the page's end boundary, so it yields no run here.
      for (int index = 0; index < offsetTable.LongOffsets.Count - 1; ++index)
      {
        // If ToTextOffset rejects a position with ArgumentException, the run is dropped entirely,
        // adding neither key nor index, so the two lists stay parallel.
        try
        {
          this.Keys.Add((object) this.textBuffer.ToTextOffset((long) offsetTable.LongOffsets[index]));
        }
        catch (ArgumentException)
        {
          continue;
        }
        // Short offsets are in two-byte units from the page start: offset 40 on a page at 1536
        // reads the record at 1616.
        long num4 = num3 + (long) ((short) offsetTable.ShortOffsets[index] * 2);
        // The hashtable, reset per page, lets runs that share a stored record reuse its item index
        // without reparsing; IndexOfItem also merges equal records across pages.
        if (!hashtable.ContainsKey((object) num4))
        {
          ContainerRecord6 record = new ContainerRecord6();
          archive.MainReader().BaseStream.Position = num4;
          record.__n5feceb66ffc86f38d952786c(archive.MainReader());
          int num5 = this.IndexOfItem(record);
          if (num5 == -1)
          {
            num5 = this.Items.Add((object) record);
          }
          hashtable.Add((object) num4, (object) num5);
          this.Indexes.Add((object) num5);
        }
        else
          this.Indexes.Add(hashtable[(object) num4]);
      }
      // Keeps this page's end boundary; only the last page's value becomes the closing key.
      num1 = (long) offsetTable.LongOffsets[offsetTable.LongOffsets.Count - 1];
    }
    // With no pages, the closing key is the text offset of position 0.
    this.Keys.Add((object) this.textBuffer.ToTextOffset(num1));
  }
}
