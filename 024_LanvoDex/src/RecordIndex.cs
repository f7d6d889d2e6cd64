/*
 * Maps ranges of long keys to shared PropertyCommand values and stores them in 512-byte pages.
 * Three parallel lists hold the state: sorted boundary keys, one item index per range, and the
 * distinct commands those indexes point into, so equal commands are stored once. Load rebuilds the
 * lists from pages found through a page table and ends with one extra closing key, so keys
 * outnumber indexes by one; FindItem and the range lookups rely on that. WritePages packs entries
 * into pages until each fills. TRACE is defined so the Trace calls in TraceRecord stay compiled.
 */
#define TRACE

using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

internal partial class RecordIndex : RecordSet
{
    /// <summary>
    /// Sorted boxed longs; the key at position i starts the range whose item index is indexList[i],
    /// and the next key ends it.
    /// </summary>
    private readonly ArrayList keyList;
    private readonly ArrayList indexList;
    /// <summary>
    /// Distinct PropertyCommand values; every add path searches for an equal command first, so
    /// several ranges can share one entry.
    /// </summary>
    private readonly ArrayList itemList;
    private readonly Document2 document;

    internal DocumentWriter2 docWriter;
    /// <summary>
    /// True until the first AppendItem call, which overwrites existing slots instead of appending.
    /// </summary>
    internal bool isFirst = true;

    public RecordIndex(Document2 owner)
    {
        docWriter = new DocumentWriter2();
        // WritePages writes alxr before any page, and Load fills it before reading pages.
        alxr = new ImageNode();
        keyList = new ArrayList();
        indexList = new ArrayList();
        itemList = new ArrayList();
        document = owner;
        owner.agcf().Add(this);
    }

    internal ArrayList GetKeyList()
    {
        return keyList;
    }

    internal ArrayList GetIndexList()
    {
        return indexList;
    }

    internal ArrayList GetItemList()
    {
        return itemList;
    }

    internal PropertyCommand FindItem(int key)
    {
        // The int is boxed as long because Int32 comparison against the stored Int64 values would
        // throw.
        var position = GetKeyList().BinarySearch((long)key);
        // A missing key gives the complement of its insertion point, and subtracting one picks the
        // range that starts before it: keys 0, 10, 20 and key 15 give ~2, so position 1, the range
        // from 10 to 20.
        if (position < 0)
            position = ~position - 1;
        return (PropertyCommand)itemList[(int)indexList[position]];
    }

    internal PropertyCommand[] FindItemRange(long start, long end)
    {
        var first = GetKeyList().BinarySearch(start);
        // start snaps to the range containing it and end to the first key at or after it; keys 0,
        // 10, 20, 30 with start 15 and end 25 give first 1 and last 3.
        if (first < 0)
            first = ~first - 1;
        var last = GetKeyList().BinarySearch(end);
        if (last < 0)
            last = ~last;
        var result = new ArrayList();
        // last is excluded, so the example returns the items at positions 1 and 2.
        for (var index = first; index < last; index++)
            result.Add(itemList[(int)indexList[index]]);
        return (PropertyCommand[])result.ToArray(typeof(PropertyCommand));
    }

    internal long[] FindKeyRange(long start, long end)
    {
        var first = GetKeyList().BinarySearch(start);
        if (first < 0)
            first = ~first - 1;
        var last = GetKeyList().BinarySearch(end);
        if (last < 0)
            last = ~last;
        var result = new ArrayList();
        // Unlike FindItemRange this includes last, so the same example returns keys 10, 20 and 30,
        // the bounds around both ranges.
        for (var index = first; index <= last; index++)
            result.Add(GetKeyList()[index]);
        return (long[])result.ToArray(typeof(long));
    }

    private void ClearLists()
    {
        GetKeyList().Clear();
        GetIndexList().Clear();
        GetItemList().Clear();
    }

    public ArrayList __n5feceb66ffc86f38d952786c()
    {
        return GetKeyList();
    }

    public override bool Equals4(object obj)
    {
        var other = obj as RecordIndex;
        if (other != null)
        {
            // Counts are compared first so the element loops never index past the shorter list.
            if (other.GetKeyList().Count != GetKeyList().Count
                || other.GetItemList().Count != GetItemList().Count
                || other.GetIndexList().Count != GetIndexList().Count)
                return false;
            for (var keyIndex = 0; keyIndex < GetKeyList().Count; keyIndex++)
            {
                var key = (long)GetKeyList()[keyIndex];
                // A boxed comparison, so a stored value of another numeric type counts as
                // different even when numerically equal.
                if (!key.Equals(other.GetKeyList()[keyIndex]))
                    return false;
            }
            for (var itemIndex = 0; itemIndex < GetItemList().Count; itemIndex++)
                if (!GetItemList()[itemIndex].Equals(other.GetItemList()[itemIndex]))
                    return false;
            for (var position = 0; position < GetIndexList().Count; position++)
            {
                var value = (int)GetIndexList()[position];
                if (!value.Equals(other.GetIndexList()[position]))
                    return false;
            }
            return true;
        }
        return false;
    }
    public static short GetRecordSize(PropertyReader reader)
    {
        // Length of the reader's byte payload plus 2.
        return (short)(reader.anqa().Length + 2);
    }

    public static short GetTotalSize(PropertyCommand command)
    {
        // Starts at 1 and adds every reader's size: readers with 3 and 5 bytes give 1 + 5 + 7 =
        // 13.
        var size = (short)1;
        foreach (PropertyReader reader in command.ackg())
            size += GetRecordSize(reader);
        return size;
    }

    internal PropertyCommand GetLastItem()
    {
        return (PropertyCommand)GetItemList()[GetItemList().Count - 1];
    }

    private int IndexOfOrAdd(PropertyCommand command)
    {
        var found = -1;
        // The loop does not stop at a match, so with duplicates the last equal item is used.
        for (var index = 0; index < GetItemList().Count; index++)
        {
            if (command.Equals(GetItemList()[index]))
                found = index;
        }
        if (found == -1)
        {
            found = GetItemList().Add(command);
        }
        return found;
    }

    public void SetItem(long key, PropertyCommand command)
    {
        var position = GetKeyList().BinarySearch(key);
        // An existing key only re-points its range; a new key goes into keys and indexes at the
        // same position so the parallel lists stay aligned.
        if (position >= 0)
        {
            GetIndexList()[position] = IndexOfOrAdd(command);
        }
        else
        {
            position = ~position;
            GetKeyList().Insert(position, key);
            GetIndexList().Insert(position, IndexOfOrAdd(command));
        }
    }

    internal void SetLastKey(long key)
    {
        GetKeyList()[GetKeyList().Count - 1] = key;
    }

    public short ResolveName(string name, string value)
    {
        return (short)docWriter.apgt(name, value);
    }

    public short ResolveKey(BorderFlags flags)
    {
        return (short)docWriter.apgt(flags);
    }

    public void AppendItem(PropertyCommand command, long key)
    {
        if (isFirst)
        {
            // The first call expects an item at 0 and a key at 1 to exist already, and replaces
            // them without adding an index entry.
            GetItemList()[0] = command;
            GetKeyList()[1] = key;
            isFirst = false;
        }
        else
        {
            // Later calls reuse an equal command, then append its index and the key.
            var index = FindIndex(command);
            if (index == -1)
                index = GetItemList().Add(command);
            GetIndexList().Add(index);
            GetKeyList().Add(key);
        }
    }
    public void WritePages(WordDocument wordDocument)
    {
        wordDocument.WriteStructure(alxr);
        // Collects each page's number and boundary keys; written after all pages.
        FootnoteNode pageTable = new FootnoteNode(0L);
        // offsets maps an item index to its byte offset in the current page's data stream, so a
        // command shared by entries on one page is written once; pending holds each entry's item
        // index.
        var offsets = new Hashtable();
        var pending = new ArrayList();
        short used = 0;
        var stream = new MemoryStream();
        var record = new ItemListRecord();
        for (var index = 0; index < GetIndexList().Count; index++)
        {
            short size = 0;
            if (!offsets.Contains(GetIndexList()[index]))
                size = GetTotalSize((PropertyCommand)GetItemList()[(int)GetIndexList()[index]]);
            // Each entry costs 17 bytes plus its command size when the command is new on this
            // page, with 5 bytes kept spare under 511: an empty page and a 20-byte command give 0
            // + 37 + 5 = 42, which fits.
            short needed = 17;
            if (size != 0)
                needed += size;
            if (used + needed + 5 <= 511)
            {
                if (size != 0)
                {
                    var writer = new BinaryWriter(stream);
                    // Offsets are halved in WritePage, so before recording one, an odd position
                    // gets a BinaryHelper.hym call with a zero short.
                    if (stream.Position % 2 != 0)
                        BinaryHelper.hym(writer, (short)0);
                    var position = stream.Position;
                    ((PropertyCommand)GetItemList()[(int)GetIndexList()[index]]).__n06de973bb45531d52cdbd483(writer);
                    offsets[GetIndexList()[index]] = position;
                }
                record.ByteItems().Add(document.agcj((long)GetKeyList()[index]));
                pending.Add(GetIndexList()[index]);
                // used is recomputed from the entries and data actually written, plus one byte.
                used = (short)(pending.Count * 17 + stream.Length + 1);
            }
            else
            {
                // When the entry doesn't fit, its key closes the full page, which is written and
                // reset; index-- retries the same entry on the new page, where its command is new
                // again and gets rewritten.
                record.ByteItems().Add(document.agcj((long)GetKeyList()[index]));
                WritePage(wordDocument.SecondaryWriter(), pageTable, offsets, pending, stream, record);
                pending.Clear();
                offsets.Clear();
                used = 0;
                stream = new MemoryStream();
                record = new ItemListRecord();
                index--;
            }
        }
        if (used < 511)
        {
            // The final page closes with the last key, the extra boundary.
            record.ByteItems().Add(document.agcj((long)GetKeyList()[GetKeyList().Count - 1]));
            WritePage(wordDocument.SecondaryWriter(), pageTable, offsets, pending, stream, record);
        }
        wordDocument.WriteStructure(pageTable);
    }
    private static void WritePage(BinaryWriter writer, FootnoteNode pageTable, Hashtable offsets, ArrayList pending, MemoryStream stream, ItemListRecord record)
    {
        long start = writer.BaseStream.Position;
        record.ItemCount((short)pending.Count);
        // Command data starts after 17 bytes per entry plus 4, rounded up to even: three entries
        // give 55, rounded to 56.
        int dataOffset = pending.Count * 17 + 4;
        if (dataOffset % 2 != 0)
            dataOffset++;
        for (int index = 0; index < pending.Count; index++)
        {
            // Offsets are stored in 2-byte units from the page start: data offset 10 with
            // dataOffset 56 gives 33.
            record.ShortItems().Add((short)(((long)offsets[pending[index]] + dataOffset) / 2));
        }
        record.__n06de973bb45531d52cdbd483(writer);
        writer.BaseStream.Position = start + dataOffset;
        writer.Write(stream.ToArray());
        // Moving to start + 512 puts the writer at the next page whatever the data length.
        writer.BaseStream.Position = start + 512;
        PageDescriptor descriptor = new PageDescriptor();
        // start >> 9 is start divided by 512, which Load multiplies back to find the page.
        descriptor.afzv((int)(start >> 9));
        pageTable.hxc().Add(descriptor);
        // The table keeps the first key of the first page, then each page's last key.
        if (pageTable.hxb().Count == 0)
            pageTable.hxb().Add(record.ByteItems()[0]);
        pageTable.hxb().Add(record.ByteItems()[record.ByteItems().Count - 1]);
    }
    internal static void TraceRecord(PropertyReader reader)
    {
        var key = 10;
        // Writes the reader's anpx().znh() value cast to SprmEnum, then its bytes as hex, each
        // after the string PdfNamedAction.b returns for 10.
        System.Diagnostics.Trace.WriteLine(LanvoDex.Actions.PdfNamedAction.b("", key) + (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)reader.anpx().znh());
        System.Diagnostics.Trace.WriteLine(LanvoDex.Actions.PdfNamedAction.b("", key) + BitConverter.ToString(reader.anqa()));
    }
    private int FindIndex(PropertyCommand command)
    {
        for (int index = 0; index < GetItemList().Count; index++)
        {
            if (GetItemList()[index].Equals(command))
                return index;
        }
        return -1;
    }
    internal void ReadHeader(WordDocument wordDocument)
    {
        wordDocument.MainReader().BaseStream.Seek(wordDocument.Tables().abxu, SeekOrigin.Begin);
        EntryCollectionRecord header = new EntryCollectionRecord();
        header.__n5feceb66ffc86f38d952786c(wordDocument.MainReader());
    }
    public void Load(WordDocument wordDocument)
    {
        wordDocument.MainReader().BaseStream.Position = wordDocument.Tables().abzc;
        alxr.__n5feceb66ffc86f38d952786c(wordDocument.MainReader());
        docWriter.apgt(wordDocument);
        // The lists are cleared only after alxr and docWriter are loaded, before any page is read.
        ClearLists();
        wordDocument.MainReader().BaseStream.Seek(wordDocument.Tables().abxo, SeekOrigin.Begin);
        FootnoteNode pageTable = new FootnoteNode(wordDocument.Tables().abxp);
        pageTable.__n5feceb66ffc86f38d952786c(wordDocument.MainReader());
        long lastKey = 0;
        foreach (PageDescriptor descriptor in pageTable.hxc())
        {
            wordDocument.SecondaryReader().BaseStream.Position = descriptor.afzv() * 512;
            long pageStart = wordDocument.SecondaryReader().BaseStream.Position;
            var record = new ItemListRecord();
            record.__n5feceb66ffc86f38d952786c(wordDocument.SecondaryReader());
            Hashtable readOffsets = new Hashtable();
            // The last ByteItems entry is the page's closing key, not an entry, so the loop stops
            // before it.
            for (int index = 0; index < record.ByteItems().Count - 1; index++)
            {
                try
                {
                    // If agci throws ArgumentException nothing has been added yet, so skipping the
                    // entry keeps keys and indexes aligned.
                    GetKeyList().Add(document.agci((long)record.ByteItems()[index]));
                }
                catch (System.ArgumentException)
                {
                    continue;
                }
                // Converts the stored 2-byte units back to a byte position, reversing WritePage.
                var offset = pageStart + (short)record.ShortItems()[index] * 2;
                // Entries on the same page sharing an offset reuse the item index read earlier
                // without rereading the command.
                if (readOffsets.ContainsKey(offset))
                {
                    GetIndexList().Add(readOffsets[offset]);
                    continue;
                }
                wordDocument.SecondaryReader().BaseStream.Position = offset;
                PropertyCommand command = new PropertyCommand();
                command.__n5feceb66ffc86f38d952786c(wordDocument.SecondaryReader());
                // Equal commands from different pages also collapse to one item.
                var itemIndex = FindIndex(command);
                if (itemIndex == -1)
                {
                    itemIndex = GetItemList().Add(command);
                }
                readOffsets.Add(offset, itemIndex);
                GetIndexList().Add(itemIndex);
            }
            // Each page overwrites lastKey, so only the final page's closing key becomes the
            // list's extra boundary.
            lastKey = (long)record.ByteItems()[record.ByteItems().Count - 1];
        }
        GetKeyList().Add(document.agci(lastKey));
    }
}
