/*
 * Holds records read from a TransferStream, sorted by record type into separate collections, and
 * writes them back in a fixed order. Read first empties the archive, then pulls header and record
 * pairs until a header of type 10 arrives. Each record is filed by its type, and types without a
 * case are appended to sections in reading order. Write puts the primary reader's output first and
 * the secondary reader's output last, with the collections between them, and fails if either
 * reader is missing. Dispose clears the collections through DisposeComponents before dropping
 * them.
 */
using System;
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;

internal class DataArchive : DataSourceSession
{
    /// <summary>
    /// Guards Dispose so that the clearing and nulling run at most once; it is set only when the
    /// clearing did not throw.
    /// </summary>
    private bool disposed = false;
    private ProfileStore profiles;
    /// <summary>
    /// Null until Read meets a TextChunk among unhandled types or SetSourceChunk assigns one;
    /// DisposeComponents resets it to null.
    /// </summary>
    private TextChunk sourceChunk;
    private RecordCollection2 sections;
    private RecordList tables;
    private SortedPageList styles;
    private RecordCollection3 extendedFormats;
    private TypedRecordCollection lists;
    private FormWriter forms;
    private LinkWriter links;
    private IndexedRecordCollection fields;
    private RecordCollection2 footers;

    /// <summary>
    /// Every collection is bound to the same writer except links, which wraps the FormWriter, so
    /// forms must be created before links or links would receive null.
    /// </summary>
    public DataArchive(WorkbookWriter writer)
        : base(writer)
    {
        this.profiles = new ProfileStore(writer);
        this.sections = new RecordCollection2(writer);
        this.tables = new RecordList(writer);
        this.styles = new SortedPageList(writer);
        this.extendedFormats = new RecordCollection3(writer);
        this.lists = new TypedRecordCollection(writer);
        this.forms = new FormWriter(writer);
        this.links = new LinkWriter(this.forms);
        this.fields = new IndexedRecordCollection(writer);
        this.footers = new RecordCollection2(writer);
    }

    /// <summary>
    /// The finally block passes the call to the base even if DisposeComponents throws; with
    /// disposing false only the flag is set and the fields are left as they are.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            try
            {
                if (disposing)
                {
                    // Contents are cleared first, so the fields nulled below hold only empty
                    // collections.
                    this.DisposeComponents();
                    this.profiles = null;
                    this.sections = null;
                    this.tables = null;
                    this.styles = null;
                    this.extendedFormats = null;
                    this.lists = null;
                    this.forms = null;
                    this.links = null;
                    this.fields = null;
                    this.footers = null;
                }
                this.disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }

    /// <summary>
    /// Empties the archive in place: closes the readers through the base, clears each collection
    /// still present and forgets the source chunk. The null checks let it run after Dispose has
    /// nulled the fields, and Read calls it first so a second Read does not append to the previous
    /// records.
    /// </summary>
    public void DisposeComponents()
    {
        this.CloseReaders();
        if (this.profiles != null)
        {
            this.profiles.Clear();
        }
        if (this.sections != null)
        {
            this.sections.Clear();
        }
        if (this.tables != null)
        {
            this.tables.Clear();
        }
        if (this.styles != null)
        {
            this.styles.Clear();
        }
        if (this.extendedFormats != null)
        {
            this.extendedFormats.Clear();
        }
        if (this.lists != null)
        {
            this.lists.Clear();
        }
        if (this.forms != null)
        {
            this.forms.Clear();
        }
        if (this.links != null)
        {
            // LinkWriter is reset rather than cleared; it wraps the FormWriter emptied just above.
            this.links.Reset();
        }
        if (this.fields != null)
        {
            this.fields.Clear();
        }
        if (this.footers != null)
        {
            this.footers.Clear();
        }
        this.sourceChunk = null;
    }

    /// <summary>
    /// The record whose header has type 10 is still filed by the switch before the loop ends. A
    /// short header read or a record of type 2057 throws, and bof is stored only after the loop
    /// completes.
    /// </summary>
    public override void Read(TransferStream stream, BofRecord bof)
    {
        BiffRecord record = null;
        RecordHeader header;
        // The struct must be fully assigned before it can be passed by ref to FromBytes.
        header.Type = 0;
        header.Length = 0;
        // The buffer holds exactly one header, so a read returning fewer bytes means the stream
        // ended partway through a header.
        byte[] buffer = new byte[RecordHeader.GetSize()];
        this.DisposeComponents();
        do
        {
            if (stream.ReadChunk(buffer, buffer.Length) != buffer.Length)
            {
                string message = ResManager.GetResourceManager().GetString(FormatsExport.b(new byte[]
                {
                    4,
                    26,
                    213,
                    7,
                    34,
                    239,
                    18,
                    203,
                    30,
                    244,
                    13,
                    252,
                    28,
                    249,
                    47
                }, 13));
                throw new Exception(message);
            }
            RecordHeader.FromBytes(buffer, ref header);
            record = CellBinaryUtils.ReadRecord(this, stream, header);
            try
            {
                ushort recordType = record.RecordType();
                switch (recordType)
                {
                    // Each case files the record only when it has the expected class; a record of
                    // the right type but another class is not added anywhere.
                    case 10:
                        if (record is DataSource)
                        {
                            this.SetDataSource(record as DataSource);
                        }
                        break;
                    case 24:
                        if (record is BiffStringCell)
                        {
                            this.profiles.Add3(record as BiffStringCell);
                        }
                        break;
                    case 133:
                        if (record is LongUnicodeStringRecord)
                        {
                            this.fields.IndexOf(record as LongUnicodeStringRecord);
                        }
                        break;
                    case 224:
                        if (record is ExtendedFormatRecord)
                        {
                            this.extendedFormats.IndexOf(record as ExtendedFormatRecord);
                        }
                        break;
                    case 252:
                        if (record is TimedRecord)
                        {
                            // Add runs before Close, so anything the forms collection needs from
                            // the record must be taken during Add.
                            this.forms.Add(record as TimedRecord);
                            record.Close();
                        }
                        break;
                    case 1054:
                        if (record is TextRecord)
                        {
                            this.styles.Add2(record as TextRecord);
                        }
                        break;
                    // Type 2057 aborts the read with a resource message; the catch below closes
                    // this record before rethrowing.
                    case 2057:
                        {
                            string message = ResManager.GetResourceManager().GetString(FormatsExport.b(new byte[]
                            {
                                4,
                                26,
                                213,
                                7,
                                34,
                                239,
                                18,
                                203,
                                30,
                                244,
                                13,
                                252,
                                28,
                                249,
                                47
                            }, 13));
                            throw new Exception(message);
                        }
                    // Unhandled types keep their reading order in sections; when several TextChunk
                    // records appear, the last one read stays as sourceChunk.
                    default:
                        if (record is TextChunk)
                        {
                            this.sourceChunk = record as TextChunk;
                        }
                        this.sections.AddRecord(record);
                        break;
                }
            }
            catch
            {
                // Closes only the record being filed when the failure happened and rethrows it
                // unchanged; records filed in earlier passes stay in their collections.
                if (record != null)
                {
                    record.Close();
                }
                throw;
            }
        }
        while (header.Type != 10);
        // Reached only after the record of type 10 was handled without error.
        this.SetBofRecord(bof);
    }

    /// <summary>
    /// Profiles and links are not written by this method, and the order of the calls below sets the
    /// order of the records in the stream.
    /// </summary>
    public override void Write(TransferStream stream)
    {
        // The check runs before anything is written, so a missing reader leaves the stream
        // untouched.
        if (this.PrimaryReader() == null || this.SecondaryReader() == null)
        {
            string message = ResManager.GetResourceManager().GetString(FormatsExport.b(new byte[]
            {
                4,
                26,
                213,
                7,
                34,
                239,
                18,
                203,
                30,
                244,
                13,
                252,
                28,
                249,
                47
            }, 2));
            throw new Exception(message);
        }
        this.PrimaryReader().Write(stream);
        this.sections.WriteRecords(stream);
        this.tables.WriteRecords(stream);
        this.styles.WriteRecords(stream);
        this.extendedFormats.WriteRecords(stream);
        this.lists.WriteRecords(stream);
        this.fields.WriteRecords(stream);
        this.footers.WriteRecords(stream);
        this.forms.Write(stream);
        this.SecondaryReader().Write(stream);
    }

    /// <summary>
    /// These getters hand out the live collections, so changes made by callers show up in what
    /// Write emits; after Dispose they return null.
    /// </summary>
    public ProfileStore GetProfiles()
    {
        return this.profiles;
    }

    public TextChunk GetSourceChunk()
    {
        return this.sourceChunk;
    }

    /// <summary>
    /// Replaces the remembered chunk without adding it to sections, so the output of Write does not
    /// change.
    /// </summary>
    public void SetSourceChunk(TextChunk chunk)
    {
        this.sourceChunk = chunk;
    }

    public RecordCollection2 GetSections()
    {
        return this.sections;
    }

    public RecordList GetTables()
    {
        return this.tables;
    }

    public SortedPageList GetStyles()
    {
        return this.styles;
    }

    public RecordCollection3 GetExtendedFormats()
    {
        return this.extendedFormats;
    }

    public TypedRecordCollection GetLists()
    {
        return this.lists;
    }

    public FormWriter GetForms()
    {
        return this.forms;
    }

    public LinkWriter GetLinks()
    {
        return this.links;
    }

    public IndexedRecordCollection GetFields()
    {
        return this.fields;
    }

    public RecordCollection2 GetFooters()
    {
        return this.footers;
    }

    /// <summary>
    /// Adds the sizes of the eight collections that Write emits to the base count; profiles and
    /// links are not counted.
    /// </summary>
    public override int TotalCount()
    {
        return base.TotalCount() + this.sections.Size() + this.tables.Size() + this.styles.Size() + this.extendedFormats.Size() + this.lists.Size() + this.fields.Size() + this.footers.Size() + this.forms.Size();
    }
}
