/*
 * Keeps the paragraph property runs of a document as three parallel lists, and reads them from and
 * writes them to the file as 512-byte pages listed in a bin table. FileCharPositions holds sorted
 * run boundaries. PageIndexes holds, for each run, an index into PapxEntries, which stores each
 * distinct entry once, matched with Equals. Add and Get search the positions by binary search.
 * Save packs the runs into pages and spills oversized entries to a separate stream. ReadFrom
 * clears the lists and rebuilds them from the pages, so the positions end up one longer than the
 * page indexes.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.Doc.Structures;
using System.IO;

/// <summary>
/// Positions must be boxed longs and page indexes boxed ints, because Equals, Get and Save unbox
/// them with those exact types.
/// </summary>
internal class PapxBinTable : StructureBase
{
    private System.Collections.ArrayList fileCharPositions;
    private System.Collections.ArrayList pageIndexes;
    private System.Collections.ArrayList papxEntries;
    private DocumentContext2 context;
    /// <summary>
    /// While true, the next Add(entry, position) overwrites slot 0 of the entries and slot 1 of the
    /// positions, so both lists must already hold that many items.
    /// </summary>
    internal bool isFirstInsert = true;


    public PapxBinTable(DocumentContext2 context)
    {
        this.fileCharPositions = new System.Collections.ArrayList();
        this.pageIndexes = new System.Collections.ArrayList();
        this.papxEntries = new System.Collections.ArrayList();
        this.context = context;
        // Registers the new table through the context's acxu collection.
        context.acxu().Add(this);
    }

    internal System.Collections.ArrayList FileCharPositions
    {
        get { return this.fileCharPositions; }
    }

    internal System.Collections.ArrayList PageIndexes
    {
        get { return this.pageIndexes; }
    }

    internal System.Collections.ArrayList PapxEntries
    {
        get { return this.papxEntries; }
    }

    /// <summary>
    /// Tables whose lists differ in length are not equal; otherwise every list is compared in turn.
    /// </summary>
    public override bool Equals(object obj)
    {
        PapxBinTable other = obj as PapxBinTable;
        if (other == null)
        {
            return false;
        }
        if (this.FileCharPositions.Count != other.FileCharPositions.Count || this.PageIndexes.Count != other.PageIndexes.Count || this.PapxEntries.Count != other.PapxEntries.Count)
        {
            return false;
        }
        for (int positionIndex = 0; positionIndex < this.FileCharPositions.Count; positionIndex++)
        {
            // Unboxing throws InvalidCastException if a list holds a value of another boxed type.
            long position = (long)this.FileCharPositions[positionIndex];
            if (!position.Equals((long)other.FileCharPositions[positionIndex]))
            {
                return false;
            }
        }
        for (int pageIndex = 0; pageIndex < this.PageIndexes.Count; pageIndex++)
        {
            int entryIndex = (int)this.PageIndexes[pageIndex];
            if (!entryIndex.Equals((int)other.PageIndexes[pageIndex]))
            {
                return false;
            }
        }
        for (int entryIndex = 0; entryIndex < this.PapxEntries.Count; entryIndex++)
        {
            if (!this.PapxEntries[entryIndex].Equals(other.PapxEntries[entryIndex]))
            {
                return false;
            }
        }
        return true;
    }

    private void Clear()
    {
        this.FileCharPositions.Clear();
        this.PageIndexes.Clear();
        this.PapxEntries.Clear();
    }

    public System.Collections.ArrayList GetAllFc()
    {
        return this.FileCharPositions;
    }

    public static short ComputeTotalSize(PapxEntry entry)
    {
        // Two bytes of overhead plus the full size of every sprm, so two sprms of 3 and 4 bytes
        // give 9.
        short size = 2;
        System.Collections.IEnumerator enumerator = entry.aiaq().GetEnumerator();
        while (enumerator.MoveNext())
        {
            SprmEntry sprm = (SprmEntry)enumerator.Current;
            size += sprm.TotalSize;
        }
        return size;
    }

    /// <summary>
    /// Scans the whole list and keeps the last match, unlike IndexOfEntry, which returns the first;
    /// ArrayList.Add returns the new item's index.
    /// </summary>
    private int FindOrAddEntry(PapxEntry entry)
    {
        int index = -1;
        for (int entryIndex = 0; entryIndex < this.PapxEntries.Count; entryIndex++)
        {
            if (entry.Equals(this.PapxEntries[entryIndex]))
            {
                index = entryIndex;
            }
        }
        if (index == -1)
        {
            index = this.PapxEntries.Add(entry);
        }
        return index;
    }

    public void Add(long filePosition, PapxEntry entry)
    {
        // A missing position is inserted at its sorted place, keeping the positions ordered.
        int index = this.FileCharPositions.BinarySearch(filePosition);
        if (index < 0)
        {
            // The complement of a negative result is the insertion point: with positions 0 and
            // 100, adding 50 returns -2, which gives index 1.
            index = ~index;
            this.FileCharPositions.Insert(index, filePosition);
            this.PageIndexes.Insert(index, this.FindOrAddEntry(entry));
            return;
        }
        // An existing position only gets a new page index; the entry it pointed to stays in
        // PapxEntries.
        this.PageIndexes[index] = this.FindOrAddEntry(entry);
    }

    internal PapxEntry Get(long filePosition)
    {
        int index = this.FileCharPositions.BinarySearch(filePosition);
        if (index < 0)
        {
            // A missing position falls in the run that starts at the nearest lower boundary: with
            // 0, 100 and 200, searching for 150 gives ~2 - 1 = 1. A position below the first
            // boundary gives -1, and the indexer then throws.
            index = ~index - 1;
        }
        return (PapxEntry)this.PapxEntries[(int)this.PageIndexes[index]];
    }

    public void Save(DocumentFile file)
    {
        BinTable binTable = new BinTable(0);
        System.Collections.Hashtable offsets = new System.Collections.Hashtable();
        System.Collections.ArrayList pageEntries = new System.Collections.ArrayList();
        short usedSize = 0;
        System.IO.MemoryStream papxStream = new System.IO.MemoryStream();
        FkpPage page = new FkpPage();
        for (int index = 0; index < this.PageIndexes.Count; index++)
        {
            short size = 0;
            // An entry already written on the current page keeps size 0 and is not written again;
            // its stored offset is reused.
            if (!offsets.Contains(this.PageIndexes[index]))
            {
                size = ComputeTotalSize((PapxEntry)this.PapxEntries[(int)this.PageIndexes[index]]);
            }
            // The oversized entry goes to the voy stream, preceded by its size less 2 and marked
            // through aian. In the table it is replaced by an entry with one sprmPHugePapx sprm
            // that holds the stream position, so PapxEntries changes.
            if (size > 450)
            {
                int hugePosition = (int)file.voy().BaseStream.Position;
                PapxEntry hugeEntry = (PapxEntry)this.PapxEntries[(int)this.PageIndexes[index]];
                file.voy().Write((short)(size - 2));
                hugeEntry.aian = true;
                hugeEntry.Save(file.voy());
                PapxEntry reference = new PapxEntry();
                reference.aias(0);
                reference.aiaq().Add(Sprm.CreateFromInt(SprmEnum.sprmPHugePapx, hugePosition));
                this.PapxEntries[(int)this.PageIndexes[index]] = reference;
                size = ComputeTotalSize(reference);
            }
            // Each run costs 17 bytes in the page header, plus the entry and its length prefix and
            // padding: size 9 gives 17 + 9 + 2 = 28, and size 10 gives 17 + 10 + 1 = 28.
            short requiredSize = 17;
            if (size != 0)
            {
                requiredSize += size;
                if ((size % 2) != 0)
                {
                    requiredSize += 2;
                }
                else
                {
                    requiredSize++;
                }
            }
            // When the run will not fit, the current page is closed with this run's position as
            // its end boundary. index-- then retries the same run on an empty page. A run too
            // large even for an empty page is placed anyway, so the loop cannot repeat forever.
            if ((usedSize + requiredSize + 5) > 511 && (requiredSize + 5) <= 511)
            {
                page.abbf().Add(this.context.acxy((long)this.FileCharPositions[index]));
                WriteFkpPage(file.vou(), binTable, offsets, pageEntries, papxStream, page);
                pageEntries.Clear();
                offsets.Clear();
                usedSize = 0;
                papxStream = new System.IO.MemoryStream();
                page = new FkpPage();
                index--;
                continue;
            }
            if (size != 0)
            {
                BinaryWriter writer = new System.IO.BinaryWriter(papxStream);
                // Offsets are stored as word counts in the page, so each entry has to start on an
                // even byte.
                if ((papxStream.Position % 2) != 0)
                {
                    BinaryHelper.hme(writer, (short)0);
                }
                // The recorded offset points at the length prefix, not at the entry's sprms.
                long offset = papxStream.Position;
                if ((size % 2) != 0)
                {
                    BinaryHelper.hme(writer, (short)((size >> 1) + 1));
                }
                else
                {
                    BinaryHelper.hme(writer, (short)0);
                    BinaryHelper.hme(writer, (short)(size >> 1));
                }
                ((PapxEntry)this.PapxEntries[(int)this.PageIndexes[index]]).Save(writer);
                offsets[this.PageIndexes[index]] = offset;
            }
            page.abbf().Add(this.context.acxy((long)this.FileCharPositions[index]));
            pageEntries.Add(this.PageIndexes[index]);
            // Recomputed from scratch, counting 17 header bytes per run, the entry bytes so far,
            // and one spare byte.
            usedSize = (short)(pageEntries.Count * 17 + papxStream.Length + 1);
        }

        // The final page gets the table's last position as its closing boundary.
        if (usedSize < 511)
        {
            page.abbf().Add(this.context.acxy((long)this.FileCharPositions[this.FileCharPositions.Count - 1]));
            WriteFkpPage(file.vou(), binTable, offsets, pageEntries, papxStream, page);
        }
        file.vor(binTable);
    }

    private static void WriteFkpPage(System.IO.BinaryWriter writer, BinTable binTable, System.Collections.Hashtable offsets, System.Collections.ArrayList pageEntries,
        System.IO.MemoryStream papxStream, FkpPage page)
    {
        long pageStart = writer.BaseStream.Position;
        page.abbf((short)pageEntries.Count);
        // Header size is rounded up to even: 3 runs give 55, which becomes 56.
        int headerSize = pageEntries.Count * 17 + 4;
        if ((headerSize % 2) != 0)
        {
            headerSize++;
        }

        for (int index = 0; index < pageEntries.Count; index++)
        {
            SpacingRecord spacing = new SpacingRecord();
            // Each spacing is the word offset of the entry from the page start, because entry
            // offsets are relative to the area after the header.
            spacing.Spacing = (short)(((long)offsets[pageEntries[index]] + headerSize) / 2);
            page.abbe().Add(spacing);
        }

        page.Save(writer);
        writer.BaseStream.Position = pageStart + headerSize;
        writer.Write(papxStream.ToArray());

        // Moving to the page start plus 512 makes the next page begin at the page boundary,
        // however full this one is.
        writer.BaseStream.Position = pageStart + 512;

        NestedValue pageNumber = new NestedValue();

        // Shifting right by 9 divides by 512, so the page number is the page's start offset
        // divided by 512.
        pageNumber.acvi((int)(pageStart >> 0x09));
        binTable.anms().Add(pageNumber);

        // The bin table's boundary list gets the first page's opening boundary once, then the
        // closing boundary of every page.
        if (binTable.anmr().Count == 0)
        {
            binTable.anmr().Add(page.abbf()[0]);
        }

        binTable.anmr().Add(page.abbf()[page.abbf().Count - 1]);
    }

    /// <summary>
    /// Returns the first equal entry, or -1.
    /// </summary>
    private int IndexOfEntry(PapxEntry entry)
    {
        for (int index = 0; index < this.PapxEntries.Count; index++)
        {
            if (this.PapxEntries[index].Equals(entry))
            {
                return index;
            }
        }
        return -1;
    }

    /// <summary>
    /// Appends without sorting, so positions have to arrive in increasing order for the binary
    /// searches in Add(long, entry) and Get to stay valid.
    /// </summary>
    public void Add(PapxEntry entry, long filePosition)
    {
        int index;
        if (this.isFirstInsert)
        {
            this.PapxEntries[0] = entry;
            this.FileCharPositions[1] = filePosition;
            this.isFirstInsert = false;
            return;
        }
        else
        {
            index = this.IndexOfEntry(entry);
        }
        if (index == -1)
        {
            index = this.PapxEntries.Add(entry);
        }
        this.PageIndexes.Add(index);
        this.FileCharPositions.Add(filePosition);
    }

    internal PapxEntry LastEntry()
    {
        // Returns the entry added last, which is not always the entry of the last run, because
        // runs share entries.
        return (PapxEntry)this.PapxEntries[this.PapxEntries.Count - 1];
    }

    internal void SetLastFileChar(long filePosition)
    {
        // Overwrites the last boundary in place; the order is not checked.
        this.FileCharPositions[this.FileCharPositions.Count - 1] = filePosition;
    }

    public void MergeLastEntry(PapxEntry entry)
    {
        // The given entry is changed: the sprms of the last run's entry are appended after its own
        // before it is matched against the list.
        PapxEntry lastEntry = (PapxEntry)this.PapxEntries[(int)this.PageIndexes[this.PageIndexes.Count - 1]];
        System.Collections.IEnumerator enumerator = lastEntry.aiaq().GetEnumerator();
        while (enumerator.MoveNext())
        {
            SprmEntry sprm = (SprmEntry)enumerator.Current;
            entry.aiaq().Add(sprm);
        }

        int index = this.IndexOfEntry(entry);
        if (index == -1)
        {
            index = this.PapxEntries.Add(entry);
        }
        // Only the last run is pointed at the merged entry; the previous entry stays in
        // PapxEntries.
        this.PageIndexes.RemoveAt(this.PageIndexes.Count - 1);
        this.PageIndexes.Add(index);
    }

    public void ReadFrom(DocumentFile file)
    {
        this.Clear();
        // The bin table is read from the vor stream at the offset zes, and zet is passed to its
        // constructor.
        file.vor().BaseStream.Seek(file.vow().zes, System.IO.SeekOrigin.Begin);
        BinTable binTable = new BinTable(file.vow().zet);
        binTable.Load(file.vor());
        long lastPosition = 0;
        for (System.Collections.IEnumerator pages = binTable.anms().GetEnumerator(); pages.MoveNext(); )
        {
            NestedValue pageNumber = (NestedValue)pages.Current;
            // Page numbers are multiplied by 512 to get each page's byte offset in the vos stream.
            long pageStart = pageNumber.acvi() * 512;
            file.vos().BaseStream.Position = pageStart;
            FkpPage page = new FkpPage();
            page.Load(file.vos());
            System.Collections.Hashtable entryIndexes = new System.Collections.Hashtable();
            // A page's boundary list has one more item than it has runs, so its last boundary is
            // skipped here and kept in lastPosition.
            for (int index = 0; index < page.abbf().Count - 1; index++)
            {
                this.FileCharPositions.Add(this.context.acxx((long)page.abbf()[index]));
                // Spacing is a word offset, so a spacing of 100 reads the entry 200 bytes into the
                // page.
                long entryPosition = (long)(pageStart + ((SpacingRecord)page.abbe()[index]).Spacing * 2);
                // Runs on the same page that share a byte offset reuse one index. IndexOfEntry
                // also merges equal entries read from different pages.
                if (!entryIndexes.ContainsKey(entryPosition))
                {
                    file.vos().BaseStream.Position = entryPosition;
                    ShortPairRecord record = new ShortPairRecord();
                    record.Load(file.vos());
                    int entryIndex = this.IndexOfEntry(record.vnt);
                    if (entryIndex == -1)
                    {
                        entryIndex = this.PapxEntries.Add(record.vnt);
                    }
                    entryIndexes.Add(entryPosition, entryIndex);
                    this.PageIndexes.Add(entryIndex);
                }
                else
                {
                    this.PageIndexes.Add(entryIndexes[entryPosition]);
                }
            }
            lastPosition = (long)page.abbf()[page.abbf().Count - 1];
        }
        // Only the last page's closing boundary is kept as the table's final position. With no
        // pages, a position of 0 is converted and added.
        this.FileCharPositions.Add(this.context.acxx(lastPosition));
    }
}
