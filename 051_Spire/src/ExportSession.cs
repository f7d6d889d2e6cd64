/*
 * Reads a stream of length-prefixed records into a set of per-kind tables, then writes those
 * tables back out between a main and an auxiliary stream. Load empties every table through
 * ReleaseAll, reads a fixed-size header for each record, lets BiffUtility build the record, and
 * routes it by its record type into one table, with any unmatched type kept in the general part
 * list. Save writes the main stream, then the tables in a fixed order, then the auxiliary stream.
 * TotalCount adds up the sizes of the same tables, and Dispose empties them and drops the
 * references once.
 */
using System;
using System.Text;
using Spire.DataExport.ResourceMgr;

internal class ExportSession : ExportSessionBase
{
    private bool disposed;
    private RecordCollection3 infoWriter;
    /// <summary>
    /// Holds the most recent NotifyPacket that Load sent to the fallback branch, so a later one
    /// replaces an earlier one; ReleaseAll resets it to null.
    /// </summary>
    private NotifyPacket loadedDocument;
    private PartCollection parts;
    private RecordList3 styleTable;
    private SortedItemList3 shapeTable;
    private PaletteTable sheetTable;
    private CellCollection chartTable;
    private StreamCollection imageTable;
    /// <summary>
    /// Built over imageTable, so the loader and the image table share one stream collection.
    /// </summary>
    private ItemCollection2 imageLoader;
    private RelationTable relations;
    private PartCollection backupParts;

    /// <summary>
    /// Every table is created over the same sheet stream the base class receives, so none of them
    /// is null until Dispose runs.
    /// </summary>
    public ExportSession(SheetStream sheetStream)
        : base(sheetStream)
    {
        infoWriter = new RecordCollection3(sheetStream);
        parts = new PartCollection(sheetStream);
        styleTable = new RecordList3(sheetStream);
        shapeTable = new SortedItemList3(sheetStream);
        sheetTable = new PaletteTable(sheetStream);
        chartTable = new CellCollection(sheetStream);
        imageTable = new StreamCollection(sheetStream);
        imageLoader = new ItemCollection2(imageTable);
        relations = new RelationTable(sheetStream);
        backupParts = new PartCollection(sheetStream);
    }

    protected override void Dispose(bool disposing)
    {
        // The disposed flag makes a second call do nothing, and the finally block disposes the
        // base class even if emptying the tables throws.
        if (!disposed)
        {
            try
            {
                if (disposing)
                {
                    // Tables are emptied while the fields still reference them, and only then set
                    // to null.
                    ReleaseAll();
                    infoWriter = null;
                    parts = null;
                    styleTable = null;
                    shapeTable = null;
                    sheetTable = null;
                    chartTable = null;
                    imageTable = null;
                    imageLoader = null;
                    relations = null;
                    backupParts = null;
                }
                disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }

    /// <summary>
    /// Each field is checked for null because Dispose sets them to null, so a call after disposal
    /// skips the tables.
    /// </summary>
    public void ReleaseAll()
    {
        CloseStreams();
        if (infoWriter != null)
            infoWriter.Clear();

        if (parts != null)
        {
            parts.Clear();
        }

        if (styleTable != null)
            styleTable.Clear();

        if (shapeTable != null)
            shapeTable.Clear();

        if (sheetTable != null)
            sheetTable.Clear();

        if (chartTable != null)
            chartTable.Clear();

        if (imageTable != null)
            imageTable.Clear();

        if (imageLoader != null)
            imageLoader.ClearItems();
        if (relations != null)
            relations.Clear();
        if (backupParts != null)
            backupParts.Clear();

        loadedDocument = null;
    }

    /// <summary>
    /// Records are read until one whose header type is 10 has been handled, and that last record is
    /// routed like any other before the loop ends. FinishLoad runs only if no record raised an
    /// exception.
    /// </summary>
    public override void Load(ChunkedStream stream, ExportWriter2 writer)
    {
        DataRecord record = null;

        RecordHeader header;

        byte[] buffer;

        ushort type = 0;

        header.Type = 0;
        header.Length = 0;

        // One buffer of RecordHeader.Size bytes is reused for every header.
        buffer = new byte[RecordHeader.Size];
        // Emptying the tables first keeps a load from mixing with data from an earlier one.
        ReleaseAll();

        do
        {
            // A short read, including the end of the stream before a type 10 header, ends the load
            // with an exception.
            if (!(stream.ReadChunk(buffer, buffer.Length) == buffer.Length))
                throw (new Exception(ResManager.GetResourceManager().GetString("资源管理器为空。")));

            RecordHeader.Parse(buffer, ref header);
            record = BiffUtility.CreateRecord(this, stream, header);
            try
            {
                // Routing uses the record's own type. A record whose class does not match the one
                // expected for its type is added to no table.
                type = record.RecordType;
                if (type == 10)
                {
                    if (record is LabelCellRecord)
                        AddLabel(record as LabelCellRecord);
                }
                else if (type == 24)
                {
                    if (record is TextRecord)
                        infoWriter.IndexOf(record as TextRecord);
                }
                else if (type == 133)
                {
                    if (record is UnicodeStringPacket)
                        relations.AddPacket(record as UnicodeStringPacket);
                }
                else if (type == 224)
                {
                    if (record is RecordVariantC)
                        sheetTable.Add(record as RecordVariantC);
                }
                else if (type == 252)
                {
                    if (record is LengthPacket)
                    {
                        // Once its data has been copied into imageTable, the record is closed,
                        // because no table keeps it.
                        imageTable.WriteChunks(record as LengthPacket);
                        record.Close();
                    }
                }
                else if (type == 1054)
                {
                    if (record is UnicodeStringRecord)
                        shapeTable.FindPosition(record as UnicodeStringRecord);
                }
                else if (type == 2057)
                {
                    // A record of type 2057 aborts the load, and the catch below closes it before
                    // rethrowing.
                    throw (new Exception(ResManager.GetResourceManager().GetString("资源管理器为空。")));
                }
                else
                {
                    // Every type not listed above goes to parts, which Save writes back in the
                    // order read; a NotifyPacket is also remembered as the loaded document.
                    if (record is NotifyPacket)
                    {
                        loadedDocument = record as NotifyPacket;
                    }
                    parts.AddPart(record);
                }
            }
            catch
            {
                // Closing on failure keeps a half-routed record from staying open, and the
                // exception is passed on unchanged.
                if (record != null)
                    record.Close();
                throw;
            }
        }
        while (header.Type != 10);

        FinishLoad(writer);
    }

    public override void Save(ChunkedStream stream)
    {
        // Both outer streams must exist before anything is written. After the main stream come the
        // tables, then the image blocks, then the auxiliary stream, and infoWriter and imageLoader
        // are not part of the output.
        if (MainStream == null || AuxStream == null)
            throw (new Exception(ResManager.GetResourceManager().GetString("错误生成。使用SaveToStream Method函数(Stream内存写入选项)")));

        MainStream.Write(stream);

        parts.WriteTo(stream);
        styleTable.WriteTo(stream);
        shapeTable.WriteTo(stream);
        sheetTable.WriteTo(stream);
        chartTable.WriteTo(stream);
        relations.WriteTo(stream);
        backupParts.WriteTo(stream);
        imageTable.WriteBlocks(stream);

        AuxStream.Write(stream);
    }

    public RecordCollection3 InfoWriter
    {
        get
        {
            return (infoWriter);
        }
    }

    public NotifyPacket LoadedDocument
    {
        get
        {
            return (loadedDocument);
        }
        set
        {
            loadedDocument = value;
        }
    }

    public PartCollection PartCollection
    {
        get
        {
            return (parts);
        }
    }

    public RecordList3 StyleTable
    {
        get
        {
            return (styleTable);
        }
    }

    public SortedItemList3 ShapeTable
    {
        get
        {
            return (shapeTable);
        }
    }

    public PaletteTable SheetTable
    {
        get
        {
            return (sheetTable);
        }
    }

    public CellCollection ChartTable
    {
        get
        {
            return (chartTable);
        }
    }

    public StreamCollection ImageTable
    {
        get
        {
            return (imageTable);
        }
    }

    public ItemCollection2 ImageLoader
    {
        get
        {
            return (imageLoader);
        }
    }

    public RelationTable Relations
    {
        get
        {
            return (relations);
        }
    }

    public PartCollection BackupParts
    {
        get
        {
            return (backupParts);
        }
    }

    /// <summary>
    /// Sums the base count and the sizes of the same tables Save writes, with imageTable counted by
    /// ByteSize; a table added to Save but not here is left out of the total.
    /// </summary>
    public override int TotalCount
    {
        get
        {
            int total = 0;
            total += base.TotalCount;
            total += parts.TotalSize;
            total += styleTable.TotalSize;
            total += shapeTable.TotalSize;
            total += sheetTable.TotalSize;
            total += chartTable.TotalSize;
            total += relations.TotalSize;
            total += backupParts.TotalSize;
            total += imageTable.ByteSize;
            return (total);
        }
    }
}
