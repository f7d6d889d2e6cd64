/*
 * Maintains a table that maps sorted text positions of a text run to property entry lists, and
 * reads and writes it as 512-byte pages of a Word binary file. Three parallel lists hold the
 * state: keys holds run boundaries in ascending order, indexes holds for each run the slot of its
 * entry list, and items holds each distinct entry list once so runs with equal properties share a
 * slot. Load fills the lists from the bin table and its pages, turning file offsets into text
 * positions through the text run. Save walks the runs, packs them into pages and turns positions
 * back into file offsets. Lookups binary-search keys, so keys must stay sorted.
 */
#define TRACE

using System;
using System.Collections;
using System.IO;
using System.Diagnostics;

using LanvoDex.General.Paper.Word.Structures;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class PropertyIndex : DocumentPart
{
    /// <summary>
    /// Resolves the indexes returned by GetStyleIndex; Load calls its WriteEntries with the file
    /// before reading the runs.
    /// </summary>
    internal ResourceRegistry resourceRegistry;
    /// <summary>
    /// Run boundaries as text positions, ascending; after Load it holds one more element than
    /// indexes, the last being the end of the final run.
    /// </summary>
    private ArrayList keys;
    /// <summary>
    /// Parallel to keys: element i is the slot in items of the entry list that applies from keys[i]
    /// on.
    /// </summary>
    private ArrayList indexes;
    /// <summary>
    /// Distinct entry lists; Load, AddEntry and SetItem look for an equal list before appending, so
    /// equal lists share one slot.
    /// </summary>
    private ArrayList items;
    /// <summary>
    /// While true, the next AddEntry overwrites existing slots instead of appending.
    /// </summary>
    internal bool isFirstEntry;
    /// <summary>
    /// Converts between text positions and file offsets in Load and Save.
    /// </summary>
    private TextRun3 textRun;

    public PropertyIndex(TextRun3 run)
    {
        resourceRegistry = new ResourceRegistry();
        this.nameRecord = new NameRecord();
        this.isFirstEntry = true;
        this.keys = new ArrayList();
        this.indexes = new ArrayList();
        this.items = new ArrayList();
        this.textRun = run;
        // Registers this index among the run's parts, so the run holds it from construction on.
        run.GetParts().Add(this);
    }

    internal ArrayList GetKeys()
    {
        return this.keys;
    }

    internal ArrayList GetIndexes()
    {
        return this.indexes;
    }

    internal ArrayList GetItems()
    {
        return this.items;
    }

    internal EntryList FindItem(int position)
    {
        // An exact match uses that key; otherwise the complement of BinarySearch is the insertion
        // point and one less is the preceding key. With keys 0, 10, 20, a position of 15 searches
        // to ~2, so the run at index 1 is used.
        int index = this.GetKeys().BinarySearch(position);
        if (index < 0)
        {
            index = ~index - 1;
        }
        return (EntryList)this.items[int.Parse(this.indexes[index].ToString())];
    }

    /// <summary>
    /// Returns the runs from the one containing start up to, but not including, the key at or after
    /// end. With keys 0, 10, 20, 30, start 15 gives first 1 and end 25 gives last 3, so the runs at
    /// 1 and 2 are returned; an end equal to a key excludes that key's run.
    /// </summary>
    internal EntryList[] FindItems(long start, long end)
    {
        int first = this.GetKeys().BinarySearch(start);
        if (first < 0)
        {
            first = ~first - 1;
        }
        int last = this.GetKeys().BinarySearch(end);
        if (last < 0)
        {
            last = ~last;
        }
        ArrayList result = new ArrayList();
        long current = first;
        while (current < last)
        {
            result.Add(this.items[int.Parse(this.indexes[int.Parse(current.ToString())].ToString())]);
            current += 1L;
        }
        return (EntryList[])result.ToArray(typeof(EntryList));
    }

    /// <summary>
    /// Uses the same bounds as FindItems but includes last, so it also returns the closing
    /// boundary: the same example gives 10, 20 and 30.
    /// </summary>
    internal long[] FindKeys(long start, long end)
    {
        long first = this.GetKeys().BinarySearch(start);
        if (first < 0)
        {
            first = ~first - 1;
        }
        long last = this.GetKeys().BinarySearch(end);
        if (last < 0)
        {
            last = ~last;
        }
        ArrayList result = new ArrayList();
        long current = first;
        while (current <= last)
        {
            result.Add(this.GetKeys()[int.Parse(current.ToString())]);
            current += 1L;
        }
        return (long[])result.ToArray(typeof(long));
    }

    /// <summary>
    /// Clears all three lists together so a reload starts without old runs or entry lists.
    /// </summary>
    private void ClearAll()
    {
        this.GetKeys().Clear();
        this.GetIndexes().Clear();
        this.GetItems().Clear();
    }

    public ArrayList GetPositions()
    {
        return this.GetKeys();
    }

    /// <summary>
    /// Equal when keys, items and indexes have the same lengths and the same elements in order; the
    /// text run and registry are not compared.
    /// </summary>
    public override bool Equals2(object obj)
    {
        PropertyIndex other = obj as PropertyIndex;
        if (other == null)
        {
            return false;
        }
        if (this.GetKeys().Count != other.GetKeys().Count || this.GetItems().Count != other.GetItems().Count || this.GetIndexes().Count != other.GetIndexes().Count)
        {
            return false;
        }
        int keyIndex = 0;
        while (keyIndex < this.GetKeys().Count)
        {
            long key = (long)this.GetKeys()[keyIndex];
            if (!key.Equals(other.GetKeys()[keyIndex]))
            {
                return false;
            }
            keyIndex++;
        }
        int itemIndex = 0;
        while (itemIndex < this.GetItems().Count)
        {
            if (!this.GetItems()[itemIndex].Equals(other.GetItems()[itemIndex]))
            {
                return false;
            }
            itemIndex++;
        }
        int indexIndex = 0;
        while (indexIndex < this.GetIndexes().Count)
        {
            int index = (int)this.GetIndexes()[indexIndex];
            if (!index.Equals(other.GetIndexes()[indexIndex]))
            {
                return false;
            }
            indexIndex++;
        }
        return true;
    }

    /// <summary>
    /// One entry counts as its raw data plus two bytes.
    /// </summary>
    public static short GetSprmSize(PrlEntry entry)
    {
        return (short)(entry.RawData.Length + 2);
    }

    /// <summary>
    /// Starts at one byte and adds each entry's size: entries with 1 and 3 raw bytes give 1 + 3 + 5
    /// = 9.
    /// </summary>
    public static short ComputeSize(EntryList list)
    {
        short result = 1;
        IEnumerator enumerator = list.Entries().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                PrlEntry entry = (PrlEntry)enumerator.Current;
                result += PropertyIndex.GetSprmSize(entry);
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
        return result;
    }

    /// <summary>
    /// Returns the most recently appended distinct list, which need not belong to the last run,
    /// since indexes may point back to earlier slots.
    /// </summary>
    internal EntryList GetLast()
    {
        return (EntryList)this.GetItems()[this.GetItems().Count - 1];
    }

    /// <summary>
    /// Returns the slot of a list equal to the given one, appending it if none matches; the search
    /// is linear in the number of distinct lists.
    /// </summary>
    private int GetOrAddItem(EntryList list)
    {
        int found = -1;
        int index = 0;
        while (index < this.GetItems().Count)
        {
            if (list.Equals(this.GetItems()[index]))
            {
                found = index;
                break;
            }
            index++;
        }
        if (found == -1)
        {
            found = this.GetItems().Add(list);
        }
        return found;
    }

    /// <summary>
    /// A new position is inserted at its sorted place in keys and indexes together; an existing one
    /// only gets its slot replaced, and the slot it pointed at stays in items.
    /// </summary>
    public void SetItem(long position, EntryList list)
    {
        int index = this.GetKeys().BinarySearch(position);
        if (index < 0)
        {
            index = ~index;
            this.GetKeys().Insert(index, position);
            this.GetIndexes().Insert(index, this.GetOrAddItem(list));
        }
        else
        {
            this.GetIndexes()[index] = this.GetOrAddItem(list);
        }
    }

    /// <summary>
    /// Moves the final boundary, which after Load closes the last run.
    /// </summary>
    internal void SetLastKey(long position)
    {
        this.GetKeys()[int.Parse(this.GetKeys().Count.ToString()) - 1] = position;
    }

    public short GetStyleIndex(string name, string value)
    {
        return (short)this.resourceRegistry.ResolveIndex(name, value);
    }

    public short GetStyleIndex(FontDescriptor2 font)
    {
        return (short)this.resourceRegistry.AppendFontData(font);
    }

    /// <summary>
    /// The first call replaces items[0] and keys[1], which must already exist, and leaves indexes
    /// alone; later calls append a key and an index, so positions must arrive in ascending order
    /// for the binary searches to stay valid.
    /// </summary>
    public void AddEntry(EntryList list, long position)
    {
        int index;
        if (this.isFirstEntry)
        {
            this.GetItems()[0] = list;
            this.GetKeys()[1] = position;
            this.isFirstEntry = false;
            return;
        }
        index = this.IndexOfItem(list);
        if (index == -1)
        {
            index = this.GetItems().Add(list);
        }
        this.GetIndexes().Add(index);
        this.GetKeys().Add(position);
    }

    /// <summary>
    /// Each run costs 17 bytes in a page plus, the first time its list appears on the current page,
    /// the list's computed size; positions maps a slot to its offset in the page data, so a list
    /// shared by several runs on one page is stored once.
    /// </summary>
    public void Save(WordBinaryFile file)
    {
        file.WriteRecord(this.nameRecord);
        OffsetOnlyRecord pageTable = new OffsetOnlyRecord(0L);
        Hashtable positions = new Hashtable();
        ArrayList pageIndexes = new ArrayList();
        short pageSize = 0;
        MemoryStream memoryStream = new MemoryStream();
        PaddedRecordList page = new PaddedRecordList();
        int index = 0;
        while (index < this.GetIndexes().Count)
        {
            short itemSize = 0;
            if (!positions.Contains(this.GetIndexes()[index]))
            {
                itemSize = PropertyIndex.ComputeSize((EntryList)this.GetItems()[int.Parse(this.GetIndexes()[index].ToString())]);
            }
            short entrySize = 17;
            if (itemSize != 0)
            {
                entrySize += itemSize;
            }
            // A run goes on the current page only if the page stays within 511 bytes with 5 bytes
            // to spare.
            if (pageSize + entrySize + 5 <= 511)
            {
                if (itemSize != 0)
                {
                    BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
                    // List data starts at even offsets because WritePage stores offsets halved.
                    if (memoryStream.Position % 2L != 0L)
                    {
                        BinaryHelper.WritePadding(binaryWriter, 0);
                    }
                    long value = memoryStream.Position;
                    ((EntryList)this.GetItems()[int.Parse(this.GetIndexes()[index].ToString())]).Write(binaryWriter);
                    positions[this.GetIndexes()[index]] = value;
                }
                page.Keys().Add(this.textRun.GetFileOffset(long.Parse(this.GetKeys()[index].ToString())));
                pageIndexes.Add(this.GetIndexes()[index]);
                // Recomputed from the page contents: three runs and 40 bytes of data give 3 * 17 +
                // 40 + 1 = 92.
                pageSize = (short)(pageIndexes.Count * 17 + memoryStream.Length + 1L);
            }
            else
            {
                // A run that does not fit closes the full page with its start as the final
                // boundary; the page is written, the buffers reset and index decremented so the
                // same run is retried on a fresh page.
                page.Keys().Add(this.textRun.GetFileOffset(long.Parse(this.GetKeys()[index].ToString())));
                PropertyIndex.WritePage(file.GetTableWriter(), pageTable, positions, pageIndexes, memoryStream, page);
                pageIndexes.Clear();
                positions.Clear();
                pageSize = 0;
                memoryStream = new MemoryStream();
                page = new PaddedRecordList();
                index--;
            }
            index++;
        }
        if (pageSize < 511)
        {
            // The last key closes the final page.
            page.Keys().Add(this.textRun.GetFileOffset(long.Parse(this.GetKeys()[this.GetKeys().Count - 1].ToString())));
            PropertyIndex.WritePage(file.GetTableWriter(), pageTable, positions, pageIndexes, memoryStream, page);
        }
        // Written last, the page table holds every page number and boundary gathered by WritePage.
        file.WriteRecord(pageTable);
    }

    /// <summary>
    /// Lays out one page from the writer's current position: the header with boundaries and halved
    /// item offsets, then the list data after the header, leaving the stream 512 bytes past the
    /// start for the next page.
    /// </summary>
    private static void WritePage(BinaryWriter writer, OffsetOnlyRecord pageTable, Hashtable positions, ArrayList pageIndexes, MemoryStream data, PaddedRecordList page)
    {
        long position = writer.BaseStream.Position;
        page.Count((short)pageIndexes.Count);
        // Data begins after 17 bytes per run plus 4, rounded up to even: three runs give 55, then
        // 56, and a list at data offset 0 is stored as (0 + 56) / 2 = 28.
        int offset = pageIndexes.Count * 17 + 4;
        if (offset % 2 != 0)
        {
            offset++;
        }
        int index = 0;
        while (index < pageIndexes.Count)
        {
            page.Items().Add((short)(((long)positions[pageIndexes[index]] + offset) / 2L));
            index++;
        }
        page.Write(writer);
        writer.BaseStream.Seek(position + (long)offset, SeekOrigin.Begin);
        writer.Write(data.ToArray());
        writer.BaseStream.Seek(position + 512L, SeekOrigin.Begin);
        CountedRecord record = new CountedRecord();
        // The page is recorded by number, its start divided by 512: a page at byte 1024 is page 2.
        record.Count((int)(position >> 9));
        pageTable.GetPages().Add(record);
        // The first page adds its opening boundary and every page adds its closing one, so offsets
        // end with one more element than pages.
        if (pageTable.GetOffsets().Count == 0)
        {
            pageTable.GetOffsets().Add(page.Keys()[0]);
        }
        pageTable.GetOffsets().Add(page.Keys()[page.Keys().Count - 1]);
    }

    internal static void TraceSprm(PrlEntry entry)
    {
        int indent = 2;
        // Writes the entry's code cast to SprmEnum, then its raw bytes as hex, each indented by
        // two spaces; the TRACE define at the top keeps these Trace.WriteLine calls compiled in.
        Trace.WriteLine(string.Concat(new object[]
        {
            string.Empty.PadRight(indent),
            (SprmEnum)entry.Sprm.GetCode()
        }));
        Trace.WriteLine(string.Concat(string.Empty.PadRight(indent), BitConverter.ToString(entry.RawData)));
    }

    private int IndexOfItem(EntryList list)
    {
        int result = -1;
        int index = 0;
        while (index < this.GetItems().Count)
        {
            if (this.GetItems()[index].Equals(list))
            {
                result = index;
                break;
            }
            index++;
        }
        return result;
    }

    internal void LoadHeader(WordBinaryFile file)
    {
        // Positions the word reader at the header offset from the file information and reads an
        // EntryCollection there.
        file.GetWordReader().BaseStream.Seek(long.Parse(file.GetFileInformation().HeaderOffset.ToString()), SeekOrigin.Begin);
        EntryCollection collection = new EntryCollection();
        collection.Read(file.GetWordReader());
    }

    public void Load(WordBinaryFile file)
    {
        // Reads the name record, then the bin table, whose page records give page numbers in the
        // table stream.
        file.GetWordReader().BaseStream.Position = long.Parse(file.GetFileInformation().NameRecordOffset.ToString());
        this.nameRecord.Read(file.GetWordReader());
        this.resourceRegistry.WriteEntries(file);
        // Cleared before reading so runs from earlier content are not mixed in.
        this.ClearAll();
        file.GetWordReader().BaseStream.Seek(long.Parse(file.GetFileInformation().BinTableOffset.ToString()), SeekOrigin.Begin);
        OffsetOnlyRecord pageTable = new OffsetOnlyRecord(file.GetFileInformation().BinTableLength);
        pageTable.Read(file.GetWordReader());
        long lastKey = 0L;
        IEnumerator enumerator = pageTable.GetPages().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                CountedRecord record = (CountedRecord)enumerator.Current;
                file.GetTableReader().BaseStream.Position = long.Parse((record.Count() * 512).ToString());
                long pageStart = long.Parse((record.Count() * 512).ToString());
                PaddedRecordList page = new PaddedRecordList();
                page.Read(file.GetTableReader());
                // Maps an item's byte position to its slot for this page only, so runs sharing
                // stored bytes reuse a slot without rereading them.
                Hashtable loaded = new Hashtable();
                // The page's last boundary closes its runs and starts none, hence the bound of
                // Count - 1.
                for (int i = 0; i < page.Keys().Count - 1; i++)
                {
                    try
                    {
                        this.GetKeys().Add(this.textRun.GetTextPosition(long.Parse(page.Keys()[i].ToString())));
                    }
                    catch (ArgumentException)
                    {
                        // A boundary that GetTextPosition rejects with ArgumentException is
                        // skipped before its index is added, keeping keys and indexes aligned.
                        continue;
                    }
                    // Stored offsets are halved: page 2 with a stored 28 reads from 1024 + 56 =
                    // 1080.
                    long itemPosition = pageStart + (short)page.Items()[i] * 2;
                    if (loaded.ContainsKey(itemPosition))
                    {
                        this.GetIndexes().Add(loaded[itemPosition]);
                    }
                    else
                    {
                        file.GetTableReader().BaseStream.Position = itemPosition;
                        EntryList list = new EntryList();
                        list.Read(file.GetTableReader());
                        // Equal lists read from different pages still share one slot.
                        int index = this.IndexOfItem(list);
                        if (index == -1)
                        {
                            index = this.GetItems().Add(list);
                        }
                        loaded.Add(itemPosition, index);
                        this.GetIndexes().Add(index);
                    }
                }
                // Only the last page's closing boundary survives the loop.
                lastKey = long.Parse(page.Keys()[page.Keys().Count - 1].ToString());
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
        // Appends the final closing boundary, so keys hold one more element than indexes; with no
        // pages this is the text position of offset 0.
        this.GetKeys().Add(this.textRun.GetTextPosition(lastKey));
    }
}
