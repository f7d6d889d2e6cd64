/*
 * Keeps a sorted list of start positions, a parallel list of indexes into a list of CellDescriptor
 * objects in which equal descriptors are stored once, and reads and writes that mapping as
 * 512-byte blocks. Entry i covers the range from offsets[i] up to offsets[i+1], so after Load the
 * offsets list holds one more element than the indexes list. Lookups binary-search offsets and
 * follow indexes into objects, and PutObject and AddEntry keep the lists aligned. WriteTo packs
 * entries into blocks through WriteBlock and records each block in a SectionTable; Load reverses
 * that, converting positions through the DocumentHost given to the constructor.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class ObjectStore : ObjectBase
{
    readonly private System.Collections.ArrayList offsets;
    readonly private System.Collections.ArrayList indexes;
    readonly private System.Collections.ArrayList objects;

    readonly private DocumentHost document; // document

    internal ChecksumCalculator Checksummer = new ChecksumCalculator();

    /// <summary>
    /// Written as the first record by WriteTo and read first by Load, ahead of the descriptor
    /// blocks.
    /// </summary>
    internal StringTable Strings = new StringTable();

    // bool value indicating if the next call to AddEntry() is the first insert operation
    internal bool IsFirstEntry = true;

    public ObjectStore(DocumentHost host)
    {
        offsets = new System.Collections.ArrayList();
        indexes = new System.Collections.ArrayList();
        objects = new System.Collections.ArrayList();
        this.document = host;
        // Adds the new store to the list returned by host.agvl(), so each instance is registered
        // with its host as soon as it is built.
        host.agvl().Add(this);
    }

    internal System.Collections.ArrayList GetOffsets()
    {
        return offsets;
    }

    internal System.Collections.ArrayList GetIndexes()
    {
        return indexes;
    }

    internal System.Collections.ArrayList GetObjects()
    {
        return objects;
    }

    internal CellDescriptor FindObject(int position)
    {
        // The cast is needed because the list holds boxed longs, and ArrayList.BinarySearch
        // comparing a boxed long with a boxed int throws ArgumentException.
        int index = GetOffsets().BinarySearch((long)position);
        if (index < 0)
        {
            // A miss gives the complement of the insertion point, and stepping back one picks the
            // last offset below the position: offsets 0, 10, 20 and position 15 give ~2, then 2 -
            // 1 = 1, the entry starting at 10. The position must not precede the first offset,
            // which would yield -1.
            index = ~index - 1;
        }
        return (CellDescriptor)objects[(int)indexes[index]];
    }

    internal CellDescriptor[] FindObjectsInRange(long start, long end)
    {
        // first is the entry at or before start, and last is the first offset at or after end:
        // offsets 0, 10, 20, 30 with start 5 and end 25 give first 0 and last 3, so the loop
        // returns the descriptors of the entries starting at 0, 10 and 20.
        long first = GetOffsets().BinarySearch(start);
        if (first < 0)
        {
            first = ~first - 1;
        }
        long last = GetOffsets().BinarySearch(end);
        if (last < 0)
        {
            last = ~last;
        }
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        for (long i = first; i < last; i++)
        {
            result.Add(objects[(int)indexes[(int)i]]);
        }
        return (CellDescriptor[])result.ToArray(typeof (CellDescriptor));
    }

    internal long[] FindOffsetsInRange(long start, long end)
    {
        long first = GetOffsets().BinarySearch(start);
        if (first < 0)
        {
            first = ~first - 1;
        }
        long last = GetOffsets().BinarySearch(end);
        if (last < 0)
        {
            last = ~last;
        }
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        // The inclusive bound also returns the offset at last, so the same inputs yield 0, 10, 20
        // and 30, every boundary of the overlapping entries.
        for (long i = first; i <= last; i++)
        {
            result.Add(GetOffsets()[(int)i]);
        }
        return (long[])result.ToArray(typeof (long));
    }

    /// <summary>
    /// Clear me for reuse.
    /// </summary>
    private void Reset()
    {
        offsets.Clear();
        indexes.Clear();
        (this.GetObjects()).Clear();
    }

    /// <summary>
    /// Returns the same list object as GetOffsets, so changes through either one are shared.
    /// </summary>
    public ArrayList GetOffsetList()
    {
        return offsets;
    }

    /// <summary>
    /// Compares this store with another one.
    /// </summary>
    /// <param name="other">The store to be compared to.</param>
    public override bool Equals2(object other)
    {
        ObjectStore store = other as ObjectStore;
        if (store == null)
        {
            return false;
        }
        // Counts are checked first so the element loops below can index the other store's lists
        // without going out of range.
        if (GetOffsets().Count != store.GetOffsets().Count || this.GetObjects().Count != store.GetObjects().Count || GetIndexes().Count != store.GetIndexes().Count)
        {
            return false;
        }
        for (int i = 0; i < GetOffsets().Count; i++)
        {
            long offset = (long)GetOffsets()[i];
            // long.Equals(object) is true only for a boxed long of equal value.
            if (!offset.Equals(store.GetOffsets()[i]))
            {
                return false;
            }
        }
        for (int i = 0; i < this.GetObjects().Count; i++)
        {
            // Descriptors are compared with their own Equals, the same test used when
            // deduplicating them.
            if (!this.GetObjects()[i].Equals(store.GetObjects()[i]))
            {
                return false;
            }
        }
        for (int i = 0; i < GetIndexes().Count; i++)
        {
            int index = (int)GetIndexes()[i];
            if (!index.Equals(store.GetIndexes()[i]))
            {
                return false;
            }
        }
        return true;
    }

    public static short GetEntrySize(Sprm sprm)
    {
        // Two bytes for the sprm itself plus its operands, so three operand bytes give 5.
        return (short)(sprm.OperandBytes.Length + 2);
    }

    /// <summary>
    /// Return the size of the entry's properties
    /// </summary>
    public static short GetTotalEntrySize(CellDescriptor descriptor)
    {
        // Starts from a base of 1 byte, so sprms with 1 and 3 operand bytes give 1 + 3 + 5 = 9.
        short size = 1;
        foreach (Sprm sprm in descriptor.adda())
        {
            size += ObjectStore.GetEntrySize(sprm);
        }
        return size;
    }

    internal CellDescriptor GetLastObject()
    {
        // Throws when objects is empty.
        return (CellDescriptor)this.GetObjects()[this.GetObjects().Count - 1];
    }

    private int IndexOfOrAdd(CellDescriptor descriptor)
    {
        int index = -1;
        // Unlike FindIndex, the scan does not stop at a match, so with equal descriptors present
        // it returns the last one; when nothing matches, the descriptor is appended and its new
        // index returned.
        for (int i = 0; i < this.GetObjects().Count; i++)
        {
            if (descriptor.Equals(this.GetObjects()[i]))
            {
                index = i;
            }
        }
        if (index == -1)
        {
            index = this.GetObjects().Add(descriptor);
        }
        return index;
    }

    /// <summary>
    /// Adds the entry at the given offset or replaces the one already there.
    /// </summary>
    /// <param name="position">Cp offset</param>
    /// <param name="descriptor">Entry properties</param>
    public void PutObject(long position, CellDescriptor descriptor)
    {
        // An exact hit only points that offset at the new descriptor; a miss inserts offset and
        // index at the same sorted slot so the two lists stay parallel. A replaced descriptor
        // stays in objects even when no index refers to it.
        int index = GetOffsets().BinarySearch(position);
        if (index < 0)
        {
            index = ~index;
            GetOffsets().Insert(index, position);
            GetIndexes().Insert(index, this.IndexOfOrAdd(descriptor));
        }
        else
        {
            GetIndexes()[index] = this.IndexOfOrAdd(descriptor);
        }
    }

    /// <summary>
    /// Replace the last CP in the list with the given CP.
    /// </summary>
    /// <param name="position"></param>
    internal void SetLastOffset(long position)
    {
        // Requires at least one offset in the list.
        GetOffsets()[GetOffsets().Count - 1] = position;
    }

    public short ComputeChecksum(string first, string second)
    {
        // Both overloads delegate to Checksummer and narrow its result to short.
        return (short)Checksummer.apzq(first, second);
    }

    public short ComputeChecksum(EmfFont font)
    {
        return (short)Checksummer.apzq(font);
    }

    /// <summary>
    /// Add an entry to the list.
    /// </summary>
    /// <param name="descriptor"></param>
    /// <param name="position"></param>
    public void AddEntry(CellDescriptor descriptor, long position)
    {
        int index;
        // The first call overwrites objects[0] and offsets[1] in place and adds no index, so the
        // lists must already hold at least one object and two offsets; later calls append a
        // deduplicated index together with the position.
        if (IsFirstEntry)
        {
            this.GetObjects()[0] = descriptor;
            GetOffsets()[1] = position;
            IsFirstEntry = false;
            return;
        }
        index = this.FindIndex(descriptor);
        if (index == -1)
        {
            index = this.GetObjects().Add(descriptor);
        }
        this.GetIndexes().Add(index);
        this.GetOffsets().Add(position);
    }

    public void WriteTo(FileContext context)
    {
        // The string table goes out before the blocks, and the SectionTable only after all blocks,
        // once it lists every block.
        context.yme((RecordBase)Strings);
        SectionTable table = new SectionTable(0L);
        // positions maps a descriptor index to its byte offset in the current block's data, so a
        // descriptor shared by several entries of one block is written once; pending lists that
        // block's entries in order.
        System.Collections.Hashtable positions = new System.Collections.Hashtable();
        System.Collections.ArrayList pending = new System.Collections.ArrayList();
        short blockSize = 0;
        System.IO.MemoryStream data = new System.IO.MemoryStream();
        BlockBuffer block = new BlockBuffer();
        for (int i = 0; i < GetIndexes().Count; i++)
        {
            short entrySize = 0;
            // Only a descriptor not yet in this block adds data bytes; each entry costs 17 bytes
            // in any case.
            if (!positions.Contains(GetIndexes()[i]))
            {
                entrySize = GetTotalEntrySize((CellDescriptor)this.GetObjects()[(int)GetIndexes()[i]]);
            }
            short required = 17;
            if (entrySize != 0)
            {
                required += entrySize;
            }
            // Flush when the entry would not fit in 511 bytes with 5 to spare: with blockSize 480,
            // a new 20-byte descriptor needs 480 + 37 + 5 = 522 and forces a flush, while a reused
            // one needs 502 and fits. The current offset closes the flushed block, and i-- retries
            // the same entry in a fresh block, where it becomes the first boundary.
            if (blockSize + required + 5 > 511)
            {
                block.whh().Add(document.agvo((long)GetOffsets()[i]));
                WriteBlock(context.ymf(), table, positions, pending, data, block);
                pending.Clear();
                positions.Clear();
                blockSize = 0;
                data = new System.IO.MemoryStream();
                block = new BlockBuffer();
                i--;
                continue;
            }
            if (entrySize != 0)
            {
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(data);
                // Descriptor data starts on even offsets because WriteBlock stores positions in
                // 2-byte units.
                if (data.Position % 2L != 0L)
                {
                    BinaryHelper.isc(writer, (short)0);
                }
                long position = data.Position;
                ((CellDescriptor)this.GetObjects()[(int)GetIndexes()[i]]).__n06de973bb45531d52cdbd483(writer);
                positions[GetIndexes()[i]] = position;
            }
            block.whh().Add(document.agvo((long)GetOffsets()[i]));
            pending.Add(GetIndexes()[i]);
            // Recomputed each time as 17 bytes per entry, plus the data written so far, plus 1.
            blockSize = (short)(pending.Count * 17 + data.Length + 1);
        }
        if (blockSize < 511)
        {
            // The last offset closes the final block.
            block.whh().Add(document.agvo((long)GetOffsets()[GetOffsets().Count - 1]));
            WriteBlock(context.ymf(), table, positions, pending, data, block);
        }
        context.yme((RecordBase)table);
    }

    private static void WriteBlock(System.IO.BinaryWriter writer, SectionTable table, System.Collections.Hashtable positions, System.Collections.ArrayList entries, System.IO.MemoryStream data, BlockBuffer block)
    {
        long start = writer.BaseStream.Position;
        block.whi((short)entries.Count);
        // The header takes 17 bytes per entry plus 4, rounded up to even, so 3 entries turn 55
        // into 56.
        int headerSize = entries.Count * 17 + 4;
        if (headerSize % 2 != 0)
        {
            headerSize++;
        }
        for (int i = 0; i < entries.Count; i++)
        {
            // Each stored value is the descriptor's distance from the block start in 2-byte units:
            // data offset 10 with header 56 gives (10 + 56) / 2 = 33, which Load turns back into
            // byte 66.
            block.whg().Add((short)(((long)positions[entries[i]] + headerSize) / 2L));
        }
        block.__n06de973bb45531d52cdbd483(writer);
        writer.BaseStream.Position = start + headerSize;
        writer.Write(data.ToArray());
        // Moving to start + 512 makes the next block begin on the next 512-byte boundary whatever
        // the data length.
        writer.BaseStream.Position = start + 512L;
        BlockEntry entry = new BlockEntry();
        // start >> 9 is the block number, so 1536 gives 3; Load multiplies by 512 to seek back.
        entry.agtb((int)(start >> 9));
        table.iqs().Add(entry);
        // The first block contributes its first and last boundaries and each later block only its
        // last, because adjacent blocks share the boundary between them.
        if (table.iqr().Count == 0)
        {
            table.iqr().Add(block.whh()[0]);
        }
        table.iqr().Add(block.whh()[block.whh().Count - 1]);
    }

    /// <summary>
    /// Dump an SPRM object to the trace output.
    /// </summary>
    internal static void TraceEntry(Sprm sprm)
    {
        int key = 1;
        // Writes two trace lines: the descriptor value cast to SprmEnum, then the operand bytes as
        // hyphen-separated hex pairs.
        System.Diagnostics.Trace.WriteLine(PdfNamedAction.b("###", key) + (SprmEnum)sprm.Descriptor.aagf());
        System.Diagnostics.Trace.WriteLine(PdfNamedAction.b("###", key) + System.BitConverter.ToString(sprm.OperandBytes));
    }

    /// <summary>
    /// Utility function that finds the index of a CellDescriptor within the stored CellDescriptor objects.
    /// </summary>
    /// <param name="descriptor"></param>
    /// <returns>Index of the first equal object, or -1</returns>
    private int FindIndex(CellDescriptor descriptor)
    {
        // Stops at the first equal descriptor; AddEntry and Load rely on it to deduplicate.
        for (int i = 0; i < this.GetObjects().Count; i++)
        {
            if (this.GetObjects()[i].Equals(descriptor))
            {
                return i;
            }
        }
        return -1;
    }

    internal void ReadHeader(FileContext context)
    {
        context.yma().BaseStream.Seek(context.ymg().acqo, System.IO.SeekOrigin.Begin);
        HeaderReader reader = new HeaderReader();
        reader.__n5feceb66ffc86f38d952786c(context.yma());
    }

    public void Load(FileContext context)
    {
        // Strings and Checksummer are read before Reset clears the lists, and the SectionTable
        // read from acqi supplies the block numbers the loop below seeks to.
        context.yma().BaseStream.Position = context.ymg().acrw;
        Strings.__n5feceb66ffc86f38d952786c(context.yma());
        Checksummer.apzr(context);
        this.Reset();
        context.yma().BaseStream.Seek(context.ymg().acqi, System.IO.SeekOrigin.Begin);
        SectionTable table = new SectionTable(context.ymg().acqj);
        table.__n5feceb66ffc86f38d952786c(context.yma());
        long lastOffset = 0L;
        foreach (BlockEntry entry in table.iqs())
        {
            // Turns block numbers back into byte offsets, mirroring start >> 9 in WriteBlock.
            long blockStart = entry.agtb() * 512;
            context.ymc().BaseStream.Position = blockStart;
            BlockBuffer block = new BlockBuffer();
            block.__n5feceb66ffc86f38d952786c(context.ymc());
            System.Collections.Hashtable read = new System.Collections.Hashtable();
            // Each block's final boundary is skipped because the next block repeats it as its
            // first; only the last block's final boundary is added after the loop.
            for (int i = 0; i < block.whh().Count - 1; i++)
            {
                try
                {
                    GetOffsets().Add(document.agvp((long)block.whh()[i]));
                }
                catch (ArgumentException)
                {
                    continue;
                }
                long position = blockStart + (short)block.whg()[i] * 2;
                // read deduplicates by byte position within this block, matching how WriteTo
                // stored a shared descriptor once; FindIndex then deduplicates equal descriptors
                // across blocks.
                if (read.ContainsKey(position))
                {
                    GetIndexes().Add(read[position]);
                    continue;
                }
                context.ymc().BaseStream.Position = position;
                CellDescriptor descriptor = new CellDescriptor();
                descriptor.__n5feceb66ffc86f38d952786c(context.ymc());
                int index = this.FindIndex(descriptor);
                if (index == -1)
                {
                    index = this.GetObjects().Add(descriptor);
                }
                read.Add(position, index);
                GetIndexes().Add(index);
            }
            lastOffset = (long)block.whh()[block.whh().Count - 1];
        }
        // This closing offset makes offsets one longer than indexes; with no blocks at all it is
        // the conversion of 0.
        GetOffsets().Add(document.agvp(lastOffset));
    }
}
