/*
 * Maintains a table that maps sorted text positions to shared property groups, and reads and
 * writes it as 512-byte pages. Keys holds the run start positions, Indices holds an index into
 * Entries for each run, and Entries holds the groups, so runs with equal groups can point to one
 * entry. Load rebuilds the three lists from a page directory and its pages, Upsert and Append edit
 * them, and Save packs them back into pages while filling the directory's descriptors and boundary
 * keys. The TRACE symbol keeps the Trace.WriteLine calls in TraceSprm compiled in.
 */
#define TRACE
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class PropertyTable : ChildSegment
{
    /// <summary>
    /// Sorted run start positions boxed as long; after Load it holds one more key than Indices, the
    /// last one closing the final run.
    /// </summary>
    private readonly System.Collections.ArrayList keys;
    private readonly System.Collections.ArrayList indices;
    /// <summary>
    /// Property groups that Indices points into; several runs can share one entry.
    /// </summary>
    private readonly System.Collections.ArrayList entries;
    private readonly StreamTextBuffer textBuffer;
    internal Catalog2 catalog;
    /// <summary>
    /// Set in the constructor and cleared by the first Append, which overwrites the first entry and
    /// second key instead of adding.
    /// </summary>
    internal bool isFirstEntry;
    public PropertyTable(StreamTextBuffer buffer)
    {
        catalog = new Catalog2();
        ampo = new NameTable();
        isFirstEntry = true;
        keys = new System.Collections.ArrayList();
        indices = new System.Collections.ArrayList();
        entries = new System.Collections.ArrayList();
        textBuffer = buffer;
        // Registers the table with the buffer's pending items as soon as it is built.
        buffer.PendingItems.Add((object)this);
    }
    internal System.Collections.ArrayList Keys
    {
        get { return keys; }
    }
    internal System.Collections.ArrayList Indices
    {
        get { return indices; }
    }
    internal System.Collections.ArrayList Entries
    {
        get { return entries; }
    }
    internal PropertyGroup FindEntry(int position)
    {
        // The position is boxed as long because Keys holds longs and comparing a boxed long with a
        // boxed int throws. Without an exact match, ~index - 1 picks the key just before: with
        // keys 0, 100, 250 and position 120, BinarySearch returns ~2, index becomes 1 and the run
        // starting at 100 is returned. Position must not lie before the first key.
        var index = Keys.BinarySearch((object)(long)position);
        if (index < 0)
        {
            index = ~index - 1;
        }
        return (PropertyGroup)entries[(int)indices[index]];
    }
    internal PropertyGroup[] GetEntriesInRange(long start, long end)
    {
        var first = Keys.BinarySearch((object)start);
        if (first < 0)
        {
            first = ~first - 1;
        }
        // An exact match gives that key's index, otherwise the first key after end; the loop
        // excludes last, so the run starting at or after end is left out.
        var last = Keys.BinarySearch((object)end);
        if (last < 0)
        {
            last = ~last;
        }
        var list = new System.Collections.ArrayList();
        for (long i = first; i < last; i++)
        {
            list.Add(entries[(int)indices[(int)i]]);
        }
        return (PropertyGroup[])list.ToArray(typeof(PropertyGroup));
    }
    internal long[] GetKeysInRange(long start, long end)
    {
        var first = Keys.BinarySearch((object)start);
        if (first < 0)
        {
            first = ~first - 1;
        }
        var last = Keys.BinarySearch((object)end);
        if (last < 0)
        {
            last = ~last;
        }
        var list = new System.Collections.ArrayList();
        // Unlike GetEntriesInRange this bound is inclusive, so the boundary key at last is
        // returned too.
        for (long i = first; i <= last; i++)
        {
            list.Add(Keys[(int)i]);
        }
        return (long[])list.ToArray(typeof(long));
    }
    private void Reset()
    {
        Keys.Clear();
        Indices.Clear();
        Entries.Clear();
    }
    public System.Collections.ArrayList __n5feceb66ffc86f38d952786c()
    {
        return Keys;
    }
    public override bool Equals2(object obj)
    {
        var other = obj as PropertyTable;
        if (other == null)
        {
            return false;
        }
        // Differing counts can never match, and this check keeps the loops below within both
        // tables' bounds.
        if (Keys.Count != other.Keys.Count || Entries.Count != other.Entries.Count || Indices.Count != other.Indices.Count)
        {
            return false;
        }
        for (var i = 0; i < Keys.Count; i++)
        {
            var key = (long)Keys[i];
            if (!key.Equals(other.Keys[i]))
            {
                return false;
            }
        }
        for (var i = 0; i < Entries.Count; i++)
        {
            if (!Entries[i].Equals(other.Entries[i]))
            {
                return false;
            }
        }
        for (var i = 0; i < Indices.Count; i++)
        {
            var index = (int)Indices[i];
            if (!index.Equals(other.Indices[i]))
            {
                return false;
            }
        }
        return true;
    }
    public static short GetSprmSize(SprmRecord sprm)
    {
        // Each sprm takes two bytes besides its operand, so a 3-byte operand gives 5.
        return (short)(sprm.OperandData.Length + 2);
    }
    public static short GetTotalSize(PropertyGroup group)
    {
        // One byte is counted before the sprms; a group with operands of 1 and 3 bytes totals 1 +
        // 3 + 5 = 9.
        short size = 1;
        foreach (SprmRecord sprm in group.adcd())
        {
            size += GetSprmSize(sprm);
        }
        return size;
    }
    internal PropertyGroup Last()
    {
        return (PropertyGroup)Entries[Entries.Count - 1];
    }
    private int AddOrFindGroup(PropertyGroup group)
    {
        var index = -1;
        // The loop does not stop at a match, so among equal entries the last one's index is used.
        for (var i = 0; i < Entries.Count; i++)
        {
            if (group.Equals(Entries[i]))
            {
                index = i;
            }
        }
        if (index == -1)
        {
            index = Entries.Add((object)group);
        }
        return index;
    }
    public void Upsert(long position, PropertyGroup group)
    {
        // An existing key only gets its group replaced; a new key is inserted at its sorted place
        // with its index at the same place, keeping Keys and Indices aligned.
        var index = Keys.BinarySearch((object)position);
        if (index < 0)
        {
            index = ~index;
            Keys.Insert(index, (object)position);
            Indices.Insert(index, (object)AddOrFindGroup(group));
        }
        else
        {
            Indices[index] = (object)AddOrFindGroup(group);
        }
    }
    internal void SetLastKey(long position)
    {
        Keys[Keys.Count - 1] = (object)position;
    }
    public short Resolve(string A_0, string A_1)
    {
        return (short)catalog.apza(A_0, A_1);
    }
    public short ResolveHandle(ScaledFont font)
    {
        return (short)catalog.apza(font);
    }
    public void Append(PropertyGroup group, long position)
    {
        // The first call needs Entries to hold at least one item and Keys at least two, otherwise
        // the ArrayList indexer throws ArgumentOutOfRangeException.
        if (isFirstEntry)
        {
            Entries[0] = (object)group;
            Keys[1] = (object)position;
            isFirstEntry = false;
            return;
        }
        // The key is appended, so positions must arrive in ascending order to keep Keys valid for
        // BinarySearch.
        var index = IndexOfGroup(group);
        if (index == -1)
        {
            index = Entries.Add((object)group);
        }
        Indices.Add((object)index);
        Keys.Add((object)position);
    }
    public void Save(DocumentWriter writer)
    {
        writer.ylg((RecordBase)ampo);
        var content = new PropertyPage(0L);
        // Maps an entry index to its offset in the current page's data, so a group used by several
        // runs on one page is written once; it is cleared for each new page.
        var hashtable = new System.Collections.Hashtable();
        var list = new System.Collections.ArrayList();
        short num = 0;
        var output = new System.IO.MemoryStream();
        var content2 = new BinTable();
        for (var index = 0; index < Indices.Count; index++)
        {
            // Stays zero when the group is already on this page, so only the 17 bytes counted per
            // run are added.
            short num3 = 0;
            if (!hashtable.Contains(Indices[index]))
            {
                num3 = GetTotalSize((PropertyGroup)Entries[(int)Indices[index]]);
            }
            short num2 = 17;
            if (num3 != 0)
            {
                num2 += num3;
            }
            // A run that would push the page past 511 bytes closes it: the current key becomes the
            // page's end boundary, the page is written, the buffers are reset and index is
            // decremented so the same run is retried on the empty page.
            if (num + num2 + 5 > 511)
            {
                content2.wgg().Add((object)textBuffer.ToTargetPosition((long)Keys[index]));
                WritePage(writer.ylh(), content, hashtable, list, output, content2);
                list.Clear();
                hashtable.Clear();
                num = 0;
                output = new System.IO.MemoryStream();
                content2 = new BinTable();
                index--;
                continue;
            }
            if (num3 != 0)
            {
                var binaryWriter = new System.IO.BinaryWriter((System.IO.Stream)output);
                // Group data starts at even offsets because WritePage stores them halved; an odd
                // position gets a two-byte zero pad.
                if (output.Position % 2L != 0L)
                {
                    BinaryHelper.iqn(binaryWriter, (short)0);
                }
                var position = output.Position;
                ((PropertyGroup)Entries[(int)Indices[index]]).__n06de973bb45531d52cdbd483(binaryWriter);
                hashtable[Indices[index]] = (object)position;
            }
            content2.wgg().Add((object)textBuffer.ToTargetPosition((long)Keys[index]));
            list.Add(Indices[index]);
            // Recomputes the used size from 17 bytes per run, the group data so far and one extra
            // byte.
            num = (short)(list.Count * 17 + output.Length + 1L);
        }
        // The last key closes the final page.
        if (num < 511)
        {
            content2.wgg().Add((object)textBuffer.ToTargetPosition((long)Keys[Keys.Count - 1]));
            WritePage(writer.ylh(), content, hashtable, list, output, content2);
        }
        // The directory is written after all pages because WritePage fills its descriptors and
        // boundary keys.
        writer.ylg((RecordBase)content);
    }
    private static void WritePage(System.IO.BinaryWriter writer, PropertyPage page, System.Collections.Hashtable offsets, System.Collections.ArrayList pending, System.IO.MemoryStream data, BinTable table)
    {
        var position = writer.BaseStream.Position;
        table.wgh((short)pending.Count);
        // Group data follows the run table, 17 bytes per run plus 4, rounded up to even: 3 runs
        // give 55, so 56, and a group at data offset 0 is stored as (0 + 56) / 2 = 28.
        var num = pending.Count * 17 + 4;
        if (num % 2 != 0)
        {
            num++;
        }
        for (var i = 0; i < pending.Count; i++)
        {
            table.wgf().Add((object)(short)(((long)offsets[pending[i]] + num) / 2L));
        }
        table.__n06de973bb45531d52cdbd483(writer);
        // The table sits at the page start and the data at the computed offset; the stream then
        // moves to the next 512-byte boundary so the next page starts there.
        writer.BaseStream.Position = position + num;
        writer.Write(data.ToArray());
        writer.BaseStream.Position = position + 512L;
        var descriptor = new PageDescriptor();
        // The page number is the byte position divided by 512; a page written at 1536 is page 3.
        descriptor.agsd((int)(position >> 9));
        page.ipd().Add((object)descriptor);
        // The directory keeps the first page's start key once, then each page's end key, so
        // consecutive pages share boundaries.
        if (page.ipc().Count == 0)
        {
            page.ipc().Add(table.wgg()[0]);
        }
        page.ipc().Add(table.wgg()[table.wgg().Count - 1]);
    }
    internal static void TraceSprm(SprmRecord sprm)
    {
        System.Diagnostics.Trace.WriteLine(PdfNamedAction.b("", 14) + (SprmEnum)sprm.Sprm.aaff());
        System.Diagnostics.Trace.WriteLine(PdfNamedAction.b("", 14) + System.BitConverter.ToString(sprm.OperandData));
    }
    private int IndexOfGroup(PropertyGroup group)
    {
        for (var i = 0; i < Entries.Count; i++)
        {
            if (Entries[i].Equals((object)group))
            {
                return i;
            }
        }
        return -1;
    }
    internal void ReadStructure(DocumentWriter A_0)
    {
        A_0.ylc().BaseStream.Seek(A_0.yli().acpr, System.IO.SeekOrigin.Begin);
        var spr = new ItemListRecord();
        spr.__n5feceb66ffc86f38d952786c(A_0.ylc());
    }
    public void Load(DocumentWriter A_0)
    {
        A_0.ylc().BaseStream.Position = A_0.yli().acqz;
        ampo.__n5feceb66ffc86f38d952786c(A_0.ylc());
        catalog.apzb(A_0);
        // Clearing happens before the pages are read, so the lists are rebuilt from stored pages
        // alone.
        Reset();
        A_0.ylc().BaseStream.Seek(A_0.yli().acpl, System.IO.SeekOrigin.Begin);
        var content = new PropertyPage(A_0.yli().acpm);
        content.__n5feceb66ffc86f38d952786c(A_0.ylc());
        var num = 0L;
        foreach (PageDescriptor spr in content.ipd())
        {
            // Descriptors hold page numbers; multiplying by 512 gives the page's byte position,
            // the reverse of Save.
            long num2 = spr.agsd() * 512;
            A_0.yle().BaseStream.Position = num2;
            var content2 = new BinTable();
            content2.__n5feceb66ffc86f38d952786c(A_0.yle());
            var hashtable = new System.Collections.Hashtable();
            // A page with n runs stores n + 1 keys, so the last one is only a boundary and makes
            // no run.
            for (var num4 = 0; num4 < content2.wgg().Count - 1; num4++)
            {
                try
                {
                    Keys.Add((object)textBuffer.ConvertPosition((long)content2.wgg()[num4]));
                }
                catch (System.ArgumentException)
                {
                    // A rejected position drops the whole run before any index is added, so Keys
                    // and Indices stay aligned.
                    continue;
                }
                // Offsets are stored in two-byte words from the page start, so 28 on a page at
                // 1024 points to byte 1080.
                long num5 = num2 + (short)content2.wgf()[num4] * 2;
                // Runs on one page sharing an offset reuse the entry already read for it.
                if (hashtable.ContainsKey((object)num5))
                {
                    Indices.Add(hashtable[(object)num5]);
                    continue;
                }
                A_0.yle().BaseStream.Position = num5;
                var group = new PropertyGroup();
                group.__n5feceb66ffc86f38d952786c(A_0.yle());
                // Groups equal to ones from earlier pages reuse their entry instead of adding
                // another.
                var num6 = IndexOfGroup(group);
                if (num6 == -1)
                {
                    num6 = Entries.Add((object)group);
                }
                hashtable.Add((object)num5, (object)num6);
                Indices.Add((object)num6);
            }
            // Keeps the last page's closing key, added once after all pages as the final boundary.
            num = (long)content2.wgg()[content2.wgg().Count - 1];
        }
        Keys.Add((object)textBuffer.ConvertPosition(num));
    }
}
