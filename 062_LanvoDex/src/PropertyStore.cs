/*
 * Keeps a sorted list of text positions (keys), each pointing through a parallel index list into a
 * list of property groups, so that keys[i] starts a run whose properties are values[indexes[i]].
 * Identical groups are stored once and shared by index. Load rebuilds the lists from a bin table
 * of 512-byte pages in the table stream, converting stream positions to text offsets through the
 * position map. WriteTo does the reverse, packing runs and their groups into pages and collecting
 * each page number into a block record. Lookups binary-search the keys to find the run that holds
 * a position.
 */
#define TRACE

using System;
using System.Collections;
using System.IO;

internal class PropertyStore : IItemProvider
{
    /// <summary>
    /// Sorted ascending and boxed as long, so every search must pass a long; after Load this list
    /// has one more entry than indexes, the last key closing the final run.
    /// </summary>
    private readonly System.Collections.ArrayList keys;
    /// <summary>
    /// Parallel to keys: entry i is the position in values of the group for the run starting at
    /// keys[i].
    /// </summary>
    private readonly System.Collections.ArrayList indexes;
    private readonly System.Collections.ArrayList values;
    private readonly TextPositionMap positionMap;
    internal ResourceTable Names = new ResourceTable();
    private StringTableRecord stringTable = new StringTableRecord();
    internal bool IsEmpty = true;

    public PropertyStore(TextPositionMap map)
    {
        keys = new System.Collections.ArrayList();
        indexes = new System.Collections.ArrayList();
        values = new System.Collections.ArrayList();
        positionMap = map;
        // Registers the store as a child of the map it converts positions with.
        map.GetChildren().Add(this);
    }

    internal System.Collections.ArrayList Keys()
    {
        return keys;
    }

    internal System.Collections.ArrayList Indexes()
    {
        return indexes;
    }

    internal System.Collections.ArrayList Values()
    {
        return values;
    }

    internal PropertyGroup GetEntry(int position)
    {
        // The cast boxes the int as a long so the default comparer can compare it with the stored
        // longs. Example: keys [0, 100, 250] and position 120 give ~2, then 1, the run starting at
        // 100; an exact hit returns its own index.
        int index = Keys().BinarySearch((long)position);
        if (index < 0)
        {
            index = ~index - 1;
        }
        return (PropertyGroup)values[(int)indexes[index]];
    }

    internal PropertyGroup[] GetEntriesInRange(long start, long end)
    {
        // First is the run containing start; last is end's index or its insertion point, and the
        // loop stops before it. Example: keys [0, 100, 250, 400], start 120, end 300 give first 1,
        // last 3, so runs 1 and 2.
        long first = Keys().BinarySearch(start);
        if (first < 0)
        {
            first = ~first - 1;
        }
        long last = Keys().BinarySearch(end);
        if (last < 0)
        {
            last = ~last;
        }
        System.Collections.ArrayList cTheResult = new System.Collections.ArrayList();
        for (long i = first; i < last; ++i)
        {
            cTheResult.Add(values[(int)indexes[(int)i]]);
        }
        return (PropertyGroup[])cTheResult.ToArray(typeof(PropertyGroup));
    }

    internal long[] GetKeysInRange(long start, long end)
    {
        long first = Keys().BinarySearch(start);
        if (first < 0)
        {
            first = ~first - 1;
        }
        long last = Keys().BinarySearch(end);
        if (last < 0)
        {
            last = ~last;
        }
        System.Collections.ArrayList a7 = new System.Collections.ArrayList();
        // Unlike the run lookup this loop includes last, so the same example returns the keys 100,
        // 250 and 400.
        for (long i = first; i <= last; ++i)
        {
            a7.Add(Keys()[(int)i]);
        }
        return (long[])a7.ToArray(typeof(long));
    }

    private void Clear()
    {
        Keys().Clear();
        this.Indexes().Clear();
        Values().Clear();
    }

    public System.Collections.ArrayList GetKeyList()
    {
        return Keys();
    }

    System.Collections.ArrayList IItemProvider.Items()
    {
        return this.GetKeyList();
    }

    /// <summary>
    /// Order-sensitive comparison: counts first, then keys, groups and indexes position by
    /// position.
    /// </summary>
    public bool Equals4(object other)
    {
        PropertyStore store = other as PropertyStore;
        if (store != null)
        {
            if (Keys().Count != store.Keys().Count || Values().Count != store.Values().Count || this.Indexes().Count != store.Indexes().Count) return false;
            for (int i = 0; i < Keys().Count; ++i)
            {
                long key = (long)Keys()[i];
                if (!key.Equals(store.Keys()[i])) return false;
            }
            for (int i = 0; i < Values().Count; ++i)
            {
                PropertyGroup value = (PropertyGroup)Values()[i];
                if (!value.Equals(store.Values()[i])) return false;
            }
            for (int i = 0; i < this.Indexes().Count; ++i)
            {
                int index = (int)this.Indexes()[i];
                if (!index.Equals(store.Indexes()[i])) return false;
            }
            return true;
        }
        else return false;
    }

    public static short GetSprmSize(Sprm sprm)
    {
        // A sprm takes two bytes beyond its operand.
        return (short)(sprm.GetOperand().Length + 2);
    }

    public static short GetGroupSize(PropertyGroup group)
    {
        // One byte is counted for the group itself. Example: sprms with 1- and 4-byte operands
        // give 1 + 3 + 6 = 10.
        short size = 1;
        foreach (Sprm akey in group.GetSprms())
        {
            size += GetSprmSize(akey);
        }
        return size;
    }

    internal PropertyGroup GetLastEntry()
    {
        return (PropertyGroup)Values()[Values().Count - 1];
    }

    /// <summary>
    /// Scans every group and keeps the last match; a group with no match is appended, which keeps
    /// values free of duplicates.
    /// </summary>
    private int GetValueIndex(PropertyGroup group)
    {
        int index = -1;
        for (int i = 0; i < Values().Count; ++i)
        {
            if (group.Equals(Values()[i]))
            {
                index = i;
            }
        }
        if (index == -1)
        {
            index = Values().Add(group);
        }
        return index;
    }

    public void Insert2(long key, PropertyGroup group)
    {
        // A new key is inserted at its insertion point in both keys and indexes so the two lists
        // stay aligned; an existing key only has its group replaced.
        int i = Keys().BinarySearch(key);
        if (i < 0)
        {
            i = ~i;
            Keys().Insert(i, key);
            this.Indexes().Insert(i, this.GetValueIndex(group));
        }
        else this.Indexes()[i] = this.GetValueIndex(group);
    }

    internal void AddKey(long key)
    {
        // Replaces the last key rather than adding one.
        Keys()[Keys().Count - 1] = key;
    }

    public short GetStringIndex(string name, string value)
    {
        return (short)Names.RegisterResource(name, value);
    }

    public short GetKeyIndex(ScaledFont font)
    {
        return (short)Names.EmitEntry(font);
    }

    public void AddValue(PropertyGroup group, long key)
    {
        int index = -1;
        // The first call fills slot 0 of values and slot 1 of keys, so those slots must already
        // exist; later calls append a key and a shared or new group index.
        if (IsEmpty) // is the first set
        {
            Values()[0] = group;
            Keys()[1] = key;
            IsEmpty = false;
        }
        else
        {
            if (-1 == (index = this.IndexOfValue(group))) index = Values().Add(group);
            this.Indexes().Add(index);
            Keys().Add(key);
        }
    }

    public void WriteTo(DocumentStream document)
    {
        document.WriteRecord(stringTable);
        ItemArrayRecord blocks = new ItemArrayRecord(0);
        // Maps a group index to where that group starts in the current page's data; it is cleared
        // per page because offsets are page-relative.
        Hashtable offsets = new Hashtable();
        System.Collections.ArrayList bucket = new System.Collections.ArrayList();
        short used = 0;
        MemoryStream data = new MemoryStream();
        ListRecord2 page = new ListRecord2();
        for (int i = 0; i < this.Indexes().Count; ++i)
        {
            short groupSize = 0;
            if (!offsets.Contains(this.Indexes()[i]))
            {
                groupSize = GetGroupSize((PropertyGroup)Values()[(int)this.Indexes()[i]]);
            }
            // Each run costs 17 bytes of page space, plus its group's size when the group is not
            // yet in this page. Example: an empty page and a 10-byte group need 27, 0 + 27 + 5
            // fits within 511, and used becomes 17 + 10 + 1 = 28.
            short needed = 17;
            if (groupSize != 0)
            {
                needed += groupSize;
            }
            if (used + needed + 5 <= 511)
            {
                if (groupSize != 0)
                {
                    BinaryWriter writer = new BinaryWriter(data);
                    // Groups start on even offsets because the page stores them as halved offsets.
                    if (data.Position % 2 != 0)
                    {
                        BinaryHelper.WriteByte(writer, 0);
                    }
                    long position = data.Position;
                    ((PropertyGroup)Values()[(int)this.Indexes()[i]]).WriteTo(writer);
                    offsets[this.Indexes()[i]] = position;
                }
                page.Entries.Add(positionMap.ToStreamPosition((long)Keys()[i]));
                bucket.Add(this.Indexes()[i]);
                // Recomputed from the bucket and data length rather than adding needed, so the
                // padding byte is counted.
                used = (short)(bucket.Count * 17 + data.Length + 1);
            }
            else
            {
                // The run that did not fit still closes the page as its last entry; i-- retries
                // the same run on a fresh page.
                page.Entries.Add(positionMap.ToStreamPosition((long)Keys()[i]));
                WriteBucket(document.TableWriter(), blocks, offsets, bucket, data, page);
                bucket.Clear();
                offsets.Clear();
                used = 0;
                data = new System.IO.MemoryStream();
                page = new ListRecord2();
                i--;
            }
        }
        if (used < 511)
        {
            // The final key closes the last run on the last page.
            page.Entries.Add(positionMap.ToStreamPosition((long)Keys()[Keys().Count - 1]));
            WriteBucket(document.TableWriter(), blocks, offsets, bucket, data, page);
        }
        document.WriteRecord(blocks);
    }

    private static void WriteBucket(System.IO.BinaryWriter writer, ItemArrayRecord blocks, System.Collections.Hashtable offsets, System.Collections.ArrayList bucket, System.IO.MemoryStream data, ListRecord2 page)
    {
        // Start of this page in the table stream; pages are 512 bytes, so the page number is this
        // position shifted right by 9.
        long pooh = writer.BaseStream.Position;
        page.SetCount((short)bucket.Count);
        // Group data starts after 17 bytes per run plus 4, rounded up to even. Example: 3 runs
        // give 55, then 56.
        int polly = bucket.Count * 17 + 4;
        if (polly % 2 != 0)
        {
            polly++;
        }
        for (int i = 0; i < bucket.Count; ++i)
        {
            // Each run stores its group's offset from the page start in two-byte units; Load
            // multiplies by 2 to reverse this.
            page.Children.Add((short)(((long)offsets[bucket[i]] + polly) / 2));
        }
        page.WriteTo(writer);
        writer.BaseStream.Position = pooh + polly;
        writer.Write(data.ToArray());
        // Advances to the next page boundary whatever the data length.
        writer.BaseStream.Position = pooh + 512;
        Int32Record cNewRec = new Int32Record();
        cNewRec.SetValue((int)(pooh >> 9));
        blocks.GetBlocks().Add(cNewRec);
        // The block record keeps the first page's first entry once, then each page's last entry,
        // so consecutive entries bound each page.
        if (0 == blocks.GetEntries().Count)
            blocks.GetEntries().Add(page.Entries[0]);
        blocks.GetEntries().Add(page.Entries[page.Entries.Count - 1]);
    }

    /// <summary>
    /// Because TRACE is defined, both lines are emitted: the operation code cast to SprmEnum and
    /// the operand bytes as hyphen-separated hex.
    /// </summary>
    internal static void TraceSprm(Sprm sprm)
    {
        int Z = 13;
        System.Diagnostics.Trace.WriteLine(LanvoDex.Actions.PdfNamedAction.DecryptString("", Z) + (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)sprm.GetOperation().GetCode());
        System.Diagnostics.Trace.WriteLine(LanvoDex.Actions.PdfNamedAction.DecryptString("", Z) + System.BitConverter.ToString(sprm.GetOperand()));
    }

    /// <summary>
    /// Returns the first equal group, or -1 when values is empty or nothing matches.
    /// </summary>
    private int IndexOfValue(PropertyGroup group)
    {
        int i = 0;
        if (i == Values().Count)
        {
            return -1;
        }
        else
        {
            for (; i < Values().Count; ++i)
            {
                if (Values()[i].Equals(group))
                {
                    return i;
                }
            }
            return -1;
        }
    }

    internal void ReadTable(DocumentStream document)
    {
        document.WordReader().BaseStream.Seek(document.CurrentFileTable().EncodingTableOffset,
            SeekOrigin.Begin);
        EncodingTableList table = new EncodingTableList();
        table.ReadFrom(document.WordReader());
    }

    public void Load(DocumentStream document)
    {
        document.WordReader().BaseStream.Position = document.CurrentFileTable().StringTableOffset;
        stringTable.ReadFrom(document.WordReader());
        Names.Load(document);
        // Clearing before the rebuild keeps a repeated Load from appending to old runs.
        this.Clear();
        document.WordReader().BaseStream.Seek(document.CurrentFileTable().BinTableOffset,
            SeekOrigin.Begin);
        ItemArrayRecord blocks = new ItemArrayRecord(document.CurrentFileTable().BinTableSize);
        blocks.ReadFrom(document.WordReader());
        long lastKey = 0;
        long pageStart;
        ListRecord2 page;
        Hashtable offsets;
        int entry;
        long offset;
        PropertyGroup group;
        int index;
        foreach (Int32Record block
             in blocks.GetBlocks())
        {
            // Each block holds a page number; multiplying by 512 gives the page start in the table
            // stream.
            pageStart = block.GetValue() * 512;
            document.TableReader().BaseStream.Position = pageStart;
            page = new ListRecord2();
            page.ReadFrom(document.TableReader());
            offsets = new Hashtable();
            // A page with n+1 entries bounds n runs; the last entry only closes the page.
            for (entry = 0; entry < page.Entries.Count - 1; ++entry)
            {
                try
                {
                    Keys().Add(positionMap.ToTextOffset((long)page.Entries[entry]));
                }
                catch (ArgumentException)
                {
                    // A run whose position cannot be converted is dropped whole, with no key and
                    // no index, so the lists stay aligned.
                    continue;
                }
                // Offsets in the page are stored in two-byte units from the page start.
                offset = pageStart + (short)page.Children[entry] * 2;
                if (!offsets.ContainsKey(offset))
                {
                    document.TableReader().BaseStream.Position = offset;
                    group = new PropertyGroup();
                    group.ReadFrom(document.TableReader());
                    index = this.IndexOfValue(group);
                    if (-1 == index) index = Values().Add(group);
                    // Caches the group index for runs in this page that share a group; across
                    // pages IndexOfValue reuses equal groups.
                    offsets.Add(offset, index);
                }
                else index = (int)offsets[offset];
                this.Indexes().Add(index);
            }
            // Overwritten for each page, so only the last page's closing entry becomes the final
            // key; with no pages it stays 0.
            lastKey = (long)page.Entries[page.Entries.Count - 1];
        }
        Keys().Add(positionMap.ToTextOffset(lastKey));
    }
}
