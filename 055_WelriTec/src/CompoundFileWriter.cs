/*
 * Collects text positions with their property sets, reads existing sector pages and entry records
 * from a memory stream, and writes new pages back out. RegisterSpan, WriteRecord and AddEntry fill
 * parallel position and property lists. Save then packs these lists into 512-byte-aligned pages in
 * a fixed order: block tables, then piece descriptors, then entries. It records each page's start
 * position and page number in the shared FileInfoBlock. Load must run before GetPieceDescriptor or
 * GetPieceRecord, because those build their objects lazily from the pages Load read.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using ms = System.IO;
using WelriTec.Collections;
using WelriTec.Core;

[CLSCompliant(false)]
internal class CompoundFileWriter
{
    private const int Version = 1;

    private DocumentData document;

    private FileInfoBlock streamMap;

    private PieceDescriptor[] pieceDescriptors;

    private BlockTable[] blockTables;

    private EntryRecord[] entries;

    private long streamLength;

    /// <summary>
    /// Parallel to descriptorProperties: index i of both lists describes the same record, and
    /// WriteRecord adds to both in step.
    /// </summary>
    private List<uint> descriptorPositions = new List<uint>();

    private List<ChunkProperties> descriptorProperties = new List<ChunkProperties>();

    /// <summary>
    /// Parallel to blockProperties in the same way; RegisterSpan fills both.
    /// </summary>
    private List<uint> blockPositions = new List<uint>();

    private List<SpanProperties> blockProperties = new List<SpanProperties>();

    /// <summary>
    /// Parallel to pendingEntries; WriteEntries pairs the two lists by index.
    /// </summary>
    private List<int> entryPositions = new List<int>();

    private List<EntryRecord> pendingEntries = new List<EntryRecord>();

    /// <summary>
    /// Empty until Load fills it, with one page per entry of the matching table in the stream map.
    /// </summary>
    private SectorPage[] blockPages = new SectorPage[0];

    private SectorPage[] descriptorPages = new SectorPage[0];

    internal CompoundFileWriter(DocumentData document, FileInfoBlock streamMap)
    {
        this.document = document;

        this.streamMap = streamMap;
    }

    #region Properties

    internal DocumentData Document()
    {
        return document;
    }

    internal long StreamLength()
    {
        return streamLength;
    }

    /// <summary>
    /// Counts the entries added by AddEntry, not the records Load read into entries.
    /// </summary>
    internal int EntryCount()
    {
        return pendingEntries.Count;
    }

    internal FileInfoBlock StreamMap()
    {
        return streamMap;
    }

    internal EntryRecord GetEntry(int index)
    {
        return entries[index];
    }

    #endregion

    internal void RegisterSpan(uint position, SpanProperties properties)
    {
        if (position < 0) throw new
            ArgumentOutOfRangeException("rpr");

        // A null set is replaced by an empty one so that the two lists keep the same length.
        if (properties == null)
            properties = new SpanProperties();

        blockPositions.Add(position);
        blockProperties.Add(properties);
    }

    internal void WriteRecord(uint position, ChunkProperties properties, ms.MemoryStream stream)
    {
        if (position < 0) throw new
            ArgumentOutOfRangeException("sprm");

        if (properties == null)
            properties = new ChunkProperties();

        descriptorPositions.Add(position);
        // Property sets smaller than 485 are kept as they are. A larger set is written to the
        // given stream as a 2-byte length followed by the properties. It is then replaced by a new
        // set holding a single property whose operand is the stream offset where that data begins.
        if (properties.GetSize() < 485)
            descriptorProperties.Add(properties);
        else
        {
            long pos = stream.Position;
            short len = (short)properties.GetSprms().GetSize();
            byte[] bytes = BitConverter.GetBytes(len);
            stream.Write(bytes, 0, bytes.Length);
            properties.WriteTo(stream);

            properties = new ChunkProperties();
            properties.GetSprms().Add(0x6646, (int)pos);

            descriptorProperties.Add(properties);
        }
    }

    internal void AddEntry(int position, EntryRecord entry)
    {
        entryPositions.Add(position);
        pendingEntries.Add(entry);
    }

    internal void Load(ms.MemoryStream stream)
    {
        blockPages = BuildSectorStreams(stream, streamMap.GetRecordTable());
        blockTables = new BlockTable[blockPages.Length];

        descriptorPages = BuildSectorStreams(stream, streamMap.GetDescriptorTable());
        pieceDescriptors = new PieceDescriptor[descriptorPages.Length];

        // Each piece range offset points to an entry record in the stream. uint.MaxValue marks a
        // range without one, which gets a record built with true instead.
        PieceRange[] rgfc = streamMap.GetPieceTable().GetRanges();
        entries = new EntryRecord[rgfc.Length];

        for (int i = 0, count = rgfc.Length; i < count; i++)
        {
            uint pos = rgfc[i].GetOffset();
            if (pos == uint.MaxValue)
                entries[i] = new EntryRecord(true);
            else
            {
                stream.Position = pos;
                entries[i] = new EntryRecord(stream);
            }
        }

        // Left wherever the last read stopped, which is after the last sector page when there are
        // no ranges.
        streamLength = stream.Position;
    }

    internal void Save(ms.Stream stream)
    {
        // Each writer appends at the current stream position, pads to the next sector and
        // registers that page in streamMap, so the three sections follow one another in this
        // order.
        WriteBlockTables(stream);
        WritePieceDescriptors(stream);
        WriteEntries(stream);
    }

    internal PieceDescriptor GetPieceDescriptor(int index)
    {
        if (pieceDescriptors[index] == null) pieceDescriptors[index] = new PieceDescriptor(descriptorPages[index]);
        return pieceDescriptors[index];
    }

    internal BlockTable GetPieceRecord(int index)
    {
        if (blockTables[index] == null) blockTables[index] = new BlockTable(blockPages[index]);
        return blockTables[index];
    }

    internal void RemoveRecord(uint position)
    {
        int oldndx = descriptorPositions.IndexOf(position);
        if (oldndx < 0) return;

        ChunkProperties item = descriptorProperties[oldndx];
        descriptorProperties[descriptorProperties.Count - 1] = item;
    }

    internal void RemoveSpan(uint position)
    {
        int oldndx = blockPositions.IndexOf(position);
        if (oldndx < 0) return;

        SpanProperties item = blockProperties[oldndx];
        blockProperties[blockProperties.Count - 1] = item;
    }

    internal SectorPage[] BuildSectorStreams(ms.MemoryStream stream, EntryTable table)
    {
        int sedLen = table.GetEntries().Length;
        SectorPage[] items = new SectorPage[sedLen];
        for (int i = 0; i < sedLen; i++)
        {
            int pos = table.GetEntries()[i].GetPage();
            // Pages are located by their number times 512 bytes; for example, page 3 starts at
            // byte 1536.
            stream.Position = (long)(pos * 512);
            items[i] = new SectorPage(stream);
        }

        return items;
    }

    private void WritePieceDescriptors(ms.Stream stream)
    {
        int count = descriptorPositions.Count;
        int pos = 0;
        // The first page starts at the document's text start. Each later page starts at the last
        // position written to the previous page, so adjacent pages share a boundary.
        uint fc = (uint)document.GetTextStart();

        BinaryWriter wtr = new BinaryWriter(stream);
        while (pos < count)
        {
            PieceDescriptor bte = new PieceDescriptor();
            pos = FillPieceDescriptor(bte, fc, pos);

            // Returns the page number the descriptor will occupy after padding.
            int crun = AlignToSector(stream);
            streamMap.AddDescriptorPage(fc, crun);

            bte.SaveTo(wtr, stream);
            // pos - 1 is the last record this page took. It is always valid here because
            // FillPieceDescriptor throws rather than return an empty page.
            fc = descriptorPositions[pos - 1];
        }
    }

    private int FillPieceDescriptor(PieceDescriptor descriptor, uint start, int index)
    {
        // Offsets hold count + 1 boundaries: the start, then the position of each record taken
        // from the lists.
        descriptor.Allocate(CountDescriptorEntries(index));
        // A zero count throws. That happens when the first remaining property set alone fails the
        // size check in CountDescriptorEntries.
        if (descriptor.GetCount() != 0)
        {
            descriptor.GetOffsets()[0] = start;

            int i = 0;
            int count = descriptor.GetCount();

            while (i < count)
            {
                descriptor.GetProperties()[i] = descriptorProperties[index];
                descriptor.GetOffsets()[i + 1] = descriptorPositions[index];
                index++;
                i++;
            }
        }
        else throw new Exception(string.Empty);

        return index;
    }

    private int CountDescriptorEntries(int start)
    {
        int ndx = 0;
        int count = descriptorPositions.Count;
        int i = start;

        for (; i < count; i++)
        {
            ChunkProperties item = descriptorProperties[i];

            // Stops before the running total would pass 511. Example with sizes 10 then 20: the
            // first check is 10+13+8+0 = 31, and the total becomes 27. The second check is
            // 20+21+27 = 68, and the total becomes 64.
            if (item.GetSize() + 13 + 8 + ndx > 511)
                break;

            ndx += item.GetSize() + 13 + 4;
        }

        return i - start;
    }

    private void WriteBlockTables(ms.Stream stream)
    {
        int count = blockPositions.Count;
        int pos = 0;
        uint fc = (uint)document.GetTextStart();

        BinaryWriter wtr = new BinaryWriter(stream);
        while (pos < count)
        {
            BlockTable stp = new BlockTable();
            pos = FillBlockTable(stp, fc, pos);

            int crun = AlignToSector(stream);
            streamMap.AddBlockPage(fc, crun);

            stp.SaveTo(wtr, stream);
            fc = blockPositions[pos - 1];
        }
    }

    private int FillBlockTable(BlockTable table, uint start, int index)
    {
        table.Allocate(CountBlockEntries(index));
        table.GetOffsets()[0] = start;

        int i = 0;
        int count = table.GetBlockCount();

        for (; i < count; i++)
        {
            table.GetBlocks()[i] = blockProperties[index];
            table.GetOffsets()[i + 1] = blockPositions[index];
            index++;
        }

        return index;
    }

    private int CountBlockEntries(int start)
    {
        int ndx = 0;
        int count = blockPositions.Count;
        int i = start;

        for (; i < count; i++)
        {
            SpanProperties item = blockProperties[i];

            // Sets with a zero value get an extra property added, which changes the stored set
            // itself before it is measured.
            if (item.GetValue() == 0)
                item.GetProperties().Add(0x6816, int.MaxValue);

            int size;
            // Odd lengths are rounded up to even, so a length of 7 counts as 8.
            if (item.GetLength() % 2 != 0)
                size = item.GetLength() + 1;
            else
                size = item.GetLength();

            // When an equal set already appears earlier in this page, it costs 5 bytes; otherwise
            // it costs its even size plus 5. Example from zero: a new set of length 7 passes
            // 0+8+8+1 = 17 and leaves the total at 13.
            if (IsRangeUnique(start, i))
            {
                if (ndx + 8 + 1 >= 511)
                    break;

                ndx += 5;
            }
            else
            {
                if (ndx + size + 8 + 1 >= 511)
                    break;

                ndx += size + 4 + 1;
            }
        }

        return i - start;
    }

    /// <summary>
    /// Returns true when some set from start up to index - 1 matches the one at index in value,
    /// length and operand, so true means a duplicate exists.
    /// </summary>
    internal bool IsRangeUnique(int start, int index)
    {
        SpanProperties mySprm = blockProperties[index];
        bool isEqual = false;
        for (int i = start; i < index; i++)
        {
            SpanProperties sprm = blockProperties[i];
            if (mySprm.GetValue() != sprm.GetValue()) continue;
            if (mySprm.GetLength() != sprm.GetLength()) continue;
            if (!mySprm.OperandEquals(sprm)) continue;

            isEqual = true;
            break;
        }

        return isEqual;
    }

    private void WriteEntries(ms.Stream stream)
    {
        int count = entryPositions.Count;
        // Replaces the records read by Load with those added through AddEntry, in the same order.
        entries = new EntryRecord[count];

        for (int i = 0; i < count; i++)
        {
            int pos = entryPositions[i];
            EntryRecord chp = pendingEntries[i];
            // Each entry starts on its own sector boundary and is registered with its position and
            // page number.
            int crun = AlignToSector(stream);
            streamMap.AddEntryPage(pos, crun);

            entries[i] = chp;
            chp.WriteTo(stream);
        }
    }

    /// <summary>
    /// Pads with zero bytes up to the next multiple of 512 and returns that page number. Example:
    /// position 1000 gives 1 with a remainder, so 2, and 24 zero bytes bring it to 1024. Position
    /// 1024 needs no padding and returns 2.
    /// </summary>
    private int AlignToSector(ms.Stream stream)
    {
        int pos = (int)stream.Position;
        int ret = pos / 512;

        //if there is a remainder. 
        if (pos % 512 != 0)
            ret++;

        pos = 512 * ret;
        while (stream.Position < pos)
        {
            byte[] value = new byte[pos - stream.Position];
            stream.Write(value, 0, (int)(pos - stream.Position));
        }

        return ret;
    }
}
