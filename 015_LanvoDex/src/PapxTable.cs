/*
 * Maps paragraph property lists to text offsets and moves them to and from 512-byte pages of a
 * document archive. Offsets holds run starts in ascending order. Indexes holds one position into
 * Entries for each run, and Entries stores each distinct list once, so runs with equal properties
 * share an entry. Read rebuilds the three lists from the archive's page index, and serialize packs
 * runs into pages and stores a new page index on the archive. After Read, Offsets has one more
 * element than Indexes, because it also holds the end of the last run.
 */
using System;
    using System.Collections;
    using System.IO;

internal class PapxTable : FormatBase
{
    private readonly ArrayList offsets = new ArrayList();
    private readonly ArrayList indexes = new ArrayList();
    private readonly ArrayList entries = new ArrayList();
    private readonly TextRunBuffer textBuffer;
    /// <summary>
    /// The first addOrReplaceKnownCP call clears this flag, and that call overwrites slot 0 of
    /// Entries and slot 1 of Offsets instead of appending.
    /// </summary>
    internal bool isFirstEntry = true;

    public PapxTable(TextRunBuffer buffer)
    {
        this.textBuffer = buffer;
        buffer.FragmentList.Add(this);
    }

    internal ArrayList Offsets
    {
        get { return this.offsets; }
    }

    internal ArrayList Indexes
    {
        get { return this.indexes; }
    }

    internal ArrayList Entries
    {
        get { return this.entries; }
    }

    /// <summary>
    /// Tables match only if all three lists have equal lengths and equal elements in order. Offsets
    /// compare as boxed longs and Indexes as boxed ints, so an element boxed as another numeric
    /// type never matches.
    /// </summary>
    public override bool equals(object obj)
    {
        PapxTable other = obj as PapxTable;
        if (other == null)
        {
            return false;
        }
        if (other.Offsets.Count != this.Offsets.Count || other.Entries.Count != this.Entries.Count || other.Indexes.Count != this.Indexes.Count)
        {
            return false;
        }
        for (int i = 0; i < this.Offsets.Count; i++)
        {
            long offset = (long)this.Offsets[i];
            if (!offset.Equals(other.Offsets[i]))
            {
                return false;
            }
        }
        for (int i = 0; i < this.Entries.Count; i++)
        {
            if (!this.Entries[i].Equals(other.Entries[i]))
            {
                return false;
            }
        }
        for (int i = 0; i < this.Indexes.Count; i++)
        {
            int index = (int)this.Indexes[i];
            if (!index.Equals(other.Indexes[i]))
            {
                return false;
            }
        }
        return true;
    }

    private void clear()
    {
        this.Offsets.Clear();
        this.Indexes.Clear();
        this.Entries.Clear();
    }

    public ArrayList getKnownCPs()
    {
        return this.Offsets;
    }

    /// <summary>
    /// The size is a 2-byte prefix plus each property's size, so properties of 3 and 5 bytes give
    /// 10.
    /// </summary>
    public static short TotalSize(RecordList entry)
    {
        short total = 2;
        foreach (Sprm2 sprm in entry.get_Entries())
        {
            total = (short)(total + sprm.GetSize());
        }
        return total;
    }

    /// <summary>
    /// The loop does not stop at a match, so among duplicates the last equal position wins. If
    /// nothing matches, the entry is appended.
    /// </summary>
    private int findOrAdd(RecordList entry)
    {
        int index = -1;
        for (int i = 0; i < this.Entries.Count; i++)
        {
            if (entry.Equals(this.Entries[i]))
            {
                index = i;
            }
        }
        if (index == -1)
        {
            index = this.Entries.Add(entry);
        }
        return index;
    }

    /// <summary>
    /// A miss returns the complement of the insertion point, and both the offset and its entry
    /// position are inserted there, keeping the lists sorted and aligned. A hit only replaces the
    /// entry position.
    /// </summary>
    public void addKnownCP(long offset, RecordList entry)
    {
        int index = this.Offsets.BinarySearch(offset);
        if (index < 0)
        {
            index = ~index;
            this.Offsets.Insert(index, offset);
            this.Indexes.Insert(index, this.findOrAdd(entry));
            return;
        }
        this.Indexes[index] = this.findOrAdd(entry);
    }

    /// <summary>
    /// An exact hit is used as is, and otherwise the complement minus one picks the nearest smaller
    /// start. With offsets 0, 100 and 250, offset 180 yields ~2, so index 1 and the run starting at
    /// 100.
    /// </summary>
    internal RecordList getKnownCP(long offset)
    {
        long index = this.Offsets.BinarySearch(offset);
        if (index < 0L)
        {
            index = ~index - 1L;
        }
        return (RecordList)this.Entries[(int)this.Indexes[(int)index]];
    }

    public void serialize(DocumentArchive archive)
    {
        short size;
        short needed;
        BinaryWriter writer;
        long position;
        IndexedRecord fcDepot = new IndexedRecord(0L);
        // Maps an entry position to where its bytes start in grpprlStream for the current page. A
        // list that is already written there gets size 0 below, so it is stored once per page.
        Hashtable grpprlOffsetMap = new Hashtable();
        ArrayList pieces = new ArrayList();
        short used = 0;
        MemoryStream grpprlStream = new MemoryStream();
        ChunkedRecord page = new ChunkedRecord();
        for (int i = 0; i < this.Indexes.Count; i++)
        {
            size = 0;
            if (!grpprlOffsetMap.Contains(this.Indexes[i]))
            {
                size = TotalSize((RecordList)this.Entries[(int)this.Indexes[i]]);
            }
            // A list over 450 bytes goes to the auxiliary stream, preceded by a short holding size
            // minus 2. Its slot in Entries is permanently replaced by a one-property list carrying
            // that stream position.
            if (size > 450)
            {
                int hugeOffset = (int)archive.AuxWriter().BaseStream.Position;
                RecordList entry = (RecordList)this.Entries[(int)this.Indexes[i]];
                archive.AuxWriter().Write((short)(size - 2));
                entry.IsHuge = true;
                entry.Write(archive.AuxWriter);
                RecordList replacement = new RecordList();
                replacement.set_Tag(0);
                replacement.get_Entries().Add(Sprm.CreateFromInt(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPHugePapx, hugeOffset));
                this.Entries[(int)this.Indexes[i]] = replacement;
                size = TotalSize(replacement);
            }
            // Each run needs 17 bytes, plus its list and 2 bytes if the size is odd or 1 if even,
            // so a 10-byte list gives 17+10+1 = 28.
            needed = 17;
            if (size != 0)
            {
                needed += size;
                if (size % 2 != 0)
                {
                    needed += 2;
                }
                else
                {
                    needed++;
                }
            }
            // If the run does not fit, the page closes with this run's start as its end boundary,
            // then resets, and i-- retries the run on a fresh page. For example, used 490 and
            // needed 28 give 523 > 511. A run too big even for an empty page is added anyway, so
            // the loop cannot repeat forever.
            if (used + needed + 5 > 511 && needed + 5 <= 511)
            {
                page.Extras.Add(this.textBuffer.ToStreamPosition((long)this.Offsets[i]));
                serializeGrpprl(archive.TempWriter, fcDepot, grpprlOffsetMap, pieces, grpprlStream, page);
                pieces.Clear();
                grpprlOffsetMap.Clear();
                used = 0;
                grpprlStream = new MemoryStream();
                page = new ChunkedRecord();
                i--;
                continue;
            }
            if (size != 0)
            {
                writer = new BinaryWriter(grpprlStream);
                if (grpprlStream.Position % 2L != 0L)
                {
                    BinaryHelper.WriteByteFromShort(writer, (short)0);
                }
                position = grpprlStream.Position;
                if (size % 2 != 0)
                {
                    BinaryHelper.WriteByteFromShort(writer, (short)((size >> 1) + 1));
                }
                else
                {
                    BinaryHelper.WriteByteFromShort(writer, (short)0);
                    BinaryHelper.WriteByteFromShort(writer, (short)(size >> 1));
                }
                ((RecordList)this.Entries[(int)this.Indexes[i]]).Write(writer);
                grpprlOffsetMap[this.Indexes[i]] = position;
            }
            page.Extras.Add(this.textBuffer.ToStreamPosition((long)this.Offsets[i]));
            pieces.Add(this.Indexes[i]);
            used = (short)(pieces.Count * 17 + grpprlStream.Length + 1L);
        }
        if (used < 511)
        {
            page.Extras.Add(this.textBuffer.ToStreamPosition((long)this.Offsets[this.Offsets.Count - 1]));
            serializeGrpprl(archive.TempWriter, fcDepot, grpprlOffsetMap, pieces, grpprlStream, page);
        }
        archive.RecordEntry = fcDepot;
    }

    private static void serializeGrpprl(BinaryWriter writer, IndexedRecord fcDepot, Hashtable grpprlOffsetMap, ArrayList pieces, MemoryStream grpprlStream, ChunkedRecord page)
    {
        long position = writer.BaseStream.Position;
        page.Flags = (short)pieces.Count;
        // Lists start after a header of 17 bytes per run plus 4, rounded up to even, so 3 runs
        // give 55, rounded to 56.
        int offset = pieces.Count * 17 + 4;
        if (offset % 2 != 0)
        {
            offset++;
        }
        for (int i = 0; i < pieces.Count; i++)
        {
            PaddedShort item = new PaddedShort();
            // The offset is stored in 2-byte units from the page start, so a list at stream
            // position 6 gives (6+56)/2 = 31.
            item.SetValue((short)(((long)grpprlOffsetMap[pieces[i]] + offset) / 2L));
            page.Entries.Add(item);
        }
        page.Write(writer);
        writer.BaseStream.Position = position + offset;
        writer.Write(grpprlStream.ToArray());
        // Each page takes a full 512-byte slot. Its number is the start divided by 512, so 1024
        // gives 2, and because Read multiplies it back, pages must start at multiples of 512.
        writer.BaseStream.Position = position + 512L;
        MaskedValueRecord pageNumber = new MaskedValueRecord();
        pageNumber.Value = (int)(position >> 9);
        fcDepot.Values.Add(pageNumber);
        // The first page adds its start boundary too, and every page adds its end, so the index
        // has one more key than pages.
        if (fcDepot.Keys.Count == 0)
        {
            fcDepot.Keys.Add(page.Extras[0]);
        }
        fcDepot.Keys.Add(page.Extras[page.Extras.Count - 1]);
    }

    private int indexOf(RecordList entry)
    {
        for (int i = 0; i < this.Entries.Count; i++)
        {
            if (this.Entries[i].Equals(entry))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The first call overwrites placeholders, so Entries must already hold at least one element
    /// and Offsets two. Later appends keep BinarySearch valid only if offsets arrive in ascending
    /// order.
    /// </summary>
    public void addOrReplaceKnownCP(RecordList entry, long offset)
    {
        int index;
        if (this.isFirstEntry)
        {
            this.Entries[0] = entry;
            this.Offsets[1] = offset;
            this.isFirstEntry = false;
            return;
        }
        index = this.indexOf(entry);
        if (index == -1)
        {
            index = this.Entries.Add(entry);
        }
        this.Indexes.Add(index);
        this.Offsets.Add(offset);
    }

    internal RecordList GetLast()
    {
        return (RecordList)this.Entries[this.Entries.Count - 1];
    }

    internal void SetLastOffset(long offset)
    {
        this.Offsets[this.Offsets.Count - 1] = offset;
    }

    /// <summary>
    /// Copies the last run's properties into the given list, changing it, then points the last run
    /// at an equal entry or the newly added one. The old entry stays in Entries.
    /// </summary>
    public void UpdateEntry(RecordList entry)
    {
        RecordList last = (RecordList)this.Entries[(int)this.Indexes[this.Indexes.Count - 1]];
        foreach (Sprm2 sprm in last.get_Entries())
        {
            entry.get_Entries().Add(sprm);
        }
        int index = this.indexOf(entry);
        if (index == -1)
        {
            index = this.Entries.Add(entry);
        }
        this.Indexes.RemoveAt(this.Indexes.Count - 1);
        this.Indexes.Add(index);
    }

    public void Read(DocumentArchive archive)
    {
        this.clear();
        archive.BaseReader().BaseStream.Seek(archive.Model().PapxTableOffset, SeekOrigin.Begin);
        IndexedRecord fcDepot = new IndexedRecord(archive.Model().PapxTableSize);
        fcDepot.Read(archive.BaseReader);
        long lastOffset = 0L;
        foreach (MaskedValueRecord pageNumber in fcDepot.Values)
        {
            long pageStart = pageNumber.Value * 512;
            archive.MainReader().BaseStream.Position = pageStart;
            ChunkedRecord page = new ChunkedRecord();
            page.Read(archive.MainReader);
            Hashtable grpprlIndexMap = new Hashtable();
            // The last boundary of each page is its end, not a run start, so it is skipped. Only
            // the final page's end is added after the loop, and with no pages that end is the text
            // offset of position 0.
            for (int i = 0; i < page.Extras.Count - 1; i++)
            {
                this.Offsets.Add(this.textBuffer.ToTextOffset((long)page.Extras[i]));
                long grpprlOffset = pageStart + ((PaddedShort)page.Entries[i]).GetValue() * 2;
                // The map avoids rereading a list shared by runs on one page, and indexOf shares
                // equal lists across pages.
                if (grpprlIndexMap.ContainsKey(grpprlOffset))
                {
                    this.Indexes.Add(grpprlIndexMap[grpprlOffset]);
                }
                else
                {
                    archive.MainReader().BaseStream.Position = grpprlOffset;
                    ShortPairPayload payload = new ShortPairPayload();
                    payload.Read(archive.MainReader);
                    int index = this.indexOf(payload.Properties);
                    if (index == -1)
                    {
                        index = this.Entries.Add(payload.Properties);
                    }
                    grpprlIndexMap.Add(grpprlOffset, index);
                    this.Indexes.Add(index);
                }
            }
            lastOffset = (long)page.Extras[page.Extras.Count - 1];
        }
        this.Offsets.Add(this.textBuffer.ToTextOffset(lastOffset));
    }
}
