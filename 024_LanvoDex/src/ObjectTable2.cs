/*
 * Keeps a sorted table of run boundaries mapped to deduplicated ObjectItem entries, and reads it
 * from or writes it to a document in 512-byte pages. Positions holds ascending boundaries,
 * ItemIndices holds for each run an index into Items, and Items holds each distinct item once;
 * after Read, Positions has one more entry than ItemIndices, the closing boundary. Read fills the
 * three lists from the pages a StyleRecord points to, and Write packs runs back into pages through
 * WritePage before writing that StyleRecord. Lookups binary-search Positions, so it must stay
 * sorted.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using LanvoDex.General.Paper.Word.Doc.Structures;
internal class ObjectTable2:BaseCache
{
    #region fields
    private readonly ArrayList positions;
    private readonly ArrayList itemIndices;
    private readonly ArrayList items;
    private readonly ObjectFactory2 factory;
    internal NameResolver nameResolver;
    internal bool isFirst;
    #endregion

    #region constructors
    public ObjectTable2(ObjectFactory2 factory)
    {
        this.nameResolver = new NameResolver();
        this.alwg = new ItemSource();
        this.isFirst = true;
        this.positions = new ArrayList();
        this.itemIndices = new ArrayList();
        this.items = new ArrayList();
        this.factory = factory;
        // Registers this table in the factory's list as soon as it is built.
        factory.agba().Add(this);
    }
    #endregion

    #region properities
    internal ArrayList Positions
    {
        get
        {
            return this.positions;
        }
    }

    internal ArrayList ItemIndices
    {
        get
        {
            return this.itemIndices;
        }
    }

    internal ArrayList Items
    {
        get
        {
            return this.items;
        }
    }
    #endregion

    #region methods
    internal ObjectItem GetItemAt(int position)
    {
        // Positions holds boxed longs, so the key is cast to long; a boxed int would not compare
        // with them.
        int index = this.Positions.BinarySearch((long)position);
        if (index < 0)
        {
            // On a miss, the complement of the result is the insertion point, and one less is the
            // run whose start precedes the position. For Positions [0,10,20] and position 15, the
            // insertion point is 2, giving run 1.
            index = ~index - 1;
        }
        return (ObjectItem)this.items[(int)this.itemIndices[index]];
    }

    /// <summary>
    /// Returns the items of every run from the one containing start up to, but not including, the
    /// boundary at or just past end. For Positions [0,10,20,30], start 5 and end 25, first is 0 and
    /// last is 3, so runs 0, 1 and 2 are returned.
    /// </summary>
    internal ObjectItem[] GetItemsInRange(long start, long end)
    {
        long first = this.Positions.BinarySearch(start);
        if (first < 0)
        {
            first = ~first - 1;
        }
        long last = this.Positions.BinarySearch(end);
        if (last < 0)
        {
            last = ~last;
        }
        ArrayList result = new ArrayList();
        for (long index = first; index < last; index++)
        {
            result.Add(this.items[(int)this.itemIndices[(int)index]]);
        }
        return (ObjectItem[])result.ToArray(typeof(ObjectItem));
    }

    /// <summary>
    /// Uses the same bounds as GetItemsInRange but includes index last, so the closing boundary is
    /// returned too. With the example above, it returns 0, 10, 20 and 30.
    /// </summary>
    internal long[] GetPositionsInRange(long start, long end)
    {
        long first = this.Positions.BinarySearch(start);
        if (first < 0)
        {
            first = ~first - 1;
        }
        long last = this.Positions.BinarySearch(end);
        if (last < 0)
        {
            last = ~last;
        }
        ArrayList result = new ArrayList();
        for (long index = first; index <= last; index++)
        {
            result.Add(this.Positions[(int)index]);
        }
        return (long[])result.ToArray(typeof(long));
    }

    private void Clear()
    {
        this.Positions.Clear();
        this.ItemIndices.Clear();
        this.Items.Clear();
    }

    public ArrayList GetPositions()
    {
        return this.Positions;
    }

    /// <summary>
    /// Two tables match only when all three lists have the same lengths and equal elements in the
    /// same order. Items are compared with their own Equals.
    /// </summary>
    public override bool alwl(object obj)
    {
        ObjectTable2 other = obj as ObjectTable2;
        if (other == null)
        {
            return false;
        }
        if (this.Positions.Count != other.Positions.Count || this.ItemIndices.Count != other.ItemIndices.Count || this.Items.Count != other.Items.Count)
        {
            return false;
        }
        for (int i = 0; i < this.Positions.Count; i++)
        {
            long position = (long)this.Positions[i];
            bool equal = position.Equals(other.Positions[i]);
            if (!equal)
            {
                return false;
            }
        }
        for (int i = 0; i < this.ItemIndices.Count; i++)
        {
            int itemIndex = (int)this.ItemIndices[i];
            bool equal = itemIndex.Equals(other.ItemIndices[i]);
            if (!equal)
            {
                return false;
            }
        }
        for (int i = 0; i < this.Items.Count; i++)
        {
            bool equal = this.Items[i].Equals(other.Items[i]);
            if (!equal)
            {
                return false;
            }
        }
        return true;
    }

    public static short GetSprmSize(Sprm sprm)
    {
        // A sprm takes its operand bytes plus two more; a 3-byte operand gives 5.
        return (short)(sprm.OperandData.Length + 2);
    }

    public static short GetItemSize(ObjectItem item)
    {
        // Starts at one byte before adding each sprm. Sprms with operand lengths 1 and 2 give 1 +
        // 3 + 4 = 8.
        short size = 1;
        foreach (Sprm sprm in item.aciw())
        {
            size = (short)((int)size + (int)GetSprmSize(sprm));
        }
        return size;
    }

    internal ObjectItem GetLastItem()
    {
        return (ObjectItem)this.Items[this.Items.Count - 1];
    }

    /// <summary>
    /// Linear search by Equals, so an item equal to one already stored reuses that index and Items
    /// holds no duplicates.
    /// </summary>
    private int AddOrFindItem(ObjectItem item)
    {
        int index = -1;
        for (int i = 0; i < this.Items.Count; i++)
        {
            if (item.Equals(this.Items[i]))
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            index = this.Items.Add(item);
        }
        return index;
    }

    public void InsertItem(long position, ObjectItem item)
    {
        // A new position is inserted at its sorted slot in both Positions and ItemIndices, keeping
        // the two lists aligned. An existing position only has its item replaced.
        int index = this.Positions.BinarySearch(position);
        if (index < 0)
        {
            index = ~index;
            this.Positions.Insert(index, position);
            this.ItemIndices.Insert(index, this.AddOrFindItem(item));
        }
        else
        {
            this.ItemIndices[index] = this.AddOrFindItem(item);
        }
    }

    internal void SetLastPosition(long position)
    {
        this.Positions[this.Positions.Count - 1] = position;
    }

    public short GetFontIndex(string name, string altName)
    {
        return (short)this.nameResolver.apfr(name, altName);
    }

    public short GetFontIndex(FontHandle font)
    {
        return (short)this.nameResolver.apfr(font);
    }

    /// <summary>
    /// On the first call, it overwrites Items[0] and Positions[1] rather than appending, so those
    /// slots must already exist or the ArrayList indexer throws. Later calls append a deduplicated
    /// item index and a position.
    /// </summary>
    public void AddItem(ObjectItem item, long position)
    {
        int index = 0;
        bool flag = this.isFirst;
        if (flag)
        {
            this.Items[0] = item;
            this.Positions[1] = position;
            this.isFirst = false;
            return;
        }
        int num = this.FindItem(item);
        bool flag2 = num == -1;
        if (flag2)
        {
            index = this.Items.Add(item);
        }
        else
        {
            index = num;
        }
        this.ItemIndices.Add(index);
        this.Positions.Add(position);
    }

    public void Write(DocumentContainer container)
    {
        // The record held by the base class is written first, ahead of the pages.
        container.WriteRecord((RecordBase)this.alwg);
        StyleRecord table = new StyleRecord(0L);
        Hashtable offsets = new Hashtable();
        ArrayList pageIndices = new ArrayList();
        short pageSize = 0;
        MemoryStream data = new MemoryStream();
        StreamData page = new StreamData();
        for (int i = 0; i < this.ItemIndices.Count; i++)
        {
            short itemSize = 0;
            // An item already stored on the current page reuses its data, so only its 17-byte
            // entry counts toward the page size.
            if (!offsets.Contains(this.ItemIndices[i]))
            {
                itemSize = GetItemSize((ObjectItem)this.Items[(int)this.ItemIndices[i]]);
            }
            short required = 17;
            if (itemSize != 0)
            {
                required += itemSize;
            }
            // When the run won't fit, its position closes the current page, the page is flushed
            // and the state reset. The index is decremented so the same run is retried on the
            // empty page.
            if (pageSize + required + 5 > 511)
            {
                page.vnf().Add(this.factory.agbe((long)this.Positions[i]));
                WritePage(container.SecondaryWriter, table, offsets, pageIndices, data, page);
                pageIndices.Clear();
                offsets.Clear();
                pageSize = 0;
                data = new MemoryStream();
                page = new StreamData();
                i--;
                continue;
            }
            if (itemSize != 0)
            {
                BinaryWriter writer = new BinaryWriter(data);
                // Item data starts on an even offset, because WritePage stores offsets in two-byte
                // units.
                if (data.Position % 2L != 0L)
                {
                    BinaryHelper.hxo(writer, (short)0);
                }
                long offset = data.Position;
                ((ObjectItem)this.Items[(int)this.ItemIndices[i]]).__n06de973bb45531d52cdbd483(writer);
                offsets[this.ItemIndices[i]] = offset;
            }
            page.vnf().Add(this.factory.agbe((long)this.Positions[i]));
            pageIndices.Add(this.ItemIndices[i]);
            // Recomputed from scratch: 3 runs with 20 data bytes give 3 * 17 + 20 + 1 = 72.
            pageSize = (short)(pageIndices.Count * 17 + data.Length + 1L);
        }
        // The final page closes with the last entry of Positions as its boundary.
        if (pageSize < 511)
        {
            page.vnf().Add(this.factory.agbe((long)this.Positions[this.Positions.Count - 1]));
            WritePage(container.SecondaryWriter, table, offsets, pageIndices, data, page);
        }
        container.WriteRecord((RecordBase)table);
    }

    private static void WritePage(BinaryWriter writer, StyleRecord table, Hashtable offsets, ArrayList pageIndices, MemoryStream data, StreamData page)
    {
        long start = writer.BaseStream.Position;
        page.vnf((short)pageIndices.Count);
        // The header holds 17 bytes per run plus 4, rounded up to even. With 3 runs it is 55,
        // rounded to 56.
        int headerSize = pageIndices.Count * 17 + 4;
        if (headerSize % 2 != 0)
        {
            headerSize++;
        }
        for (int i = 0; i < pageIndices.Count; i++)
        {
            // Each run's offset is stored in two-byte units from the page start. Data offset 6
            // with a 56-byte header gives (6 + 56) / 2 = 31.
            page.vne().Add((short)(((long)offsets[pageIndices[i]] + headerSize) / 2L));
        }
        page.__n06de973bb45531d52cdbd483(writer);
        writer.BaseStream.Position = start + (long)headerSize;
        writer.Write(data.ToArray());
        // Every page occupies a full 512-byte block, whatever its data length.
        writer.BaseStream.Position = start + 512L;
        MaskedIdentifierRecord record = new MaskedIdentifierRecord();
        // The block number is start divided by 512; Read multiplies it back, so the round trip
        // holds only when start is a multiple of 512.
        record.Identifier = (int)(start >> 9);
        table.hwe().Add(record);
        // The first page adds its first position to this list, and each later page adds its last.
        bool flag = table.hwd().Count == 0;
        if (flag)
        {
            table.hwd().Add(page.vnf()[0]);
        }
        else
        {
            table.hwd().Add(page.vnf()[page.vnf().Count - 1]);
        }
    }

    internal static void TraceSprm(Sprm sprm)
    {
        // Writes the operand as a SprmEnum name, then the operand bytes in hex, to the trace
        // listeners.
        Trace.WriteLine("" + (SprmEnum)sprm.Operand.zlw());
        Trace.WriteLine("" + BitConverter.ToString(sprm.OperandData));
    }

    /// <summary>
    /// Returns the first index whose item equals the argument, or -1 when none does.
    /// </summary>
    private int FindItem(ObjectItem item)
    {
        for (int i = 0; i < this.Items.Count; i++)
        {
            bool flag = this.Items[i].Equals(item);
            if (flag)
            {
                return i;
            }
        }
        return -1;
    }

    internal void ReadIndents(DocumentContainer container)
    {
        // Seeks to the layout's offset and parses an IndentRecord from the main stream.
        container.MainReader.BaseStream.Seek(container.GetLayout().abwk, SeekOrigin.Begin);
        IndentRecord record = new IndentRecord();
        record.__n5feceb66ffc86f38d952786c(container.MainReader);
    }

    public void Read(DocumentContainer container)
    {
        container.MainReader.BaseStream.Position = container.GetLayout().abxs;
        this.alwg.__n5feceb66ffc86f38d952786c(container.MainReader);
        // Names are resolved before the tables are rebuilt. Clear then drops any earlier contents.
        this.nameResolver.apfr(container);
        this.Clear();
        container.MainReader.BaseStream.Seek(container.GetLayout().abwe, SeekOrigin.Begin);
        StyleRecord table = new StyleRecord(container.GetLayout().abwf);
        table.__n5feceb66ffc86f38d952786c(container.MainReader);
        long lastPosition = 0L;
        foreach (MaskedIdentifierRecord record in table.hwe())
        {
            long pageStart;
            // Each page record's identifier is a 512-byte block number in the secondary stream.
            container.SecondaryReader.BaseStream.Position = pageStart = (long)record.Identifier * 512L;
            StreamData page = new StreamData();
            page.__n5feceb66ffc86f38d952786c(container.SecondaryReader);
            Hashtable offsets = new Hashtable();
            // The last position of each page is its closing boundary and has no item, so it is
            // skipped here.
            for (int i = 0; i < page.vnf().Count - 1; i++)
            {
                try
                {
                    this.Positions.Add(this.factory.agbd((long)page.vnf()[i]));
                }
                catch (ArgumentException)
                {
                    // A position the factory rejects is skipped together with its item index,
                    // keeping Positions and ItemIndices aligned.
                    continue;
                }
                // Stored offsets are in two-byte units from the page start, so 31 maps to byte 62.
                long offset = pageStart + (short)page.vne()[i] * 2;
                // Runs on one page that share an offset are parsed once. Equal items from
                // different pages are merged through FindItem.
                bool flag = offsets.ContainsKey(offset);
                if (flag)
                {
                    this.ItemIndices.Add(offsets[offset]);
                }
                else
                {
                    container.SecondaryReader.BaseStream.Position = offset;
                    ObjectItem item = new ObjectItem();
                    item.__n5feceb66ffc86f38d952786c(container.SecondaryReader);
                    int index = this.FindItem(item);
                    bool flag2 = index == -1;
                    if (flag2)
                    {
                        index = this.Items.Add(item);
                    }
                    offsets.Add(offset, index);
                    this.ItemIndices.Add(index);
                }
            }
            lastPosition = (long)page.vnf()[page.vnf().Count - 1];
        }
        // Only the last page's closing boundary is appended. With no pages, lastPosition stays 0
        // and that value is converted.
        this.Positions.Add(this.factory.agbd(lastPosition));
    }
    #endregion
}
